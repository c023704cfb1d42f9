/*
 * Record describing a property of a concrete type, built from a name and a type, with optional
 * getter and setter operations set only during initialization. It has no element, tracing id or
 * unique id, counts as a non-static slot, and takes its symbol source from its parent. It refuses
 * visitor dispatch.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Immutable;
using VL.Core;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A (implicit) property of a concrete type.
    /// </summary>
    /// <remarks>
    /// For now a property is basically a getter.
    /// Setters should be added
    /// </remarks>
    internal record PropertySymbol : IPropertySymbol
    {
        /// <summary>
        /// Explicit interface implementation that forwards AssignedTo to the shared default helper.
        /// </summary>
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        public PropertySymbol(IConcreteTypeSymbol parent, string name, ITypeSymbol type)
        {
            FParent = parent;
            FName = name;
            // The metadata name is derived once here from the given name and never recomputed.
            FMetadataName = SymbolExtensions.GetNameForTextualCode(name);
            FType = type;
        }

        readonly string FName;
        public string Name => FName;

        readonly IOperationDefinitionSymbol FGetter;
        public IOperationDefinitionSymbol Getter 
        {
            get => FGetter;
            init => FGetter = value;
        }

        readonly IOperationDefinitionSymbol FSetter;
        public IOperationDefinitionSymbol Setter
        {
            get => FSetter;
            init => FSetter = value;
        }

        readonly ITypeSymbol FType;
        public ITypeSymbol Type => FType;

        readonly string FMetadataName;
        public string MetadataName => FMetadataName;

        /// <summary>
        /// Fixed identity values: tracing id 0, a default unique id and no model element.
        /// </summary>
        public uint TracingId => 0;

        public UniqueId UniqueId => default;

        public VL.Model.IElement? Element => null;

        /// <summary>
        /// Unused when its type is unused or when an accessor that is present is unused; a null
        /// getter or setter is simply ignored.
        /// </summary>
        public bool IsUnused => Type.IsUnused || (Getter != null && Getter.IsUnused) || (Setter != null && Setter.IsUnused);

        public VL.Model.ElementKind Kind => VL.Model.ElementKind.SlotFlag;

        public ISymbol Parent => FParent;
        readonly ISymbol FParent;

        public ISymbolSource SymbolSource => Parent.SymbolSource;

        public ImmutableArray<AttributeData> Attributes => ImmutableArray<AttributeData>.Empty;

        public bool IsStatic => false;

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // Visitors cannot process this symbol; any dispatch throws.
            throw new NotSupportedException();
        }
    }
}
