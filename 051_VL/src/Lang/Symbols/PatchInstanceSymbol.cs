/*
 * Builds the instance view of a patch from an original patch plus type and node maps. Each direct
 * child symbol is wrapped in an instance symbol, and child patch instances are nested under one
 * shared root. The original's pins, execution graph and flooded symbols are translated into
 * instances. The root, made by CreateAsRoot, owns one dictionary from original symbols to their
 * instances, and every nested patch and wrapper resolves references through it via RootPatch.
 * Children, the map and derived views are built on first read and cached, so reading SymbolMap on
 * the root creates the whole tree of child symbols.
 */
using VL.Core.Utils;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.CodeAnalysis.Shared.Extensions;
using VL.Model;

namespace VL.Lang.Symbols
{
    public sealed class PatchInstanceSymbol : NamedInstanceSymbol, IPatchSymbol, ICompoundInstanceSymbol
    {
        public readonly DocSymbols Scope;
        public readonly bool InstantiateSlots;

        PatchInstanceSymbol FRootPatch;

        /// <summary>
        /// The constructor cannot pass the new object to itself, so the root reference is set right
        /// afterwards; RootPatch stays null until then.
        /// </summary>
        public static PatchInstanceSymbol CreateAsRoot(InstanceSymbol parent, IPatchSymbol orginalSymbol, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap, IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> nodeMap, bool instantiateSlots)
        {
            var p = new PatchInstanceSymbol(null, parent, orginalSymbol, typeMap, nodeMap, instantiateSlots);
            p.FRootPatch = p;
            return p;
        }

        /// <summary>
        /// A non-root patch receives the root from its parent, so all patches in one tree share
        /// that root's SymbolMap. Scope is read from the original once, at construction.
        /// </summary>
        public PatchInstanceSymbol(PatchInstanceSymbol rootPatch, InstanceSymbol parent, IPatchSymbol orginalSymbol, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> typeMap, IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> nodeMap, bool instantiateSlots)
            : base(orginalSymbol)
        {
            this.Parent = parent;
            this.TypeMap = typeMap;
            this.NodeMap = nodeMap;
            this.Scope = orginalSymbol.DocSymbols;
            this.FRootPatch = rootPatch;
            this.InstantiateSlots = instantiateSlots;
        }

        public new IPatchSymbol OriginalSymbol => FOriginalSymbol as IPatchSymbol;

        public override ISymbol Parent { get; }

        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap { get; }

        public IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> NodeMap { get; }

        public override PatchInstanceSymbol RootPatch => FRootPatch;

        public bool IsStateful => OriginalSymbol.IsStateful;

        public bool IsRequired => OriginalSymbol.IsRequired;
        
        public bool IsDefault => OriginalSymbol.IsDefault;

        public bool IsDebug => OriginalSymbol.IsDebug;

        public IPatch PatchDescription => OriginalSymbol.PatchDescription;

        /// <summary>
        /// Not cached: each read clones the original delegate type with TypeMap. The result is null
        /// when there is no delegate type or the clone is not a concrete type.
        /// </summary>
        public IConcreteTypeSymbol DelegateType => OriginalSymbol.DelegateType?.CreateCloneBySubstitution(TypeMap) as IConcreteTypeSymbol;

        ImmutableArray<IPinSymbol> FInputs;
        public ImmutableArray<IPinSymbol> Inputs
        {
            get
            {
                if (FInputs.IsDefault)
                {
                    // Uses the map's indexer, so every original input must have an entry; a
                    // missing one throws KeyNotFoundException. Order follows the original's
                    // inputs.
                    return InterlockedHelper.Init(ref FInputs, OriginalSymbol.Inputs.Select(p => (IPinSymbol)SymbolMap[p]));
                }
                else
                {
                    return FInputs;
                }
            }
        }

        ImmutableArray<IPinSymbol> FOutputs;
        public ImmutableArray<IPinSymbol> Outputs
        {
            get
            {
                if (FOutputs.IsDefault)
                {
                    return InterlockedHelper.Init(ref FOutputs, OriginalSymbol.Outputs.Select(p => (IPinSymbol)SymbolMap[p]));
                }
                else
                {
                    return FOutputs;
                }
            }
        }

