using Xunit;

// The game keeps its state in statics and the engine stand-in runs one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
