using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections
{
    /// <summary>
    /// Current-generation SequenceChanged: whether the sequence differs (element by element) from
    /// the one of the previous update. The first update compares with the empty sequence.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "SequenceChanged")]
    [VL.Core.CompilerServices.NameAttribute("SequenceChanged")]
    public sealed class SequenceChanged_P<T> : PatchedObject<SequenceChanged_P<T>>, IDisposable
    {
        public Spread<T> Last = Spread<T>.Empty;
        public bool Updated;

        public SequenceChanged_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public SequenceChanged_P(SequenceChanged_P<T> other) : base(other)
        {
            Last = other.Last;
            Updated = other.Updated;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static SequenceChanged_P<T> Create(NodeContext Node_Context) => new SequenceChanged_P<T>(Node_Context, PatchedObject.NewIdentity());

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static SequenceChanged_P<T> CreateDefault() => Create(NodeContext.CurrentRoot);

        /// <summary>
        /// Changed is true when the input differs from the previous one; First Update is true on
        /// the first call only.
        /// </summary>
        public SequenceChanged_P<T> Update<TSequence>(TSequence Input, out bool Changed, out bool First_Update) where TSequence : IEnumerable<T>
        {
            var current = Input as Spread<T> ?? (Input == null ? Spread<T>.Empty : Input.ToSpread());
            Changed = !current.SequenceEqual(Last);
            First_Update = !Updated;
            if (!Changed && Updated)
                return this;
            if (Context.IsImmutable)
                return new SequenceChanged_P<T>(this) { Last = current, Updated = true };
            Last = current;
            Updated = true;
            return this;
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => key == nameof(Last) ? Last : null;

        public void Dispose()
        {
        }
    }
}
