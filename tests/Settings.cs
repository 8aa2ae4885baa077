using Xunit;

// The stand-in engine's scene and time are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
