using Xunit;

// The phone stand-in keeps the running app in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
