using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace Libraries.Tests
{
    /// <summary>
    /// A record of the kind the patches generate (a PatchedObject with its data in fields).
    /// </summary>
    [Serializable]
    public sealed class Fixture_R : PatchedObject<Fixture_R>
    {
        public float Dimmer;
        public string Name;
        public Spread<int> Channels;

        public Fixture_R()
        {
        }

        public Fixture_R(NodeContext context, uint identity) : base(context, identity)
        {
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;
    }
}
