/*
 * Resolves a node reference from the model to node definitions. Candidates are first gathered by
 * name part and filtered on name, kind and category references. Pin references then narrow them to
 * exact candidates, and the enabled resolve options break ties. Pin symbols, candidates, exact
 * candidates, error message and updated reference are each computed on first read and cached, so
 * later reads return the same results. ResolvedSymbol becomes a dummy node unless exactly one
 * exact candidate remains, and Success, ErrorMessage and UpdatedReference all follow from it.
 */
using System;
using VL.Core.Utils;
using System.Collections.Immutable;
using System.Linq;
using System.Text;

using VL.Model;

namespace VL.Lang.Symbols
{
    public class ChoiceBasedNodeReferenceSymbol : ChoiceBasedReferenceSymbol<INodeDefinitionSymbol>, INodeReferenceSymbol
    {
        public readonly ResolveOptions ResolveOptions;

        /// <summary>
        /// Default immutable arrays mean "not yet computed"; Init stores the first computed value.
        /// </summary>
        private ImmutableArray<IPinReferenceSymbol> FPinRefSymbols;
        private ImmutableArray<Found<INodeDefinitionSymbol>> FCandidates;
        private ImmutableArray<Found<INodeDefinitionSymbol>> FExactCandidates;
        private string FErrorMessage;
        private Lazy<ChoiceBasedReference> FUpdatedReference;

        public ChoiceBasedNodeReferenceSymbol(IScope scope, ChoiceBasedNodeReference model, ResolveOptions? resolveOptions = null, bool scoped = true, ISymbolSource? symbolSource = null)
            : base(scope, model, scoped, symbolSource ?? ReferenceSymbolHelpers.GetDefaultSymbolSource(scope), true)
        {
            // Without explicit options, the linker defaults apply.
            ResolveOptions = resolveOptions ?? ResolveOptions.ForLinker;
        }

        public new ChoiceBasedNodeReference Model => (ChoiceBasedNodeReference)base.Model;

        protected override bool ExtendedScope => false;

        /// <summary>
        /// The candidate search passes skipPins as true, so it matches on name, kind and categories
        /// only. Pins are checked later when exact candidates are picked.
        /// </summary>
        public bool Matches(INodeDefinitionSymbol nodeSymbol, bool skipPins)
        {
            if (nodeSymbol.Name != Model.Name)
                return false;

            // Masking with ElementKind.SymbolMask keeps only the symbol bits of the model kind, so
            // the node need not carry any of the model's other flags.
            if (!nodeSymbol.Kind.HasFlagFast(Model.Kind & ElementKind.SymbolMask))
                return false;

            // Every category reference must contain the node, so any single failure rejects it.
            foreach (var c in CategoryReferences)
            {
                if (!c.ContainsSymbol(nodeSymbol))
                    return false;
            }

            if (!skipPins)
            {
                foreach (var pinRef in PinRefSymbols)
                {
                    if (!pinRef.Matches(nodeSymbol))
                        return false;
                }
            }

            return true;
        }

        public ImmutableArray<IPinReferenceSymbol> PinRefSymbols
        {
            get
            {
                // Builds one pin reference symbol per model pin, in model order. The pooled
                // builder is handed back by ToImmutableAndFree.
                ImmutableArray<IPinReferenceSymbol> Compute()
                {
                    var pinRefSymbols = Pooled.GetArrayBuilder<IPinReferenceSymbol>();
                    foreach (var modelPinRef in Model.Pins)
                    {
                        pinRefSymbols.Value.Add((IPinReferenceSymbol)ReferenceSymbolHelpers.CreateSymbol(modelPinRef, Scope, SymbolSource));
                    }
                    return pinRefSymbols.ToImmutableAndFree();
                }

                return FPinRefSymbols.IsDefault ? FPinRefSymbols.Init(Compute()) : FPinRefSymbols;
            }
        }

