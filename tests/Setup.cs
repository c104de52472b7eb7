using Xunit;

// The engine stand-in keeps one scene in memory at a time, so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
