/*
 * A pin on a node. The direction given at construction fixes it as either an input and sink, or an
 * output and source. Index and Group control ordering and replication of grouped pins. Definition,
 * UnspecializedVersion, RelatedPin and RelatedPads link the pin to matching symbols elsewhere.
 * Specialize and Instantiate derive a new pin from this one for a specialized definition or for an
 * application, substituting types through type mappings and setting the back-references. Help and
 * layer information are taken from the owner or from the pins this one is derived from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Model;

namespace VL.Lang.Symbols
{
    public class Pin : DataHub
    {
        /// <summary>
        /// These are the standard names of well-known pins.
        /// </summary>
        public const string ITERATION_COUNT = "Iteration Count";
        public const string MAIN_IN = "Input";
        public const string MAIN_OUT = "Output";
        public const string CONDITION = "Condition";
        public const string FUNCTIONALITY = "Functionality";
        public const string ENABLED = "Enabled";

        private Node FOwner;
        private ushort FIndex;
        private ushort FGroup;
        private Pin FDefinition;
        private Pin FUnspecializedVersion;
        private bool FIsEnabledPin;
        private Pin FRelatedPin;
        /// <summary>
        /// The list is created with the pin, so Copy can append to it straight away. Freeze later
        /// wraps it read-only.
        /// </summary>
        private IList<Pad> FRelatedPads = new List<Pad>();

        /// <summary>
        /// The four direction flags are derived from isInput alone, so an input is always a sink
        /// and an output is always a source.
        /// </summary>
        public Pin(Node owner, bool isInput, ushort index) : base(DataHubType.Pin)
        {
            Owner = owner;
            IsInput = isInput;
            IsOutput = !isInput;
            IsSink = isInput;
            IsSource = !isInput;
            Index = index;
        }

        public void Copy(Pin pin)
        {
            base.Copy(pin);

            Owner = pin.Owner;
            Index = pin.Index;
            Group = pin.Group;
            Definition = pin.Definition;
            UnspecializedVersion = pin.UnspecializedVersion;
            IsEnabledPin = pin.IsEnabledPin;
            RelatedPads.AddRange(pin.RelatedPads);
            RelatedPin = pin.RelatedPin;
        }

        public Node Owner
        {
            get { return FOwner; }
            set { ThrowIfFrozen(); FOwner = value; }
        }

        public ushort Index
        {
            get { return FIndex; }
            set {  ThrowIfFrozen(); FIndex = value; }
        }

        public ushort Order
        {
            get
            {
                // The definition's order goes in the high byte and this index in the low byte. For
                // example, Definition.Order 2 and Index 3 give (2 << 8) | 3 = 515. The ordering
                // holds only while both values stay below 256, because of the ushort cast.
                if (Definition != null)
                    return (ushort)((Definition.Order << 8) | Index);
                else
                    return Index;
            }
        }

        public ushort Group
        {
            get { return FGroup; }
            set { ThrowIfFrozen(); FGroup = value; }
        }

        public Pin Definition
        {
            get { return FDefinition; }
            set { ThrowIfFrozen(); FDefinition = value; }
        }

        public bool IsInGroup
        {
            get { return Group > 0; }
        }

        /// <summary>
        /// This is true for the grouped pin whose index equals its group number, for example Group
        /// 2 with Index 2. That pin is the template.
        /// </summary>
        public bool ToBeReplicated
        {
            get { return IsInGroup && Index == Group; }
        }

        public bool IsReplicated
        {
            // This is true for an added copy whose definition pin is the template and whose index
            // is past the group number. For example, Group 2 with Index 4 counts when the
            // definition pin is the template.
            get { return Definition != null && Definition.ToBeReplicated && Index > Group; }
        }

        public NodeType NodeType
        {
            // This reads the owner directly, so it requires Owner to be set.
            get { return Owner.NodeType; }
        }

        public VLPin VLPinForMainThread
        {
            get { return Source as VLPin; }
        }

        public Pin UnspecializedVersion
        {
            get { return FUnspecializedVersion; }
            set { ThrowIfFrozen(); FUnspecializedVersion = value; }
        }

        public bool IsSpecialized
        {
            get { return UnspecializedVersion != null; }
        }

        public bool IsEnabledPin
        {
            get { return FIsEnabledPin; }
            set { ThrowIfFrozen(); FIsEnabledPin = value; }
        }

        public IList<Pad> RelatedPads
        {
            get { return FRelatedPads; }
        }

        public Pin RelatedPin
        {
            get { return FRelatedPin; }
            set { ThrowIfFrozen(); FRelatedPin = value; }
        }

        public override void Freeze()
        {
            var list = FRelatedPads as List<Pad>;
            if (list != null)
                FRelatedPads = list.AsReadOnly();

            base.Freeze();
        }

        public override string Help
        {
            get
            {
                // The lookup order is the unspecialized pin, then the definition pin, then this
                // pin's own help text.
                if (UnspecializedVersion != null)
                    return UnspecializedVersion.Help;

                if (Definition != null)
                    return Definition.Help;

                return base.Help;
            }
            set
            {
                base.Help = value;
            }
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override Layer AssociatedLayer
        {
            get
            {
                // Only owners that implement ILayerable, such as OperationApplication, supply a
                // layer. For any other owner the result is null.
                var layerable = Owner as ILayerable;
                if (layerable != null)
                    return layerable.Layer;

                return null;
            }
        }

        public override Layer AssociatedStyleDefiningLayer
        {
            get
            {
                var layerable = Owner as ILayerable;
                if (layerable != null)
                    return layerable.StyleDefiningLayer;

                return null;
            }
        }

        internal Pin Specialize(ConcreteType specializedStateType, OperationDefinition specializedNode, IEnumerable<TypeMapping> typeMappings)
        {
            // Copy overwrites Owner with this pin's owner, so Owner is set again afterwards. State
            // pins take the specialized state type. Every other pin needs a non-null Type to clone
            // with the mappings.
            var result = new Pin(specializedNode, IsInput, Index);
            result.Copy(this);
            result.Type = IsState 
                ? specializedStateType 
                : this.Type.CreateCloneBySubstitution(typeMappings);
            result.Owner = specializedNode;
            result.UnspecializedVersion = this;

            return result;
        }

        /// <summary>
        /// Creates the application-side pin; Copy sets Definition and Owner from this pin, so they
        /// are overwritten afterwards to point at this pin and the application, and state pins take
        /// the defining operation's containing type.
        /// </summary>
        internal Pin Instantiate(OperationApplication owner, IEnumerable<TypeMapping> typeMappings)
        {
            var result = new Pin(owner, IsInput, Index);
            result.Copy(this);
            // State pins read owner.Definition, so the application must have its Definition set
            // before pins are instantiated.
            result.Type = IsState
                ? owner.Definition.ContainingType
                : this.Type.CreateCloneBySubstitution(typeMappings);
            result.Definition = this;
            result.Owner = owner;
      
            return result;
        }


        public override string ToString()
        {
            var s = base.ToString();
            if (VL.Core.Properties.Settings.Default.TooltipShowOperation)
                s += this.GetContainingLayerOrOperationDefinitionInfoString(this.AssociatedLayer);
            return s;
        }

        /// <summary>
        /// The rendering argument is not passed on, so the base call always uses its default
        /// rendering.
        /// </summary>
        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            var s = base.GetInfoString(null);
            if (VL.Core.Properties.Settings.Default.TooltipShowOperation)
                s += this.GetContainingLayerOrOperationDefinitionInfoString(this.AssociatedLayer);
            return s;
        }


        /// <summary>
        /// The clone keeps the same owner and every field. Its connection list holds the same Link
        /// objects, and those links still name the original pin as their end.
        /// </summary>
        public Pin Clone()
        {
            var res = new Pin(Owner,IsInput,Index);
            res.Copy(this);
            return res;
        }
    }
}
