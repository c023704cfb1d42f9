/*
 * Node operations around VL.Lib.Reactive.SampleAndHold: Create builds a new instance on each call
 * without using the node context, Create_H hands that instance out through an out parameter, and
 * Sample_H lets the instance sample the observable and passes the result on.
 */
namespace _VL_Reactive_.Reactive.SPH
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.Reactive.SampleAndHold<T> Create<T>(VL.Core.NodeContext Node_Context) => new VL.Lib.Reactive.SampleAndHold<T>();

        public static void Create_H<T>(VL.Core.NodeContext Node_Context, out VL.Lib.Reactive.SampleAndHold<T> Output) => Output = Create<T>(Node_Context);

        /// <summary>
        /// The values the observable pushed since the previous sample, and whether there were any.
        /// </summary>
        public static void Sample_H<T>(VL.Lib.Reactive.SampleAndHold<T> Input, global::System.IObservable<T> Observable_In, ref VL.Lib.Reactive.SampleAndHold<T> Output, ref VL.Lib.Collections.Spread<T> Values_Out, ref bool Sampled_Out)
        {
            // Sample's return value is cast back to SampleAndHold<T> and becomes Output; its two
            // out values go unchanged to the ref outputs.
            Output = (VL.Lib.Reactive.SampleAndHold<T>)Input.Sample(Observable_In, out var values, out var sampled);
            Values_Out = values;
            Sampled_Out = sampled;
        }
    }
}
