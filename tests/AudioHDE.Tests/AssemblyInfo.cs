// The global audio engine and ImGui's current context are process-wide: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
