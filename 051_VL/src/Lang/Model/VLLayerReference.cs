using VL.Lang.Symbols;

namespace VL.Lang.Model
{
    public class VLLayerReference : VLNamedCodeElement
    {
        public VLLayerReference(string name, VLTypeReference owner)
            : base(name)
        {
            Owner = owner;
        }

        public override string FullName => Name;

        protected override bool IsRenameable()
        {
            // The base result is ignored, so a layer reference is never renameable.
            base.IsRenameable();

            // Renaming a layer reference would require us to rebind all the bodies which is too tedious for now
            return false;
        }
    }
}
