/*
 * Declares a single query that returns a count as an int.
 */
namespace Counters2
{
  internal interface ICounter
  {
    int GetCount();
  }
}
