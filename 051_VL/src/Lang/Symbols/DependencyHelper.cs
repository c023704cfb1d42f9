/*
 * Collects the top-level patched definitions that a given definition depends on. The public
 * GetDependencies handles process definitions directly. For any other definition it walks the body
 * symbols, the super types and, for forward types, the pin types of their operations. Private
 * overloads for symbol lists, node definitions, types and type references call each other
 * recursively and share one seen set, so each definition is expanded once. For every definition
 * reached, its top-level owner is found after undoing instantiation and specialization and is
 * added to a pooled builder, which is frozen into the result.
 */
using VL.Model;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System;

namespace VL.Lang.Symbols
{
    static class DependencyHelper
    {
        public static ImmutableHashSet<IPatchedTopLevelDefinitionSymbol> GetDependencies(this IPatchedTopLevelDefinitionSymbol definition)
        {
            // getting hashsets from the pool for temporary stuff
            var seen = Pooled.GetHashSet<IDefinitionSymbol>();
            // Result builder taken from the pool; ToImmutableAndFree at the end turns it into the
            // result and returns it to the pool.
            var set = Pooled.GetHashSetBuilder<IPatchedTopLevelDefinitionSymbol>();

            var scope = definition.DocSymbols;

            // Process definitions skip the body walk and depend only on those raw operations that
            // are themselves top-level patched definitions, plus their containing definition.
            if (definition is ProcessDefinitionSymbol processDefinition)
            {
                foreach (var rawOperation in processDefinition.RawOperations)
                {
                    if (rawOperation is IPatchedTopLevelDefinitionSymbol rawPatchedDefinition)
                        set.Value.Add(rawPatchedDefinition);
                }
                set.Value.Add(processDefinition.ContainingDefinition);
            }
            else
            {
                // Nested patches and regions inside the body are reached through the recursion of
                // the symbol-list overload.
                GetDependencies(seen.Value, set.Value, definition.UserBody.Symbols, scope);
                if (definition is IPatchedConcreteTypeSymbol patchedType)
                {
                    // Each super type goes through the type overload, which adds its root and also
                    // follows its direct supertypes and type arguments.
                    foreach (var superType in patchedType.GetAllSuperTypes())
                    {
                        GetDependencies(seen.Value, set.Value, superType, scope);
                    }

                    // Only forward types have the input and output pin types of their operations
                    // added here.
                    if (patchedType is ForwardConcreteTypeSymbol forwardType)
                    {
                        foreach (var operation in forwardType.OperationDefinitions)
                        {
                            foreach (var parameter in operation.Inputs)
                            {
                                GetDependencies(seen.Value, set.Value, parameter.Type, scope);
                            }
                            foreach (var parameter in operation.Outputs)
                            {
                                GetDependencies(seen.Value, set.Value, parameter.Type, scope);
                            }
                        }
                    }
                }
            }

            return set.ToImmutableAndFree();
        }

        static void GetDependencies(HashSet<IDefinitionSymbol> seen, ImmutableHashSet<IPatchedTopLevelDefinitionSymbol>.Builder set, IEnumerable<ISymbol> symbols, DocSymbols scope)
        {
            foreach (var symbol in symbols)
            {
                if (symbol is INodeSymbol node)
                {
                    // Do nodes as well because due to partial construction we might not have the definition right away
                    if (node is PatchedNodeSymbol patchedNode)
                    {
                        // Every candidate of the raw reference is followed, whether or not one of
                        // them has been picked.
                        foreach (var item in patchedNode.RawNodeReferenceSymbol.Candidates)
                        {
                            GetDependencies(seen, set, item.Symbol, scope);
                        }
                    }
                    else
                    {
                        GetDependencies(seen, set, node.NodeDefinition, scope);
                    }

                    // .. and also for regions
                    if (node.IsRegion)
                    {
                        GetDependencies(seen, set, node.Patches, scope);

                        foreach (var cp in node.ControlPoints)
                        {
                            GetDependencies(seen, set, cp.OuterType, scope);
                        }
                    }
                }

                // The checks on a symbol are separate ifs, so one symbol can add node, type
                // annotation and patch dependencies together.
                if (symbol is ISymbolWithTypeAnnotation tjo && tjo.TypeReferenceSymbol is { } typeRef)
                {
                    GetDependencies(seen, set, typeRef, scope);
                }

                if (symbol is PatchSymbol patch)
                {
                    GetDependencies(seen, set, patch.Symbols, scope);
                }
            }
        }

