/*
 * Holds one boolean that starts false and offers three operations on it: inverting it, setting it
 * back to a shared static value, and reading it without changing it. Every operation that changes
 * the value goes through __With__, so in an immutable context a changed value yields a new
 * instance. Calls must therefore be chained on the returned object, which is how __RunToggle runs
 * Flip, then Reset, then GetValue. Because Reset runs last among the changing calls, the value
 * read at the end is the static slot's value, whatever Flip produced.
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
    using global::VL.Lib.Basics.Resources;
    using global::Xenko.Core.Mathematics;
    
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 60575u, PersistentId = "NRtjXBFlZv8LkW1dAEOgnz")]
    public class Toggle_NRtjXBFlZv8LkW1dAEOgnz : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(TracingId = 60577u, PersistentId = "DpPJfdrEXXlLTS2pS22ygS")]
        public bool Value;
        
        public Toggle_NRtjXBFlZv8LkW1dAEOgnz(global::VL.Core.NodeContext context, uint identity, bool Value) : 
                base(context, identity)
        {
            this.Value = Value;
        }
        
        public global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz __With__(bool Value)
        {
            // Immutable contexts get a copy only when the value differs; mutable contexts write
            // the field and return the same object.
            if (Context.IsImmutable)
            {
                return (Value != this.Value) ? new Toggle_NRtjXBFlZv8LkW1dAEOgnz(Context, Identity, Value) : this;
            }
            else
            {
                this.Value = Value;
                return this;
            }
        }
        
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz(Node_Context, VL.Core.VLObject.NewIdentity(), false);
        }
        
        /// <summary>
        /// Inverts the stored value, so false becomes true and true becomes false.
        /// </summary>
        public global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz Flip()
        {
            bool value;
            value = Value;
            bool not;
            not = !value;
            return this.__With__(not);
        }
        
        public global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz Reset()
        {
            bool _out;
            // Reset takes its value from the static slot rather than a per-instance default, so
            // changing the slot changes what Reset gives on every instance.
            _out = __slot_Cfea0j635YSNVstvLD9mZo;
            return this.__With__(_out);
        }
        
        public global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz GetValue(out bool Value_Out)
        {
            bool value;
            value = Value;
            Value_Out = value;
            // Only reads the value and returns this unchanged.
            return this;
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz CreateDefault()
        {
            return new global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), false);
        }
        
        public static global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz __RunToggle(global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz Input_In)
        {
            global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz flip;
            flip = Input_In.Flip();
            global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz reset;
            // Reset overwrites the flipped value, so Value_Out ends up equal to the slot value,
            // which is false unless the slot has been changed.
            reset = flip.Reset();
            global::_CoreLibBasics_.Control.Toggle_NRtjXBFlZv8LkW1dAEOgnz getValue;
            getValue = reset.GetValue(out bool Value_Out);
            return getValue;
        }
        
        /// <summary>
        /// Static, so one value is shared by all instances and serves as the reset target; it
        /// starts false.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 60587u, PersistentId = "Cfea0j635YSNVstvLD9mZo")]
        public static bool __slot_Cfea0j635YSNVstvLD9mZo = false;
    }
}
