// ImGui's current context is one global of the native library: tests that draw ImGui run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
