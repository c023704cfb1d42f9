/*
 * Represents the this reference of the method being emitted, typed by the given type. It can be
 * read but never written or addressed.
 */
using System;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    class ThisSlot : Slot
    {
        readonly ITypeReference FType;

        public ThisSlot(HostEnvironment host, ITypeReference type)
            : base(host)
        {
            FType = type;
            IsInitialized = true;
        }

        public override bool IsReadOnly => true;

        public override ITypeReference Type => FType;

        public override AddressableExpression GetAddress(Scope scope) => throw new NotSupportedException("this is read-only");

        public override Expression Read(Scope scope)
        {
            ITypeReference t = FType;
            // Inside a value type's method, this is a managed pointer to the instance, so the
            // reference gets the pointer type rather than the type itself.
            if (FType.ResolvedType.IsValueType)
                t = ManagedPointerType.GetManagedPointerType(FType, InternFactory);
            return new ThisReference { Type = t };
        }

        public override IStatement Write(Scope scope, IExpression value) => throw new NotSupportedException("this is read-only");

        public override TargetExpression IndirectWrite(Scope scope) => throw new NotSupportedException("this is read-only");
    }
}