        ImmutableArray<IPatchSymbol> FPatches;
        public ImmutableArray<IPatchSymbol> Patches
        {
            get
            {
                if (FPatches.IsDefault)
                {
                    // Holds only the nested patch instances among this patch's direct children;
                    // deeper patches are reached through each child's own Patches.
                    return InterlockedHelper.Init(ref FPatches, Symbols.OfType<IPatchSymbol>());
                }
                else
                {
                    return FPatches;
                }
            }
        }

        ImmutableArray<ISymbol> FSymbols;
        public ImmutableArray<ISymbol> Symbols
        {
            get
            {
                if (FSymbols.IsDefault)
                {
                    return InterlockedHelper.Init(ref FSymbols, CreateSymbols());
                }
                else
                {
                    return FSymbols;
                }
            }
        }

        HashSet<ISymbol> FFloodedSymbols;
        public HashSet<ISymbol> FloodedSymbols => FFloodedSymbols ?? InterlockedHelper.Init(ref FFloodedSymbols, GetFloodedSymbols());

        ExecutionGraph FGraph;
        public ExecutionGraph Graph
        {
            get
            {
                // Each symbol in execution order goes through the root map, giving null where the
                // map has no entry, and each cyclic path is rebuilt link by link. The builders are
                // created with the exact source lengths and get one entry per element.
                // MoveToImmutable requires this, because it throws when the count differs from the
                // capacity.
                ExecutionGraph Compute()
                {
                    var graph = OriginalSymbol.Graph;

                    var symbolsInExecutionOrderBuilder = ImmutableArray.CreateBuilder<ISymbol>(graph.SymbolsInExecutionOrder.Length);
                    foreach (var symbol in graph.SymbolsInExecutionOrder)
                        symbolsInExecutionOrderBuilder.Add(RootPatch.GetInstanceSymbol(symbol));

                    var cyclicPathsBuilder = ImmutableArray.CreateBuilder<PatchAndDataflowHelpers.Path>(graph.CyclicPaths.Length);
                    foreach (var cyclicPath in graph.CyclicPaths)
                        cyclicPathsBuilder.Add(GetInstancePath(cyclicPath));

                    return new ExecutionGraph()
                    {
                        SymbolsInExecutionOrder = symbolsInExecutionOrderBuilder.MoveToImmutable(),
                        CyclicPaths = cyclicPathsBuilder.MoveToImmutable()
                    };
                }

                return FGraph ?? InterlockedHelper.Init(ref FGraph, Compute());
            }
        }

        /// <summary>
        /// Copies the DownStreamPath chain recursively and maps each link through the root, so a
        /// chain of three links produces three new Path objects.
        /// </summary>
        PatchAndDataflowHelpers.Path GetInstancePath(PatchAndDataflowHelpers.Path originalPath)
        {
            PatchAndDataflowHelpers.Path instancePath = new PatchAndDataflowHelpers.Path();
            instancePath.Link = RootPatch.GetInstanceSymbol(originalPath.Link);

            if (originalPath.DownStreamPath != null)
            {
                instancePath.DownStreamPath = GetInstancePath(originalPath.DownStreamPath);
            }

            return instancePath;
        }

        /// <summary>
        /// The instance standing for a symbol of the original patch; null for one outside it.
        /// </summary>
        public T GetInstanceSymbol<T>(T originalSymbol) where T : class, ISymbol
            => originalSymbol != null && SymbolMap.TryGetValue(originalSymbol, out var instance) ? instance as T : null;

        Dictionary<ISymbol, ISymbol> FSymbolMap;
        public Dictionary<ISymbol, ISymbol> SymbolMap
        {
            get
            {
                // Only the root builds the map; nested patches return the root's dictionary, so
                // each tree has exactly one. The root seeds the map with its own original and then
                // walks the whole tree of child symbols.
                Dictionary<ISymbol, ISymbol> Compute()
                {
                    if (RootPatch != this)
                        return RootPatch.SymbolMap;

                    var map = new Dictionary<ISymbol, ISymbol>() { { OriginalSymbol, this } };
                    PopulateSymbolMap(map, Symbols);
                    return map;
                }

                return FSymbolMap ?? InterlockedHelper.Init(ref FSymbolMap, Compute());
            }
        }

