using Xunit;

// The program's forms, its settings files and the UDP ports are shared state: the test classes run
// one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