        public ImmutableArray<Found<INodeDefinitionSymbol>> Candidates
        {
            get
            {
                // The first pass runs only if GetSymbolSource(true, ...) returns a source. Its
                // result and the same matching lookup go to Retry, and Refine then applies the
                // AutoChooseLastCategory option.
                ImmutableArray<Found<INodeDefinitionSymbol>> GetCandidates()
                {
                    var exactCandidates = ImmutableArray<Found<INodeDefinitionSymbol>>.Empty;
                    var symbolSource = GetSymbolSource(true, SymbolSource);
                    if (symbolSource != null)
                        exactCandidates = GetMatchingCandidates(symbolSource);
                    return Refine(Retry(exactCandidates, s => GetMatchingCandidates(s)), ResolveOptions.AutoChooseLastCategory);
                }

                return FCandidates.IsDefault ? FCandidates.Init(GetCandidates()) : FCandidates;
            }
        }

        public ImmutableArray<Found<INodeDefinitionSymbol>> ExactCandidates 
            => FExactCandidates.IsDefault ? FExactCandidates.Init(GetExactCandidates()) : FExactCandidates;

        /// <summary>
        /// When the exact set is empty or holds several entries, Symbol is null and a dummy node is
        /// used instead. This is a process dummy when the model kind has the process flag.
        /// </summary>
        public override INodeDefinitionSymbol ResolvedSymbol => ExactCandidates.SingleOrDefaultIfNoneOrMany().Symbol ?? Dummy.GetDummyNode(Model.Kind.HasFlagFast(ElementKind.ProcessFlag));

        public override bool Success => ResolvedSymbol.IsNotDummy();

        public override ChoiceBasedReference UpdatedReference => InterlockedHelper.CacheNoLock(ref FUpdatedReference, () =>
            {
                var bestCandidate = ExactCandidates.SingleOrDefaultIfNoneOrMany();
                // The arguments are the file defining the candidate and the file it was found via. The cached value is
                // null unless exactly one exact candidate exists.
                if (!bestCandidate.IsDefault)
                    return GetUpdatedReference(bestCandidate.Symbol.SymbolSource?.FileNameWithExtension, bestCandidate.FoundVia?.FileNameWithExtension);
                return null;
            });

        public override string ErrorMessage => FErrorMessage ?? (FErrorMessage = GetErrorMessage());

        /// <summary>
        /// Keeps the candidates that also match every pin reference, scoped when Scoped is set. It
        /// then applies the enabled tie-breakers in a fixed order: non-legacy, adaptive, shortest
        /// overload.
        /// </summary>
        private ImmutableArray<Found<INodeDefinitionSymbol>> GetExactCandidates()
        {
            var pool = Pooled.GetArrayBuilder<Found<INodeDefinitionSymbol>>();
            foreach (var c in Candidates)
            {
                if (Matches(c.Symbol, false))
                {
                    var f = Scoped ? c.MakeScoped(Scope) : c;
                    pool.Value.Add(f);
                }
            }
            var result = pool.ToImmutableAndFree();
            if (ResolveOptions.AutoChooseNonLegacy)
            {
                // With several matches, a single non-legacy one wins outright. Several non-legacy
                // ones replace the set, dropping the legacy entries. If all are legacy, the set
                // stays as it was.
                if (result.Many())
                {
                    var nonLegacy = result.Where(c => !c.Symbol.Smell.IsLegacy()).ToImmutableArray();
                    if (nonLegacy.One())
                        return nonLegacy;
                    if (nonLegacy.Any())
                        result = nonLegacy;
                }
            }
            if (ResolveOptions.AutoChooseAdaptive)
            {
                if (result.Many())
                {
                    // This decides only when exactly one candidate is adaptive; otherwise the set
                    // passes on unchanged.
                    var adaptive = result.Where(c => c.Symbol.Smell.IsAdaptive()).ToImmutableArray();
                    if (adaptive.One())
                        return adaptive;
                }
            }
            if (ResolveOptions.AutoChooseShortestOverload)
            {
                if (result.Many())
                {
                    // if all the symbols are overloaded and belong to the same category, use the one with the least amount of pins
                    var symbols = result.Select(s => s.Symbol).ToImmutableArray();
                    // first is set to null as soon as any candidate's parent category differs,
                    // which skips the pin-count rule.
                    var first = symbols[0].ParentCategory.Category;
                    foreach (var s in symbols.Skip(1))
                    {
                        if (first != s.ParentCategory.Category)
                        {
                            first = null;
                            break;
                        }
                    }
                    if (first != null)
                    {
                        int minPinCount = symbols.Min(n => n.Inputs.Length + n.Outputs.Length);
                        // For three overloads in one category with 2, 3 and 2 pins in total, both
                        // 2-pin entries are returned, so the result may still be ambiguous.
                        return result.Where(n => n.Symbol.Inputs.Length + n.Symbol.Outputs.Length == minPinCount).ToImmutableArray();
                    }
                }
            }
            return result;
        }

