/*
 * Tracks, per thread, which definitions are being built, so IsBuilding can spot re-entrant builds.
 * Create adds the definition to a thread-static set and remembers whether this context was the one
 * that added it. Dispose removes the definition only in that case and returns the pooled symbol
 * map. Sub-contexts forward every member to their root, so nested build steps share one set,
 * symbol map and unification.
 */
using VL.Core.Utils;
using System.Collections.Generic;
using VL.Lang.Symbols.Mutable;
using System.Linq;

namespace VL.Lang.Symbols
{
    public sealed class RootBuildContext : BuildContext, System.IDisposable
    {
        /// <summary>
        /// Each thread gets its own set. A thread-static field starts out null on every thread, so
        /// the set is created on first use in Create.
        /// </summary>
        [System.ThreadStatic]
        static HashSet<IDefinitionSymbol> s_currentlyBuilding;

        readonly IDefinitionSymbol definition;
        readonly IConcreteTypeSymbol containingType;
        /// <summary>
        /// True only when this context added the definition. A nested Create for the same
        /// definition gets false, so only the outermost context removes it. Example: outer
        /// Create(D) adds D, inner Create(D) does not, and the inner Dispose leaves D in place.
        /// </summary>
        readonly bool firstTime;
        TypeUnification unification;

        /// <summary>
        /// Rented from the pool in the constructor and returned in Dispose, after which the field
        /// is reset to default.
        /// </summary>
        Pooled<Dictionary<uint, ISymbol>> FSymbolMap;

        internal bool FDontUni;

        public static RootBuildContext Create(IDefinitionSymbol definition, IConcreteTypeSymbol containingType, TypeUnification unification = null)
        {
            var currentlyBuilding = (s_currentlyBuilding ??= new HashSet<IDefinitionSymbol>());
            // A null definition is never added, so its context has firstTime false and its Dispose
            // removes nothing.
            var firstTime = definition is not null && currentlyBuilding.Add(definition);
            return new RootBuildContext(currentlyBuilding, definition, firstTime, containingType, unification);
        }

        public static bool IsBuilding(IDefinitionSymbol definition)
        {
            // Returns false on a thread that has never called Create.
            return s_currentlyBuilding?.Contains(definition) ?? false;
        }

        RootBuildContext(HashSet<IDefinitionSymbol> currentlyBuilding, IDefinitionSymbol definition, bool firstTime, IConcreteTypeSymbol containingType, TypeUnification unification = null)
        {
            CurrentlyBuilding = currentlyBuilding;
            this.definition = definition;
            this.firstTime = firstTime;
            this.containingType = containingType;
            this.unification = unification;
            FSymbolMap = Pooled.GetDictionary<uint, ISymbol>();
        }

        public void Dispose()
        {
            // Removes the definition from the set captured at construction, not from the set of
            // whichever thread calls Dispose.
            if (firstTime)
                CurrentlyBuilding.Remove(definition);

            FSymbolMap.Free();
            FSymbolMap = default;
        }

        public override HashSet<IDefinitionSymbol> CurrentlyBuilding { get; }

        public override IDefinitionSymbol Definition => definition;

        public override IConcreteTypeSymbol ContainingType => containingType;
        public override TypeUnification Unification => unification;

        public override Dictionary<uint, ISymbol> SymbolMap => FSymbolMap.Value;

        public override BuildContext GetSubContext()
        {
            // Every call makes a new sub-context over this root, which shares its set, symbol map
            // and unification.
            return new SubBuildContex(this);
        }

        /// <summary>
        /// Concrete types in the set contribute their nested process definitions and their
        /// operations bound to the type. Region operation definitions are yielded themselves, and
        /// other definitions are skipped. This is a deferred iterator over the live HashSet, so a
        /// Create or Dispose during enumeration makes the enumeration throw.
        /// </summary>
        public IEnumerable<INodeDefinitionSymbol> GetNodesBeingBuilt()
        {
            foreach (var definition in CurrentlyBuilding)
            {
                if (definition is ConcreteTypeSymbol concreteType)
                {
                    foreach (var pd in concreteType.NestedDefinitions)
                    {
                        if (pd is IProcessDefinitionSymbol process)
                        {
                            yield return process;
                        }
                        if (pd is IOperationDefinitionSymbol op && op.IsBoundToType)
                        {
                            yield return op;
                        }
                    }
                }
                else if (definition is RegionOperationDefinitionSymbol reg)
                {
                    yield return reg;
                }
            }
        }

        sealed class SubBuildContex : BuildContext
        {
            readonly RootBuildContext root;

            public SubBuildContex(RootBuildContext root)
            {
                this.root = root;
            }

            public override HashSet<IDefinitionSymbol> CurrentlyBuilding => root.CurrentlyBuilding;

            public override IDefinitionSymbol Definition => root.Definition;

            public override IConcreteTypeSymbol ContainingType => root.ContainingType;
            public override TypeUnification Unification => root.Unification;

            public override Dictionary<uint, ISymbol> SymbolMap => root.SymbolMap;

            public override BuildContext GetSubContext()
            {
                // Returns itself, so asking a sub-context for a sub-context never builds a chain
                // of wrappers.
                return this;
            }
        }

        /// <summary>
        /// Unification may be set only once. It throws if one was already passed to Create or set
        /// earlier.
        /// </summary>
        public void SetUnification(TypeUnification unification)
        {
            if (this.unification is not null)
                throw new System.InvalidOperationException("Unification has already been done");
            this.unification = unification;
        }
    }
}
