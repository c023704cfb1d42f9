/*
 * Defines IChoice, one entry in a reference's choice list, and Choice, its main implementation: a
 * kind plus a versioned name with a label computed once and then cached, serialization and value
 * equality. PinReference and SignatureReference override ComputeLabel to render a pin with
 * modifier and type, or a comma-separated list of pins. NodeRefHelpers maps element kinds to the
 * fixed sticky choice that heads a node reference, and normalizes a ChoiceBasedNodeReference's
 * choice list when a node reference is created.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using VL.Lang.Symbols;
using VL.Model.Serialization;

namespace VL.Model
{
    /// <summary>
    /// A connection item or a category.
    /// </summary>
    public interface IChoice : ICloneable
    {
        ElementKind Kind { get; }
        TextSpanList Label { get; }
        bool Fixed { get; }
        string SortKey { get; }

        bool Favor { get; }
        int? Weight { get; }
        ImmutableArray<string> Tags { get; }
    }

    /// <summary>
    /// The default bodies of IChoice's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IChoiceDefaults
    {
        /// <summary>
        /// AssemblyReference and FullNameCategoryReference forward their Tags here and so always
        /// report an empty array.
        /// </summary>
        public static ImmutableArray<string> Tags(IChoice self) => ImmutableArray<string>.Empty;
    }

    /// <summary>
    /// Combination of kind and name - acts as reference pointing to a member of the environment of a node or service.
    /// </summary>
    /// <remarks>
    /// This type is available on all implementations and hence should be serializable.
    /// </remarks>
    public class Choice : IChoice, ICloneable, IObjectWriteable, VL.Core.ITaggedInfo, IEquatable<Choice>
    {
        public readonly NameAndVersion Name;
        public ElementKind Kind { get; set; }

        TextSpanList FLabel;
        /// <summary>
        /// Computed on first read and cached, so later changes to what ComputeLabel reads do not
        /// show up in Label.
        /// </summary>
        public TextSpanList Label => FLabel ?? (FLabel = ComputeLabel());
        /// <summary>
        /// Allowed only while no label has been computed or set; reading Label first makes this
        /// throw.
        /// </summary>
        public void SetLabel(TextSpanList value)
        {
            if (FLabel != null)
                throw new Exception("label already set");

            FLabel = value;
        }

        protected virtual TextSpanList ComputeLabel()
        {
            return new TextSpanList(new TextSpan(Name));
        }

        public bool Fixed { get; set; }
        public string SortKey { get; private set; }
        public int? Weight { get; set; }
        public string Summary { get; }
        public string Remarks { get; }
        public ImmutableArray<string> Tags { get; } 
        public bool Favor { get; set; } = false;
        internal (VL.Lang.Symbols.INodeDefinitionSymbol, IConcreteTypeSymbol, int, bool) Symbol { get; set; }

        public Choice(ElementKind kind, string name, string sortKey = null, bool Fixed = false, string description = null, IEnumerable<string> tags = null)
            : this(kind, (NameAndVersion)name, sortKey, Fixed, description, tags)
        {
        }

        /// <summary>
        /// Without an explicit sortKey the name part is used, followed by a space and the version
        /// part when the name has a version; null tags become an empty array.
        /// </summary>
        public Choice(ElementKind kind, NameAndVersion name = default, string sortKey = null, bool Fixed = false, string description = null, IEnumerable<string> tags = null)
        {
            this.Kind = kind;
            this.Name = name;
            this.Fixed = Fixed;
            this.SortKey = sortKey ?? (name.HasVersion ? name.NamePart + " " + name.VersionPart : name.NamePart);
            this.Summary = description;
            this.Tags = tags is object ? ImmutableArray.ToImmutableArray(tags) : ImmutableArray<string>.Empty;
        }

        /// <summary>
        /// Copies only Name, Kind and Fixed; the label is recomputed on demand and the other
        /// members keep their defaults.
        /// </summary>
        public Choice(Choice other)
        {
            this.Name = other.Name;
            this.Kind = other.Kind;
            this.Fixed = other.Fixed;
        }

        /// <summary>
        /// Reads the same three properties WriteTo writes; missing ones fall back to None, a
        /// default name and false.
        /// </summary>
        public Choice(ObjectReader reader)
        {
            this.Kind = reader.ReadProperty<ElementKind>(nameof(Kind), ElementKind.None);
            this.Name = reader.ReadProperty<NameAndVersion>(nameof(Name), default(NameAndVersion));
            this.Fixed = reader.ReadProperty<bool>(nameof(Fixed), false);
        }

        public virtual void WriteTo(ObjectWriter writer)
        {
            writer.WritePropertyFlat(nameof(Kind), this.Kind);
            writer.WritePropertyFlat(nameof(Name), this.Name);
            writer.WritePropertyFlat(nameof(Fixed), this.Fixed);
        }

        public virtual object Clone()
        {
            return new Choice(this);
        }

        /// <summary>
        /// Kinds carrying OperationCallFlag or ProcessFlag all print as "Node"; other kinds print
        /// their enum text.
        /// </summary>
        string NodesRenderTheSame()
        {
            if (Kind.HasFlagFast(ElementKind.OperationCallFlag) || Kind.HasFlagFast(ElementKind.ProcessFlag))
                return "Node";
            else
                return Kind.ToString();
        }

        public override string ToString()
        {
            var k = NodesRenderTheSame();
            if (Favor)
                return $"{k} | {Label}aaa";
            else
                return $"{k} | {Label}";
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Choice);
        }

        /// <summary>
        /// Value equality over Kind, Name and Fixed only; label, sort key, weight, favor and tags
        /// are ignored. GetHashCode uses Name alone, which equal choices always share.
        /// </summary>
        public bool Equals(Choice other)
        {
            if (object.ReferenceEquals(this, other))
                return true;
            if (other is null)
                return false;

            return Kind == other.Kind && Name == other.Name && Fixed == other.Fixed;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public static bool operator ==(Choice a, Choice b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if (a is null)
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(Choice a, Choice b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// A choice for a pin, carrying an optional data type and a parameter modifier that both appear
    /// in its label.
    /// </summary>
    public class PinReference : Choice
    {
        public ITypeSymbolReference DataTypeReference { get; set; }
        public ParameterModifier ParameterModifier { get; set; }

        protected override TextSpanList ComputeLabel()
        {
            var label = new TextSpanBuilder(Name);

            if (ParameterModifier != ParameterModifier.None && ParameterModifier != ParameterModifier.@return)
                label = $"{ParameterModifier} {label}";

            if (DataTypeReference != null)
                label.Add(TextSpan.DimmedSpan(" : " + DataTypeReference.CompactRendering));

            return label.ToTextSpan();
        }

        public PinReference(string name)
            : base(ElementKind.PinFlag, name)
        {
        }

        /// <summary>
        /// The data type reference object is shared with other, not cloned.
        /// </summary>
        public PinReference(PinReference other)
            : base(other)
        {
            DataTypeReference = other.DataTypeReference;
            ParameterModifier = other.ParameterModifier;
        }

        internal PinReference(ObjectReader reader)
            : base(reader)
        {
            DataTypeReference = reader.ReadProperty<ITypeSymbolReference>(nameof(DataTypeReference), null);
            ParameterModifier = reader.ReadProperty<ParameterModifier>(nameof(ParameterModifier), ParameterModifier.None);
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);

            // DataTypeReference is written without a default, the modifier with None as default,
            // matching what the reader falls back to.
            writer.WriteProperty(nameof(DataTypeReference), DataTypeReference);
            writer.WriteProperty(nameof(ParameterModifier), ParameterModifier, ParameterModifier.None);
        }

        public override object Clone()
        {
            return new PinReference(this);
        }
    }

    /// <summary>
    /// Has an empty name, so equality and hash code inherited from Choice look at kind and Fixed
    /// but not at Pins.
    /// </summary>
    public class SignatureReference : Choice
    {
        public System.Collections.Immutable.ImmutableArray<PinReference> Pins;

        public SignatureReference(System.Collections.Immutable.ImmutableArray<PinReference> pins, ElementKind elementKind) : base(elementKind, NameAndVersion.Empty)
        {
            Pins = pins;
        }

        /// <summary>
        /// Joins pin labels with ", " while keeping each pin's span styles, since
        /// TextSpanBuilder.Add merges neighbouring spans of the same idea. Pins "x" and "y" with a
        /// dimmed " : T" give one normal span "x, y" followed by the dimmed " : T". Pins are read
        /// only on the first Label access.
        /// </summary>
        protected override TextSpanList ComputeLabel()
        {
            var sb = new TextSpanBuilder();
            int i = 0;
            foreach (var pin in Pins)
            {
                if (i > 0)
                    sb.Add(new TextSpan(", "));
                foreach (var span in pin.Label.Spans)
                    sb.Add(span);
                i++;
            }
            return sb.ToTextSpan();
        }
    }

    public static class NodeRefHelpers
    {
        /// <summary>
        /// The master-patch-region test runs first, so it decides whenever both tests would hold.
        /// The tags argument is default, i.e. null, so the resulting Tags are empty.
        /// </summary>
        public static Choice GetStickyChoice(this ElementKind k)
        {
            if (NodeKindHelper.IsAnyMasterPatchRegion(k))
            {
                return new Choice(ElementKind.StatefulRegion, "Region (Stateful)", null, true, null, default);
            }
            else if (NodeKindHelper.IsAnyRegion(k))
            {
                return new Choice(ElementKind.RegionFlag, "Region (Stateless)", null, true, null, default);
            }
            else
            {
                return new Choice(ElementKind.NodeFlag, "Node", null, true, null, default);
            }
        }

        /// <summary>
        /// Same classification and test order as GetStickyChoice, returned as an enum value.
        /// </summary>
        public static StickyChoiceType ToStickyChoiceType(this ElementKind k)
        {
            if (NodeKindHelper.IsAnyMasterPatchRegion(k))
            {
                return StickyChoiceType.MasterRegion;
            }
            else if (NodeKindHelper.IsAnyRegion(k))
            {
                return StickyChoiceType.IndyRegion;
            }
            else
            {
                return StickyChoiceType.Node;
            }
        }

        /// <summary>
        /// Normalizes the choices of a node reference, guaranteeing an operation for node definitions without process.
        /// Tries to infere the node kind from the given node definition.
        /// </summary>
        /// <param name="nodeRef">The reference to normalize, expected to be node definition reference</param>
        /// <param name="node">The node definition corresponding to the given ChoiceReference</param>
        public static void NormalizeNodeReferenceOnCreation(this ChoiceBasedNodeReference nodeRef, INodeDefinitionSymbol node)
        {
            // Sticky
            var sticky = nodeRef.Choices.SingleOrDefault(c => c.Fixed);
            // SingleOrDefault throws when more than one choice is Fixed. A missing sticky choice
            // is built only when a node with application kinds is given, from its last application
            // kind, and is placed first.
            if (sticky is null && node != null && node.ApplicationKinds.Any())
            {
                sticky = node.ApplicationKinds.LastOrDefault().GetStickyChoice();
                nodeRef.InsertChoice(0, sticky);
            }
            
            // A node choice of the node browser carries the applications the browser offers (NodeAppApplication ...), bits
            // no document holds: the reference keeps the node's application kind (e.g. OperationNode) instead.
            if (node != null && node.ApplicationKinds.Any())
                nodeRef.SetChoices(nodeRef.Choices.Select(c => c is Choice choice && !choice.Fixed && c.Kind.HasFlagFast(ElementKind.NodeAppApplication)
                    ? new Choice(node.ApplicationKinds.LastOrDefault(), choice.Name) : c).ToList());

            // Operation / Process
            if (nodeRef.Choices.FirstOrDefault(c => c.Kind.HasFlagFast(ElementKind.OperationFlag) || c.Kind.HasFlagFast(ElementKind.ProcessFlag)) is null)
            {
                // Check for app
                var existingApp = nodeRef.Choices.FirstOrDefault(c => c.Kind.HasFlagFast(ElementKind.ApplicationFlag));
                // With no node the fallback is OperationFlag; a node whose ApplicationKinds is
                // empty yields ElementKind's default value here.
                var applicationKind = node != null ? node.ApplicationKinds.LastOrDefault() : ElementKind.OperationFlag;

                // Node def given by name (without app categories)
                if (existingApp is null)
                {
                    // Returning here also skips the final reorder, so a reference that names a
                    // definition without any application choice keeps its order.
                    if (nodeRef.Choices.FirstOrDefault(c => c.Kind.IsAnyDefinition()) is object)
                        return;

                    // The added choice is named "process" when the kind carries ProcessFlag,
                    // otherwise "operation".
                    nodeRef.AddChoice(new Choice(applicationKind, applicationKind.HasFlagFast(ElementKind.ProcessFlag) ? "process" : "operation"));
                }
                // Node reference has already the *main* node definition
                // The logic here is the opposite, we're here by the fact
                // that we cannot find an operation reference
                else
                {
                    // A Choice is changed in place: only the operation, process and atomic-app
                    // bits of the application kind are ORed into its kind and its other bits stay.
                    // Any other IChoice is removed and replaced by a new operation or process
                    // choice.
                    if (existingApp is Choice appChoice)
                    {
                        // Change kind by mask
                        appChoice.Kind |= applicationKind & (ElementKind.OperationFlag | ElementKind.ProcessFlag | ElementKind.AtomicAppFlag);
                    }
                    else
                    {
                        // Remove the application, add new operation / process
                        nodeRef.RemoveChoice(existingApp);
                        nodeRef.AddChoice(new Choice(applicationKind, applicationKind.HasFlagFast(ElementKind.ProcessFlag) ? "process" : "operation"));
                    }
                }
            }

            // Reorder
            nodeRef.SetChoices(from c in nodeRef.Choices
                               orderby
                                c.Fixed ? -1
                                        : c is IContainerReference ? 0
                                        : 1
                               select c);
        }
    }
}
