/* STAND-IN, not Windows: advapi32's LookupAccountName (libadvapi32.so). Linux accounts have no
 * Windows security identifiers, so every lookup fails, as Windows reports an unknown account. */
int LookupAccountName(const void *system, const void *account, void *sid, int *sidSize,
                      void *domain, int *domainSize, int *use)
{
    return 0;
}