        static void GetDependencies(HashSet<IDefinitionSymbol> seen, ImmutableHashSet<IPatchedTopLevelDefinitionSymbol>.Builder set, INodeDefinitionSymbol node, DocSymbols scope)
        {
            // Adding to seen fails for a definition that was already visited, which stops cycles
            // and repeated work.
            if (!seen.Add(node))
                return;

            // 1. Get root definition
            var root = GetRootDefinition(node);
            if (root != null)
                set.Add(root);

            // 2. For leaves get all other leaves of the same name
            if (node.IsAdaptiveLeave)
            {
                // The lookup result is disposed by the using block once the loop is done.
                using (var otherNodes = scope.AllSymbolsInScope.GetNodes(node.Name.NamePart, false))
                {
                    foreach (var otherNode in otherNodes)
                    {
                        var other = otherNode.Symbol;
                        if (!other.Equals(node) && !other.IsAdaptiveLeave)
                        {
                            var otherRoot = GetRootDefinition(other);
                            if (otherRoot != null)
                                set.Add(otherRoot);
                        }
                    }
                }
            }

            // 3. Dependencies from Pin types for scoped node types
            if (node is ScopedNodeDefinitionSymbol)
            {
                foreach (var input in node.Inputs)
                {
                    GetDependencies(seen, set, input.Type, scope);
                }
                foreach (var output in node.Outputs)
                {
                    GetDependencies(seen, set, output.Type, scope);
                }
            }
        }

        static void GetDependencies(HashSet<IDefinitionSymbol> seen, ImmutableHashSet<IPatchedTopLevelDefinitionSymbol>.Builder set, ITypeSymbol type, DocSymbols scope)
        {
            // Types and node definitions share the same seen set, since both are definition
            // symbols.
            if (!seen.Add(type))
                return;

            // 1. Get root definition
            var root = GetRootDefinition(type);
            if (root != null)
                set.Add(root);

            // 2. Dependencies from super types and type arguments
            if (type is IConcreteTypeSymbol coneretType)
            {
                foreach (var superType in coneretType.DirectSuperTypes)
                {
                    GetDependencies(seen, set, superType, scope);
                }
                foreach (var arg in coneretType.Arguments)
                {
                    GetDependencies(seen, set, arg, scope);
                }
            }
            else if (type is ITypeParameterSymbol typeParam)
            {
                // get all the dependencies to super types in the constraints
                var constraints = Pooled.GetHashSet<TypeConstraint>();
                typeParam.GetAllTypeConstraints(constraints.Value);
                foreach (var constraint in constraints.Value)
                {
                    // Only the concrete ends of each constraint are followed; ends that are not
                    // concrete types are skipped.
                    if (constraint.SourceType is IConcreteTypeSymbol from)
                        GetDependencies(seen, set, from, scope);
                    if (constraint.SinkType is IConcreteTypeSymbol to)
                        GetDependencies(seen, set, to, scope);
                }
                constraints.Free();
            }
        }

        /// <summary>
        /// Definition candidates go through the type overload; argument symbols are followed only
        /// when they are type references themselves, and all others are ignored.
        /// </summary>
        static void GetDependencies(HashSet<IDefinitionSymbol> seen, ImmutableHashSet<IPatchedTopLevelDefinitionSymbol>.Builder set, ITypeReferenceSymbol typeReference, DocSymbols scope)
        {
            foreach (var def in typeReference.DefinitionCandidates)
            {
                GetDependencies(seen, set, def.Symbol, scope);
            }

            foreach (var item in typeReference.ArgumentSymbols)
            {
                if (item is ITypeReferenceSymbol typeRef)
                {
                    GetDependencies(seen, set, typeRef, scope);
                }
            }
        }

        /// <summary>
        /// Generic instances and specializations are first mapped back to their uninstantiated,
        /// unspecialized definition before the top-level owner is looked up.
        /// </summary>
        static IPatchedTopLevelDefinitionSymbol GetRootDefinition(INodeDefinitionSymbol definition) 
            => GetSelfOrRootDefinition(definition.UninstantiateAndUnspecialize());

        static IPatchedTopLevelDefinitionSymbol GetRootDefinition(ITypeSymbol type)
            => GetSelfOrRootDefinition(type.UninstantiateAndUnspecialize());

        /// <summary>
        /// Returns the definition itself when it is a top-level patched definition, otherwise its
        /// nearest such ancestor, which can be null; callers add only non-null results.
        /// </summary>
        static IPatchedTopLevelDefinitionSymbol GetSelfOrRootDefinition(this IDefinitionSymbol definition)
        {
            var topLevel = definition as IPatchedTopLevelDefinitionSymbol;
            if (topLevel != null)
                return topLevel;

            return definition.GetAncestor<IPatchedTopLevelDefinitionSymbol>();
        }
    }
}
