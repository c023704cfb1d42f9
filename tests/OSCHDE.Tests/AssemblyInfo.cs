// ImGui's current context is one global of the native library, and the tests bind UDP ports: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
