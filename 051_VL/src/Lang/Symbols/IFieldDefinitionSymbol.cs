/*
 * Describes a field of a concrete type: its type, whether it is static, and its compile-time
 * constant value if it has one. For a specialized field it also links back to the unspecialized
 * field.
 */
using System;
using Microsoft.CodeAnalysis;
using System.Collections.Immutable;

namespace VL.Lang.Symbols
{
    public interface IFieldDefinitionSymbol : INamedSymbol, VL.Core.ITaggedInfo
    {
        IConcreteTypeSymbol ContainingType { get; }
        bool IsSpecialized { get; }
        bool IsStatic { get; }
        ITypeSymbol Type { get; }
        IFieldDefinitionSymbol UnspecializedVersion { get; }

        bool IsCompileTimeConstant { get; }
        object CompileTimeValue { get; }
    }
}
