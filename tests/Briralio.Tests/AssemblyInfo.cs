using Xunit;

// The game keeps its singletons, services and the engine's frame loop in static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
