using System;
using System.Collections.Generic;
using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Current-generation TogEdge: reports the frame the input turns true (Up Edge) and the frame
    /// it turns false (Down Edge).
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "TogEdge")]
    [VL.Core.CompilerServices.NameAttribute("TogEdge")]
    public sealed class TogEdge_P : PatchedObject<TogEdge_P>, IDisposable
    {
        public bool Last;

        public TogEdge_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public TogEdge_P(TogEdge_P other) : base(other)
        {
            Last = other.Last;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static TogEdge_P Create(NodeContext Node_Context) => new TogEdge_P(Node_Context, PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static TogEdge_P CreateDefault() => new TogEdge_P(NodeContext.CurrentRoot, PatchedObject.NewIdentity());

        public TogEdge_P Update(bool Value, out bool Up_Edge, out bool Down_Edge)
        {
            Up_Edge = Value && !Last;
            Down_Edge = !Value && Last;
            if (Value == Last)
                return this;
            if (Context.IsImmutable)
                return new TogEdge_P(this) { Last = Value };
            Last = Value;
            return this;
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            => values.TryGetValue(nameof(Last), out var last) && (bool)last != Last ? new TogEdge_P(this) { Last = (bool)last } : this;

        protected override object __ReadProperty__(string key) => key == nameof(Last) ? (object)Last : null;

        public void Dispose()
        {
        }
    }
}
