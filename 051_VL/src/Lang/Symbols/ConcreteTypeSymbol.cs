/*
 * Describes a named fragment of a patched node and the state carried through one build step.
 * FragmentSymbol owns no element or id; it gets its pins by filtering the parent node's pins on a
 * fragment id equal to its own name. BuildContext holds the root patch, resolver and definition
 * for one build, plus a pooled symbol map keyed by uint that Dispose hands back to the pool. Its
 * item constructor picks the instance type from whether the definition is a flexible type and
 * whether type parameters are allowed and supplied.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core.Utils;

namespace VL.Lang.Symbols
{
    class FragmentSymbol : IFragmentSymbol
    {
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        readonly PatchedNodeSymbol parent;

        public FragmentSymbol(PatchedNodeSymbol parent, string name, bool isDefault)
        {
            this.parent = parent;
            this.Name = name;
            this.IsDefault = isDefault;
        }

        public uint TracingId => 0;

        public Core.UniqueId UniqueId => default;

        public Model.IElement Element => null;

        /// <summary>
        /// True when either the assigned operation or the owning node is unused, so Operation must
        /// be assigned before this is read.
        /// </summary>
        public bool IsUnused => Operation.IsUnused || Parent.IsUnused;

        /// <summary>
        /// Membership is only checked when the node sits directly in a MasterPatchSymbol; in any
        /// other patch the conditional yields null and the fragment counts as in use.
        /// </summary>
        public bool IsInUse => ((parent.Parent as MasterPatchSymbol)?.UsedSymbols.Contains(this)) ?? true;

        public bool IsDefault { get; }

        public bool ExecuteOnlyIfInputsHaveBeenModified { get; internal set; }

        public Model.ElementKind Kind => Model.ElementKind.None;

        public PatchedNodeSymbol Parent => parent;

        ISymbol ISymbol.Parent => Parent;

        public string Name { get; }

        public string MetadataName => Name.GetNameForTextualCode();

        public ISymbolSource SymbolSource => parent.SymbolSource;

        ImmutableArray<AttributeData> ISymbol.Attributes => ImmutableArray<AttributeData>.Empty;

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A pin belongs here when its FragmentId equals this Name; the filter runs lazily, so each
        /// enumeration sees the parent's current pins.
        /// </summary>
        internal IEnumerable<PatchedNodePinSymbol> Inputs => parent.Inputs.Where(p => p.FragmentId == Name);

        internal IEnumerable<PatchedNodePinSymbol> Outputs => parent.Outputs.Where(p => p.FragmentId == Name);

        internal IEnumerable<PatchedNodePinSymbol> Pins => parent.Pins.Where(p => p.FragmentId == Name);

        public INodeSymbol Process => parent;

        IEnumerable<IPinSymbol> IFragmentSymbol.Inputs => Inputs;

        IEnumerable<IPinSymbol> IFragmentSymbol.Outputs => Outputs;

        public IOperationDefinitionSymbol Operation { get; internal set; }
    }

    sealed class BuildContext : IBuildContext, IDisposable
    {
        readonly PatchedConcreteTypeSymbol containingType;

        Core.Utils.Pooled<Dictionary<uint, ISymbol>> FSymbolMap;
        internal bool FDontUni;
        VL.Lang.UniqueNameProvider uniqueNameProvider;

        public BuildContext(PatchSymbol rootPatch)
        {
            RootPatch = rootPatch;
            FSymbolMap = Core.Utils.Pooled.GetDictionary<uint, ISymbol>();
            this.Resolver = rootPatch.DocSymbols.Resolver;
        }

        /// <summary>
        /// The chained constructor first sets RootPatch, the pooled map and the document resolver,
        /// which is then replaced by the item's resolver.
        /// </summary>
        public BuildContext(BuildItem item) : this(item.Patch)
        {
            this.Definition = item.Definition;
            this.containingType = item.Definition as PatchedConcreteTypeSymbol;
            this.Resolver = item.Resolver;
            this.AreTypeParametersAllowed = item.AreTypeParametersAllowed;
            this.ExplicitTypeParameters = item.ExplicitTypeParameters;

            // For example, a non-flexible type with type parameters allowed but none given gets
            // Dummy.TypeSymbol, with explicit parameters its self type is instantiated with them,
            // and without that allowance the self type is used unchanged; flexible types and
            // non-type definitions get null.
            if (containingType != null && !containingType.IsFlexible())
            {
                var type = item.GetSelfAsType();
                if (!item.AreTypeParametersAllowed)
                {
                    this.InstanceType = type;
                }
                else
                {
                    if (item.ExplicitTypeParameters.Any())
                    {
                        this.InstanceType = type?.CreateInstance(item.ExplicitTypeParameters);
                    }
                    else
                    {
                        this.InstanceType = Dummy.TypeSymbol;
                    }
                }
            }
            else
            {
                this.InstanceType = null;
            }
        }

        public void Dispose()
        {
            // Returns the dictionary to the pool, and the reset stops this context from still
            // holding it.
            FSymbolMap.Free();
            FSymbolMap = default;
        }

        public ImmutableArray<ITypeParameterSymbol> ExplicitTypeParameters { get; } = ImmutableArray<ITypeParameterSymbol>.Empty;

        public bool AreTypeParametersAllowed { get; }

        public Resolver Resolver { get; }

        public IPlatformTypes PlatformTypes => RootPatch.DocSymbols.PlatformTypes;

        public PatchedCategorizableSymbol Definition { get; }

        public PatchedConcreteTypeSymbol ContainingType => containingType;

        public IConcreteTypeSymbol InstanceType { get; }

        public PatchSymbol RootPatch { get; }

        public Dictionary<uint, ISymbol> SymbolMap => FSymbolMap.Value;

        /// <summary>
        /// Built on first access from the definition's metadata name, so it needs a Definition,
        /// which only the item constructor sets.
        /// </summary>
        public VL.Lang.UniqueNameProvider UniqueNameProvider => 
            uniqueNameProvider ?? (uniqueNameProvider = new VL.Lang.UniqueNameProvider(string.Empty, [Definition.MetadataName]));
    }
}
