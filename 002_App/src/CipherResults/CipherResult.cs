namespace CipherResults
{
    /// <summary>
    /// Outcome of an ICipher call. No caller reads a member yet.
    /// </summary>
    internal enum CipherResult { }
}
