/*
 * Creates and drives a generic Monitor<T>. The run method builds a default observable of
 * observables of Chunk<T> through a struct witness and feeds it to the monitor's Update. Create
 * returns a new monitor after marking the node context as not immutable.
 */
namespace _VL_CoreLib_IO_.IO.Monitor_Reactive
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 25101U)]
    public static class _Operations_
    {
        public static global::VL.Lib.IO.Monitor<T> __RunMonitor_Reactive<TWitness, T>(global::VL.Lib.IO.Monitor<T> Input_In)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.IObservable<global::System.IObservable<global::VL.Lib.IO.Chunk<T>>>>
        {
            // TWitness is constrained to a struct, so default(TWitness) is a usable instance with
            // no allocation; here it only supplies CreateDefault.
            var witness = default(TWitness);
            global::System.IObservable<global::System.IObservable<global::VL.Lib.IO.Chunk<T>>> Input1;
            witness.CreateDefault(out Input1);
            // Update's output and its three out values stay local, and the method returns the same
            // Input_In instance it received, so callers keep working on one monitor.
            var Output_Out2 = Input_In.Update(Input1, out var Progress_Out3, out var In_Progress_Out4, out var On_Completed_Out5);
            return Input_In;
        }
    }
}

namespace _VL_CoreLib_IO_.IO.Monitor_Reactive.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 25101U)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateNew]
        public static global::VL.Lib.IO.Monitor<T> Create<T>(VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException early when the stack is nearly exhausted,
            // before the monitor is created.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(false);
            return new global::VL.Lib.IO.Monitor<T>();
        }
    }
}
