/*
 * Holds a static Initialize method whose body has no statements.
 */
namespace Startup
{
  internal class AppBootstrap
  {
    internal static void Initialize()
    {
    }
  }
}
