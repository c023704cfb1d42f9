/*
 * Represents a subpatch of an anonymous master patch: it reports the sub-patch kind, empty info
 * and no category, and visitors see it as a patch symbol. Its template follows the parent's
 * template stages. Whenever the parent's instanced or unified template differs from the stage
 * before it, the subpatch uses the parent template's child with the same name.
 */
using System;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed internal class PatchedAnonymousSubPatchSymbol : PatchedSubPatchSymbol
    {
        public PatchedAnonymousSubPatchSymbol(PatchedAnonymousMasterPatchSymbol parent, global::VL.Model.Patch patch, IPatchTemplate template) 
            : base(parent, patch, template)
        {
        }

        public new PatchedAnonymousMasterPatchSymbol Parent => base.Parent as PatchedAnonymousMasterPatchSymbol;

        public override ElementKind Kind => ElementKind.SubPatchFlag;

        public override TaggedInfo Info => TaggedInfo.Empty;

        public override Category ParentCategory => null;

        /// <summary>
        /// The cast to IPatchSymbol makes visitors handle this symbol through their general patch
        /// overload.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IPatchSymbol)this);

        protected override IPatchTemplate GetInstancedTemplate()
        {
            // This applies only when a raw template exists and the parent's instanced template
            // differs from its raw one. The child is matched by name, so if no child has that name
            // the result is null.
            if (RawTemplate != null && Parent.InstancedTemplate is var parentTemplate && !parentTemplate.Equals(Parent.RawTemplate))
            {
                // The parent we reference is an instanced one and subpatches should be instances as well
                return parentTemplate.Templates.FirstOrDefault(t => t.Name == RawTemplate.Name);
            }

            return RawTemplate;
        }

        protected override IPatchTemplate GetUnifiedTemplate()
        {
            // This is the same rule one stage later: the instanced template's name is looked up in
            // the parent's unified template when that template differs from the parent's instanced
            // one.
            if (InstancedTemplate != null && Parent.Template is var parentTemplate && !parentTemplate.Equals(Parent.InstancedTemplate))
            {
                // The parent we reference is an instanced one and subpatches should be instances as well
                return parentTemplate.Templates.FirstOrDefault(t => t.Name == InstancedTemplate.Name);
            }

            return InstancedTemplate;
        }

    }
}
