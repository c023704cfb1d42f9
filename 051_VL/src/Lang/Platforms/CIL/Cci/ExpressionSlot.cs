/*
 * Wraps an already built expression as a read-only slot: Read and GetAddress return that same
 * expression object, and writes throw.
 */
using System;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    class ExpressionSlot : Slot
    {
        public readonly Expression Expression;

        public ExpressionSlot(HostEnvironment host, Expression expression)
            : base(host)
        {
            Expression = expression;
            IsInitialized = true;
        }

        /// <summary>
        /// Constants and bound expressions count as cached, except a bound field. For example, a
        /// bound local gives true, while a bound field or a method call gives false.
        /// </summary>
        public override bool IsCached
        {
            get
            {
                if (Expression is ICompileTimeConstant)
                    return true;
                if (Expression is IBoundExpression be && !(be.Definition is IFieldDefinition))
                    return true;
                return false;
            }
        }

        public override bool IsReadOnly => true;

        public override ITypeReference Type => Expression.Type;

        public override AddressableExpression GetAddress(Scope scope) => new AddressableExpression { Definition = Expression, Type = Type };

        public override Expression Read(Scope scope) => Expression;

        public override TargetExpression IndirectWrite(Scope scope) => throw new NotSupportedException();

        public override IStatement Write(Scope scope, IExpression value) => throw new NotSupportedException();
    }
}