        private string GetErrorMessage()
        {
            // A resolved reference reports an empty string; messages are built only for dummy
            // results.
            if (ResolvedSymbol.IsDummy())
            {
                if (ExactCandidates.Many())
                {
                    // Each candidate line shows its full name with pins, the file defining it and
                    // the file it was found through.
                    var builder = new StringBuilder(Model.GetBigInfoString() + Environment.NewLine + Environment.NewLine + "Candidates:");
                    var index = 0;
                    foreach (var c in ExactCandidates)
                    {
                        builder.AppendLine();
                        builder.Append($"{index++}. {c.Symbol.GetInfoString(SymbolRendering.FullNameRendering.WithIncludePins(true))}\r\n    of {c.Symbol.SymbolSource?.FileNameWithExtension} found via reference: {c.FoundVia?.FileNameWithExtension}");
                    }
                    return "The reference is ambiguous:" + Environment.NewLine + builder;
                }

                // Reached when the exact set holds a single entry, which is listed under the
                // heading Hidden Candidates.
                if (ExactCandidates.Any())
                {
                    var builder = new StringBuilder(Model.GetBigInfoString() + Environment.NewLine + "Hidden Candidates:");
                    var index = 0;
                    foreach (var c in ExactCandidates)
                    {
                        builder.AppendLine();
                        builder.Append($"{index++}. {c.Symbol.GetInfoString(SymbolRendering.FullNameRendering.WithIncludePins(true))}\r\n    of {c.Symbol.SymbolSource?.FileNameWithExtension} found via reference: {c.FoundVia?.FileNameWithExtension}");
                    }
                    return builder.ToString();
                }

                // With no exact candidate at all, only the model's description is reported.
                return "Not found: " + Model.GetBigInfoString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts from the base update; a null base result is kept unless the node resolved and
        /// needs its operation or process bits.
        /// </summary>
        public override ChoiceBasedReference GetUpdatedReference(string lastSymbolSource, string lastDependency)
        {
            var result = base.GetUpdatedReference(lastSymbolSource, lastDependency) as ChoiceBasedNodeReference;
            if (ResolvedSymbol.IsNotDummy())
            {
                var kind = (result ?? Model).Kind;

                // Only a reference whose kind has neither operation nor process flag and is no
                // region gets those bits from the resolved node. The result is a copy of the base
                // result, or of Model when the base gave none.
                if (!kind.HasFlagFast(ElementKind.OperationFlag) &&
                    !kind.HasFlagFast(ElementKind.ProcessFlag) &&
                    !kind.IsAnyRegion())
                {
                    // Cloning leaves Model itself unchanged when the base gave no result.
                    result = (result ?? Model).Clone() as ChoiceBasedNodeReference;
                    result.MainChoice.Kind |= ResolvedSymbol.Kind & ElementKind.OperationOrProcessMask;
                }
            }
            return result;
        }

        /// <summary>
        /// Gathers nodes by name part into a disposable lookup and copies those matching without
        /// pins into a pooled builder, before the lookup is disposed.
        /// </summary>
        ImmutableArray<Found<INodeDefinitionSymbol>> GetMatchingCandidates(ISymbolSource symbolSource)
        {
            var pool = Pooled.GetArrayBuilder<Found<INodeDefinitionSymbol>>();
            using (var nodes = Lookup<INodeDefinitionSymbol>.New())
            {
                // Querying by name part keeps the lookup small. The full name and kind are still
                // compared in Matches.
                symbolSource.GetNodes(nodes, Model.Name.NamePart, false);
                foreach (var s in nodes)
                {
                    if (Matches(s.Symbol, true))
                        pool.Value.Add(s);
                }
            }
            return pool.ToImmutableAndFree();
        }
    }
}
