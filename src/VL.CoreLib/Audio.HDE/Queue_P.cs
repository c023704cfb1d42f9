using VL.Core;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    /// <summary>
    /// The current generation's name of 061's Queue (Queue_Dsg6LDbSTKKNmL4xybMFXh): the last Frame Count inputs,
    /// the newest first; its Clear pin is called Reset now.
    /// </summary>
    public sealed class Queue_P<T> : Queue_Dsg6LDbSTKKNmL4xybMFXh<T>
    {
        Queue_P(NodeContext context) : base(context, NewIdentity(), new SpreadBuilder<T>())
        {
        }

        public static new Queue_P<T> Create(NodeContext Node_Context) => new Queue_P<T>(Node_Context);

        public static new Queue_P<T> CreateDefault() => new Queue_P<T>(NodeContext.Default);

        public Queue_P<T> Update(T Input, int Frame_Count, bool Reset, bool Insert, out Spread<T> Output)
        {
            base.Update(Input, Frame_Count, Reset, Insert, out Output);
            return this;
        }
    }
}
