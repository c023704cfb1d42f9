using Stride.Core;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lang.Packages;
using VL.Model;

namespace VL.Lang.Symbols
{
    public interface INodeDefinitionSymbol : IDefinitionSymbol
    {
        Model.ElementKind Kind { get; }

        MemberType MemberType { get; }

        ImmutableArray<Model.ElementKind> ApplicationKinds { get; }

        ImmutableArray<IPinDefinitionSymbol> Inputs { get; }

        ImmutableArray<IPinDefinitionSymbol> Outputs { get; }

        Func<bool>? OpenEditorAction { get; }

        IConcreteTypeSymbol? ContainingType { get; }

        ImmutableArray<ITypeParameterSymbol> TypeParameters { get; }

        ImmutableArray<ITypeSymbol> TypeArguments { get; }

        ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; }

        /// <summary>
        /// If true we should only use code in an AdapterWithConstraintsFilter if all view type parameters of the node are explicitly bound to non open types.
        /// </summary>
        bool IsAdaptiveLeave { get; }

        bool IsBoundToType { get; }

        bool IsAtomic { get; }

        bool IsGeneric { get; }

        bool ShowCategory { get; }

        bool PinsAreReady { get; }

        IRegionDefinitionSymbol? Region { get; }

    }

    /// <summary>
    /// The default bodies of INodeDefinitionSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class INodeDefinitionSymbolDefaults
    {
        public static Func<bool>? OpenEditorAction(INodeDefinitionSymbol self) => null;
    }

    public static class NodeDefinitionExtensions
    {
        extension(INodeDefinitionSymbol definition)
        {
            /// <summary>
            /// Only primitive-category symbols with no smell at all are favoured.
            /// </summary>
            public bool FavorInNodeBrowser => definition.ParentCategory.Category == Category.Primitive && definition.Smell == Core.SymbolSmell.None;
        }

        /// <summary>
        /// These checks test the concrete runtime class, so wrappers of other classes are not
        /// recognized.
        /// </summary>
        public static bool IsInstance(this INodeDefinitionSymbol node) => node is DefinitionInstanceSymbol;

        public static bool IsSpecialized(this INodeDefinitionSymbol node) => node is SpecializedNodeDefinitionSymbol;

        /// <summary>
        /// An adaptive leaf counts as open while any of its own type arguments, or its containing
        /// type, still holds a type parameter.
        /// </summary>
        public static bool IsOpenAdaptiveLeave(this INodeDefinitionSymbol node) => node.IsAdaptiveLeave && node.ContainsTypeParameters();

        /// <summary>
        /// ContainingType is assumed non-null whenever IsBoundToType is true.
        /// </summary>
        public static bool IsParameterized(this INodeDefinitionSymbol node) => node.IsGeneric || (node.IsBoundToType && node.ContainingType!.IsParameterized());

        public static bool ContainsTypeParameters(this INodeDefinitionSymbol node)
            => node.TypeArguments.Any(a => a.IsOpen()) || (node.IsBoundToType && node.ContainingType!.IsOpen());

        /// <summary>
        /// Operations get their own specialized subtype; other node kinds get the generic wrapper.
        /// </summary>
        public static SpecializedNodeDefinitionSymbol Specialize(this INodeDefinitionSymbol unspecialized,
            ConcreteTypeInstanceSymbol parent)
        {
            // Could either be a process definition or an operation definition (e.g.: core.math int)
            if (unspecialized is IOperationDefinitionSymbol operationDefinition)
                return operationDefinition.Specialize(parent);

            return new SpecializedNodeDefinitionSymbol(parent, unspecialized);
        }

        /// <summary>
        /// Specializes the given member. If the member is generic a new instance of the member specialization is being created with new type parameters added and so on.
        /// This method does not check visibility issues.
        /// </summary>
        /// <param name="unspecialized"></param>
        /// <param name="responsibleSymbol"></param>
        /// <param name="preDefinedArguments">Can contain type arguments for dependent type parameters like the type parameters of the parent type</param>
        /// <param name="markNewTypeParamsAsUnused">If true the internal code will mark new type parameters being created as 'unused'. This hint can be used to create better error messages.</param>
        /// <returns></returns>
        public static INodeDefinitionSymbol SpecializeAndInstantiateIfNecessary(this INodeDefinitionSymbol unspecialized,
            ISymbol responsibleSymbol,
            IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>? preDefinedArguments = null,
            bool markNewTypeParamsAsUnused = true)
        {
            var result = unspecialized;

            // This is the specialization part
            if (result.IsBoundToType && !(result is SpecializedNodeDefinitionSymbol))
            {
                var specializedContainingType = result.ContainingType!.SpecializeAndInstantiateIfNeccessary(
                    responsibleSymbol,
                    preDefinedArguments,
                    markNewTypeParamsAsUnused);

                // If the containing type does not come back as a type instance, the node stays
                // unspecialized but may still be instantiated below.
                if (specializedContainingType is ConcreteTypeInstanceSymbol currentContainingType)
                {
                    result = result.Specialize(currentContainingType);

                    // In case this node is a constructor we have to make sure that the already inferred type parameters of the parent type are used
                    preDefinedArguments = currentContainingType.TypeMap;
                }
            }

            // This is the instantiation part
            if (result.IsGeneric)
            {
                // Every type parameter must get a mapping; the indexer throws for a missing one.
                var arguments = result.TypeParameters.CreateMappings(responsibleSymbol, preDefinedArguments, markNewTypeParamsAsUnused);
                result = result.Instantiate(result.TypeParameters.Select(p => arguments[p]));
            }

            return result;
        }

        public static INodeDefinitionSymbol Instantiate(this INodeDefinitionSymbol unspecialized, params ITypeSymbol[] typeArguments)
            => Instantiate(unspecialized, (IEnumerable<ITypeSymbol>)typeArguments);

        /// <summary>
        /// Instantiates the given node definition with the given type arguments
        /// </summary>
        /// <param name="unspecialized">The definition to instantiate</param>
        /// <param name="typeArguments">The type arguments</param>
        /// <returns>The freshly instantiated definition</returns>
        public static INodeDefinitionSymbol Instantiate(this INodeDefinitionSymbol unspecialized, IEnumerable<ITypeSymbol> typeArguments)
        {
            if (unspecialized is null)
                throw new ArgumentNullException(nameof(unspecialized));

            // Instantiating an instance again would stack type arguments, so it is rejected.
            if (unspecialized is GenericNodeDefinitionInstanceSymbol)
                throw new ArgumentException("Already instantiated!", nameof(unspecialized));

            if (!unspecialized.IsGeneric)
                throw new ArgumentException("Not generic", nameof(unspecialized));

            INodeDefinitionSymbol result;

            // Operations are checked before processes, so a symbol that is both becomes an
            // operation instance.
            if (unspecialized is IOperationDefinitionSymbol operation)
            {
                result = new GenericOperationDefinitionInstanceSymbol(operation, typeArguments);
            }
            else
            {
                if (unspecialized is IProcessDefinitionSymbol processDefinition)
                    result = new GenericProcessDefinitionInstanceSymbol(processDefinition, typeArguments);
                else
                    result = new GenericNodeDefinitionInstanceSymbol(unspecialized, typeArguments);
            }
            return result;
        }

        /// <summary>
        /// Peels off specialization and instantiation layers in any order until a plain definition
        /// remains; the cast may give null if that definition is not a T.
        /// </summary>
        public static T? UninstantiateAndUnspecialize<T>(this T node) where T : class, INodeDefinitionSymbol
        {
            if (node is SpecializedNodeDefinitionSymbol s)
                return s.UnspecializedVersion.UninstantiateAndUnspecialize() as T;

            if (node is GenericNodeDefinitionInstanceSymbol g)
                return g.GenericDefinition.UninstantiateAndUnspecialize() as T;

            return node;
        }

        public static string? GetPrivateData(this INodeDefinitionSymbol n)
        {
            // Only patched process definitions carry private data; every other node gives null.
            var process = n.
                UninstantiateAndUnspecialize() as Mutable.ProcessDefinitionSymbol;

            if (process is null)
                return null;

            return process.PrivateData;
        }

        public static INodeDefinitionSymbol CreateCloneBySubstitution(
            this INodeDefinitionSymbol node,
            IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap,
            IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> nodeMap)
        {
            // An explicit node mapping takes precedence over type substitution.
            if (nodeMap.TryGetValue(node, out var found))
                return found;

            return CreateCloneBySubstitution(node, typeMap);
        }

        public static INodeDefinitionSymbol CreateCloneBySubstitution(
            this INodeDefinitionSymbol node,
            IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap)
        {
            // With an empty map nothing can change, so the same instance is returned.
            if (typeMap.Count == 0)
                return node;

            if (node is GenericNodeDefinitionInstanceSymbol g)
            {
                var genericDefinition = g.GenericDefinition.CreateCloneBySubstitution(typeMap);
                var typeArguments = g.TypeArguments
                    .Select(arg => arg.CreateCloneBySubstitution(typeMap))
                    .ToImmutableArray();

                // A new instance is built only when something changed; otherwise the original
                // stays, which keeps reference equality.
                if (genericDefinition != g.GenericDefinition || !typeArguments.SequenceEqual(g.TypeArguments))
                    return genericDefinition.Instantiate(typeArguments);
            }

            if (node is SpecializedNodeDefinitionSymbol spec)
            {
                // The cast gives null if the substituted containing type is no longer a type
                // instance; the forgiving operator below assumes it stays one.
                var specializedContainingType = spec.ContainingType.CreateCloneBySubstitution(typeMap) as ConcreteTypeInstanceSymbol;
                var unspecialized = spec.UnspecializedVersion.CreateCloneBySubstitution(typeMap);

                if (specializedContainingType != spec.ContainingType || unspecialized != spec.UnspecializedVersion)
                    return spec.UnspecializedVersion.Specialize(specializedContainingType!);
            }

            return node;
        }

        public static ImmutableArray<IPinDefinitionSymbol> GetPins(this INodeDefinitionSymbol node, bool inputs)
        {
            return inputs ? node.Inputs : node.Outputs;
        }
    }
}
