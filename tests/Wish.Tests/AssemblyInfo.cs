using Xunit;

// The engine stand-in is one static world, as the engine is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
