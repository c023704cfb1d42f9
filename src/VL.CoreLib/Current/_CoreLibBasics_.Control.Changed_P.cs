/*
 * Reports whether an input differs from the one seen on the previous update by keeping the last
 * value and a first-update flag. The first update skips the comparison and reports the Changed On
 * Create setting instead. State is written only when it has to change, and in an immutable context
 * it comes back as a copy that the caller must keep.
 */
using System;
using System.Collections.Generic;
using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Current-generation Changed: whether the value differs from the one of the previous update.
    /// The first update reports Changed On Create.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "Changed")]
    [VL.Core.CompilerServices.NameAttribute("Changed")]
    public sealed class Changed_P<T> : PatchedObject<Changed_P<T>>, IDisposable
    {
        public T Last_Value;
        public bool Is_First_Frame = true;
        public bool Changed_On_Create = true;

        public Changed_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public Changed_P(Changed_P<T> other) : base(other)
        {
            Last_Value = other.Last_Value;
            Is_First_Frame = other.Is_First_Frame;
            Changed_On_Create = other.Changed_On_Create;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static Changed_P<T> Create<TWitness>(NodeContext Node_Context, bool Changed_On_Create) where TWitness : struct
            => new Changed_P<T>(Node_Context, PatchedObject.NewIdentity()) { Last_Value = AdaptiveWitness<TWitness>.CreateDefault<T>(), Changed_On_Create = Changed_On_Create };

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static Changed_P<T> CreateDefault<TWitness>() where TWitness : struct => Create<TWitness>(NodeContext.CurrentRoot, true);

        public Changed_P<T> Update(T Value, out bool Changed, out bool Unchanged)
        {
            // With Changed On Create true, the inputs 1, 1, 2 report changed, unchanged, changed;
            // with it false, the first 1 reports unchanged.
            Changed = Is_First_Frame ? Changed_On_Create : !EqualityComparer<T>.Default.Equals(Value, Last_Value);
            Unchanged = !Changed;
            // An equal value after the first update leaves nothing to store, so the same instance
            // returns.
            if (!Is_First_Frame && !Changed)
                return this;
            // The copy also clears the first-update flag; if the returned instance is dropped, the
            // next update counts as the first again.
            if (Context.IsImmutable)
                return new Changed_P<T>(this) { Last_Value = Value, Is_First_Frame = false };
            Last_Value = Value;
            Is_First_Frame = false;
            return this;
        }

        /// <summary>
        /// No property can be set through __With__: every given value is ignored.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        /// <summary>
        /// Only Last_Value can be read by key; the two flags read as null.
        /// </summary>
        protected override object __ReadProperty__(string key) => key == nameof(Last_Value) ? (object)Last_Value : null;

        public void Dispose()
        {
        }
    }
}
