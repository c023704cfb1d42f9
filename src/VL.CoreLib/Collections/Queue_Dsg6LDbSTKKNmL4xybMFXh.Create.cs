using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    /// <summary>
    /// Create and CreateDefault without a witness, as the older callers (055) call them: the empty
    /// starting builder is a new SpreadBuilder.
    /// </summary>
    public partial class Queue_Dsg6LDbSTKKNmL4xybMFXh<T>
    {
        public static Queue_Dsg6LDbSTKKNmL4xybMFXh<T> Create(VL.Core.NodeContext Node_Context) => Create<NewSpreadBuilder>(Node_Context);

        public static Queue_Dsg6LDbSTKKNmL4xybMFXh<T> CreateDefault() => CreateDefault<NewSpreadBuilder>();

        struct NewSpreadBuilder : _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<SpreadBuilder<T>>
        {
            public void CreateDefault(out SpreadBuilder<T> Output_Out) => Output_Out = new SpreadBuilder<T>();
        }
    }
}
