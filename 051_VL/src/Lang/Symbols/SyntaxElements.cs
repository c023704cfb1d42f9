/*
 * Declares symbol contracts for type constraints, patch templates, primitive, numeric, string,
 * enum, function, array and interface types, and pins, plus a visitor with one overload for each
 * kind of type symbol.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols
{
	/// <summary>
	/// Internal, so only code in the same assembly can use this interface.
	/// </summary>
	internal interface ISymbolWithTypeConstraints : ISymbol
	{
        IEnumerable<TypeConstraint> GetTypeConstraints();

		bool ViolatesTypeConstraints { get; }
	}

    /// <summary>
    /// A template lists further templates through Templates, so templates can form a tree, each
    /// node carrying its own pins.
    /// </summary>
    public interface IPatchTemplate
    {
        NameAndVersion Name { get; }
        ElementKind Kind { get; }
        bool AlignPinsByIndex { get; }
        bool IsOptional { get; }
        IEnumerable<IPinDefinitionSymbol> Pins { get; }
        IEnumerable<IPatchTemplate> Templates { get; }
    }

    public interface IPrimitiveTypeSymbol : IConcreteTypeSymbol
    {
        TypeCode TypeCode { get; }
    }

    public interface INumericTypeSymbol : IPrimitiveTypeSymbol
    {
        Double Max { get; }
        Double Min { get; }
    }

	public interface IStringTypeSymbol : IPrimitiveTypeSymbol
	{
		Boolean IsFileName { get; }
	}

	public interface IEnumTypeSymbol : IConcreteTypeSymbol
	{
		IConcreteTypeSymbol BaseType { get; }

		IEnumerable<EnumEntry> Entries { get; }
	}

    public interface IFuncTypeSymbol : IConcreteTypeSymbol
    {
        IFuncTypeSymbol Definition { get; }

        int InputCount { get; }
        Int32 OutputCount { get; }

        int PinCount { get; }

        IEnumerable<ITypeSymbol> InputTypes { get; }
        IEnumerable<ITypeSymbol> OutputTypes { get; }
        IReadOnlyList<ITypeSymbol> PinTypes { get; }

        IOperationDefinitionSymbol DelegateRegionDefinition { get; }
    }

    public interface IArrayTypeSymbol : IConcreteTypeSymbol
    {
        /// <summary>
        /// Nullable, so callers must handle a missing size.
        /// </summary>
        Int32? Size { get; }

        ITypeSymbol ElementType { get; }
    }

    public interface IInterfaceTypeSymbol : IConcreteTypeSymbol
    {
        bool IsFullyImported { get; }
    }

    internal interface IPatchedPinSymbol : IPinSymbol, IPatchedDataHubSymbol
    {
        IPatchedNodeSymbol Parent { get; }

        /// <summary>
        /// Exposes three separate pin definitions side by side: raw, instanced and unified.
        /// </summary>
        IPinDefinitionSymbol RawDefinition { get; }

        IPinDefinitionSymbol InstancedDefinition { get; }

        IPinDefinitionSymbol UnifiedDefinition { get; }
    }

    public interface IPatchPinSymbol : IPinSymbol, IPinDefinitionSymbol, IDataHubSymbol
    {
        bool IsInput { get; }
        bool IsOutput { get; }

        bool IsState { get; }

        bool IsSynchronous { get; }

        Object DefaultValue { get; }

        ITypeSymbol Type { get; }
    }

    /// <summary>
    /// Overloads are chosen by static type at compile time. INumericTypeSymbol and
    /// IStringTypeSymbol both extend IPrimitiveTypeSymbol, so a numeric symbol held as
    /// IPrimitiveTypeSymbol reaches the primitive overload.
    /// </summary>
    public interface ITypeVisitor<out T>
	{
		T Visit(IProductTypeSymbol type);
        T Visit(IArrayTypeSymbol type);
		T Visit(IPrimitiveTypeSymbol type);
        T Visit(INumericTypeSymbol type);
        T Visit(IStringTypeSymbol type);
		T Visit(IEnumTypeSymbol type);
		T Visit(IFuncTypeSymbol type);
        T Visit(ITypeParameterSymbol type);
		T Visit(IInterfaceTypeSymbol type);
		T Visit(IForeignTypeSymbol type);
	}
}
