using Xunit;

// The program keeps its state in static singletons (Startup2), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
