/*
 * A one-bit latch node: Set and Reset write the stored state through __With__, GetState reads it,
 * and every call returns the instance the caller must keep for the next call. Create and
 * CreateDefault both start the state at false.
 */
namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Set/reset latch: Set turns the state on, Reset turns it off, GetState reads it.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "CJjTkCTbntqL2s5d9CL0vC")]
    public class FlipFlop_CJjTkCTbntqL2s5d9CL0vC : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "State")]
        public bool State;

        public FlipFlop_CJjTkCTbntqL2s5d9CL0vC(global::VL.Core.NodeContext context, uint identity, bool State) :
                base(context, identity)
        {
            this.State = State;
        }

        /// <summary>
        /// In an immutable context a changed state yields a new instance with the same context and
        /// identity, while an unchanged one returns this; otherwise the field is overwritten in
        /// place.
        /// </summary>
        public FlipFlop_CJjTkCTbntqL2s5d9CL0vC __With__(bool State)
        {
            if (Context.IsImmutable)
            {
                return (State != this.State) ? new FlipFlop_CJjTkCTbntqL2s5d9CL0vC(Context, Identity, State) : this;
            }
            else
            {
                this.State = State;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static FlipFlop_CJjTkCTbntqL2s5d9CL0vC Create(global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // creation recurses too deeply.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new FlipFlop_CJjTkCTbntqL2s5d9CL0vC(Node_Context, VL.Core.VLObject.NewIdentity(), false);
        }

        public FlipFlop_CJjTkCTbntqL2s5d9CL0vC Set() => this.__With__(true);

        public FlipFlop_CJjTkCTbntqL2s5d9CL0vC Reset() => this.__With__(false);

        public FlipFlop_CJjTkCTbntqL2s5d9CL0vC GetState(out bool State_Out)
        {
            State_Out = State;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static FlipFlop_CJjTkCTbntqL2s5d9CL0vC CreateDefault()
        {
            return new FlipFlop_CJjTkCTbntqL2s5d9CL0vC(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), false);
        }
    }
}
