/*
 * Names the five SslProtocol values that IMetricsSource.GetProtocol can return.
 */
namespace Security
{
  internal enum SslProtocol
  {
    ALLTLS,
    SSL3,
    TLS,
    TLS11,
    TLS12
  }
}
