/*
 * Represents an entry of a process definition that refers to an operation, matched by id among the
 * parent patch's eligible fragment operations, and carries enabled and default flags. Renaming is
 * forwarded to that operation. Enabling or disabling the Create or CreateDefault fragment sets the
 * other one to the opposite state, and then the parent definition is synced.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Security.Cryptography;

namespace VL.Model
{
    public sealed class Fragment : Element
        , IRenameable<Fragment>
        , INamed
    {
        /// <summary>
        /// Null when there is no operation or its name is not a NameAndVersion.
        /// </summary>
        public string Name => Operation?.Name is NameAndVersion name ? (string)name : null;

        /// <summary>
        /// Falls back to this fragment when it cannot be found after the rename.
        /// </summary>
        public Fragment WithName(string value) => ((IRenameable<NodeOrPatch>)Operation).WithName(value).GetNewElement(this) ?? this;

        internal Fragment(ProcessDefinition parent, Fragment previous, Internal.Fragment green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.Fragment Green => base.Green as Internal.Fragment;


        public new ProcessDefinition Parent => base.Parent as ProcessDefinition;

        public bool Enabled => Green.Enabled;

        public bool IsDefault => Green.IsDefault;

        NodeOrPatch FOperation;
        /// <summary>
        /// Resolved once by matching the green's Patch id, and null if no eligible operation
        /// matches.
        /// </summary>
        public NodeOrPatch Operation => FOperation ?? InterlockedHelper.Init(ref FOperation, ParentPatch.EligibleFragmentOperations.FirstOrDefault(o => o.Identity == Green.Patch));

        public Fragment WithEnabled(bool enabled)
        {
            var result = this.WithGreen(Green.WithEnabled(enabled));
            // The follow-up steps run only when the enabled flag produced a new fragment.
            if (result != this)
            {
                // Each call tests this fragment's name, so at most one acts; for example, enabling
                // Create disables CreateDefault.
                result = ToggleCreateFragments(result, NameAndVersion.Create, NameAndVersion.CreateDefault, enabled);
                result = ToggleCreateFragments(result, NameAndVersion.CreateDefault, NameAndVersion.Create, enabled);
                // Syncs the parent definition, then looks this fragment up again in the result.
                result = result.Parent.Sync(false).GetNewElement(result);
            }
            return result;
        }

        public Fragment WithIsDefault(bool value) => this.WithGreen(Green.WithIsDefault(value));

        private Fragment ToggleCreateFragments(Fragment that, NameAndVersion nameA, NameAndVersion nameB, bool enabled)
        {
            if (this.Name == (string)nameA)
            {
                var fb = that.Parent.Fragments.FirstOrDefault(f => f.Name == (string)nameB);
                if (fb != null)
                    that = fb.WithEnabled(!enabled).GetNewElement(that);
            }

            return that;
        }

        protected override IEnumerable<ModelError> GetAllModelErrors()
        {
            if (this.Operation == null)
            {
                yield return new ModelError(ModelErrorKind.ElementNotFound, this, $"Operation {this.Green.Patch}");
            }

            foreach (var error in base.GetAllModelErrors())
                yield return error;
        }

        /// <summary>
        /// Also counts as changed when the resolved operation changed, or when an operation
        /// disappeared. Both missing counts as unchanged.
        /// </summary>
        public override bool ChangedSince(Element oldValue)
        {
            if (base.ChangedSince(oldValue))
                return true;

            var fOld = oldValue as Fragment;
            if (fOld != null)
            {
                if (this.Operation != null)
                    return this.Operation.ChangedSince(fOld.Operation);
                else
                    return fOld.Operation != null;
            }

            return false;
        }
    }
}
