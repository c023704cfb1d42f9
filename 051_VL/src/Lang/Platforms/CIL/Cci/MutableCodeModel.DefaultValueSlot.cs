/*
 * Represents a read-only slot that stands for a data hub's default value. Reads and address
 * requests build an expression through the scope's expression builder from the hub and the type
 * symbol. Write and IndirectWrite throw NotSupportedException. The slot counts as initialized from
 * construction, and its CCI type is resolved through the patch builder on each access.
 */
using System;
using VL.Lang.Symbols;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    class DefaultValueSlot : Slot
    {
        readonly PatchBuilder FBuilder;
        readonly IDataHubSymbol FHub;

        public DefaultValueSlot(PatchBuilder builder, IDataHubSymbol hub, ITypeSymbol typeSymbol) : base(builder.Host)
        {
            FBuilder = builder;
            FHub = hub;
            TypeSymbol = typeSymbol;
            // Marked initialized here, since no write can ever happen: Write throws.
            IsInitialized = true;
        }

        public override ITypeReference Type
        {
            get
            {
                return this.FBuilder.GetType(TypeSymbol);
            }
        }

        public ITypeSymbol TypeSymbol
        {
            get;
        }

        public override bool IsReadOnly => true;

        public override AddressableExpression GetAddress(Scope scope)
        {
            // The address wraps a fresh Read expression instead of a storage location, together
            // with the type resolved through the builder.
            return new AddressableExpression { Definition = Read(scope), Type = this.Type };
        }

        public override TargetExpression IndirectWrite(Scope scope)
        {
            throw new NotSupportedException();
        }

        public override Expression Read(Scope scope)
        {
            return scope.ExpressionBuilder.GetValueOrDefaultExpression(FHub, TypeSymbol);
        }

        public override IStatement Write(Scope scope, IExpression value)
        {
            throw new NotSupportedException();
        }
    }
}
