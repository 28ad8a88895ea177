/*
 * Exposes level, severity, ratio and an SslProtocol value as readable metrics.
 */
using Security;

namespace Metrics
{
  internal interface IMetricsSource
  {
    int GetLevel();

    int GetSeverity();

    double GetRatio();

    SslProtocol GetProtocol();
  }
}
