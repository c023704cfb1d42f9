/*
 * Counts calls as an int that starts at 0: Count adds one and Reset sets 0. Both go through
 * __With__, which in an immutable context returns a new instance with the same context and
 * identity only when the count actually changes, and otherwise writes the field in place.
 */
namespace _CoreLibBasics_.Animation.FrameBased
{
    /// <summary>
    /// Frame counter: Count adds one, Reset goes back to 0, GetValue reads the count.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "BTu2lIk3ErHQUOIIjwJYCm")]
    public class FrameCounter_BTu2lIk3ErHQUOIIjwJYCm : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Value")]
        public int Value;

        public FrameCounter_BTu2lIk3ErHQUOIIjwJYCm(global::VL.Core.NodeContext context, uint identity, int Value) : base(context, identity)
        {
            this.Value = Value;
        }

        public FrameCounter_BTu2lIk3ErHQUOIIjwJYCm __With__(int Value)
        {
            if (Context.IsImmutable)
                return Value != this.Value ? new FrameCounter_BTu2lIk3ErHQUOIIjwJYCm(Context, Identity, Value) : this;
            this.Value = Value;
            return this;
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static FrameCounter_BTu2lIk3ErHQUOIIjwJYCm Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new FrameCounter_BTu2lIk3ErHQUOIIjwJYCm(Node_Context, VL.Core.VLObject.NewIdentity(), 0);
        }

        /// <summary>
        /// Each call adds exactly one, so three calls after Create read 3; the caller has to keep
        /// the returned instance for the next call.
        /// </summary>
        public FrameCounter_BTu2lIk3ErHQUOIIjwJYCm Count() => __With__(Value + 1);

        public FrameCounter_BTu2lIk3ErHQUOIIjwJYCm Reset() => __With__(0);

        public FrameCounter_BTu2lIk3ErHQUOIIjwJYCm GetValue(out int Value_Out)
        {
            Value_Out = Value;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static FrameCounter_BTu2lIk3ErHQUOIIjwJYCm CreateDefault()
        {
            return new FrameCounter_BTu2lIk3ErHQUOIIjwJYCm(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), 0);
        }
    }
}
