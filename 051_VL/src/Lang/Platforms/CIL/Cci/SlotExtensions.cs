/*
 * Helpers that build CCI method calls on the value a slot holds, passing the receiver according to
 * whether its type is a value type.
 */
using System;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci.Immutable;

namespace VL.Lang.Platforms.CIL.Cci
{
    static class SlotExtensions
    {
        public static Expression Call(this Slot thisSlot, Scope scope, IName methodName)
        {
            var type = thisSlot.Type.ResolvedType;

            // The method is looked up by name among the type's own methods and those of its
            // BaseClasses and Interfaces entries.
            var method = TypeHelper.GetMethod(type.Methods
                .Concat(type.BaseClasses.SelectMany(t => t.ResolvedType.Methods))
                .Concat(type.Interfaces.SelectMany(t => t.ResolvedType.Methods)), methodName);

            // A miss is returned as null rather than Dummy, so callers can chain lookups with ??
            // as the count slot does.
            if (method is Dummy)
                return null;

            // Methods declared on value types are never emitted as virtual calls, even when they
            // are marked virtual.
            return new MethodCall
            {
                IsStaticCall = method.IsStatic,
                IsVirtualCall = method.IsVirtual && !method.ContainingTypeDefinition.IsValueType,
                MethodToCall = method,
                ThisArgument = thisSlot.ToThisArgument(scope),
                Type = method.Type
            };
        }

        public static IExpression ToThisArgument(this Slot slot, Scope scope)
        {
            // A value-type receiver is passed as a managed pointer to the slot's address, so the
            // call acts on the stored value. Reference types pass the value as read.
            if (slot.Type.ResolvedType.IsValueType)
            {
                var pointerType = ManagedPointerType.GetManagedPointerType(slot.Type, slot.InternFactory);
                return new AddressOf
                {
                    Expression = slot.GetAddress(scope),
                    Type = pointerType
                };
            }

            return slot.Read(scope);
        }
    }
}
