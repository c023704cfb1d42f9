/*
 * A one-value store read before it is written each frame: GetValue hands out the stored value and
 * SetValue replaces it, so a value set on one frame is read on the next when GetValue runs first.
 * State carries on through the returned instance, which callers must keep.
 */
namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Frame delay: GetValue returns the value SetValue stored on the previous frame (the initial
    /// value before that).
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "VYPkCl1PIexL9IROxeL6ju")]
    public class FrameDelay_VYPkCl1PIexL9IROxeL6ju<T> : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Value")]
        public T Value;

        public FrameDelay_VYPkCl1PIexL9IROxeL6ju(global::VL.Core.NodeContext context, uint identity, T Value) :
                base(context, identity)
        {
            this.Value = Value;
        }

        public FrameDelay_VYPkCl1PIexL9IROxeL6ju<T> __With__(T Value)
        {
            if (Context.IsImmutable)
            {
                // Uses the default equality comparer of T, so a reference type without its own
                // Equals gives a new instance for a distinct object even when the contents match.
                return !global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Value, this.Value)
                    ? new FrameDelay_VYPkCl1PIexL9IROxeL6ju<T>(Context, Identity, Value) : this;
            }
            else
            {
                this.Value = Value;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static FrameDelay_VYPkCl1PIexL9IROxeL6ju<T> Create(global::VL.Core.NodeContext Node_Context, T Initial_Value)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new FrameDelay_VYPkCl1PIexL9IROxeL6ju<T>(Node_Context, VL.Core.VLObject.NewIdentity(), Initial_Value);
        }

        public FrameDelay_VYPkCl1PIexL9IROxeL6ju<T> GetValue(out T Delayed_Value_Out)
        {
            // Only reads, so calling it twice in one frame gives the same value until SetValue
            // runs.
            Delayed_Value_Out = Value;
            return this;
        }

        public FrameDelay_VYPkCl1PIexL9IROxeL6ju<T> SetValue(T Value_In) => this.__With__(Value_In);

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static FrameDelay_VYPkCl1PIexL9IROxeL6ju<T> CreateDefault()
        {
            // Starts from default(T), e.g. 0 or null, whereas Create takes an explicit initial
            // value.
            return new FrameDelay_VYPkCl1PIexL9IROxeL6ju<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), default(T));
        }
    }
}
