/*
 * Represents a reference to a node definition (a user-defined process or an operation) or to a
 * region or definition kind, as a bundle symbol reference. The static fields are shared presets,
 * each built from one Choice that pairs a display name with a ChoiceKind. Resolution uses the base
 * class hooks that this class overrides: FilterByType keeps only node definitions, KindMatches
 * compares kinds, and MatchesChoice handles higher-order choices. ToString and GetBigInfoString
 * turn the reference into short and long display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;

using VL.Lang.Symbols;
using VL.Model;
using VL.Serialization;

namespace VL.Lang.Model
{
    /// <summary>
    /// This Reference describes a node which can be a user-defined process or an operation
    /// </summary>
    public class NodeReference
        : BundleSymbolReference
    {
        /// <summary>
        /// The NodeReference for the For Each Loop region
        /// </summary>
        public static readonly NodeReference ForEachRegionRef = new NodeReference("For Each Loop", ChoiceKind.ForEachLoopRegion);

        /// <summary>
        /// The NodeReference for the For Loop region
        /// </summary>
        public static readonly NodeReference ForLoopRegionRef = new NodeReference("Loop", ChoiceKind.ForLoopRegion);

        /// <summary>
        /// The NodeReference for the If region
        /// </summary>
        public static readonly NodeReference IfRegionRef = new NodeReference("If", ChoiceKind.IfRegion);

        /// <summary>
        /// The NodeReference for the Delegate region; like the other presets it is one shared
        /// static instance.
        /// </summary>
        public static readonly NodeReference DelegateRegionRef = new NodeReference("Delegate", ChoiceKind.DelegateRegion);

        /// <summary>
        /// The NodeReference for the Class Definition region
        /// </summary>
        public static readonly NodeReference ClassDefinitionRef = new NodeReference("Class Definition", ChoiceKind.ClassDefinition);

        /// <summary>
        /// The NodeReference for the Record Definition region
        /// </summary>
        public static readonly NodeReference RecordTypeRegionRef = new NodeReference("Record Definition", ChoiceKind.RecordDefinition);

        /// <summary>
        /// The NodeReference for the Process Definition region
        /// </summary>
        public static readonly NodeReference ProcessNodeRegionRef = new NodeReference("Process Definition", ChoiceKind.ProcessDefinition);

        /// <summary>
        /// The NodeReference for the Operation Definition region
        /// </summary>
        public static readonly NodeReference OperationDefinitionRef = new NodeReference("Operation Definition", ChoiceKind.OperationDefinition);

        /// <summary>
        /// The NodeReference for a Solution
        /// </summary>
        public static readonly NodeReference SolutionRef = new NodeReference(ChoiceKind.Solution);

        /// <summary>
        /// The NodeReference for a Document
        /// </summary>
        public static readonly NodeReference DocumentRef = new NodeReference(ChoiceKind.Document);


        public NodeReference()
            : base()
        {

        }

        /// <summary>
        /// Seeds the reference with a single Choice that holds both kind and name; the name-only
        /// and kind-only constructors chain here.
        /// </summary>
        public NodeReference(VL.Model.NameAndVersion name, ChoiceKind kind)
            : base()
        {
            AddChoice(new Choice(kind, name, false));
        }

        public NodeReference(VL.Model.NameAndVersion name)
            : this(name, ChoiceKind.AnyNode)
        {

        }

        /// <summary>
        /// Used by SolutionRef and DocumentRef, where only the kind matters; the name passed on is
        /// NameAndVersion.Empty.
        /// </summary>
        public NodeReference(ChoiceKind kind)
            : this(NameAndVersion.Empty, kind)
        {

        }

        public NodeReference(NodeReference other) : base(other)
        {

        }

        public NodeReference(ObjectReader reader) : base(reader)
        {

        }

        public override object Clone()
        {
            return new NodeReference(this);
        }

        /// <summary>
        /// True when some choice asks for a higher-order decision, which is the same set of kinds
        /// that MatchesChoice treats specially.
        /// </summary>
        public bool HasNodeOrRegionInfo => Choices.Any(c => c.Kind.IsHigherOrderKindDecision());

        protected override Choice FetchMainChoice()
        {
            // Takes the first choice whose kind is a node or region kind, so the earliest added
            // one wins; when there is none, the base DummyChoice stands in.
            var nodeKind = Choices.OfType<Choice>().FirstOrDefault(c => c.Kind.IsNode() || c.Kind.IsRegion());
            return nodeKind ?? DummyChoice;
        }

        protected override IEnumerable<VL.Lang.Symbols.ICategorizableSymbol> FilterByType(IEnumerable<INamedSymbol> symbols)
        {
            // Only symbols implementing INodeDefinitionSymbol remain candidates; type and other
            // symbols are dropped.
            return symbols.OfType<INodeDefinitionSymbol>();
        }
        protected override bool KindMatches(INamedSymbol node)
        {
            // The two kinds are compared by their ToString names, so only the member names have to
            // agree; UNDEFINED and AnyNode accept every symbol.
            if (Kind != ChoiceKind.UNDEFINED
                && Kind != ChoiceKind.AnyNode)
                return Kind.ToString() == node.Kind.ToString();
            else
                return true;
        }

        protected override bool MatchesChoice(IChoice c, ICategorizableSymbol symbol)
        {
            // For a higher-order choice on a node definition, a HigherOrderNode choice accepts the
            // node outright, while any other higher-order kind needs at least one input whose type
            // is an IFuncTypeSymbol; other cases use the base rule.
            if (symbol is INodeDefinitionSymbol n && c.Kind.IsHigherOrderKindDecision())
            {
                if (c.Kind != ChoiceKind.HigherOrderNode)
                    return n.Inputs.Any(i => i.Type is IFuncTypeSymbol);
                return true;
            }
            else
                return base.MatchesChoice(c, symbol);
        }


        public override string ToString()
        {
            string result;
            // Shows all category labels; with none but a recorded last-seen category, that is
            // shown instead, e.g. Name "Add", no categories, LastCategoryFullName "Math" gives
            // "Add [seen in Math]".
            var catLabels = this.Categories.Select(c => c.Label).ToArray();


            if (catLabels.None() && this.LastCategoryFullName != null)
            {
                catLabels = new string[] { $"seen in {this.LastCategoryFullName}" };
            }

            if (this.Version != null)
            {
                result = $"{Name} ({Version}) [{String.Join(", ", catLabels)}]";
            }
            else
                result = $"{Name} [{String.Join(", ", catLabels)}]";
            return result;
        }

        /// <summary>
        /// Unlike ToString, this leaves out the brackets when there are no categories and adds a
        /// "last seen in" block after a blank line, with one line each for whichever of category,
        /// file and package are set.
        /// </summary>
        internal object GetBigInfoString()
        {
            string result;
            var catLabels = this.Categories.Select(c => c.Label).ToArray();

            var cats = catLabels
                                 .Any()
                                 ? $" [{String.Join(", ", catLabels)}]" : "";
            if (this.Version != null)
            {
                result = $"{Name} ({Version})" + cats;
            }
            else
                result = $"{Name}" + cats;

            if (this.LastCategoryFullName != null || this.LastSymbolSource != null || this.LastPackageId != null)
            {
                result += Environment.NewLine + Environment.NewLine + "last seen in";
                if (this.LastCategoryFullName != null)
                    result += Environment.NewLine + $"category: {this.LastCategoryFullName}";
                if (this.LastSymbolSource != null)
                    result += Environment.NewLine + $"file: {this.LastSymbolSource}";
                if (this.LastPackageId != null)
                    result += Environment.NewLine + $"packet: {this.LastPackageId}";

            }
            return result;
        }
    }
}
