using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.PublicAPI
{
    /// <summary>
    /// <para>
    /// Info object for data pads, pins and other control points.  
    /// </para>
    /// <para>
    /// It exposes direct access to all syntactic models properties as well as a collection of deduced properties that require the compiler and hence only some of which are serializable.
    /// </para>
    /// </summary>
    internal sealed class DataHubInfo : CommonStaticInfos, IDataHubInfo
    {
        /// <summary>
        /// Element and the deduced properties are not set here. They start out null, false or
        /// default until assigned after construction.
        /// </summary>
        public DataHubInfo(PreCompilation compilation)
            :base(compilation)
        {
        }
        
        /// <summary>
        /// Raw syntactic underlying data pad.
        /// </summary>
        public DataHub Element { get; internal set; }

        /// <summary>
        /// DataPad name. If this Info refers to a pin it'll be the name of the underlying [f:vl.flowbox.iobox] or null if no IOBox is created.
        /// Deduced.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Compiletime type of this data hub.
        /// Deduced.
        /// </summary>
        public ITypeSymbol CompiletimeType { get; set; }
        
        /// <summary>
        /// Constant type of this data hub.
        /// Deduced.
        /// </summary>
        public IConcreteTypeSymbol ConstantType { get; set; }

        /// <summary>
        /// Value of this data hub.
        /// Deduced.
        /// </summary>
        public object Value { get; set; }
        
        /// <summary>
        /// Default value of this data hub.
        /// Deduced.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Whether or not this data hub has a default value.
        /// Deduced.
        /// </summary>
        public bool HasDefaultValue { get; set; }

        /// <summary>
        /// Whether or not this data hub has a constant value.
        /// Deduced.
        /// </summary>
        public bool HasConstantValue { get; set; }

        /// <summary>
        /// Whether or not this data hub could have a constant value, if the CV would be set.
        /// Deduced.
        /// </summary>
        public bool CanHaveConstantValue { get; set; }
        
        /// <summary>
        /// Whether or not the source node of this hub is an input pin, and the hub itself allows constant values.
        /// Deduced.
        /// </summary>
        public bool IsInput { get; set; }
        
        /// <summary>
        /// Whether or not this data hub referes to a node that has the VL.Core.OptionalConstantTypeAttribute.
        /// Supported for nodes, controlpoints and pins.
        /// Deduced.
        /// </summary>
        public bool IsOptional { get; set; }

        /// <summary>
        /// The name of the referenced element that this info represents. E.g "Pad" or "Pin" or "Node"
        /// Deduced.
        /// </summary>
        public override string ElementName 
        {
            // Checks run from most specific to least specific, and the first match wins. A control
            // point that refers to a hub is labelled "Pin" before its accumulator or splicer flags
            // are looked at.
            get
            {
                // Control points never reach the checks below. Every ControlPoint returns one of
                // the four labels in this block, even if it carries PinFlag or is an IOBox.
                if (Element is ControlPoint cp) 
                {
                    // A referenced hub takes precedence, so a control point that is both an
                    // accumulator and linked to a hub is shown as "Pin", not "Accumulator".
                    if (cp.ReferencedHub != null)
                        return "Pin";
                    else if (cp.Kind.HasFlag(ElementKind.AccumulatorControlPoint))
                        return "Accumulator";
                    else if (cp.Kind.HasFlag(ElementKind.SplicerControlPoint))
                        return "Splicer";
                    else
                        return "Control Point";
                }

                // PinFlag is tested with HasFlag, so any kind that includes this bit counts as a
                // pin regardless of its other bits.
                if (Element.Kind.HasFlag(ElementKind.PinFlag))
                    return "Pin";
                
                // The IOBox check runs only for non-pin hubs, so a pin whose hub is also an IOBox
                // is still labelled "Pin".
                if (Element.IsIOBox())
                    return "IOBox";

                // Fallback for any hub that is neither a control point, a pin nor an IOBox.
                return "Pad";
            }
        }
    }
}
