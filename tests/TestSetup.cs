using Xunit;

// The engine stand-in holds global state (objects, time, singletons): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
