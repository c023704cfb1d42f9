// ImGui's current context is one global of the native library, and the MIDI stand-in's ports are shared:
// the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
