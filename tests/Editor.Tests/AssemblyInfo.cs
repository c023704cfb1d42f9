using Xunit;

// The controls under test share the WinForms message loop of the test thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
