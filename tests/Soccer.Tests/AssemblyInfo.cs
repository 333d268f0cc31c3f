using Xunit;

// The engine stand-in is one static world, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
