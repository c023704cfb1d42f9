/*
 * Compares two target compilations, finds operations of process nodes that ran in the current one
 * but stop running in the next, and overwrites the preview values the patch tracer reports for
 * their input pins with each pin's default for as long as the returned instance lives.
 * GetAffectedFragments walks the changed patches. The two CollectAffectedFragments overloads
 * descend into nested compounds and pick out fragments. The private Create builds per-node getters
 * and tracer subscriptions. All subscriptions share one CompositeDisposable, so disposing the
 * instance stops every injection, and Create returns null when there is nothing to inject.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public class DefaultValueInjection : IDisposable
    {
        /// <summary>
        /// Holds every per-node tracer subscription; it is released only through Dispose.
        /// </summary>
        private readonly IDisposable subscription;

        /// <summary>
        /// Returns null for a first compilation, an unchanged one, or when no fragment stops
        /// running. Pin types and default values are resolved against current, not next.
        /// </summary>
        public static DefaultValueInjection Create(ITargetCompilation current, ITargetCompilation next)
        {
            if (current == null || current == next)
                return null;

            var affectedFragments = GetAffectedFragments(current.Compilation, next.Compilation);
            if (affectedFragments.Length == 0)
                return null;

            return Create(affectedFragments, current);
        }

        private static DefaultValueInjection Create(ImmutableArray<FragmentSymbol> fragments, ITargetCompilation compilation)
        {
            var subscription = new CompositeDisposable();

            // Group by patch
            var fragmentsPerPatch = fragments.GroupBy(f => PatchAndDataflowHelpers.GetTopLevelDefinition(f) as ISymbolWithPatch);
            // All fragments under one top-level definition share a tracer, which is looked up by
            // the patch identity.
            foreach (var fragmentPerPatch in fragmentsPerPatch)
            {
                // NOTE: We could use the patch symbol as identity but we need it later as well so then this code wouldn't be able to left it become garbage.
                var patchId = fragmentPerPatch.Key.PatchReference.Identity;

                // Group by node instance
                var fragmentsPerNodePerPatch = fragmentPerPatch.GroupBy(f => f.Parent);
                foreach (var fragmentsPerNode in fragmentsPerNodePerPatch)
                {
                    // Keyed by pin TracingId, the same key the tracer notification uses in its
                    // Values. Each entry is a getter, so the value is produced on every
                    // notification with whatever app host is current at that time.
                    var defaultValues = new Dictionary<uint, Func<AppHost, object>>();
                    foreach (var f in fragmentsPerNode)
                    {
                        foreach (var pin in f.Inputs)
                        {
                            // Exclude modified values obviously
                            if (InputValue.TryGet(pin.UniqueId, out var iv) && iv.IsUserModified)
                                continue;

                            // No need to patch state pins
                            if (pin.IsState || pin.IsUnused)
                                continue;

                            // Only concrete types
                            if (!(pin.Type is IConcreteTypeSymbol ct) || !ct.IsClosed())
                                continue;

                            var clrType = compilation.GetClrType(ct);

                            var defaultValue = pin.DefaultValue;

                            // Create getter in case CompileTimeValue dosn't cache the value
                            try
                            {
                                // Pins with an explicit default convert it to the CLR type using
                                // the pin's document id, and pins without one fall back to the app
                                // host's default for the type. The catch covers only adding the
                                // entries, since the getters run later inside the subscription. If
                                // two pins share a TracingId, Dictionary.Add throws and the first
                                // getter stays.
                                if (defaultValue is object)
                                {
                                    defaultValues.Add(pin.TracingId, appHost =>
                                    {
                                        return defaultValue.GetClrValue_Unsafe(clrType, appHost, pin.DocSymbols.UniqueId);
                                    });
                                }
                                else
                                {
                                    defaultValues.Add(pin.TracingId, appHost =>
                                    {
                                        return appHost.GetDefaultValue(clrType);
                                    });
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // A node with no eligible pin gets no subscription.
                    if (defaultValues.Count > 0)
                    {
                        // Observable.Using obtains the patch's tracer on subscribe and disposes it
                        // together with the subscription. Only preview notifications for this node
                        // are handled, and only pins already present in a notification are
                        // overwritten, so this code adds no keys.
                        var nodeDisposable = Observable.Using(
                                () => PatchTracer.GetOrAdd(patchId),
                                t => t.Observe(fragmentsPerNode.Key.TracingId))
                            .Where(n => n.IsPreview)
                            .Subscribe(n =>
                            {
                                // Set all applicable values
                                foreach (var kv in defaultValues)
                                {
                                    if (n.Values.ContainsKey(kv.Key))
                                        n[kv.Key] = kv.Value(AppHost.Current);
                                }
                            });

                        subscription.Add(nodeDisposable);
                    }
                }
            }

            // When every group yielded nothing, callers get null, just as when nothing changed.
            if (subscription.Count <= 0)
                return null;

            return new DefaultValueInjection(subscription);
        }

        /// <summary>
        /// Inspects only definitions present in both compilations whose patch symbol is a different
        /// object. The shared seen set keeps a process node from being examined twice when several
        /// definitions reach it, and the pooled builders go back to their pools on exit.
        /// </summary>
        private static ImmutableArray<FragmentSymbol> GetAffectedFragments(PreCompilation current, PreCompilation next)
        {
            var fragments = Pooled.GetArrayBuilder<FragmentSymbol>();
            using var seen = Pooled.GetHashSet<PatchedNodeSymbol>();
            if (current != next)
            {
                foreach (var item in current.DocumentSymbols)
                {
                    foreach (var buildItem in item.DefinitionMap.Values)
                    {
                        // Changed?
                        if (next.TryGetBuildItem(buildItem.Definition, out var newItem) && buildItem.Patch != newItem.Patch)
                        {
                            CollectAffectedFragments((PatchedCompoundSymbol)buildItem.Patch, (PatchedCompoundSymbol)newItem.Patch, fragments.Value, seen.Value);
                        }
                    }
                }
            }
            return fragments.ToImmutableAndFree();
        }

        /// <summary>
        /// Matches current's local symbols to next's by TracingId and descends only where the
        /// counterpart is a different object. A process node is checked for stopped fragments once
        /// and is still recursed into, since it can contain further nodes.
        /// </summary>
        private static void CollectAffectedFragments(PatchedCompoundSymbol current, PatchedCompoundSymbol next, ImmutableArray<FragmentSymbol>.Builder fragments, HashSet<PatchedNodeSymbol> seen)
        {
            using var map = next.GetLocalSymbolMap();
            foreach (var symbol in current.Symbols)
            {
                if (map.TryGetValue(symbol.TracingId, out var nextSymbol) && (object)nextSymbol != symbol)
                {
                    if (symbol is PatchedCompoundSymbol currentCompound && nextSymbol is PatchedCompoundSymbol nextCompound)
                    {
                        if (currentCompound is PatchedNodeSymbol currentNode
                            && nextCompound is PatchedNodeSymbol nextNode
                            && currentNode.IsProcess
                            && nextNode.IsProcess
                            && seen.Add(currentNode))
                        {
                            CollectAffectedFragments(currentNode, nextNode, fragments);
                        }

                        CollectAffectedFragments(currentCompound, nextCompound, fragments, seen);
                    }
                }
            }
        }

        /// <summary>
        /// A fragment counts as used when it is in use and not limited to running on input changes.
        /// For example, a used operation whose same-named counterpart in next is unused, or marked
        /// ExecuteOnlyIfInputsHaveBeenModified, is selected if it has at least one input that is
        /// neither a state pin nor an apply pin. A fragment missing by name from next is not
        /// selected.
        /// </summary>
        private static void CollectAffectedFragments(PatchedNodeSymbol current, PatchedNodeSymbol next, ImmutableArray<FragmentSymbol>.Builder fragments)
        {
            bool IsUsed(FragmentSymbol fragment) => fragment.IsInUse && !fragment.ExecuteOnlyIfInputsHaveBeenModified;
            foreach (var fragment in current.Fragments)
            {
                if (IsUsed(fragment) && next.Fragments.TryGetByName(fragment.Name, out var nextFragment) && !IsUsed(nextFragment))
                {
                    var inputs = fragment.Inputs.Count(p => !p.IsState && !p.IsApplyPin());
                    if (inputs > 0)
                    {
                        fragments.Add(fragment);
                    }
                }
            }
        }

        DefaultValueInjection(IDisposable subscription)
        {
            this.subscription = subscription;
        }

        /// <summary>
        /// Disposes every node subscription, which also disposes each tracer acquired through
        /// Observable.Using.
        /// </summary>
        public void Dispose()
        {
            subscription.Dispose();
        }
    }
}
