/*
 * Describes a named property with a type, a static flag, and getter and setter operation
 * definitions.
 */
using System;
using Microsoft.CodeAnalysis;

namespace VL.Lang.Symbols
{
    public interface IPropertySymbol : INamedSymbol
    {
        bool IsStatic { get;  }
        ITypeSymbol Type { get; }
        IOperationDefinitionSymbol Getter { get; }
        IOperationDefinitionSymbol Setter { get; }
    }
}
