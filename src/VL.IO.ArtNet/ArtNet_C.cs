using System;
using System.Collections.Generic;
using VL.Core;

namespace _VL_IO_ArtNet_.IO.ArtNet
{
    /// <summary>
    /// The ArtNet category type of the patch: it holds nothing; its operations (SelectTarget) live
    /// in the ArtNet namespace of the library.
    /// </summary>
    [Serializable]
    [VL.Core.CompilerServices.Name("ArtNet")]
    public sealed class ArtNet_C : PatchedObject<ArtNet_C>
    {
        [VL.Core.CompilerServices.CreateDefault]
        public static ArtNet_C CreateDefault() => new ArtNet_C(NodeContext.CurrentRoot, NewIdentity());

        public ArtNet_C(NodeContext context, uint identity) : base(context, identity)
        {
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;
    }
}
