using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Operation definitions redeclare ImplementationOf and GetPatch with narrower return types.
    /// </summary>
    public interface IOperationDefinitionSymbol : INodeDefinitionSymbol
    {
        new IOperationDefinitionSymbol ImplementationOf { get; }
        bool IsAbstract { get; }
        bool IsDefaultFragment { get; }
        bool IsVirtual { get; }
        bool IsOverride { get; }
        bool IsStatic { get; }
        bool IsTracingEnabled { get; }
        bool NeverInline { get; }

        new IPatchSymbol GetPatch(PreCompilation compilation);
    }

    /// <summary>
    /// A process groups its operations and has state and target types.
    /// </summary>
    public interface IProcessDefinitionSymbol : INodeDefinitionSymbol
    {
        IConcreteTypeSymbol StateType { get; }
        IConcreteTypeSymbol TargetType { get; }
        ImmutableArray<IOperationDefinitionSymbol> Operations { get; }
    }

    /// <summary>
    /// Constraint flags mirror C# generic constraints: class, struct, unmanaged and new().
    /// </summary>
    public interface ITypeParameterSymbol : ITypeSymbol, IDefinitionSymbol
    {
        bool IsContraVariant { get; }
        bool IsCoVariant { get; }
        bool MustBeReferenceType { get; }
        bool MustBeValueType { get; }
        bool MustBeUnmanaged { get; }
        bool MustHaveDefaultConstructor { get; }

        ImmutableArray<TypeConstraint> TypeConstraints { get; }

        /// <summary>
        /// True if this type parameter is derived from an explicit type parameter (<see cref="VL.Model.ITypeParameter"/>).
        /// False if its derived from a type in source.
        /// In the latter case the type parameter is declared implicitly (fully generic).
        /// </summary>
        bool IsExplicit { get; }
    }

    /// <summary>
    /// Lets a type offer a default operation that is defined in advance.
    /// </summary>
    interface ITypeWithPreDefinedDefaultOperation
    {
        IOperationDefinitionSymbol DefaultOperation { get; }
    }
}
