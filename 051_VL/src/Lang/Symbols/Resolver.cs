/*
 * Resolves references from the model to symbols visible through a Scope: type references, type
 * parameter references, node references and category references. Type and node lookups use the
 * same search. GetSymbolSources yields layers in priority order: the named assembly first, then
 * entries for the reference's last dependency, then the scope's own layers. GetCandidates gathers
 * name-and-choice matches from the first layer that yields any, and Refine narrows them by the
 * remembered last category. Node references then go through pin checks and the resolve-option
 * tie-breakers in GetExactCandidates, while generic type references are instantiated against their
 * resolved type arguments through a trial type unification. GetUpdatedReference turns a success
 * into a reference that records where the symbol was found, and create-default and create-new
 * operations are cached per type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using VL.Core;
using VL.Core.Utils;
using VL.Model;
using VL.Model.Serialization;

namespace VL.Lang.Symbols
{
    // The resolver finds symbols matching a model in the current scope
    public class Resolver
    {
        /// <summary>
        /// Every lookup goes through this scope: its layers, its symbol source entries, its type
        /// parameters, its categories, and its compilation for default operations.
        /// </summary>
        readonly Scope _scope;
        /// <summary>
        /// Cache for GetCreateDefault, one entry per type, null results included, so each type is
        /// resolved at most once per stored entry. Being a ConcurrentDictionary, GetOrAdd may run
        /// the factory more than once for a key under contention, but only one result is kept.
        /// </summary>
        readonly ConcurrentDictionary<ITypeSymbol, IOperationDefinitionSymbol> _createDefaultOps = new ConcurrentDictionary<ITypeSymbol, IOperationDefinitionSymbol>();
        /// <summary>
        /// Same per-type caching for GetCreateNewValue, keyed by concrete types only.
        /// </summary>
        readonly ConcurrentDictionary<IConcreteTypeSymbol, IOperationDefinitionSymbol> _createNewOps = new ConcurrentDictionary<IConcreteTypeSymbol, IOperationDefinitionSymbol>();

        /// <summary>
        /// Backs AdaptiveCreateDefault and holds null when the adaptive create-default node
        /// reference does not resolve to exactly one operation.
        /// </summary>
        readonly Lazy<IOperationDefinitionSymbol> _adaptiveCreateDefault;
        /// <summary>
        /// Backs GenericCreateDefault, the fallback used by GetInstantiatedGenericCreateDefault. It
        /// is null under the same conditions as the adaptive one.
        /// </summary>
        readonly Lazy<IOperationDefinitionSymbol> _genericCreateDefault;

        public Resolver(Scope scope)
        {
            _scope = scope;
            // Lazy defers both node lookups until first use. The default Lazy mode runs each
            // factory once, even when several threads read it at the same time.
            _adaptiveCreateDefault = new Lazy<IOperationDefinitionSymbol>(() => ResolveCreateDefault(ChoiceBasedNodeReference.AdaptiveCreateDefaultNodeRef));
            _genericCreateDefault = new Lazy<IOperationDefinitionSymbol>(() => ResolveCreateDefault(ChoiceBasedNodeReference.GenericCreateDefaultFallbackNodeRef));
        }

        /// <summary>
        /// Resolves with the linker options, because ResolveNode substitutes
        /// ResolveOptions.ForLinker for null. Null is returned both on a failed resolve and when
        /// the resolved node is not an operation, for example a process.
        /// </summary>
        IOperationDefinitionSymbol ResolveCreateDefault(ChoiceBasedNodeReference reference)
        {
            var nodeResult = ResolveNode(reference);
            if (nodeResult.Success)
                if (nodeResult.ResolvedSymbol is IOperationDefinitionSymbol operation)
                    return operation;

            return null;
        }

        public Scope Scope => _scope;

        /// <summary>
        /// GetCandidates(TypeReference) sets this whenever it skips a type symbol as not visible.
        /// ResolveType clears it before the first search and reads it right after, to decide
        /// whether a second, wider search is worth running.
        /// </summary>
        bool skippedInternalEnum = false;

        /// <summary>
        /// Dispatches on the reference kind. Anything other than a TypeReference or
        /// TypeParameterReference, null included, yields an error result carrying Dummy.TypeSymbol.
        /// </summary>
        public ResolveResult<ITypeSymbol> ResolveType(ITypeSymbolReference Model, bool allowStaticTypes = true, bool definitionOnly = false, bool tryHarderToResolveThroughTypeName = false)
        {
            if (Model is TypeReference typeReference)
            {
                var result = ResolveType(typeReference, allowStaticTypes, definitionOnly);
                // The type browser: when the reference with its choices (categories, assembly) finds no single type,
                // the type name alone (with its type arguments) may still find one.
                if (!result.Success && tryHarderToResolveThroughTypeName && !typeReference.Name.IsDefaultOrEmpty)
                {
                    // The retry reference is built from name, kind and type arguments only. The
                    // original reference's category and assembly choices therefore no longer
                    // narrow the search.
                    var byName = new TypeReference(typeReference.Name, typeReference.Kind) { TypeArguments = typeReference.TypeArguments };
                    var resultByName = ResolveType(byName, allowStaticTypes, definitionOnly);
                    // A successful retry replaces the result. Otherwise the original failure and
                    // its message are returned, not the retry's.
                    if (resultByName.Success)
                        return resultByName;
                }
                return result;
            }

            if (Model is TypeParameterReference typeParamterReference)
                return ResolveTypeParamter(typeParamterReference);

            return ResolveResult<ITypeSymbol>.FromError(Dummy.TypeSymbol, new Message(MessageSeverity.Error, $"Unknown type teference: {Model?.GetType()}"));
        }

        public ResolveResult<ITypeSymbol> ResolveType(TypeReference model, bool allowStaticTypes, bool definitionOnly)
        {
            // A reference already bound to a definition skips candidate search, specialization and
            // instantiation entirely.
            var fixedDefinition = model.FixedDefinition;
            if (fixedDefinition != null)
                return ResolveResult<ITypeSymbol>.FromSuccess(fixedDefinition);

            skippedInternalEnum = false;
            // The first search hides symbols that are not visible for their entry. Only when it
            // finds nothing and something was hidden is it repeated with includeInternalEnums,
            // which widens visibility. Example: an internal type referenced from a non-friend
            // source gives an empty first pass with the flag set, and the second pass finds it.
            var canditates = GetCandidates(model, allowStaticTypes);
            if (canditates.None() && skippedInternalEnum)
                canditates = GetCandidates(model, allowStaticTypes, includeInternalEnums: true);

            // Only a single candidate can succeed. Zero or several candidates, or a failed
            // specialization, leave symbol null and lead to the error path.
            var (symbol, foundVia, isFriend) = PickBestCandidate(canditates, out var invalidTypeConstraintsOnApplication);

            if (symbol is null)
            {
                // The message is handed over as a delegate rather than built here. Formatting,
                // which may re-resolve every type argument, is thus left to whoever asks for it.
                return ResolveResult<ITypeSymbol>.FromError(symbol, () =>
                    new Message(MessageSeverity.Error, GetTypeResolveErrorMessage(canditates, invalidTypeConstraintsOnApplication)), foundVia);
            }

            return ResolveResult<ITypeSymbol>.FromSuccess(symbol, foundVia);

            // allows a reference to an exact partly instantiated type definition to be valid, that is: type instances that have no type arguments that are some type parameter or asterix
            (ITypeSymbol symbol, LayerEntry foundVia, bool isFriend) PickBestCandidate(ImmutableArray<(ITypeSymbol symbol, LayerEntry foundVia, bool isFriend)> canditates, out List<TypeConstraint> invalidTypeConstraintsOnApplication)
            {
                invalidTypeConstraintsOnApplication = null;
                if (canditates.Length == 1)
                {
                    var (symbol, foundVia, isFriend) = canditates[0];

                    // With definitionOnly the bare definition is returned as is. Otherwise
                    // concrete types are specialized, and picky mode, meaning the reference lists
                    // type arguments, requires those arguments to resolve and apply. Type
                    // parameter candidates pass through unchanged.
                    if (!definitionOnly)
                        if (symbol is IConcreteTypeSymbol def)
                            symbol = SpecializeAndInstantiateIfNeccessary(def, out invalidTypeConstraintsOnApplication, picky: model.TypeArguments.Any(), useOriginalName: foundVia.IsForeign);

                    return (symbol, foundVia, isFriend);
                }

                return (null, null, false);
            }

            ITypeSymbol SpecializeAndInstantiateIfNeccessary(IConcreteTypeSymbol def, out List<TypeConstraint> invalidTypeConstraintsOnApplication, bool picky, bool useOriginalName)
            {
                invalidTypeConstraintsOnApplication = null;
                // Without explicit type arguments the definition is specialized with null and
                // instantiates itself. With arguments, every check below must pass, or null is
                // returned and ResolveType reports an error.
                if (picky)
                {
                    // The order check only applies to two or more arguments, since a single
                    // argument cannot be misordered.
                    if (model.TypeArguments.Length > 1 && !def.TypeParametersAreExplicitIfAny)
                        // Unordered type parameters can't take ordered type arguments
                        return null;
                    // Arguments are resolved recursively through ResolveType with static types
                    // disallowed and definitionOnly off. The pooled list is released when the
                    // method exits.
                    using var argumentList = model.TypeArguments.Select(a => ResolveType(a, false, false)).ToPooledList();
                    if (def.Parameters.Length != model.TypeArguments.Length)
                        // Lengths differ - no further resolving possible
                        return null;
                    var arguments = argumentList.Value;
                    // If any argument fails to resolve, control falls through to the final null.
                    if (arguments.All(a => a.Success))
                    {
                        return TryToInstantiateWithConstraint(def, arguments, out invalidTypeConstraintsOnApplication);
                    }
                }
                else
                {
                    return def.SpecializeAndInstantiateIfNeccessary(null);
                }

                return null;
            }

            // Builds a constraint set from every constraint declared on the specialized
            // definition's type parameters, plus one Equal constraint per position tying that
            // argument slot to the resolved argument. Example: a reference Foo<Integer32> adds (T
            // = Integer32) next to T's own constraints.
            ITypeSymbol TryToInstantiateWithConstraint(IConcreteTypeSymbol def, IReadOnlyList<ResolveResult<ITypeSymbol>> arguments, out List<TypeConstraint> invalidConstraints)
            {
                using var pooled = Pooled.GetList<TypeConstraint>();
                // The loop indexes arguments by specialized.Arguments. This relies on the caller
                // having checked that the argument count equals the definition's parameter count.
                var specialized = def.SpecializeAndInstantiateIfNeccessary(null) as IConcreteTypeSymbol;
                var constraints = pooled.Value;
                constraints.AddRange(specialized.Arguments.OfType<ITypeParameterSymbol>().SelectMany(p => p.TypeConstraints));
                for (int i = 0; i < specialized.Arguments.Length; i++)
                {
                    constraints.Add(new TypeConstraint(specialized.Arguments[i], arguments[i].ResolvedSymbol, TypeConstraintRelation.Equal, (ISymbol)null, ConstraintReason.Unspecified));
                }

                // A trial unification over this resolver's scope. Its InvalidConstraints decide
                // failure and its TypeMap supplies substitutions below.
                var unification = new TypeUnification(constraints, justTrying: true, keepConstraints: false, scope: _scope);

                // Messages are attached before the invalid constraints are handed out through the
                // out parameter. GetTypeResolveErrorMessage later joins those constraints'
                // Messages into the error text.
                unification.AddMessagesOnToBeRemovedSymbols();
                invalidConstraints = unification.InvalidConstraints;

                if (unification.InvalidConstraints.Any())
                    // Type arguments are violating the constraints - the instance is thus invalid
                    return null;

                // An argument that is itself a type parameter is replaced by what unification
                // bound it to. Example: Spread<T> with T mapped to Float32 becomes
                // Spread<Float32>. Other arguments are used as resolved.
                var typeArguments = arguments
                    .Select(a =>
                    {
                        // Substitute by type argument from TypeMap if any
                        return a.ResolvedSymbol is ITypeParameterSymbol tp && unification.TypeMap.TryGetValue(tp, out var typeArgument)
                           ? typeArgument
                           : a.ResolvedSymbol;
                    })
                    .ToImmutableArray();

                // Create new instance of the specialized type if we got all the type arguments
                return def.CreateInstance(typeArguments);
            }

            // The message depends on the candidates. Several give an ambiguity list naming each
            // symbol's source and the dependency it was found through. One gives the first
            // applicable reason: a type parameter where a concrete type is needed, an argument
            // count mismatch, unordered parameters, violated constraints, or failing arguments.
            // None gives a symbol source error or "Not found".
            string GetTypeResolveErrorMessage(ImmutableArray<(ITypeSymbol symbol, LayerEntry foundVia, bool isFriend)> candidates, List<TypeConstraint> invalidTypeConstraintsOnApplication)
            {
                if (candidates.Many())
                {
                    var builder = new StringBuilder();
                    foreach (var (symbol, foundVia, isFriend) in candidates)
                    {
                        builder.AppendLine();
                        builder.Append($" {symbol.GetInfoString(Scope, SymbolRendering.FullNameRendering)} in {symbol.SymbolSource?.Identifier} found via {foundVia.Dependency?.Identifier}");
                    }
                    return $"The reference is ambiguous: {builder}";
                }
                else if (candidates.One())
                {
                    if (!(candidates[0].symbol is IConcreteTypeSymbol concreteType))
                        return $"Type reference {model} resolved to a type parameter where a concrete type is needed: {candidates.Single()}.";

                    // The count check is skipped under definitionOnly, because definitions are not
                    // instantiated in that mode.
                    if (!definitionOnly)
                        if (concreteType.Parameters.Length != model.TypeArguments.Length)
                            return $"Type {concreteType} has {concreteType.Parameters.Length} parameter(s), for which type arguments need to be specified. The type reference has {model.TypeArguments.Length} argument(s).";

                    if (model.TypeArguments.Length > 1 && !concreteType.TypeParametersAreExplicitIfAny)
                        return $"Type {concreteType} has no explicit type paramters. It's type parameters are unordered. So we can't allow ordered type arguments.";

                    if (invalidTypeConstraintsOnApplication != null)
                        return string.Join(Environment.NewLine, invalidTypeConstraintsOnApplication.SelectMany(a => a.Messages.All).Select(m => m.What));

                    // Type arguments are re-resolved only to collect the error message of each
                    // failing one, one message per line.
                    using var pooled2 = model.TypeArguments.Select(a => ResolveType(a, false, false)).ToPooledList();
                    return string.Join(Environment.NewLine, pooled2.Value.Where(a => !a.Success).Select(a => a.ErrorMessage));
                }

                // With no candidates, an error in the last dependency's symbol source explains the
                // miss better than the generic "Not found" text.
                return GetSymbolSourceError(model) ?? "Not found: " + model.GetBigInfoString();
            }
        }

        /// <summary>
        /// Returns all elements with matching type.
        /// </summary>
        public ImmutableArray<(ITypeSymbol symbol, LayerEntry foundVia, bool isFriend)> GetCandidates(TypeReference model, bool allowStaticTypes = true, bool includeInternalEnums = false, bool includeHidden = false)
        {
            // Searches layer by layer in GetSymbolSources order and stops at the first layer that
            // produces any match, so earlier sources shadow later ones. The visited set removes
            // symbols reached through several entries of one layer and is cleared between layers.
            // ToImmutableAndFree returns the pooled builder.
            var candidates = Pooled.GetArrayBuilder<(ITypeSymbol symbol, LayerEntry foundVia, bool isFriend)>();
            using var visited = Pooled.GetHashSet<ITypeSymbol>();

            foreach (var (layer, isFriend) in GetSymbolSources(model, includeExtended: true))
            {
                foreach (var entry in layer.Entries)
                {
                    // DefinedSymbols is indexed by the reference's NamePart, so only same-named
                    // symbols are examined. Matches then checks categories, static-ness and type
                    // arguments.
                    foreach (var symbol in entry.SymbolSource.DefinedSymbols[model.Name.NamePart])
                    {
                        if (symbol is ITypeSymbol typeSymbol)
                        {
                            // Friend entries or includeInternalEnums reveal internal symbols, and
                            // includeHidden reveals hidden ones. Every skipped type symbol sets
                            // skippedInternalEnum, which ResolveType uses to decide on its second
                            // pass.
                            var isVisible = symbol.IsVisible(entry.IsFriend || includeInternalEnums, includeHidden);
                            if (!isVisible)
                            {
                                skippedInternalEnum = true;
                                continue;
                            }

                            if (visited.Add(typeSymbol))
                            {
                                // Type parameter symbols are declared as *, so we shouldn't even bother to check if a type parameter with e.g. name "T" matches a reference "*T"
                                if (typeSymbol is ITypeParameterSymbol typeParameterSymbol && typeParameterSymbol.Name == model.Name)
                                {
                                    candidates.Add((typeSymbol, entry, isFriend));
                                    break; // stop trying further symbols of this entry (because a type parameter is always unique)
                                }

                                // Symbols from foreign entries are compared by their original name
                                // rather than their display name.
                                if (Matches(model, typeSymbol, allowStaticTypes, entry.IsForeign))
                                {
                                    candidates.Add((typeSymbol, entry, isFriend));
                                }
                            }
                        }
                    }
                }

                // The first layer with at least one match wins, and later layers are never
                // enumerated.
                if (candidates.Count > 0)
                    break;
                visited.Clear();
            }

            // Refine narrows several candidates to those in the remembered last category, and only
            // when at least one of them is in it. It therefore never empties the list.
            Refine(candidates.Value, model.LastCategoryFullName);

            return candidates.ToImmutableAndFree();
        }

        /// <summary>
        /// Lazily yields layers together with a friend flag, in priority order. Because consumers
        /// stop at the first productive layer, later layers are often never produced. Type lookups
        /// pass includeExtended, while node lookups and GetSymbolSourceError leave extended entries
        /// out.
        /// </summary>
        IEnumerable<(Layer, bool friendReference)> GetSymbolSources(ChoiceBasedReference reference, bool includeExtended = false)
        {
            // asembly references are friend references
            var assemblyRef = reference.Choices.OfType<AssemblyReference>().FirstOrDefault();
            // An assembly choice that names no known source falls through to the ordinary search
            // below.
            if (assemblyRef != null)
            {
                var symbolSource = _scope.GetEntryForSymbolSource(assemblyRef.Name, includeExtended);
                if (symbolSource != null)
                {
                    // A known assembly restricts the search to that one source. The yield break
                    // stops all other layers even when this source has no match.
                    yield return (Layer.New(new[] { symbolSource }), true);
                    yield break;
                }
            }

            // start with the last dependency to which we found a path
            // this is the by far fastest way to discover all symbol sources and still checks for all other candidates in all (transitive) dependencies
            var lastDependency = reference.LastDependency;
            if (lastDependency != null)
            {
                // Pick entries for symbol sources with matching identifier or where dependency has the identifier somewhere in it's dependency chain
                var entriesForLastDependency = _scope.GetEntriesForLastDependencyOrLastSymbolSource(lastDependency, includeExtended);
                if (entriesForLastDependency.Any())
                {
                    yield return (Layer.New(entriesForLastDependency), true);
                }
            }

            // Scope layers are flagged non-friend. Visibility inside them is still decided per
            // entry by entry.IsFriend.
            foreach (var layer in _scope.Layers)
            {
                if (!includeExtended && layer.IsExtended)
                    continue;
                yield return (layer, false);
            }
        }

        /// <summary>
        /// Example: candidates in categories "Collections" and "Collections.Spread" with
        /// lastCategoryFullName "Collections" keep only the first. If no candidate is in the named
        /// category, all candidates stay.
        /// </summary>
        static void Refine<T>(ImmutableArray<(T symbol, LayerEntry foundVia, bool isFriend)>.Builder canditates, string lastCategoryFullName) where T : ICategorizableSymbol
        {
            // Check the last category of the model
            if (canditates.Count > 1 && !string.IsNullOrEmpty(lastCategoryFullName))
            {
                if (canditates.Any(c => c.symbol.GetParentCategory(c.foundVia.IsForeign).FullName == lastCategoryFullName))
                {
                    canditates.RemoveAll(c => c.symbol.GetParentCategory(c.foundVia.IsForeign).FullName != lastCategoryFullName);
                }
            }
        }

        /// <summary>
        /// Returns the first candidate that Matches confirms, otherwise an error result carrying
        /// Dummy.TypeSymbol.
        /// </summary>
        public ResolveResult<ITypeSymbol> ResolveTypeParamter(TypeParameterReference typeReference)
        {
            var candidates = GetCandidates(typeReference);

            foreach (var candidate in candidates)
            {
                if (Matches(typeReference, candidate))
                    return ResolveResult<ITypeSymbol>.FromSuccess(candidate);
            }

            return ResolveResult<ITypeSymbol>.FromError(Dummy.TypeSymbol, new Message(MessageSeverity.Error, GetErrorMessage(typeReference, candidates)));

            ImmutableArray<ITypeParameterSymbol> GetCandidates(TypeParameterReference Model)
            {
                var tpName = Model.Name.Trim();
                // After trimming, the names "_", "", "?" and "*" mean "any type parameter". Each
                // call creates a new unbounded TypeParameterSymbol marked IsUnused, so two such
                // references never share one parameter object.
                if (tpName is not ("_" or "" or "?" or "*"))
                {
                    return _scope.GetTypeParameters(tpName).ToImmutableArray();
                }
                else
                {
                    // If name is "_" or "?" or "*" we don't need to search in scope and return a fresh (unbounded) type parameter
                    return ImmutableArray.Create<ITypeParameterSymbol>(new TypeParameterSymbol(null, tpName) { IsUnused = true });
                }
            }

            string GetErrorMessage(TypeParameterReference e, ImmutableArray<ITypeParameterSymbol> candidates)
            {
                if (candidates.Many())
                {
                    return "The type parameter reference is ambiguous. Use * to resolve to a freh type parameter.";
                }
                else
                {
                    return "The type parameter could not be found: " + e.CompactRendering;
                }
            }
        }

        public ImmutableArray<(INodeDefinitionSymbol symbol, LayerEntry foundVia, bool isFriend)> GetCandidates(ChoiceBasedNodeReference model, bool autoChooseLastCategory = true)
        {
            // The same layered search as for types, with these differences: extended layers are
            // excluded, visibility comes only from entry friendship, and pins are not compared.
            // The dedupe key pairs the symbol with the entry's foreign flag, so one symbol reached
            // both natively and as foreign is kept twice.
            var candidates = Pooled.GetArrayBuilder<(INodeDefinitionSymbol symbol, LayerEntry foundVia, bool isFriend)>();
            using var visited = Pooled.GetHashSet<(ICategorizableSymbol definition, bool useOrigianlName)>();
            foreach (var (layer, isFriend) in GetSymbolSources(model))
            {
                foreach (var entry in layer.Entries)
                {
                    foreach (var symbol in entry.SymbolSource.DefinedSymbols[model.Name.NamePart])
                    {
                        if (symbol is INodeDefinitionSymbol node)
                        {
                            if (!symbol.IsVisible(isFriend: entry.IsFriend))
                                continue;

                            if (!visited.Add((symbol, entry.IsForeign)))
                                continue;

                            // Passing skipPins true compares only kind, name and categories. All
                            // same-named overloads end up here, and GetExactCandidates checks pins
                            // afterwards.
                            if (Matches(model, node, true, entry.IsForeign))
                            {
                                candidates.Add((node, entry, isFriend));
                                continue;
                            }
                        }
                    }
                }

                if (candidates.Count > 0)
                    break;
                visited.Clear();
            }

            if (autoChooseLastCategory)
                Refine(candidates.Value, model.LastCategoryFullName);

            return candidates.ToImmutableAndFree();
        }

        public ImmutableArray<(INodeDefinitionSymbol symbol, LayerEntry foundVia, bool isFriend)> GetExactCandidates(ChoiceBasedNodeReference model, ResolveOptions resolveOptions, INode nodeApplication = null)
        {
            // Filters run in a fixed order: smell tester, pins, non-legacy, adaptive, matching pin
            // names, shortest overload, then no ref-like inputs. The tie-breaking stages return as
            // soon as exactly one candidate remains, and narrow the list only when at least one
            // survives. Several candidates may still remain at the end, which ResolveNode reports
            // as ambiguous.
            var candidates = GetCandidates(model, resolveOptions.AutoChooseLastCategory);
            if (resolveOptions.SmellTester != null)
            {
                candidates = candidates.Where(s => resolveOptions.IsOfAcceptableSmell(s.symbol)).ToImmutableArray();
            }
            // Zero or one name match is returned without the pin check below.
            if (candidates.Length <= 1)
                return candidates;

            // Filter candidates by actual pins - must be a match regardless of the input resolve method flags
            using (var set = Pooled.GetHashSet<INodeDefinitionSymbol>())
            {
                var builder = Pooled.GetArrayBuilder<(INodeDefinitionSymbol symbol, LayerEntry foundVia, bool isFriend)>();
                foreach (var candidate in candidates)
                {
                    var (symbol, foundVia, isFriend) = candidate;
                    // The set removes a symbol that appears twice through native and foreign
                    // entries, keeping the first. If no candidate matches the pins the result is
                    // empty, and ResolveNode reports "Not found".
                    if (Matches(model, symbol, false, foundVia.IsForeign) && set.Add(symbol))
                    {
                        builder.Add(candidate);
                    }
                }
                candidates = builder.ToImmutableAndFree();
            }

            if (resolveOptions.AutoChooseNonLegacy && candidates.Many())
            {
                var nonLegacy = candidates.Where(c => !c.symbol.Smell.IsLegacy()).ToImmutableArray();
                if (nonLegacy.One())
                    return nonLegacy;
                if (nonLegacy.Any())
                    candidates = nonLegacy;
            }
            if (resolveOptions.AutoChooseAdaptive != AdaptiveChooseMode.Dont && candidates.Many())
            {
                // In AutoChooseWhenNotSmelly mode a candidate qualifies by having no smell at all;
                // otherwise it qualifies by being adaptive. This stage only returns a single
                // qualifier and never narrows the list.
                var adaptives = candidates.Where(c => resolveOptions.AutoChooseAdaptive == AdaptiveChooseMode.AutoChooseWhenNotSmelly ? (c.symbol.Smell == SymbolSmell.None) : c.symbol.Smell.IsAdaptive()).ToImmutableArray();
                if (adaptives.One())
                    return adaptives;
            }
            if (nodeApplication != null && candidates.Many())
            {
                // Compares the candidates' pin names with the pins of the node application in the
                // model, to prefer the overload it was saved with.
                var sameOutputs = candidates.Where(c => AreOutputsTheSame(c.symbol, nodeApplication)).ToImmutableArray();
                if (sameOutputs.One())
                    return sameOutputs;
                if (sameOutputs.Any())
                    candidates = sameOutputs;
            }
            if (resolveOptions.AutoChooseShortestOverload && candidates.Many())
            {
                // If different candidates come from different overloads of the same category pick the one with the least amount of pins overall - in case option is enabled
                var overloads = candidates;
                // The first candidate's category is compared against the `.Category` of each other
                // candidate. Any difference disables this stage, because shortest-overload picking
                // only applies within one category.
                Category category = overloads[0].symbol.ParentCategory;
                foreach (var symbol in overloads.Skip(1))
                {
                    if (category != symbol.symbol.ParentCategory.Category)
                    {
                        category = null;
                        break;
                    }
                }
                if (category != null)
                {
                    // Example: overloads with 2 and 3 relevant pins give minPinCount 2, and the
                    // 2-pin overload is returned. Two 2-pin overloads leave both as candidates.
                    var minPinCount = overloads.Min(n => GetMinValidPinCount(n.symbol, model.OverloadStrategy));
                    var minOverloads = overloads.Where(n => GetMinValidPinCount(n.symbol, model.OverloadStrategy) == minPinCount).ToImmutableArray();
                    if (minOverloads.One())
                        return minOverloads;
                    if (minOverloads.Any())
                        candidates = minOverloads;
                }
            }
            if (resolveOptions.AutoChooseNonRefLikeTypes && candidates.Many())
            {
                // Remove stuff with ref like types - for code gen purpose only
                var newCandidates = candidates.RemoveAll(x => x.symbol.Inputs.Any(p => p.Type is IConcreteTypeSymbol c && c.IsRefLikeType));
                if (newCandidates.One())
                    return newCandidates;
                if (newCandidates.Length > 1)
                    candidates = newCandidates;
            }

            return candidates;
        }

        // Number of pins taking the overload strategy into account. Input pins will be counted only if the inputs are overloaded - the same for output pins.
        static int GetMinValidPinCount(INodeDefinitionSymbol node, OverloadStrategy overloadStrategy)
        {
            // Conversion operators count as int.MaxValue, so any other overload in the same
            // category wins the shortest-overload pick against them.
            if (node.MetadataName == "op_Implicit" || node.MetadataName == "op_Explicit")
                return int.MaxValue;

            // Which pins count depends on the overload strategy: inputs only if inputs are
            // overloaded, and likewise for outputs.
            return PatchAndDataflowHelpers.GetAllPinsRelevantForOverloadPicking(node, overloadStrategy).Count();
        }

        // Check whether candidate outputs and application outputs have identical names
        static bool AreOutputsTheSame(INodeDefinitionSymbol node, INode nodeApplication)
        {
            // Names are compared as ordered sequences, so the same pins in a different order do
            // not count as the same.
            if (!node.Outputs.Select(p => p.Name).SequenceEqual(nodeApplication.Outputs.Select(p => p.Name)))
                return false;

            IEnumerable<IPin> applicationInputs = nodeApplication.Inputs;
            // Example: a candidate with inputs [A, B] and an application with inputs [A, B, X]
            // compare equal when the node has an apply lifting.
            if (Liftings.TryGetLifting<ApplyNodeLifting>(node, out _))
            {
                // Ignore last n inputs in case of an apply because they might be auto-filled with context and thus not show up in the model
                applicationInputs = nodeApplication.Inputs.SkipLast(1);
            }

            if (!node.Inputs.Select(p => p.Name).SequenceEqual(applicationInputs.Select(p => p.Name)))
                return false;

            return true;
        }

        public ResolveResult<INodeDefinitionSymbol> ResolveNode(INode nodeApplication = null, ResolveOptions? resolveOptions = null)
        {
            return ResolveNode(nodeApplication.NodeReference, resolveOptions, nodeApplication);
        }

        /// <summary>
        /// Succeeds only with exactly one exact candidate, using the linker options when none are
        /// given. On failure the result carries a dummy node, a process or an operation depending
        /// on the reference's ProcessFlag, so callers still have a symbol to work with.
        /// </summary>
        public ResolveResult<INodeDefinitionSymbol> ResolveNode(ChoiceBasedNodeReference model, ResolveOptions? resolveOptions = null, INode nodeApplication = null)
        {
            var exactCandidates = GetExactCandidates(model, resolveOptions ?? ResolveOptions.ForLinker, nodeApplication);
            if (exactCandidates.Length == 1)
            {
                var (symbol, foundVia, isFriend) = exactCandidates[0];
                return ResolveResult<INodeDefinitionSymbol>.FromSuccess(symbol, foundVia);
            }

            var errorSymbol = Dummy.GetDummyNode(model.Kind.HasFlagFast(ElementKind.ProcessFlag));

            // Ambiguity lists candidates numbered from 0, each with its pins, its symbol source
            // and the dependency it was found through.
            var errorMessage = GetErrorMessage(exactCandidates);
            return ResolveResult<INodeDefinitionSymbol>.FromError(errorSymbol, new Message(MessageSeverity.Error, errorMessage));

            string GetErrorMessage(ImmutableArray<(INodeDefinitionSymbol symbol, LayerEntry foundVia, bool isFriend)> candidates)
            {
                if (candidates.Many())
                {
                    var infoString = new StringBuilder(model.GetBigInfoString() + Environment.NewLine + Environment.NewLine + "Candidates:");
                    var index = 0;
                    foreach (var (symbol, foundVia, isFriend) in candidates)
                    {

                        infoString.AppendLine();
                        infoString.Append($"{index++}. {symbol.GetInfoString(Scope, SymbolRendering.FullNameRendering.WithIncludePins(true))}\r\n    of {symbol.SymbolSource?.Identifier} found via reference: {foundVia.Dependency?.Identifier}");
                    }
                    return $"The reference is ambiguous:{Environment.NewLine}{infoString}";
                }
                else if (candidates.Any())
                {
                    var debugInfoString = new StringBuilder(model.GetBigInfoString() + Environment.NewLine + "Hidden Candidates:");
                    var index = 0;
                    foreach (var (symbol, foundVia, isFriend) in candidates)
                    {

                        debugInfoString.AppendLine();
                        debugInfoString.Append($"{index++}. {symbol.GetInfoString(Scope, SymbolRendering.FullNameRendering.WithIncludePins(true))}\r\n    of {symbol.SymbolSource?.Identifier} found via reference: {foundVia.Dependency?.Identifier}");
                    }
                    return debugInfoString.ToString();
                }
                else
                {
                    return GetSymbolSourceError(model) ?? "Not found: " + model.GetBigInfoString();
                }
            }
        }

        /// <summary>
        /// Looks up categories by name, then confirms each with ResolvingHelpers.Matches, using the
        /// foreign flag of the source it was found through. Distinct merges one category reached
        /// through several sources. The query is lazy and runs on enumeration.
        /// </summary>
        public IEnumerable<Category> GetCandidates(CategoryReference model)
        {
            return _scope
                .GetCategories(model.Name)
                .Where(c => ResolvingHelpers.Matches(model, c.ResolvedSymbol.Category, c.FoundVia.IsForeign))
                .Select(c => c.ResolvedSymbol.Category).Distinct();
        }

        /// <summary>
        /// Full-name variant: the lookup key is the dotted name string, and matching has no foreign
        /// flag.
        /// </summary>
        public IEnumerable<Category> GetCandidates(FullNameCategoryReference model)
        {
            return _scope.GetCategories(model.DotSeparatedString)
                .Where(c => ResolvingHelpers.Matches(model, c.ResolvedSymbol.Category))
                .Select(c => c.ResolvedSymbol.Category)
                .Distinct();
        }

        /// <summary>
        /// Only applies to references with a last dependency. It inspects the first entry of the
        /// first layer GetSymbolSources yields, which is the assembly or last-dependency source,
        /// and reports the first message of Error severity or above.
        /// </summary>
        string GetSymbolSourceError(ChoiceBasedReference reference)
        {
            if (reference.LastDependency is null)
                return null;

            var layer = GetSymbolSources(reference).FirstOrDefault().Item1;
            var symbolSource = layer?.Entries.ElementAtOrDefault(0)?.SymbolSource;

            if (symbolSource is null || symbolSource is DocSymbols) // Docsymbols are not relevant for the resolve
                return null;

            var firstError = symbolSource.Messages.FirstOrDefault(m => m.Severity >= MessageSeverity.Error);
            if (firstError is null)
                return null;

            return symbolSource.Identifier + " has errors" + Environment.NewLine + firstError.What;
        }

        /// <summary>
        /// A type parameter reference can only match a type parameter symbol. Any other combination
        /// gives false.
        /// </summary>
        bool Matches(ITypeSymbolReference Model, ITypeSymbol typeSymbol, bool allowStaticTypes, bool useOriginalName)
        {
            if (Model is TypeReference typeReference)
            {
                return Matches(typeReference, typeSymbol, allowStaticTypes, useOriginalName);
            }
            else if (Model is TypeParameterReference typeParameterReference)
            {
                if (typeSymbol is ITypeParameterSymbol tParam)
                    return Matches(typeParameterReference, tParam);
            }

            return false;
        }

        /// <summary>
        /// Name and category choices are checked first, then static types are excluded when not
        /// allowed. For instantiated types, each type argument of the reference must match the
        /// instance's argument at the same position, recursively, with static types never allowed
        /// as arguments. A reference without type arguments matches any instantiation.
        /// </summary>
        bool Matches(TypeReference Model, ITypeSymbol typeSymbol, bool allowStaticTypes, bool useOriginalName)
        {
            if (!BasicsMatch(Model, typeSymbol, useOriginalName))
                return false;

            if (!allowStaticTypes && typeSymbol is IConcreteTypeSymbol tr && tr.IsStatic)
                return false;

            if (typeSymbol is ConcreteTypeInstanceSymbol s)
            {
                var index = 0;
                foreach (var argument in Model.TypeArguments)
                {
                    if (!Matches(argument, s.Arguments.ElementAtOrDefault(index++), allowStaticTypes: false, useOriginalName: useOriginalName))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Wildcard names match any parameter. Other names require the exact, untrimmed name and
        /// that the scope lists this very parameter under it.
        /// </summary>
        bool Matches(TypeParameterReference Model, ITypeParameterSymbol tp)
        {
            if (tp == null)
                return false;

            var tpName = Model.Name.Trim();
            if (tpName is not ("_" or "" or "?" or "*"))
                return Model.Name == tp.Name && _scope.GetTypeParameters(tp.Name).Contains(tp);

            return true;
        }

        /// <summary>
        /// The name is compared using OriginalName for foreign entries. Each category choice must
        /// contain the symbol. Other choices, such as assembly references, are not checked here
        /// because GetSymbolSources already used them to pick the source.
        /// </summary>
        static bool BasicsMatch(ChoiceBasedReference reference, ICategorizableSymbol symbol, bool useOriginalName)
        {
            if ((useOriginalName ? symbol.OriginalName : symbol.Name) != reference.Name)
                return false;

            foreach (var choice in reference.Choices)
            {
                switch (choice)
                {
                    case CategoryReference categoryReference:
                        if (!categoryReference.ContainsSymbol(symbol, useOriginalName))
                            return false;
                        break;
                    case FullNameCategoryReference fullCategoryReference:
                        if (!fullCategoryReference.ContainsSymbol(symbol, useOriginalName))
                            return false;
                        break;
                }
            }

            return true;
        }

        // Consider scenario with multiple candidates: some with less pins, some with more. For input order neither choice is valid. So the expectation is to receive none of the candidates => empty array, instead of returning all.
        // -> For patching purpose currently we want to match only Op-types and Process-types respectively. If this is really an issue, throw a different error message when not being able to resolve as an operation.
        bool Matches(ChoiceBasedNodeReference reference, INodeDefinitionSymbol nodeSymbol, bool skipPins, bool useOriginalName)
        {
            // Strict semantics about type matching - note Reference.Kind is already back-masked
            if (!nodeSymbol.Kind.HasFlagFast(reference.Kind & ElementKind.SymbolMask)) return false;

            // The kind test above requires the symbol to carry the reference's kind flags within
            // SymbolMask. Each reference pin must find some matching pin on the symbol, extra
            // symbol pins are ignored, and reference pins are matched independently of each other.
            if (!BasicsMatch(reference, nodeSymbol, useOriginalName))
                return false;

            if (!skipPins)
            {
                foreach (var pin in reference.Pins)
                {
                    // A "this" output pin is skipped when the containing type is an immutable
                    // definition.
                    if (pin.Kind.HasFlagFast(ElementKind.OutputPin) && pin.Name == NameAndVersion.ThisPin)
                    {
                        // We ignore this pins for immutable declarations
                        // Can only be an immutable type if the "this" pin was specified
                        if (nodeSymbol.ContainingType?.IsImmutableDefinition == true)
                            continue;
                    }

                    if (!Matches(pin, nodeSymbol, useOriginalName))
                        return false;
                }
            }
            return true;
        }

        bool Matches(PinReference reference, IPinDefinitionSymbol pin, bool useOriginalName)
        {
            static bool PinNameMatches(PinReference a, IPinDefinitionSymbol b)
            {
                if (a.Name == b.Name)
                    return true;
                else if (a.Name == "return")
                    return b.Modifier == ParameterModifier.@return;
                else if (a.Name == "this")
                    return b.Modifier == ParameterModifier.@this;

                return false;
            }

            static ParameterModifier GetModifierForInput(ParameterModifier modifier)
            {
                // Input normalization: `in` and `this` become None, and `ref readonly` becomes
                // `ref`. For example, an `in` parameter matches a reference pin with no modifier.
                return modifier == ParameterModifier.@in
                        || modifier == ParameterModifier.@this
                     ? ParameterModifier.None :
                       modifier == ParameterModifier.refreadonly
                     ? ParameterModifier.@ref
                     : modifier;
            }

            static ParameterModifier GetModifierForOutput(ParameterModifier modifier, bool c)
            {
                // Output normalization: `ref` and `out` both become `out` when useOriginalName is
                // set and None otherwise, while `this` and `return` become None. For example, a
                // foreign `ref` pin matches a reference `out` pin.
                var outMod = c ? ParameterModifier.@out : ParameterModifier.None;
                return modifier == ParameterModifier.@ref
                     ? outMod :
                       modifier == ParameterModifier.@out
                     ? outMod :
                       modifier == ParameterModifier.@this
                     ? ParameterModifier.None :
                       modifier == ParameterModifier.@return
                     ? ParameterModifier.None
                     : modifier;
            }

            // The kinds must match
            if (!pin.Kind.HasFlagFast(reference.Kind)) return false;

            // The reference's kind flags must all be on the pin, and the pin's direction decides
            // which normalization applies to both modifiers.
            if (pin.IsInput)
            {
                if (GetModifierForInput(pin.Modifier) != GetModifierForInput(reference.ParameterModifier)) return false;
            }
            else
            {
                if (GetModifierForOutput(pin.Modifier, useOriginalName) != GetModifierForOutput(reference.ParameterModifier, useOriginalName)) return false;
            }
            // "return" and "this" also match pins by modifier instead of name. The type is checked
            // only when the reference has one and the pin type is not unused, and static types are
            // never allowed.
            if (!PinNameMatches(reference, pin)) return false;
            // if one of the pin types is "unused" (currently only for dynamic pins) -> skip pin type check
            if (reference.DataTypeReference != null && !pin.Type.IsUnused && !Matches(reference.DataTypeReference, pin.Type, allowStaticTypes: false, useOriginalName: useOriginalName))
                return false;

            return true;
        }

        /// <summary>
        /// The InputPin flag selects the inputs, otherwise the outputs are used, and any single
        /// matching pin is enough.
        /// </summary>
        public bool Matches(PinReference reference, INodeDefinitionSymbol symbol, bool useOriginalName)
        {
            var pins = reference.Kind.HasFlagFast(ElementKind.InputPin) ? symbol.Inputs : symbol.Outputs;

            foreach (var pinSymbol in pins)
            {
                if (Matches(reference, pinSymbol, useOriginalName))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a reference to store in place of model, or null when there is nothing to update.
        /// Results marked FoundFast give null right away.
        /// </summary>
        public ChoiceBasedReference GetUpdatedReference<T>(ResolveResult<T> resolveResult, ChoiceBasedReference model)
            where T : class, ICategorizableSymbol
        {
            if (resolveResult.FoundFast)
                return null;

            if (resolveResult.Success)
            {
                var foundVia = resolveResult.FoundVia.Dependency;
                // Example: a result found through a nested dependency records the identifier of
                // its parent rather than the nested one.
                if (foundVia.Parent != null) // upgrade to containing container, so that references to cousin crates are properly updated
                    foundVia = foundVia.Parent;

                var symbolSource = resolveResult.FoundVia.SymbolSource;

                var symbol = resolveResult.ResolvedSymbol;
                var categoryFullName = symbol.GetParentCategory(symbolSource.IsForeign)?.FullName;
                if (categoryFullName == null)
                    return null;

                ChoiceBasedReference updatedReference = null;
                // A clone is made when the dependency or category differs, but only fields that
                // are null on the model are filled in. Existing values stay as they are.
                if (model.LastDependency != foundVia?.Identifier || model.LastCategoryFullName != categoryFullName)
                {
                    updatedReference = model.Clone() as ChoiceBasedReference;
                    if (model.LastCategoryFullName == null)
                        updatedReference.LastCategoryFullName = categoryFullName;
                    if (model.LastDependency == null)
                        updatedReference.LastDependency = foundVia?.Identifier;
                }

                // Store the kind if it's more specific than what we currently have
                // Reference == Node is ambiguous: might be an operation or a process
                if (symbol is INodeDefinitionSymbol node)
                {
                    var modelKind = model.Kind;
                    // Only a reference whose kind does not yet say operation, process or region
                    // gets the node's operation-or-process bits added.
                    if (!modelKind.HasFlagFast(ElementKind.OperationFlag) && !modelKind.HasFlagFast(ElementKind.ProcessFlag) && !modelKind.IsAnyRegion())
                    {
                        (updatedReference ?? model.Clone() as ChoiceBasedReference).MainChoice.Kind |= node.Kind & ElementKind.OperationOrProcessMask;
                    }
                }

                return updatedReference;
            }

            return null;
        }

        /// <summary>
        /// The result is cached per type, nulls included. The first operation marked as create-new
        /// is used, and null is returned when there is none or it is unused. Type instances get
        /// that operation instantiated with their own arguments.
        /// </summary>
        public IOperationDefinitionSymbol GetCreateNewValue(IConcreteTypeSymbol type)
        {
            return _createNewOps.GetOrAdd(type, Resolve);

            IOperationDefinitionSymbol Resolve(IConcreteTypeSymbol c)
            {
                // We might have declared a Create New node but shadowed it via op_Invoke
                var opInvoke = c.OperationDefinitions.FirstOrDefault(o => o.IsCreateNew());
                if (opInvoke == null || opInvoke.IsUnused)
                    return null;

                // Make sure the operation is specialized. This is important if for example the
                // type instance comes from a node output pin of type IEnumerable(Reference)<Dog>
                // We actually want a Create<Dog> instead of generic Create<Reference> here.
                if (c is ConcreteTypeInstanceSymbol s)
                    return s.Instantiate(opInvoke);

                return opInvoke;
            }
        }

        public IOperationDefinitionSymbol GetCreateDefault(ITypeSymbol type)
        {
            // Concrete types ask the compilation for their uninstantiated default operation and
            // keep it only if it is a create-default, instantiated for type instances. Type
            // parameters get the adaptive default instantiated for them, and other type symbols
            // get null. Null results are cached too.
            return _createDefaultOps.GetOrAdd(type, a =>
            {
                if (a is IConcreteTypeSymbol c)
                {
                    // We might have declared a Default node but shadowed it via op_Invoke
                    var opInvoke = _scope.Compilation.GetUninstantiatedDefaultOperation(c);
                    if (opInvoke != null)
                    {
                        if (opInvoke.IsCreateDefault())
                        {
                            // Make sure the operation is specialized. This is important if for example the
                            // type instance comes from a node output pin of type IEnumerable(Reference)<Dog>
                            // We actually want a Default<Dog> instead of generic Default<Reference> here.
                            if (c is ConcreteTypeInstanceSymbol s)
                                opInvoke = s.Instantiate(opInvoke);
                        }
                        else
                        {
                            opInvoke = null;
                        }
                    }
                    return opInvoke;
                }
                if (a is ITypeParameterSymbol typeParam)
                {
                    // For a type parameter we can return the adaptive default
                    return GetInstantiatedAdaptiveCreateDefault(a);
                }
                return null;
            });
        }

        /// <summary>
        /// Supports two shapes of the adaptive default. An operation bound to a type is specialized
        /// on its containing type instantiated with the given type. An operation with one type
        /// parameter is instantiated directly. Any other shape, or a missing adaptive default,
        /// gives null.
        /// </summary>
        public IOperationDefinitionSymbol GetInstantiatedAdaptiveCreateDefault(ITypeSymbol type)
        {
            var adaptiveCreateDefault = this.AdaptiveCreateDefault;
            if (adaptiveCreateDefault != null)
            {
                if (adaptiveCreateDefault.IsBoundToType)
                    return adaptiveCreateDefault.Specialize(adaptiveCreateDefault.ContainingType.CreateInstance(type));
                if (adaptiveCreateDefault.TypeParameters.Length == 1)
                    return (IOperationDefinitionSymbol)adaptiveCreateDefault.Instantiate(type);
            }
            return null;
        }

        public IOperationDefinitionSymbol GetInstantiatedGenericCreateDefault(ITypeSymbol type)
        {
            // Gives null when the generic fallback did not resolve to an operation.
            return (IOperationDefinitionSymbol)this.GenericCreateDefault?.Instantiate(type);
        }

        /// <summary>
        /// The first read triggers the node lookup prepared in the constructor.
        /// </summary>
        internal IOperationDefinitionSymbol AdaptiveCreateDefault => _adaptiveCreateDefault.Value;

        internal IOperationDefinitionSymbol GenericCreateDefault => _genericCreateDefault.Value;
    }
}
