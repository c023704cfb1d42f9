/*
 * Symbol for the master patch of a forward concrete type. Like the concrete variant, it reports
 * the dummy patch for both descriptions and has no parent node. It contributes no user patches at
 * all, so no Create or CreateDefault operations are generated for it.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    sealed class ForwardTypeMasterPatchSymbol : TypeMasterPatchSymbol
    {
        public ForwardTypeMasterPatchSymbol(ForwardConcreteTypeSymbol parent, IPatch patch, Dictionary<uint, IPatchedTopLevelDefinitionSymbol> reusableDefinitionMap)
            : base(parent, patch, reusableDefinitionMap)
        {
        }

        /// <summary>
        /// Null when FParent is not a ForwardConcreteTypeSymbol.
        /// </summary>
        public new ForwardConcreteTypeSymbol Parent => FParent as ForwardConcreteTypeSymbol;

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
            return Enumerable.Empty<SubPatchSymbol>();
        }
    }
}
