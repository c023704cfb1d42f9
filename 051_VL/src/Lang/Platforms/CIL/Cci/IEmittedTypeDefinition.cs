/*
 * Declares the contract for a type definition emitted through the Microsoft.Cci code model. It
 * ties the VL symbol it comes from to its compilation, document, host and CLR type, and exposes
 * its operations and user methods, its generic parameter mapping, and separate static and instance
 * scopes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    using VL.Model;
    using Microsoft.Cci;

    interface IEmittedTypeDefinition : INamedTypeDefinition
    {
        IConcreteTypeSymbol DefinitionSymbol { get; }
        CilCompilation Compilation { get; }

        Type ClrDefinition { get; }
        bool IsRuntimeSupportEnabled { get; }

        ImmutableArray<IOperationDefinitionSymbol> Operations { get; }
        ImmutableArray<IMethodDefinition> UserMethods { get; }

        CilDocument Document { get; }
        NameProvider NameProvider { get; }
        HostEnvironment Host { get; }

        /// <summary>
        /// Maps each VL type parameter of the definition to the Cci generic parameter emitted for
        /// it.
        /// </summary>
        IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap { get; }
        Scope StaticScope { get; }
        Scope InstanceScope { get; }

        void ReleaseCachedProperties();

        IElement Element { get; }
        bool IsImmutable { get; }

        IMethodDefinition Constructor { get; }
        ITypeDefinition InstanceType { get; }
    }
}
