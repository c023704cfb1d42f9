/*
 * Detects when a boolean input changes between calls, reporting a rising edge when it goes from
 * false to true and a falling edge when it goes from true to false. The only state is the input
 * seen on the previous call, which starts as false. Update reads that stored value, computes both
 * edge outputs, then stores the current input through __With__. Callers must keep the instance
 * Update returns, because an immutable context can hand back a new object.
 */
namespace _CoreLibBasics_.Control
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;
    using global::VL.Core;
    using global::VL.Core.CompilerServices;
    
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 60532u, PersistentId = "GJoUlOOEtqiM4g67HVecyr")]
    public class TogEdge_GJoUlOOEtqiM4g67HVecyr : global::VL.Core.VLObject
    {
        /// <summary>
        /// Holds the input from the previous Update; because it starts false, a first input of true
        /// reports an up edge.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 60534u, PersistentId = "GmJXxRNDVGiQd5Zl50YBcF", Name = "Old Value")]
        public bool Old_Value;
        
        public TogEdge_GJoUlOOEtqiM4g67HVecyr(global::VL.Core.NodeContext context, uint identity, bool Old_Value) : 
                base(context, identity)
        {
            this.Old_Value = Old_Value;
        }
        
        public global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr __With__(bool Old_Value)
        {
            // In an immutable context a new instance is made only when the value actually differs;
            // otherwise the same object is returned, and a mutable context overwrites the field in
            // place.
            if (Context.IsImmutable)
            {
                return (Old_Value != this.Old_Value) ? new TogEdge_GJoUlOOEtqiM4g67HVecyr(Context, Identity, Old_Value) : this;
            }
            else
            {
                this.Old_Value = Old_Value;
                return this;
            }
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr(Node_Context, VL.Core.VLObject.NewIdentity(), false);
        }
        
        public global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr Update(bool Value_In, out bool Up_Edge_Out, out bool Down_Edge_Out)
        {
            bool old_value;
            old_value = Old_Value;
            bool not;
            not = !old_value;
            bool and;
            // Up edge needs the input true and the old value false; for example old=false and
            // input=true gives up=true and down=false.
            and = (bool)(Value_In & not);
            bool not_2;
            not_2 = !Value_In;
            bool and_2;
            // Mirror of the up edge: old=true and input=false gives down=true, and equal old and
            // new values give false on both outputs.
            and_2 = (bool)(not_2 & old_value);
            Up_Edge_Out = and;
            Down_Edge_Out = and_2;
            // The new input is stored only after both edges are computed, since they must read the
            // previous value.
            return this.__With__(Value_In);
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr CreateDefault()
        {
            return new global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), false);
        }
        
        public static global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr __RunTogEdge(global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr Input_In)
        {
            bool Value_In;
            // Feeds a constant false, so from the default state both edge outputs stay false.
            Value_In = (bool)false;
            global::_CoreLibBasics_.Control.TogEdge_GJoUlOOEtqiM4g67HVecyr updated;
            updated = Input_In.Update(Value_In, out bool Up_Edge_Out, out bool Down_Edge_Out);
            return updated;
        }
    }
}
