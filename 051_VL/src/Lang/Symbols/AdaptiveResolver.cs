using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Properties;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Primary goals:
    /// 1) support instantiation of adaptive nodes including mergers
    /// 2) Provide metrics for `Analysis Mode` highlighting:
    ///    - node is adaptive, but resolvable [dark yellow]
    ///    - node is adaptive, but not resolvable, for instance multiple implementations possible [light yellow]
    /// </summary>
    internal class AdaptiveResolver
    {
        /// <summary>
        /// Passed on when a candidate is specialized for resolution. The public try-mode entry
        /// points instead specialize with false.
        /// </summary>
        public bool NewTypeParametersAreUnused { get; init; } = true;

        private readonly Resolver _resolver;
        private readonly HashSet<INodeDefinitionSymbol> _touchedSymbols;

        public AdaptiveResolver(Scope scope, HashSet<INodeDefinitionSymbol> touchedSymbols = null)
        {
            _resolver = new Resolver(scope);
            _touchedSymbols = touchedSymbols;
        }

        public Resolver Resolver => _resolver;
        public Scope Scope => _resolver.Scope;

        public ResolveResult<INodeDefinitionSymbol> ResolveImplementation(INodeDefinitionSymbol nodeParameter, IEnumerable<INodeDefinitionSymbol> ignore = null)
        {
            var set = ImmutableHashSet<INodeDefinitionSymbol>.Empty;
            if (ignore != null)
                set = ImmutableHashSet.CreateRange(ignore);

            return ResolveImplementation(nodeParameter, set);
        }

        public bool CanResolve(INodeDefinitionSymbol nodeParameter)
        {
            return ResolveImplementation(nodeParameter, ignore: null).Success;
        }

        ResolveResult<INodeDefinitionSymbol> ResolveImplementation(INodeDefinitionSymbol node, ImmutableHashSet<INodeDefinitionSymbol> mindThese)
        {
            // Builds the error for the case where no candidate succeeded. Candidates whose pin
            // types failed to unify are only counted. Of the others, at most five are listed;
            // beyond that, five messages followed by "..".
            ResolveResult<INodeDefinitionSymbol> Fold(INodeDefinitionSymbol adaptive, IEnumerable<ResolveResult<INodeDefinitionSymbol>> candidates)
            {
                // Here mindThese is not necessary as we are looking for an error anyway
                var arr = candidates.OrderByDescending(ns => ns.Severity).ToArray();

                var possibleMatches = arr.Where(c => c.Trouble == AdaptiveResultTrouble.CouldntMatchPinTypes).ToArray();
                var others = arr.Where(c => c.Trouble == AdaptiveResultTrouble.Other).ToArray();

                string errorString = "Unable to resolve adaptive node: \r\n";

                if (possibleMatches.Any())
                {
                    errorString += $"Found {possibleMatches.Length} implementations, but pin types never matched.\r\n";
                }

                errorString += string.Join(" \r\n", others.Length <= 5
                    ? others.Select(c => c.ErrorMessage)
                    : others.Take(5).Select(c => c.ErrorMessage.What).Append(".."));

                return ResolveResult<INodeDefinitionSymbol>.FromError(adaptive,
                    new Message(MessageSeverity.Error, string.Format(M.AdaptiveNodeNotFoundWhat, adaptive), M.AdaptiveNodeNotFoundWhy, M.AdaptiveNodeNotFoundHow)
                    {
                    });
            };

            if (node.IsAdaptiveLeave && node.IsClosed())
            {
                // A CreateDefault leaf with one output is special-cased. A concrete output type
                // asks the resolver directly, and other outputs fall back to the generic
                // CreateDefault, which still goes through pin matching.
                if (node.Outputs.Length == 1 && node.Name == NameAndVersion.CreateDefault)
                {
                    // Specialize CreateDefault, handle it different form the concrete resolution
                    if (node.Outputs.FirstOrDefault()?.Type is IConcreteTypeSymbol outputType)
                    {
                        if (_resolver.GetCreateDefault(outputType) is { } result)
                        {
                            // Touched symbols are recorded for the caller, presumably for
                            // dependency tracking. Nothing here reads them back.
                            _touchedSymbols?.Add(result);
                            return ResolveResult<INodeDefinitionSymbol>.FromSuccess(result);
                        }
                    }

                    // Fall back to generic createdefault
                    var genericCreateDefault = _resolver.GenericCreateDefault;
                    if (genericCreateDefault != null)
                    {
                        _touchedSymbols?.Add(genericCreateDefault);
                        return GetInstanciationIfIsImplementationOfAdaptive(genericCreateDefault, node, mindThese);
                    }

                    return ResolveResult<INodeDefinitionSymbol>.FromError(node, 
                        new Message(MessageSeverity.Error, $"{ChoiceBasedNodeReference.GenericCreateDefaultFallbackNodeRef} not found."));
                }

                // Lists are rented from a pool and must be returned in the finally block. The
                // early returns inside the try rely on this.
                var pool = ListPool<INodeDefinitionSymbol>.Default;
                var suitableCandidates = pool.Rent();
                var exactMatches = pool.Rent();

                // Only closed adaptive leaves are resolved here. Any other node is returned
                // unchanged as a success.
                try
                {
                    var scope = _resolver.Scope;
                    // First find all matching implementations in Scope (this includes core nodes), we only match adaptive leaves here
                    var name = node.Name;
                    var matchingNamesInScope = scope.GetSymbols<INodeDefinitionSymbol>(name.NamePart);

                    var emAdaptiveCounter = 0;

                    foreach (var entry in matchingNamesInScope)
                    {
                        if (entry.ResolvedSymbol is not IOperationDefinitionSymbol opDef)
                            continue;

                        // avoid adding the same definition twice and avoid circular references!
                        if (mindThese.Contains(opDef))
                            continue;

                        suitableCandidates.Add(opDef);
                        _touchedSymbols?.Add(opDef);

                        if (opDef.IsAdaptiveLeave)
                            emAdaptiveCounter++;
                    }

                    // If nodes are found which have the same name but are adaptive nodes, restrict candidates list to versions matching the version on the adaptive node.
                    if (emAdaptiveCounter > 1)
                    {
                        // Version filtering applies only when two or more adaptive leaves share
                        // the name. With zero or one, every candidate is kept whatever its
                        // version.
                        suitableCandidates.RemoveAll(c => c.Name.VersionPart != node.Name.VersionPart);
                    }

                    // An empty candidate set at this point means nothing in scope had this name,
                    // or every such symbol was on the path or filtered out by version.
                    if (suitableCandidates.None())
                    {
                        // We found no matching candidates.
                        return ResolveResult<INodeDefinitionSymbol>.FromError(node,
                            new Message(MessageSeverity.Error, $"No implementation found for {node}"));
                    }

                    // Find exact matches
                    foreach (var candidate in suitableCandidates)
                    {
                        if (IsExactImplementationOfAdaptive(candidate, node))
                            exactMatches.Add(candidate);
                    }

                    if (exactMatches.None())
                    {
                        // Reached only when no candidate matched exactly. Every candidate is then
                        // tried by instantiation, including those that will fail, so their errors
                        // can be folded.
                        var resultPool = ListPool<ResolveResult<INodeDefinitionSymbol>>.Default;
                        var adaptiveInstantiations = resultPool.Rent();
                        var implementationsOnly = pool.Rent();
                        try
                        {
                            // else try to instantiate specialized nodes and other adaptive nodes with suitable interfaces
                            foreach (var opDef in suitableCandidates)
                            {
                                adaptiveInstantiations.Add(GetInstanciationIfIsImplementationOfAdaptive(opDef, node, mindThese));
                            }

                            // Collect implementations
                            foreach (var sup in adaptiveInstantiations)
                            {
                                if (sup.Success)
                                    implementationsOnly.Add(sup.ResolvedSymbol);
                            }

                            // If we have many results, maybe one is an exact implementation of an adaptive node...
                            if (implementationsOnly.Many())
                            {
                                // Remove implementations which are exact match
                                // (still + uninstanciate it can happen that a generic instantiation is a compatible)
                                implementationsOnly.RemoveAll(c => IsExactImplementationOfAdaptive(c.UninstantiateAndUnspecialize(), node.UninstantiateAndUnspecialize(), treatParametersAsEqual: true));
                            }

                            // If some of the survivors fit the adaptive node exactly, with type
                            // parameters compared strictly, only those are kept. Otherwise the
                            // list is left as it is.
                            if (implementationsOnly.Many() && implementationsOnly.Any(c => IsExactImplementationOfAdaptive(c, node, treatParametersAsEqual: false)))
                            {
                                implementationsOnly.RemoveAll(c => !IsExactImplementationOfAdaptive(c, node, treatParametersAsEqual: false));
                            }

                            // A single surviving implementation is moved into exactMatches.
                            // Control then falls through to the shared node-parameter resolution
                            // below instead of returning early.
                            if (implementationsOnly.One())
                            {
                                // No more many
                                exactMatches.Clear();
                                exactMatches.Add(implementationsOnly[0]);
                            }
                            else if (implementationsOnly.Many())
                            {
                                return ResolveResult<INodeDefinitionSymbol>.FromError(node,
                                    new Message(MessageSeverity.Error,
                                        $"Many compatible implementations found for {node}: {string.Join(", ", implementationsOnly)}"));
                            }
                            else if (adaptiveInstantiations.Many())
                            {
                                // We have found different generic instantiations. Then fold...
                                return Fold(node, adaptiveInstantiations);
                            }
                            else
                            {
                                return ResolveResult<INodeDefinitionSymbol>.FromError(node,
                                    new Message(MessageSeverity.Error,
                                        $"These implementations are incompatible to {node}: {string.Join(", ", suitableCandidates)}"));
                            }
                        }
                        finally
                        {
                            resultPool.Return(adaptiveInstantiations);
                            pool.Return(implementationsOnly);
                        }
                    }
                    else if (exactMatches.Many())
                        return ResolveResult<INodeDefinitionSymbol>.FromError(node,
                            new Message(MessageSeverity.Error,
                                $"Many exact implementations found for {node}: {string.Join(", ", exactMatches)}"));

                    // Found it. Now resolve all adaptive parameters.
                    var result = exactMatches.Single();
                    foreach (var nodeParam in result.NodeParameters)
                    {
                        // Each node parameter of the chosen match must resolve too, using the same
                        // set of symbols already on the path. If any one fails, the whole node
                        // fails, and its error is reported against the outer node.
                        ResolveResult<INodeDefinitionSymbol> others = ResolveImplementation(nodeParam, mindThese);
                        if (!others.Success)
                            return ResolveResult<INodeDefinitionSymbol>.FromError(node, others.ErrorMessage);
                    }

                    return ResolveResult<INodeDefinitionSymbol>.FromSuccess(result);
                }
                finally
                {
                    pool.Return(suitableCandidates);
                    pool.Return(exactMatches);
                }
            }
            else
                return ResolveResult<INodeDefinitionSymbol>.FromSuccess(node);
        }

        /// <summary>
        /// Compares pins by name only; types are ignored. An example: adaptive pins {A, B} and
        /// implementation pins {B, C} give "missing: A. too many: C. ". Equal sets give an empty
        /// string.
        /// </summary>
        private static string GetDiff(ImmutableArray<IPinDefinitionSymbol> aPins, ImmutableArray<IPinDefinitionSymbol> iPins)
        {
            var tooMany = iPins.Where(i => !aPins.Select(a => a.Name).Contains(i.Name)).Select(p => p.Name);
            var missing = aPins.Where(a => !iPins.Select(i => i.Name).Contains(a.Name)).Select(p => p.Name);

            var result = "";
            if (missing.Any())
                result += "missing: " + string.Join(", ", missing) + ". ";

            if (tooMany.Any())
                result += "too many: " + string.Join(", ", tooMany) + ". ";

            return result;
        }

        /// <summary>
        /// Determines if <paramref name="possibleImplementationDef"/> can be instantiated as an actual implementation of <paramref name="adaptiveNodeDef"/>. <br/>
        /// This is the case if, the pins of <paramref name="possibleImplementationDef"/> are subtypes of the output and supertypes of the input of <paramref name="adaptiveNodeDef"/>.
        /// </summary>
        private (ResolveResult<INodeDefinitionSymbol>, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>) GetInstanciationIfIsImplementationOfAdaptive(
            INodeDefinitionSymbol possibleImplementationDef, 
            INodeDefinitionSymbol adaptiveNodeDef, 
            bool justtry, 
            ImmutableHashSet<INodeDefinitionSymbol> mindThese)
        {
            // Pins are compared on the specialized and instantiated form. The returned errors
            // still name the original definition, except for the final recursive failure.
            INodeDefinitionSymbol implementation = possibleImplementationDef.SpecializeAndInstantiateIfNecessary(null, markNewTypeParamsAsUnused: NewTypeParametersAreUnused);

            var aInputs = adaptiveNodeDef.Inputs;
            var iInputs = implementation.Inputs;
            var aOutputs = adaptiveNodeDef.Outputs;
            var iOutputs = implementation.Outputs;

            // An adaptive leaf can never be an implementation; only concrete operations qualify.
            if (possibleImplementationDef.IsAdaptiveLeave)
                return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Adaptive node {possibleImplementationDef} can't implement an adaptive node."), errorSeverity: 1, trouble: AdaptiveResultTrouble.Other), null);

            // Same number of pins...
            if (aInputs.Length != iInputs.Length)
                return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Inputs don't match for {possibleImplementationDef}: {GetDiff(aInputs, iInputs)}"), errorSeverity: 2, trouble: AdaptiveResultTrouble.Other), null);
            if (aOutputs.Length != iOutputs.Length)
                return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Outputs don't match for {possibleImplementationDef}: {GetDiff(aOutputs, iOutputs)}"), errorSeverity: 3, trouble: AdaptiveResultTrouble.Other), null);

            Pooled<List<TypeConstraint>> rented = Pooled.GetList<TypeConstraint>();
            try
            {
                var constraints = rented.Value;

                // ... all pins equal and types as well ...:
                foreach (var iPin in iInputs)
                {
                    var pin = aInputs.GetByName(iPin.Name);
                    if (pin is null)
                        return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Inputs don't match for {possibleImplementationDef}: {GetDiff(aInputs, iInputs)}"), errorSeverity: 4, trouble: AdaptiveResultTrouble.Other), null);

                    // Contravariant inputs
                    constraints.Add(new TypeConstraint(pin.Type, iPin.Type, TypeConstraintRelation.Subtype, (ISymbol)null, ConstraintReason.InputOnAdaptiveNode));
                }
                foreach (var aPin in aOutputs)
                {
                    var pin = iOutputs.GetByName(aPin.Name);
                    if (pin is null)
                        return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Outputs don't match for {possibleImplementationDef}: {GetDiff(aOutputs, iOutputs)}"), errorSeverity: 5, trouble: AdaptiveResultTrouble.Other), null);

                    // Covariant outputs
                    constraints.Add(new TypeConstraint(pin.Type, aPin.Type, TypeConstraintRelation.Subtype, (ISymbol)null, ConstraintReason.OutputOnAdaptiveNode));
                }
                // All ouput pins which are not specified by the adaptive node have to be closed.
                foreach (var pin in implementation.Outputs)
                {
                    var otherPin = aOutputs.GetByName(pin.Name);
                    if (otherPin is null)
                    {
                        if (!pin.Type.IsClosed())
                            return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Outputs don't match for {possibleImplementationDef}: {GetDiff(aOutputs, iOutputs)}"), errorSeverity: 6, trouble: AdaptiveResultTrouble.Other), null);
                    }
                }

                // Imagine a node like Equals<'T>. An actually implementation of the adaptive version will have 'T' specialized to a binary node. 
                // We've now ensured that the types of the adaptive leaf and the implementation are equal or subtypes (which boils down to the same in this case), but we also need to be sure
                // that this adaptive implementation instantiation does not have further restrictions on 'T. Like, need to implement some interface.
                foreach (var tArg in implementation.TypeArguments)
                {
                    if (tArg is ITypeParameterSymbol typeParameterSymbol)
                    {
                        constraints.AddRange(typeParameterSymbol.TypeConstraints);
                    }
                }

                // Any invalid constraint rejects the candidate with the CouldntMatchPinTypes
                // trouble. Fold counts those candidates separately as matches on name and pin
                // count that failed only on types.
                var typeDiff = new TypeUnification(constraints, true, false, null, true, false, default, _resolver.Scope);
                if (typeDiff.InvalidConstraints.Count != 0)
                    return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"{possibleImplementationDef}"), errorSeverity: 7, trouble: AdaptiveResultTrouble.CouldntMatchPinTypes), null);

                // Here, finally, we want to check whether our node is an instantiation of a Generic node.
                // If so, use the current implementation to fill in the type arguments.

                // We came to the end if we only try...        
                if (justtry)
                    return (ResolveResult<INodeDefinitionSymbol>.FromSuccess(possibleImplementationDef), typeDiff.TypeMap);

                // ... we need to create an instantiation
                var instanciation = implementation.CreateCloneBySubstitution(typeDiff.TypeMap);

                // The cycle check runs on the substituted clone rather than on the candidate
                // definition. The same generic definition may be instantiated with different type
                // arguments along one resolution path, and only a repeat of the same instantiation
                // counts as a cycle.
                if (mindThese.Contains(instanciation))
                    return (ResolveResult<INodeDefinitionSymbol>.FromError(possibleImplementationDef, () => new Message(MessageSeverity.Error, $"Cycle deteceted. {instanciation} needs itself"), errorSeverity: 8, trouble: AdaptiveResultTrouble.Other), null);

                // The set is immutable, so adding here only extends the path for this recursive
                // branch. Sibling candidates tried by the caller still see the original set.
                mindThese = mindThese.Add(instanciation);

                // now that we instantiated the single implementation we have to make sure, that all its node parameters are instantains of an interface (or adaptive nodes!) or are directly implemented by a single class
                var result = ResolveImplementation(instanciation, mindThese);
                if (result.Success)
                    return (ResolveResult<INodeDefinitionSymbol>.FromSuccess(result.ResolvedSymbol), typeDiff.TypeMap);
                else
                    return (ResolveResult<INodeDefinitionSymbol>.FromError(instanciation, () => new Message(MessageSeverity.Error,
                        $"{instanciation} is no match because of: {Indent(result.ErrorMessage.What)}"), errorSeverity: 9, trouble: AdaptiveResultTrouble.Other), null);
            }
            finally
            {
                rented.Free();
            }
        }

        /// <summary>
        /// Each line is indented by four spaces, with CRLF and LF line breaks both handled, so
        /// nested failure messages read as a tree.
        /// </summary>
        static string Indent(string s) => string.Join("\r\n", s.Split('\n').Select(x => "    " + x.Trim('\r')));

        private ResolveResult<INodeDefinitionSymbol> GetInstanciationIfIsImplementationOfAdaptive(INodeDefinitionSymbol possibleImplementationDef, INodeDefinitionSymbol adaptiveNodeDef, ImmutableHashSet<INodeDefinitionSymbol> mindThese)
        {
            return GetInstanciationIfIsImplementationOfAdaptive(possibleImplementationDef, adaptiveNodeDef, false, mindThese).Item1;
        }

        public bool IsImplementationOfAdaptive(INodeDefinitionSymbol possibleImplementationDef, INodeDefinitionSymbol adaptiveNodeDef)
        {
            // The adaptive side is instantiated with its new type parameters treated as used, so
            // unification can bind them.
            adaptiveNodeDef = adaptiveNodeDef.SpecializeAndInstantiateIfNecessary(null, markNewTypeParamsAsUnused: false);
            return GetInstanciationIfIsImplementationOfAdaptive(possibleImplementationDef, adaptiveNodeDef, 
                justtry: true, mindThese: null).Item1.Success;
        }

        /// <summary>
        /// Returns both sides cloned with the unified type map applied, or (null, null) when they
        /// don't fit.
        /// </summary>
        public (INodeDefinitionSymbol, INodeDefinitionSymbol) GetAdaptiveInstantiationIfIsImplementation(INodeDefinitionSymbol adaptiveDef, INodeDefinitionSymbol implementationDef)
        {
            adaptiveDef = adaptiveDef.SpecializeAndInstantiateIfNecessary(null, markNewTypeParamsAsUnused: false);
            implementationDef = implementationDef.SpecializeAndInstantiateIfNecessary(null, markNewTypeParamsAsUnused: false);

            (var result, var dict) = GetInstanciationIfIsImplementationOfAdaptive(implementationDef, adaptiveDef,
                justtry: true, mindThese: null);

            if (result.Success)
                return (adaptiveDef.CreateCloneBySubstitution(dict), implementationDef.CreateCloneBySubstitution(dict));

            // default for this tuple type is (null, null).
            return default;
        }

        // Implementation for a deep and full match between an adaptive node and it's implementation def
        private bool IsExactImplementationOfAdaptive(INodeDefinitionSymbol possibleImplementationDef, INodeDefinitionSymbol adaptiveNodeDef, bool treatParametersAsEqual = false)
        {
            if (possibleImplementationDef.IsAdaptiveLeave)
                return false;

            var aInputs = adaptiveNodeDef.Inputs;
            var iInputs = possibleImplementationDef.Inputs;
            if (aInputs.Length != iInputs.Length)
                return false;

            var aOutputs = adaptiveNodeDef.Outputs;
            var iOutputs = possibleImplementationDef.Outputs;
            if (aOutputs.Length != iOutputs.Length)
                return false;

            // Do not allow any pin type where subtyping is involved
            foreach (var iPin in iInputs)
            {
                var pin = aInputs.GetByName(iPin.Name);
                // A missing pin of the same name passes a null type. Such a pin counts as a
                // mismatch only if TypeEquals says so.
                if (!PatchAndDataflowHelpers.TypeEquals(iPin.Type, pin?.Type, treatParametersAsEqual))
                    return false;
            }

            foreach (var aPin in aOutputs)
            {
                var pin = iOutputs.GetByName(aPin.Name);
                if (!PatchAndDataflowHelpers.TypeEquals(aPin.Type, pin?.Type, treatParametersAsEqual))
                    return false;
            }

            // All ouput pins which are not specified by the adaptive node have to be closed.
            foreach (var pin in possibleImplementationDef.Outputs)
            {
                var otherPin = aOutputs.GetByName(pin.Name);
                if (otherPin is null)
                {
                    if (!pin.Type.IsClosed())
                        return false; 
                }
            }

            return true;
        }
    }
}