        ImmutableArray<ISymbol> CreateSymbols()
        {
            // Wraps only symbols whose parent is this original patch; nested patch instances
            // create their own children. Symbols that CreateSymbol does not handle come back null
            // and are dropped.
            var builder = Pooled.GetArrayBuilder<ISymbol>();
            var orginalPatch = OriginalSymbol;
            foreach (var s in OriginalSymbol.Symbols)
            {
                if (s.Parent != orginalPatch)
                    continue;
                var symbol = CreateSymbol(s);
                if (symbol != null)
                    builder.Value.Add(symbol);
            }
            return builder.ToImmutableAndFree();
        }

        HashSet<ISymbol> GetFloodedSymbols()
        {
            var instanceSet = new HashSet<ISymbol>();
            var root = RootPatch;
            // Originals with no instance in the root map are skipped, so this set can be smaller
            // than the original's.
            foreach (var originalSymbol in OriginalSymbol.FloodedSymbols)
            {
                var instance = root.GetInstanceSymbol(originalSymbol);
                if (instance != null)
                    instanceSet.Add(instance);
            }
            return instanceSet;
        }

        /// <summary>
        /// Cases are tried in the listed order, so border control points are matched before plain
        /// control points. Each border control point and node pin gets a new NodeInstanceSymbol for
        /// its parent node, a different object from the one the INodeSymbol case creates. When
        /// InstantiateSlots is false, a slot stays as the original symbol. Nested patches receive
        /// this root and the same maps.
        /// </summary>
        ISymbol CreateSymbol(ISymbol symbol) => symbol.TypeSwitch<ISymbol, IBorderControlPointSymbol, IControlPointSymbol, IPadSymbol, INodeSymbol, ISlotSymbol, ILinkSymbol, IPatchSymbol, IPinSymbol, ISymbol>(
            (IBorderControlPointSymbol cp) => new BorderControlPointInstanceSymbol(new NodeInstanceSymbol(this, (INodeSymbol)cp.Parent), cp),
            (IControlPointSymbol cp) => new LinkControlPointInstanceSymbol(this, cp),
            (IPadSymbol p) => new PadInstanceSymbol(this, p),
            (INodeSymbol n) => new NodeInstanceSymbol(this, n),
            (ISlotSymbol s) =>
            {
                if (!InstantiateSlots)
                    return s;

                ISlotSymbol slot = new SlotInstanceSymbol(this, s);
                return slot;
            },
            (ILinkSymbol l) => new LinkInstanceSymbol(this, l),
            (IPatchSymbol p) => new PatchInstanceSymbol(RootPatch, this, p, TypeMap, NodeMap, InstantiateSlots),
            (IPinSymbol p) => p.Parent is INodeSymbol _
                ? new NodePinInstanceSymbol(new NodeInstanceSymbol(this, (INodeSymbol)p.Parent), p)
                : new PatchPinInstanceSymbol(this, p),
            _ => default
        );

        /// <summary>
        /// Hashes as the original patch, so instances of one original patch share a hash code.
        /// </summary>
        public override int GetHashCode() => OriginalSymbol.GetHashCode();

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as PatchInstanceSymbol);
        }

        /// <summary>
        /// Instance symbols are keyed by their original and other symbols by themselves, so looking
        /// up an uninstantiated slot returns that slot. Compound instances such as nested patches
        /// are walked recursively after their own level. A repeated key keeps the last entry
        /// written.
        /// </summary>
        static void PopulateSymbolMap(Dictionary<ISymbol, ISymbol> map, ImmutableArray<ISymbol> symbols)
        {
            foreach (var s in symbols)
                if (s is InstanceSymbol instance)
                    map[instance.OriginalSymbol] = s;
                else
                    map[s] = s;
            foreach (var compound in symbols.OfType<ICompoundInstanceSymbol>())
                PopulateSymbolMap(map, compound.Symbols);
        }
    }
}
