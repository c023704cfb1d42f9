/*
 * Wraps one Firmata board configuration record (FirmataConfig_R) as a VL node whose Firmata_Config
 * field is rebuilt on every Update from analog pin indices, board pin indices and a pin count.
 * Create and CreateDefault make an instance with a fresh identity and seed the field with
 * FirmataConfig_R.CreateDefault(). Update and __WITH__ follow the same rule. In a mutable context
 * they overwrite the field and return this. In an immutable context they return this when the new
 * record equals the old one, and otherwise a copy that holds the new record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model;

namespace _VL_IO_Firmata_.IO.Firmata
{
    ///<summary>
    ///Firmata board configuration
    ///</summary>
    [Serializable]
    [VL.AppServices.CompilerServices.Element(TracingId = 401306u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "VmKEhsbLMUpNap7HozOuGk", Name = "FirmataConfig")]
    [Name("FirmataConfig")]
    [Smell(SymbolSmell.Pure)]
    public sealed class @FirmataConfig_VmKEhsbLMUpNap7HozOuGk
    	: PatchedObject,
          IDisposable
    {
        // Pin Outputs
        [VL.AppServices.CompilerServices.Element(TracingId = 401310u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "Ofaap0oSNaRNlpI7QeBAxM", Name = "Firmata Config")]
        public @FirmataConfig_R Firmata_Config;
        
        // Pin Inputs
        [CreateNew]
        [VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "JkyvNV9KmMtQWysciK3azr", Name = "Create")]
        [Smell(SymbolSmell.Initialization | SymbolSmell.Pure)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public static @FirmataConfig_VmKEhsbLMUpNap7HozOuGk Create([Pin("Node Context", PinVisibility.Hidden, false, PinGroupKind.None, 0)] NodeContext Node_Context)
        {
        	// Makes the instance with a new identity, then __Create__ sets the default record and
        	// returns that same object.
        	var self = new @FirmataConfig_VmKEhsbLMUpNap7HozOuGk(Node_Context, NewIdentity());
        	return self.__Create__(Node_Context);
        }
        
        [CreateDefault]
        [VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
        [Smell(SymbolSmell.Initialization | SymbolSmell.Pure)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public static @FirmataConfig_VmKEhsbLMUpNap7HozOuGk CreateDefault()
        {
        	// Same as Create but without a caller context, so NodeContext.Default is used.
        	var self = new @FirmataConfig_VmKEhsbLMUpNap7HozOuGk(NodeContext.Default, NewIdentity());
        	return self.__CreateDefault__();
        }
        
        [VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "FJYtO8Ja9AbNT6uzZIuIcS", Name = "Update")]
        [Smell(SymbolSmell.Initialization | SymbolSmell.Pure)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public @FirmataConfig_VmKEhsbLMUpNap7HozOuGk Update([Pin("Analog Pin Index", PinVisibility.Visible, false, PinGroupKind.None, 0)] IEnumerable<System.Byte> Analog_Pin_Index_In, [Pin("Board Pin Index", PinVisibility.Visible, false, PinGroupKind.None, 0)] IEnumerable<System.Byte> Board_Pin_Index_In, [Pin("Pin Count", PinVisibility.Visible, false, PinGroupKind.None, 0)] System.Int32 Pin_Count_In, [Pin("Firmata Config", PinVisibility.Visible, false, PinGroupKind.None, 0)] out @FirmataConfig_R Firmata_Config_Out)
        {
            // The sub-context is derived from this node's context and given to the new record it
            // creates.
            var @__subContext = this.__GetContext__().CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "V1znAk1Yca4OIC9KsSNq42", 401321);
            // A new record is built on every call, even when the inputs are unchanged. Join takes
            // board indices before analog indices, while this method's parameters list analog
            // first.
            var outputFirmata_Config = @FirmataConfig_R.Create(@__subContext).Join(Board_Pin_Index_In, Analog_Pin_Index_In, Pin_Count_In);
            Firmata_Config_Out = outputFirmata_Config;
            var @__overrideReturn = this;
            // An immutable context means this instance must not be modified, so the result is
            // either this or a copy.
            if (base.@__GetContext__().IsImmutable)
            {
            	// If the default equality comparer of FirmataConfig_R reports the new record equal
            	// to the stored one, this same instance is returned and its identity stays stable
            	// for callers.
            	if (EqualityComparer<global::_VL_IO_Firmata_.IO.Firmata.@FirmataConfig_R>.Default.Equals(outputFirmata_Config, this.@Firmata_Config))
            	{
            		@__overrideReturn = @__overrideReturn;
            	}
            	else
            	{
            		// The copy constructor takes the base state and the old record, which is then
            		// replaced on the copy only.
            		@__overrideReturn = new @FirmataConfig_VmKEhsbLMUpNap7HozOuGk(this);
            		@__overrideReturn.@Firmata_Config = outputFirmata_Config;
            	}
            }
            else
            {
            	// In a mutable context the field is overwritten in place and this instance is
            	// returned.
            	@Firmata_Config = outputFirmata_Config;
            }
            
            return @__overrideReturn;
        }
        
        [Smell(SymbolSmell.Initialization | SymbolSmell.Pure)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public @FirmataConfig_VmKEhsbLMUpNap7HozOuGk __Create__([Pin("Node Context", PinVisibility.Hidden, false, PinGroupKind.None, 0)] NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // creation nests too deeply.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var @__overrideReturn = this;
            	@Firmata_Config = FirmataConfig_R.CreateDefault();
            return @__overrideReturn;
        }
        
        [Smell(SymbolSmell.Initialization | SymbolSmell.Pure)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public @FirmataConfig_VmKEhsbLMUpNap7HozOuGk __CreateDefault__()
        {
            var @__nodeContext = NodeContext.Default;
            var @__overrideReturn = this;
            	@Firmata_Config = FirmataConfig_R.CreateDefault();
            return @__overrideReturn;
        }
        
        #region Job
        
        public void Dispose()
        {
        	var @context = base.@__GetContext__();
        }
        void IDisposable.Dispose()
        {
        	// Makes this object's service registry current only if none is set, keeps it current
        	// while the public Dispose runs, and releases it when the using block ends.
        	using (var subscription = base.@__GetServiceRegistry__().MakeCurrentIfNone())
        	{
        		this.Dispose();
        	}
        }
        
        #endregion Job
        
        #region Constructor
        public @FirmataConfig_VmKEhsbLMUpNap7HozOuGk() 
        {
        }
        
        public @FirmataConfig_VmKEhsbLMUpNap7HozOuGk(@NodeContext context, uint identity)
        	: base(context, identity)
        {
        }
        
        /// <summary>
        /// Used by Update and __WITH__ to build the changed copy in an immutable context. It
        /// assigns the other instance's Firmata_Config to this one.
        /// </summary>
        public @FirmataConfig_VmKEhsbLMUpNap7HozOuGk(@FirmataConfig_VmKEhsbLMUpNap7HozOuGk other)
        	: base(other)
        {
        	// Copy: Pins
        	this.Firmata_Config = other.Firmata_Config;
        }
        
        #endregion Constructor
        
        #region Methods
        
        /// <summary>
        /// "Firmata_Config" is the only key recognized here. Any other key returns null.
        /// </summary>
        protected override object __ReadProperty__(string key) => key == "Firmata_Config" ? Firmata_Config : null;

        protected override VL.Core.IVLObject @__With__(IReadOnlyDictionary<string, object> values)
        {
            // Sends dictionary-based updates through __WITH__, so they follow the same
            // equal-or-copy rules as Update. The current field is passed by ref alongside the
            // "Firmata_Config" key.
            return @__WITH__(values.@GetValueOrExisting("Firmata_Config", ref @Firmata_Config));
        }
        
        internal @FirmataConfig_VmKEhsbLMUpNap7HozOuGk @__WITH__(@FirmataConfig_R @Firmata_Config)
        {
            var @__overrideReturn = this;
            // Same decision as in Update: keep this, return a modified copy, or overwrite in
            // place, depending on the context's immutability and on equality.
            if (base.@__GetContext__().IsImmutable)
            {
            	if (EqualityComparer<_VL_IO_Firmata_.IO.Firmata.@FirmataConfig_R>.Default.Equals(@Firmata_Config, this.@Firmata_Config))
            	{
            		@__overrideReturn = @__overrideReturn;
            	}
            	else
            	{
            		@__overrideReturn = new @FirmataConfig_VmKEhsbLMUpNap7HozOuGk(this);
            		@__overrideReturn.@Firmata_Config = @Firmata_Config;
            	}
            }
            else
            {
            	this.@Firmata_Config = @Firmata_Config;
            }
            
            return @__overrideReturn;
        }
        
        #endregion Methods
    }
    
}
