/*
 * Symbol for the master patch of a patched concrete type. It has no descriptive patch of its own,
 * so both description getters return the shared dummy patch, and it has no parent node. Its user
 * patches are one operation subpatch per subpatch of the element. For a non-abstract parent type,
 * these are followed by generated Create and CreateDefault operations for whichever of the two the
 * user did not define.
 */
using System.Collections.Generic;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    sealed class ConcreteTypeMasterPatchSymbol : TypeMasterPatchSymbol
    {
        public ConcreteTypeMasterPatchSymbol(PatchedConcreteTypeSymbol parent, IPatch patch, Dictionary<uint, IPatchedTopLevelDefinitionSymbol> reusableDefinitionMap)
            : base (parent, patch, reusableDefinitionMap)
        {
        }

        /// <summary>
        /// The cast through as yields null when FParent is not a PatchedConcreteTypeSymbol.
        /// </summary>
        public new PatchedConcreteTypeSymbol Parent => FParent as PatchedConcreteTypeSymbol;

        public override PatchedNodeSymbol ParentNode => null;

        protected override IPatch GetPatchDescription()
        {
            // TypeMasterPatch do not have a descriptive patch.
            return Dummy.Patch;
        }

        protected override IPatch GetUserPatchDescription()
        {
            return Dummy.Patch;
        }

        protected override IEnumerable<SubPatchSymbol> CreateUserPatches()
        {
            // The flags are final only after the loop, so generated operations always come after
            // all user ones. For example, a non-abstract type with subpatches Create and Update
            // yields Create, Update, then a generated CreateDefault.
            bool hasCreate = false;
            bool hasCreateDefault = false;
            foreach (var patch in Element.SubPatches)
            {
                hasCreate |= patch.Name.NamePart == "Create";
                hasCreateDefault |= patch.Name.NamePart == "CreateDefault";
                yield return new OperationSubPatchSymbol(this, patch);
            }

            // Abstract types get no generated Create or CreateDefault operations.
            if (!Parent.IsAbstract)
            {
                if (!hasCreate)
                    yield return new OperationSubPatchSymbol(this, new Patch(ElementKind.SubPatchFlag, Element, NameAndVersion.Create));
                if (!hasCreateDefault)
                    yield return new OperationSubPatchSymbol(this, new Patch(ElementKind.SubPatchFlag, Element, NameAndVersion.CreateDefault));
            }
        }
    }
}
