/*
 * Wraps another slot so that reads, writes, addresses and indirect writes all go to that inner
 * slot, while this slot reports its own type. The read-only and cached flags also come from the
 * inner slot. Only the two writing members mark this wrapper as initialized before delegating.
 */
using System;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Redirects calls to another slot and switches the type of the expressions
    /// </summary>
    class ForwardSlot : Slot
    {
        public readonly Slot Slot;
        readonly ITypeReference FType;

        public ForwardSlot(Slot slot, ITypeReference type)
            : base(slot.Host)
        {
            FType = type;
            Slot = slot;
        }

        public override bool IsReadOnly => Slot.IsReadOnly;

        public override bool IsCached => Slot.IsCached;

        /// <summary>
        /// This is the only member not taken from the inner slot, because the constructor stores
        /// the type separately.
        /// </summary>
        public override ITypeReference Type => FType;

        public override AddressableExpression GetAddress(Scope scope) => Slot.GetAddress(scope);

        public override Expression Read(Scope scope) => Slot.Read(scope);

        public override IStatement Write(Scope scope, IExpression value)
        {
            IsInitialized = true;
            return Slot.Write(scope, value);
        }

        public override TargetExpression IndirectWrite(Scope scope)
        {
            IsInitialized = true;
            return Slot.IndirectWrite(scope);
        }
    }
}
