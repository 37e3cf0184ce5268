using Xunit;

// the native contexts, the servers and the program's state are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
