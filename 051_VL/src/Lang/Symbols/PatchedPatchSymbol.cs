/*
 * Wraps a model patch as a symbol. Its pins come from one of two sources: if there is a template,
 * each template pin definition is matched to one of the patch's pins; if not, the patch's own pins
 * are used as they are. It also turns the patch's child elements into symbols. Pins, Inputs,
 * Outputs and the two derived templates are cached through InterlockedHelper.CacheNoLock, and
 * Inputs and Outputs are filtered from Pins. Messages compares the patch's pins with the derived
 * pins. Subclasses supply the statefulness, the two template derivations and the Symbols
 * collection.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;
using static Microsoft.CodeAnalysis.Shared.Extensions.ObjectExtensions;
using static System.Collections.Immutable.ImmutableArray;

namespace VL.Lang.Symbols
{
    abstract class PatchedPatchSymbol : PatchedCategorizableSymbol, IPatchSymbol, ICompoundSymbol
    {
        public abstract bool IsStateful { get; }

        /// <summary>
        /// Cache slots filled by the Pins, Inputs and Outputs properties below.
        /// </summary>
        private ImmutableArray<PatchedPatchPinSymbol> FPins;
        private ImmutableArray<PatchedPatchPinSymbol> FInputs;
        private ImmutableArray<PatchedPatchPinSymbol> FOutputs;

        private IPatchTemplate FInstancedTemplate;
        private IPatchTemplate FTemplate;

        public PatchedPatchSymbol(PatchedSymbol parent, VL.Model.Patch patch, IPatchTemplate rawTemplate)
            : base(parent, patch)
        {
            // A null template switches CreatePins to the untemplated path and turns off Messages,
            // InstancedTemplate and Template.
            this.RawTemplate = rawTemplate;
        }

        public new VL.Model.Patch Element => base.Element as VL.Model.Patch;

        public VL.Model.Patch Patch => Element;

        /// <summary>
        /// The template without the pins that are actually assigned in the patch - whilst having potential optional pins available.
        /// </summary>
        public IPatchTemplate RawTemplate { get; }

        /// <summary>
        /// The same as 'Template' but is backed by this patch instance.
        /// </summary>
        public IPatchTemplate InstancedTemplate => RawTemplate == null ? null : InterlockedHelper.CacheNoLock(ref FInstancedTemplate, GetInstancedTemplate);
        /// <summary>
        /// Only called when RawTemplate is non-null, because of the guard in InstancedTemplate.
        /// </summary>
        protected abstract IPatchTemplate GetInstancedTemplate();

        /// <summary>
        /// The patch template - has no backing assignments in a subpatch, for example.
        /// </summary>
        public IPatchTemplate Template => InstancedTemplate == null ? null : InterlockedHelper.CacheNoLock(ref FTemplate, GetUnifiedTemplate);
        protected abstract IPatchTemplate GetUnifiedTemplate();

        public override IPatchedTopLevelDefinitionSymbol ContainingDefinition => Parent.ContainingDefinition;

        /// <summary>
        /// Without a patch element, the name falls back to the raw template's name.
        /// </summary>
        public override NameAndVersion Name => Patch?.Name ?? RawTemplate.Name;

        public PatchedSymbol Parent => base.Parent as PatchedSymbol;

        /// <summary>
        /// A patch without a template never counts as required.
        /// </summary>
        public bool IsRequired => RawTemplate != null && !RawTemplate.IsOptional;

        public ImmutableArray<PatchedPatchPinSymbol> Pins => InterlockedHelper.CacheNoLock(ref FPins, CreatePins);

        /// <summary>
        /// Filtered from Pins, so inputs keep the template or patch order of Pins.
        /// </summary>
        public ImmutableArray<PatchedPatchPinSymbol> Inputs => InterlockedHelper.CacheNoLock(ref FInputs, () => Pins.Where(p => p.IsInput));

        public ImmutableArray<PatchedPatchPinSymbol> Outputs => InterlockedHelper.CacheNoLock(ref FOutputs, () => Pins.Where(p => p.IsOutput));

        public virtual IEnumerable<Message<ElementId>> Messages
        {
            get
            {
                // Both messages need a template and a patch element to compare against each other.
                if (RawTemplate != null && Patch != null)
                {
                    foreach (var pin in Patch.Pins)
                    {
                        // A patch pin that no derived pin claims is reported as an error when
                        // links use it, and as a warning otherwise.
                        if (!Pins.Any(p => p.Element == pin))
                            yield return new Message<ElementId>(pin, pin.Links.Any() ? MessageSeverity.Error : MessageSeverity.Warning, $"The pin \"{pin.Name}\" was not found in patch {RawTemplate.Name}.");
                    }

                    foreach (var pin in this.Pins)
                    {
                        // A hidden template pin that has no patch pin behind it is offered to the
                        // user as a hint.
                        if (((IPinSymbol)pin).Visibility == PinVisibility.Hidden && pin.Element == null)
                            yield return new Message<ElementId>(Patch, MessageSeverity.Hint, $"The patch \"{this.Name}\" has an additional pin \"{pin.Name}\" available.");
                    }

                }
            }
        }

        /// <summary>
        /// The interface views leave out unused pins, while the public Pins, Inputs and Outputs
        /// keep them.
        /// </summary>
        IEnumerable<IPinSymbol> IPatchSymbol.Pins => Pins.Where(p => !p.IsUnused);

        IEnumerable<IPinSymbol> IPatchSymbol.Inputs => Inputs.Where(p => !p.IsUnused);

        IEnumerable<IPinSymbol> IPatchSymbol.Outputs => Outputs.Where(p => !p.IsUnused);

        IEnumerable<ISymbol> ICompoundSymbol.Symbols => Symbols;

        /// <summary>
        /// This method needs to be thread-safe.
        /// </summary>
        protected virtual IEnumerable<PatchedPatchPinSymbol> CreatePins()
        {
            if (RawTemplate != null)
            {
                // Separate counters make index alignment count inputs and outputs independently.
                // For example, with template pins In, Out, In, the first In takes Inputs[0], Out
                // takes Outputs[0], and the second In takes Inputs[1].
                int i = 0;
                int o = 0;
                foreach (var pinDefinition in RawTemplate.Pins)
                {
                    // Without a patch element both sources are empty, so every template pin ends
                    // up with a null patch pin.
                    var pins = pinDefinition.IsInput ? (Patch?.Inputs ?? ImmutableArray<Pin>.Empty) : (Patch?.Outputs ?? ImmutableArray<Pin>.Empty);
                    var isSubPatchState = false;
                    Pin pin;
                    // State pins of a sub-patch are never matched; all other pins are matched
                    // either by name or by position.
                    if (!Kind.HasFlag(ElementKind.SubPatchFlag) || !pinDefinition.IsState)
                    {
                        // Name matching takes the first patch pin with an equal name, and
                        // ElementAtOrDefault yields null past the end.
                        if (!RawTemplate.AlignPinsByIndex)
                            pin = pins.FirstOrDefault(p => p.Name == pinDefinition.Name);
                        else if (!pinDefinition.IsInput)
                            pin = pins.ElementAtOrDefault(o++);
                        else
                            pin = pins.ElementAtOrDefault(i++);
                    }
                    else
                    {
                        pin = null;
                        // We don't want to define a sub-pin of a state pin in a sub-patch
                        isSubPatchState = true;
                    }
                    // Exactly one pin symbol is produced per template pin definition, even when no
                    // patch pin was found for it.
                    yield return new PatchedConstrainedPatchPinSymbol(this, pin, pinDefinition, isSubPatchState);
                }
            }
            else
            {
                // Without a template we need to rely on the placing of the pins in the patch. We use it as a layout cue.
                foreach (var pin in Patch.Pins)
                    yield return new PatchedUnconstraintedPatchPinSymbol(this, pin);
            }
        }

        /// <summary>
        /// This method needs to be thread-safe.
        /// </summary>
        protected virtual IEnumerable<ISymbol> CreateSymbols()
        {
            if (Patch == null)
                yield break;

            // Elements that are not pads, control points, nodes, links or slots reach the Element
            // case, map to null and are dropped below.
            foreach (var element in Patch.ActualChildren)
            {
                var symbol = TypeSwitch<VL.Model.Element, VL.Model.Pad, VL.Model.ControlPoint, VL.Model.Node, VL.Model.Link, VL.Model.Slot, ISymbol>(element,
                    (VL.Model.Pad p) => PatchedPadSymbol.Create(this, p),
                    (VL.Model.ControlPoint cp) => PatchedPatchControlPointSymbol.Create(this, cp),
                    (VL.Model.Node n) => PatchedNodeSymbol.Create(this, n),
                    (VL.Model.Link l) => new PatchedLinkSymbol(this, l),
                    (VL.Model.Slot s) => new PatchedSlotSymbol(this, s),
                    (VL.Model.Element e) => null
                    );
                if (symbol != null)
                    yield return symbol;
            }
        }

        public abstract IReadOnlyCollection<ISymbol> Symbols { get; }
    }
}
