/*
 * Makes a process definition node that mirrors its parent definition. Name, tags, summary,
 * remarks, genericity, category and canvas are all read from that definition, and edits to them
 * are applied there and mapped back. Its children are fragments, one for each operation that the
 * parent patch lists as eligible. SyncModel rebuilds that list so that it matches the eligible
 * operations. It puts the Create and CreateDefault fragments at the front and leaves only one of
 * the two enabled.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Lang.Symbols;
using c = VL.Model.Internal;

namespace VL.Model
{
    /// <summary>
    /// A process definition is a logical container of process fragments used to create group event based processes.
    /// It unifies a Container process with a set of handler fragments which get executed based on events which occur within the Container.
    /// </summary>
    public sealed class ProcessDefinition : Node,
        IRenameable<ProcessDefinition>, INamed
    {
        ProcessDefinition IRenameable<ProcessDefinition>.WithName(string value)
        {
            return (ProcessDefinition)this.WithName((NameAndVersion)value);
        }

        /// <summary>
        /// Renaming renames the parent definition, and this element is then looked up in the
        /// resulting tree.
        /// </summary>
        public override Node WithName(NameAndVersion value)
        {
            return this.ParentDefinition.WithName(value).GetNewElement(this);
        }

        internal ProcessDefinition(Compound parent, ProcessDefinition previous, c.ProcessDefinition green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new c.ProcessDefinition Green => base.Green as c.ProcessDefinition;

        public IEnumerable<Fragment> Fragments => Children.OfType<Fragment>();

        public bool HasStateOut => Green.HasStateOut;

        public bool IsPublic => !Green.IsHidden;

        public IEnumerable<Fragment> EnabledFragments => Fragments.Where(f => f.Enabled);

        public override bool IsGeneric => ParentDefinition.IsGeneric;

        public override ElementKind Kind => ElementKind.ProcessDefinition;

        public override NameAndVersion Name => ParentDefinition.Name;

        public override bool IsProcessForward => ParentNode.IsTypeForward;

        public override Category Category => ParentDefinition.Category;

        public override Canvas InnerCanvas => ParentDefinition.InnerCanvas;

        public override bool ChangedSince(Element oldValue)
        {
            // Also counts as changed when the parent definition changed, because most properties
            // are read from it.
            return base.ChangedSince(oldValue) || ParentDefinition.ChangedSince(oldValue.ParentDefinition);
        }

        public ProcessDefinition WithFragments(IEnumerable<Fragment> enumerable)
        {
            var newElement = this.WithChildren(enumerable);
            // Syncs only when the children really changed. An unchanged list returns this without
            // re-syncing.
            return ReferenceEquals(this, newElement) ? newElement : newElement.Sync();
        }

        // Pass through from ParentDefinition
        public override ImmutableArray<string> Tags => ParentDefinition.Tags;
        public override string Summary => ParentDefinition.Summary;
        public override string Remarks => ParentDefinition.Remarks; 

        public override Node WithSummary(string value)
        {
            return this.ParentDefinition.WithSummary(value).GetNewElement(this);
        }

        public override Node WithRemarks(string value)
        {
            return this.ParentDefinition.WithRemarks(value).GetNewElement(this);
        }

        public override Node WithTags(IEnumerable<string> value)
        {
            return this.ParentDefinition.WithTags(value).GetNewElement(this);
        }


        public ProcessDefinition WithHasStateOut(bool value)
        {
            return this.WithGreen(Green.WithHasStateOut(value));
        }

        public ProcessDefinition WithIsPublic(bool value)
        {
            return this.WithGreen(Green.WithIsHidden(!value));
        }

        public ProcessDefinition WithAspects(SymbolSmell value)
        {
            return this.WithGreen(Green.WithAspects(value));
        }

        public override Node WithIsGeneric(bool value)
        {
            return this.ParentDefinition.WithIsGeneric(value).GetNewElement(this);
        }

        // Syncs missing create/update frag with ModelOperation list info
        internal override Compound SyncModel(bool initializing)
        {
            // Builds a new fragment list. Existing fragments are kept only if their operation is
            // still eligible, and only the first fragment per operation, so duplicates and stale
            // fragments are dropped.
            var newFrags = new System.Collections.Generic.List<c.Fragment>();
            var seen = new HashSet<ElementId>();
            var createFrags = System.Collections.Immutable.ImmutableArray.ToImmutableArray(ParentPatch.EligibleFragmentOperations);
            {
                c.Fragment updateFrag = null;
                c.Fragment createFrag = null;
                foreach (var f in Fragments)
                {
                    var op = f.Operation;
                    if (createFrags.Contains(op) && !seen.Contains(op))
                    {
                        newFrags.Add(f.Green);
                        seen.Add(op);
                        // updateFrag ends up holding the first fragment whose operation is named
                        // Create, and createFrag the first one named CreateDefault.
                        CollectCreateFragments(op.Name, f.Green, ref updateFrag, ref createFrag);
                    }
                }

                // fill up missing
                foreach (var op in createFrags)
                {
                    // Each eligible operation without a fragment gets a new one pointing at that
                    // patch, flagged as default when it is named "Update".
                    if (!seen.Contains(op))
                    {
                        var frag = c.Fragment.Create(patch: op.Identity, isDefault: (string)op.Name == "Update");
                        newFrags.Add(frag);
                        seen.Add(op);
                        CollectCreateFragments(op.Name, frag, ref updateFrag, ref createFrag);
                    }
                }
                if (updateFrag != null)
                {
                    // Example: [Update, Create, CreateDefault] becomes [Create, Update,
                    // CreateDefault] after this swap, and then [Create, CreateDefault, Update]
                    // after the next swap.
                    newFrags.Swap(0, newFrags.IndexOf(updateFrag));

                    if (createFrag != null)
                    {
                        newFrags.Swap(1, newFrags.IndexOf(createFrag));
                        // At most one of the two is left enabled. An enabled Create disables
                        // CreateDefault, an enabled CreateDefault keeps Create off, and if neither
                        // is enabled Create is switched on.
                        if (updateFrag.Enabled)
                            ToggleEnabledState(newFrags, createFrag, false);
                        else if (createFrag.Enabled)
                            ToggleEnabledState(newFrags, updateFrag, false);
                        else
                            ToggleEnabledState(newFrags, updateFrag, true);
                    }
                    else
                    {
                        ToggleEnabledState(newFrags, updateFrag, true);
                    }
                }
                else if (createFrag != null)
                {
                    // A CreateDefault fragment with no Create fragment is moved first and always
                    // enabled.
                    newFrags.Swap(0, newFrags.IndexOf(createFrag));
                    ToggleEnabledState(newFrags, createFrag, true);
                }
            }
            return this.WithGreen(Green.WithChildren(newFrags));
        }

        /// <summary>
        /// Replaces the fragment in the list with a copy that has the new flag. Nothing changes
        /// when the flag already matches.
        /// </summary>
        static void ToggleEnabledState(List<c.Fragment> newFrags, c.Fragment fragment, bool enabled)
        {
            if (fragment.Enabled != enabled)
            {
                var i = newFrags.IndexOf(fragment);
                newFrags[i] = newFrags[i].WithEnabled(enabled);
            }
        }

        /// <summary>
        /// Fills each ref slot only once, with the first fragment whose name matches, and leaves it
        /// unchanged for any other name.
        /// </summary>
        static void CollectCreateFragments(NameAndVersion name, c.Fragment fragment, ref c.Fragment create, ref c.Fragment createDefault)
        {
            if (create == null && name == NameAndVersion.Create)
                create = fragment;
            else if (createDefault == null && name == NameAndVersion.CreateDefault)
                createDefault = fragment;
        }
    }
}
