/*
 * The result of one compilation run. It holds the produced types, the subset that is new and the
 * elapsed time, and it records which baked types came from each open type, with a reverse map
 * back. AllTypes and AllNewTypes extend their lists once, lazily, with the private helper types of
 * loop regions found by walking every operation patch. The GetBaked methods find baked backend
 * symbols for an open symbol. They go through the baked versions of its containing type and search
 * each matching operation patch for symbols whose code element is the same object. Freeze may be
 * called only once, and it generates labels.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using VL.Lang.Model;
using VL.Lang.Symbols.Backend;

namespace VL.Lang.Symbols
{
    public class PostCompilation
    {
        public readonly List<ConcreteType> Types = new List<ConcreteType>();
        public readonly List<ConcreteType> NewTypes = new List<ConcreteType>();
        public readonly PreCompilation PreCompilation;
        /// <summary>
        /// This is a public mutable field that is not guarded by Frozen.
        /// </summary>
        public System.TimeSpan TimeSpan;

        private bool Frozen;

        /// <summary>
        /// These caches are built on first access. Types added afterwards do not appear in them.
        /// </summary>
        private List<ConcreteType> allTypes;
        private List<ConcreteType> allNewTypes;
        private readonly Dictionary<ConcreteType, List<ConcreteType>> TypeMap = new Dictionary<ConcreteType, List<ConcreteType>>();
        private readonly Dictionary<ConcreteType, ConcreteType> ReverseTypeMap = new Dictionary<ConcreteType, ConcreteType>();

        public PostCompilation(PreCompilation preCompilation)
        {
            this.PreCompilation = preCompilation;
        }

        public VLSession Session
        {
            get { return PreCompilation.Session; }
        }

        public IEnumerable<ConcreteType> ExecutableTypes
        {
            get { return Types.Where(t => t.MustBeExecutable); }
        }

        /// <summary>
        /// A second call throws InvalidOperationException. The flag is set before labels are
        /// generated, so a failing GenerateLabels still leaves the compilation marked frozen.
        /// </summary>
        public PostCompilation Freeze()
        {
            if (Frozen)
            {
                throw new InvalidOperationException();
            }

            Frozen = true;
            Helpers.GenerateLabels(this);
            return this;
        }

        public List<ConcreteType> AllTypes
        {
            get
            {
                if (allTypes == null)
                {
                    allTypes = new List<ConcreteType>();
                    allTypes.AddRange(Types);
                    // The collector appends straight into the list being built. The loop
                    // enumerates Types rather than allTypes, so adding helper types does not
                    // change the collection being iterated.
                    var typeCollector = new TypeCollector(allTypes);
                    foreach (var type in Types)
                    {
                        foreach (OperationDefinition op in type.OperationDefinitions)
                        {
                            if (op.Patch != null)
                            {
                                typeCollector.Traverse(op.Patch);
                            }
                        }
                    }
                }
                return allTypes;
            }
        }

        public List<ConcreteType> AllNewTypes
        {
            get
            {
                if (allNewTypes == null)
                {
                    allNewTypes = new List<ConcreteType>();
                    allNewTypes.AddRange(NewTypes);
                    var typeCollector = new TypeCollector(allNewTypes);
                    foreach (var type in NewTypes)
                    {
                        foreach (OperationDefinition op in type.OperationDefinitions)
                        {
                            if (op.Patch != null)
                            {
                                typeCollector.Traverse(op.Patch);
                            }
                        }
                    }
                }
                return allNewTypes;
            }
        }

        /// <summary>
        /// This walks patches and nested regions and appends every loop region's private helper
        /// type to the shared list before descending.
        /// </summary>
        class TypeCollector : PatchTraverser
        {
            public readonly List<ConcreteType> Types;

            public TypeCollector(List<ConcreteType> types)
            {
                this.Types = types;
                this.TraverseIntoRegions = true;
            }

            public override void TraverseChildren(Backend.LoopRegion region)
            {
                var helperType = region.PrivateHelperType;
                if (helperType != null)
                {
                    Types.Add(helperType);
                }
                base.TraverseChildren(region);
            }
        }

        /// <summary>
        /// One open type can map to several baked types. ReverseTypeMap uses Dictionary.Add, so
        /// registering the same baked type twice throws ArgumentException.
        /// </summary>
        internal void AddType(ConcreteType openType, ConcreteType bakedType)
        {
            List<ConcreteType> bakedTypes;
            if (!TypeMap.TryGetValue(openType, out bakedTypes))
            {
                bakedTypes = new List<ConcreteType>(1);
                TypeMap.Add(openType, bakedTypes);
            }

            bakedTypes.Add(bakedType);
            ReverseTypeMap.Add(bakedType, openType);
        }

        public IEnumerable<ConcreteType> GetBakedTypes(ConcreteType openType)
        {
            List<ConcreteType> results;
            // An open type that was never registered gives an empty sequence. A known one gives
            // the internal list itself.
            return TypeMap.TryGetValue(openType, out results) ? results : Enumerable.Empty<ConcreteType>();
        }

        /// <summary>
        /// Fields are matched by name across every baked product type of the field's containing
        /// type. The result is lazy and can be empty.
        /// </summary>
        public IEnumerable<ProductTypeField> GetBakedFields(ProductTypeField openField)
        {
            var containingType = openField.ContainingType;
            var bakedTypes = GetBakedTypes(containingType).OfType<ProductType>();

            foreach (var bakedType in bakedTypes)
            {
                foreach (var f in bakedType.Fields)
                {
                    if (f.Name == openField.Name)
                        yield return f;
                }
            }
        }

        public ConcreteType GetOpenType(ConcreteType bakedType)
        {
            return ReverseTypeMap.ValueOrNull(bakedType);
        }

        /// <summary>
        /// This collects every backend symbol whose CodeElement is the same object as the given
        /// one, since == on object compares references. It also walks the operation patches of
        /// loop-region helper types, which ordinary region traversal would not reach.
        /// </summary>
        class SymbolFinder : PatchTraverser
        {
            private readonly object CodeElement;
            public List<Backend.PatchSymbol> Results = new List<Backend.PatchSymbol>();

            public SymbolFinder(object codeElement)
            {
                this.CodeElement = codeElement;
                this.TraverseIntoRegions = true;
                this.TraversePins = true;
            }

            public override void TraverseChildren(Backend.LoopRegion region)
            {
                if (region.PrivateHelperType != null)
                {
                    foreach (var op in region.PrivateHelperType.OperationDefinitions)
                    {
                        this.Traverse(op.Patch);
                    }
                }
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(Backend.PatchSymbol symbol)
            {
                if (symbol.CodeElement == CodeElement)
                {
                    Results.Add(symbol);
                }
                base.TraverseChildren(symbol);
            }
        }

        /// <summary>
        /// Only baked operations whose names start with the containing operation's name are
        /// searched. For example, an open "Update" also matches "UpdateFoo". With no containing
        /// operation, every operation is searched. Matching uses the open symbol's Source, and the
        /// results are produced lazily.
        /// </summary>
        public IEnumerable<Backend.PatchSymbol> GetBakedSymbols(Symbol openPatchSymbol)
        {
            var containingType = openPatchSymbol.GetContainingTypeDefinition();
            var containingOperation = openPatchSymbol.GetContainingOperationDefinition();
            foreach (var bakedType in GetBakedTypes(containingType))
            {
                foreach (var op in bakedType.OperationDefinitions)
                {
                    if (containingOperation == null || op.Name.StartsWith(containingOperation.Name))
                    {
                        var bakedOp = op.Patch;
                        var symbolFinder = new SymbolFinder(openPatchSymbol.Source);
                        symbolFinder.Traverse(bakedOp);
                        foreach (var foundSymbol in symbolFinder.Results)
                        {
                            yield return foundSymbol;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These filter GetBakedSymbols down to backend hubs or backend nodes, keeping the order in
        /// which they were found.
        /// </summary>
        public IEnumerable<Backend.DataHub> GetBakedHubs(DataHub openHub)
        {
            return GetBakedSymbols(openHub).OfType<Backend.DataHub>();
        }

        public IEnumerable<Backend.Node> GetBakedNodes(NodeInNode openNode)
        {
            return GetBakedSymbols(openNode).OfType<Backend.Node>();
        }
    }
}
