using Xunit;

// The engine stand-in keeps one scene and one frame clock for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
