/*
 * Gives nodes and patches a shared view over the underlying green model: their pins, their
 * sub-patches, and text metadata read from the green element. Each edit goes through AddChild,
 * which returns a new tree; the wrapper for the added green child is then looked up in that tree,
 * so callers always get an element of the new model. Where the parent definition's patch has a
 * process definition, that definition is re-synced after an edit, and the element is mapped into
 * the synced tree before it is returned.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model.Internal;
using c = VL.Model.Internal;

namespace VL.Model
{
    public abstract class NodeOrPatch : Compound, ITaggedInfo, IInfo
    {
        /// <summary>
        /// Re-syncs the process definition of the parent definition's single patch, then maps the
        /// given element into the resulting tree; without a process definition the element is
        /// returned unchanged.
        /// </summary>
        protected static T SyncFragments<T>(T operation) where T : NodeOrPatch
        {
            var processDefinition = operation.ParentDefinition?.SinglePatch?.ProcessDefinition;
            if (processDefinition != null)
                return processDefinition.Sync().GetNewElement(operation);
            return operation;
        }

        protected ImmutableArray<Pin> _inputs;
        protected ImmutableArray<Pin> _outputs;

        internal NodeOrPatch(Compound parent, NodeOrPatch previous, c.NodeOrPatch green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new VL.Model.Internal.NodeOrPatch Green => base.Green as VL.Model.Internal.NodeOrPatch;

        public abstract new NameAndVersion Name { get; }

        public IEnumerable<Pin> Pins => Inputs.Concat(Outputs);

        public virtual ImmutableArray<Pin> Inputs
        {
            get
            {
                // The pin list is built once from the pin children, on first access while the
                // array is still default, and the cached array is reused after that.
                if (_inputs.IsDefault)
                    return _inputs.Init(Children.OfType<Pin>().Where(p => p.IsInput));
                return _inputs;
            }
        }

        public virtual ImmutableArray<Pin> Outputs
        {
            get 
            {
                if (_outputs.IsDefault)
                    return _outputs.Init(Children.OfType<Pin>().Where(p => p.IsOutput));
                return _outputs;
            }
        }

        /// <summary>
        /// All Patches inside this Node, not only the PatchOfDefinition
        /// </summary>
        internal IEnumerable<Patch> InternalPatches
        {
            get => Children.OfType<Patch>();
        }
        
        public abstract Patch PatchOfDefinition { get; }

        /// <summary>
        /// Returns null for a null, empty or whitespace name instead of creating an unnamed pin.
        /// </summary>
        public Pin GetOrAddPin(string name, bool isInput)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;

            // Both name and direction must match, so an input and an output with the same name are
            // separate pins.
            var pin = Pins.FirstOrDefault(p => p.Name == name && p.IsInput == isInput);
            if (pin != null)
                return pin;

            var newPin = c.Pin.Create(name, isInput ? ElementKind.InputPin : ElementKind.OutputPin);
            // AddChild returns a new parent, so the new pin's wrapper must be fetched from that
            // returned tree rather than from this.
            return (Pin)this.AddChild(newPin).GetChild(newPin);
        }
        
        public override string ToString()
        {
            return $"{Kind.ToString()}: {Name}";
        }

        public Patch GetOrAddSubPatch(NameAndVersion name)
        {
            // A sub-patch that already has the exact name is returned as it is, with no re-sync.
            var subPatch = InternalPatches.FirstOrDefault(p => p.Name == name);
            if (subPatch != null)
                return subPatch;

            // Empty name means the default process is meant. We treat paths without an active process as "Update"
            if (name.IsDefaultOrEmpty)
            {
                // Order of preference: the patch flagged as default, then any sub-patch, and only
                // when there is none a newly created "Update" sub-patch.
                return
                    InternalPatches.FirstOrDefault(p => p.IsDefault) ??
                    InternalPatches.FirstOrDefault() ?? // This fallback would be unsynced but we don't care 
                    GetOrAddSubPatch(NameAndVersion.Update);
            }

            var newSubPatch = c.Patch.Create(name: name);
            var createdSubPatch = (Patch)this.AddChild(newSubPatch).GetChild(newSubPatch);
            // When the parent patch has a process definition, it is synced so that the new
            // sub-patch gets its fragment, and the sub-patch from the synced tree is returned.
            return createdSubPatch.ParentPatch.ProcessDefinition?.Sync().ParentPatch.GetNewElement(createdSubPatch) ?? createdSubPatch;
        }

        public Patch AddSubPatch(NameAndVersion preferedName)
        {
            // Always creates a new sub-patch, because GetUniquePatchName picks a name that
            // GetOrAddSubPatch will not find already.
            return GetOrAddSubPatch(this.GetUniquePatchName(preferedName));
        }

        public virtual ImmutableArray<string> Tags => Green.Tags;

        public virtual string Summary => Green.Summary;

        public virtual string Remarks => Green.Remarks;
    }
}
