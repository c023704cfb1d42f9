/*
 * Base of the concrete types in the symbol model. Each one is either a definition, which holds
 * type parameters and nodes, or an instance, which points to a definition and carries type
 * arguments. An instance derives its operations, supertypes, destructor and help from its
 * definition by mapping each parameter to the argument at the same position. It caches those
 * mapped results until Substitute changes an argument or ClearCache runs. Subclasses supply a bare
 * object through the CreateInstance(Category) factory, which the public CreateInstance then fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VL.Lang.Symbols
{
    public abstract partial class ConcreteType : Type
    {
        /// <summary>
        /// Shared counter behind UniqueID; each construction increments it, so the first type made
        /// gets 1.
        /// </summary>
        private static int _CurrentID = 0;

        /// <summary>
        /// When the type has no definition, SymbolSource uses this tag's compiled symbols first,
        /// then _ImporterTag_SymbolSource; Copy carries both over.
        /// </summary>
        internal DocumentSymbols _CompilerTag_DocumentSymbols;

        internal ISymbolSource _ImporterTag_SymbolSource;

        internal Func<object> _CompilerTag_ValueCreator, _CompilerTag_DefaultValueCreator;

        private static readonly TypeParameter[] NoParams = new TypeParameter[0];
        private static readonly Type[] NoArgs = new Type[0];

        //Id for serialization, debugging
        public readonly int UniqueID = ++_CurrentID;

        /// <summary>
        /// Backing field for DefaultCategoryForNodes, filled on first read unless a value was set
        /// before.
        /// </summary>
        private Category FCategoryForNodes;

        /// <summary>
        /// Subclass factory that returns an empty object of the same kind; CreateInstance(params
        /// Type[]) calls it and then copies the name, definition and arguments in.
        /// </summary>
        protected abstract ConcreteType CreateInstance(Category parentCategory);

        // The definition of that type - null if this is a type definition
        private ConcreteType FDefinition;

        public readonly Messages<Symbol> Messages = new Messages<Symbol>();

        public VL.Core.KnownTypeStructure KnownTypeStructure;

        /// <summary>
        /// Backing list of Nodes: AddNode appends to it, and Nodes exposes it as a read-only list.
        /// </summary>
        protected List<NodeDefinition> FNodes;

        /// <summary>
        /// Type parameters of that type - empty if it is a concrete type
        /// </summary>
        public List<TypeParameter> Parameters = new List<TypeParameter>();

        /// <summary>
        /// Cache of a definition's own or inherited destructor, filled by the Destructor getter.
        /// </summary>
        private OperationDefinition FDestructor;

        public bool IsImmutableDefinition;

        public override string NameForTextualCode
        {
            get
            {
                // Computed once from NameAndVersion and kept; later name changes do not reset it
                // here.
                if (FNameForTextualCode == null)
                    FNameForTextualCode = StringHelpers.GetNameForTextualCode(this.NameAndVersion);
                return FNameForTextualCode;
            }
        }

        /// <summary>
        /// Gets a symbol source that is able to track any changes that are made on this type.
        /// </summary>
        public virtual ISymbolSource SymbolSource
        {
            get
            {
                // An instance always reports its definition's source, so all instances of one
                // definition share it.
                if (Definition != null)
                    return Definition.SymbolSource;
                if (_CompilerTag_DocumentSymbols != null)
                    return _CompilerTag_DocumentSymbols.CompiledSymbols;
                if (_ImporterTag_SymbolSource != null)
                    return _ImporterTag_SymbolSource;
                return null;
            }
        }

        /// <summary>
        /// Gets the category that should be expected for any direct or indirect node that is contributed by this type.
        /// </summary>
        public Category DefaultCategoryForNodes
        {
            get
            {
                // The name is the parent's full name and NameAndVersion joined by a dot; for
                // example, a parent Collections and a name Spread give Collections.Spread.
                if (FCategoryForNodes == null)
                    FCategoryForNodes = SymbolHost.GSymbolHost.GetCategoryForFullName(string.Format("{0}.{1}", ParentCategory.FullName, NameAndVersion, true), true);
                return FCategoryForNodes;
            }
            set
            {
                FCategoryForNodes = value;
            }
        }

        protected override IEnumerable<Message<Symbol>> GetCompilerMessages()
        {
            return this.Messages.All;
        }

        public IReadOnlyList<NodeDefinition> Nodes => FNodes;

        public void AddNode(NodeDefinition node)
        {
            FNodes.Add(node);
        }

        // Things that are not for serialization
        public bool IsValueType { get; set; }
        public bool MustBeExecutable { get; set; }

        /// <summary>
        /// Type arguments of an instance, matched by position to Definition.Parameters.
        /// FillInstance stores the caller's array itself, and Substitute writes into that same
        /// array.
        /// </summary>
        public Type[] Arguments { get; set; }

        public ConcreteType Definition
        {
            get { return FDefinition; }
            set { FDefinition = value; }
        }

        public Patch LayeredPatch { get; set; }

        public OperationDefinition StaticConstructor
        {
            // Recomputed on each read; on an instance this goes through OperationDefinitions and
            // so returns the specialized operation.
            get { return OperationDefinitions.FirstOrDefault(n => n.IsStaticConstructor); }
        }

        /// <summary>
        /// Returns an operation which creates locally a new instance that might be modified without affecting the original constructor arguments.
        /// </summary>
        public OperationDefinition DefaultCreate
        {
            get
            {
                // An instance specializes the definition's parameterless create, so its signature
                // uses the instance's arguments; the specialization is cached per instance.
                if (IsTypeInstance)
                {
                    var res = this.Definition.DefaultCreate;
                    if (res != null)
                    {
                        return GetSpecializedOperation(res);
                    }
                    return null;
                }
                else
                {
                    // If several parameterless creates exist, the first one in node order wins.
                    return OperationDefinitions.FirstOrDefault(n => n.IsACreate && n.Inputs.Count == 0);
                }
            }
        }

        /// <summary>
        /// Returns whether there is an operation which creates locally a new instance that might be modified without affecting the original constructor arguments.
        /// </summary>
        public bool HasDefaultCreate
        {
            get
            {
                // Reads the definition's operations directly, so asking does not specialize any
                // operation of an instance.
                var nodes = IsTypeInstance ? Definition.OperationDefinitions : OperationDefinitions;
                return nodes.Any(n => n.IsACreate && n.Inputs.Count == 0);
            }
        }

        public OperationDefinition Destructor
        {
            get
            {
                if (IsTypeInstance)
                {
                    var res = this.Definition.Destructor;
                    if (res != null)
                    {
                        // A destructor inherited from a supertype belongs to another type, so it
                        // is returned as found rather than specialized against this instance's
                        // mappings.
                        if (res.ContainingType != Definition)
                        {
                            return res;
                        }

                        return GetSpecializedOperation(res);
                    }
                    return null;
                }
                else
                {
                    if (FDestructor == null)
                    {
                        FDestructor = OperationDefinitions.FirstOrDefault(o => o.IsDestructor);
                        if (FDestructor == null)
                        {
                            // Falls back to the first direct supertype that has a destructor. Each
                            // supertype's getter may look at its own supertypes in turn, so the
                            // search climbs the chain.
                            FDestructor = DirectSuperTypes.Select(t => t.Destructor).FirstOrDefault(o => o != null);
                        }
                    }

                    return FDestructor;
                }
            }
        }

        public bool HasImmutableDefinition
        {
            get
            {
                if(IsTypeInstance)
                {
                    return Definition.IsImmutableDefinition;
                }
                else
                {
                    return this.IsImmutableDefinition;
                }
            }
        }

        private IEnumerable<ConcreteType> FDirectSuperTypes;
        public override IEnumerable<ConcreteType> DirectSuperTypes
        {
            get
            {
                if (IsTypeInstance)
                {
                    if (FDirectSuperTypes == null)
                    {
                        // Zip pairs parameters and arguments by position; for example, parameters
                        // T, U with arguments Float32, String map T to Float32 and U to String.
                        // Extra items on either side are dropped.
                        var substitutions = Definition.Parameters.Zip(Arguments, (p, a) => new TypeMapping(p, a));
                        // Memoize keeps the substituted supertypes from being rebuilt on every
                        // enumeration, and ClearCache drops them.
                        FDirectSuperTypes = Definition.DirectSuperTypes.Select(superType => superType.CreateCloneBySubstitution(substitutions)).Cast<ConcreteType>().Memoize();
                    }
                    return FDirectSuperTypes;
                }
                else
                {
                    return DirectSuperTypesOfDefinition;
                }
            }
        }
        /// <summary>
        /// Supertypes set for a definition; instances ignore this and derive theirs through
        /// substitution.
        /// </summary>
        public IEnumerable<ConcreteType> DirectSuperTypesOfDefinition;
        public System.Lazy<IEnumerable<ConcreteType>> AllSuperTypes;

        /// <summary>
        /// Copies the definition link, flags and symbol-source tags before the base copy;
        /// parameters, arguments, nodes and caches stay as they are.
        /// </summary>
        public void Copy(ConcreteType type)
        {
            this.FDefinition = type.FDefinition;
            this.IsImmutableDefinition = type.IsImmutableDefinition;
            this.IsValueType = type.IsValueType;
            this.MustBeExecutable = type.MustBeExecutable;
            this._ImporterTag_SymbolSource = type._ImporterTag_SymbolSource;
            this._CompilerTag_DocumentSymbols = type._CompilerTag_DocumentSymbols;
            base.Copy(type);
        }

        /// <summary>
        /// The documentation about this type. Null if no help was given.
        /// </summary>
        public override string Help
        {
            get
            {
                // Instances take the definition's help. Setting help on an instance still writes
                // the base value, which this getter then ignores.
                if (IsTypeInstance)
                {
                    return Definition.Help;
                }
                else
                {
                    return base.Help;
                }
            }
            set
            {
                base.Help = value;
            }
        }


        public IEnumerable<OperationDefinition> OperationDefinitions
        {
            get
            {
                if (IsTypeInstance)
                {
                    // Each operation is specialized lazily during enumeration. The cache in
                    // GetSpecializedOperation makes repeated enumerations yield the same objects.
                    return Definition.OperationDefinitions.Select(n => GetSpecializedOperation(n));
                }
                else
                {
                    return Nodes.OfType<OperationDefinition>();
                }
            }
        }

        public IEnumerable<ProcessDefinition> ProcessDefinitions
        {
            get
            {
                // Unlike OperationDefinitions, this reads only this type's own nodes and does no
                // specialization for instances.
                return Nodes.OfType<ProcessDefinition>();
            }
        }

        private bool Hashed = false;

        /// <summary>
        /// Yields all direct supertypes first, then each one's full supertype set in turn. With A
        /// deriving from B and C, and B from D, the order is B, C, D, then C's supertypes; repeated
        /// types are not removed.
        /// </summary>
        private IEnumerable<ConcreteType> ComputeAllSuperTypes()
        {
            foreach (var c in this.DirectSuperTypes)
            {
                yield return c;
            }
            foreach (var t in DirectSuperTypes)
            {
                foreach (var superSuper in t.AllSuperTypes.Value)
                {
                    yield return superSuper;
                }
            }
        }

        public ConcreteType CreateInstance(params Type[] arguments)
        {
            // The new object gets this type's parent category. Its Parameters stay empty, so it is
            // not a generic definition even when this type is one.
            ConcreteType res = CreateInstance(ParentCategory);

            res.FillInstance(this, arguments);

            return res;
        }

        /// <summary>
        /// Only the name, definition, arguments, value-type flag and source are copied.
        /// IsImmutableDefinition stays at its default and is read through Definition by
        /// HasImmutableDefinition.
        /// </summary>
        private void FillInstance(ConcreteType definition, Type[] arguments)
        {
            Name = definition.Name;
            Definition = definition;
            Arguments = arguments;
            IsValueType = definition.IsValueType;
            Source = definition.Source;
        }

        public bool IsTypeInstance
        {
            get { return Definition != null; }
        }

        public bool IsGenericTypeDefinition
        {
            get { return Parameters.Any(); }
        }

        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            return this.Render<Type>(rendering ?? SymbolRendering.UnambigousRendering);
        }

        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering<T>(r, b);

            // A generic definition with two parameters renders as its name followed by `2 and
            // returns early, so no argument list follows.
            if (r.IncludeParameterCount && this.IsGenericTypeDefinition)
            {
                b.Append('`');
                b.Append(Parameters.Count);
                return;
            }

            // Otherwise an instance appends its arguments in angle brackets, such as <Float32>.
            if (r.IncludeSpezalizations && Arguments.Length > 0)
            {
                b.Append("<");
                AppendCommaSeperatedTypeList(r, b, this.Arguments);
                b.Append(">");
            }
        }

        /// <summary>
        /// Each unspecialized operation is specialized once per instance and cached, so the same
        /// input returns the same object until ClearCache. Definition must be set, because the
        /// mappings are built from its parameters.
        /// </summary>
        public OperationDefinition GetSpecializedOperation(OperationDefinition unspecializedVersion)
        {
            if (FCachedOperations == null)
            {
                FCachedOperations = new Dictionary<OperationDefinition, OperationDefinition>();
            }

            OperationDefinition res;
            if (!FCachedOperations.TryGetValue(unspecializedVersion, out res))
            {
                var mappings = GetCachedTypeMappings();
                res = unspecializedVersion.Specialize(this, mappings);
                FCachedOperations.Add(unspecializedVersion, res);
            }
            return res;
        }

        private Dictionary<OperationDefinition, OperationDefinition> FCachedOperations;

        protected IEnumerable<TypeMapping> GetCachedTypeMappings()
        {
            if (FTypeMappings == null)
            {
                // Uses the same positional pairing as DirectSuperTypes; ToList makes the lazy Zip
                // run only once.
                var mappings = Definition.Parameters.Zip(Arguments, (p, a) => new TypeMapping(p, a));
                FTypeMappings = mappings.ToList();
            }
            return FTypeMappings;
        }

        private List<TypeMapping> FTypeMappings;

        /// <summary>
        /// Identical references are equal. Otherwise only instances can match, and only when they
        /// share the same definition object and their arguments are equal one by one, so two
        /// distinct definitions never compare equal.
        /// </summary>
        public bool Equals(ConcreteType other)
        {
            if ((object)this == (object)other)
                return true;

            if ((object)this.Definition == null)
                return false;

            if ((object)this.Definition != (object)other.Definition)
                return false;

            if (Arguments.Length != other.Arguments.Length)
                return false;

            for (int i = 0; i < Arguments.Length; i++)
            {
                if (!Arguments[i].Equals(other.Arguments[i]))
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ConcreteType;
            if ((object)other == null)
                return false;
            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // All instances of one definition hash alike whatever their arguments, which keeps the
            // hash consistent with Equals; definitions keep the base hash.
            var res = base.GetHashCode();
            if (Definition != null)
            {
                res = Definition.GetHashCode();
            }
            Hashed = true;
            return res;
        }

        public override Type Substitute(Type from, Type to, out bool wasSubstituted)
        {
            // Substitutes inside each argument in place and returns this same object. Any change
            // clears the cached mappings, operations and supertypes, so they are rebuilt from the
            // new arguments.
            wasSubstituted = false;
            for (int i = 0; i < Arguments.Length; i++)
            {
                bool wasSubstChanged;
                Arguments[i] = Arguments[i].Substitute(from, to, out wasSubstChanged);
                wasSubstituted |= wasSubstChanged;
            }

            if (wasSubstituted)
                ClearCache();

            return this;
        }

        public override void Freeze()
        {
            // Returning early keeps repeated Freeze calls from walking the nodes again.
            if(IsFrozen)
            {
                return;
            }

            foreach (var node in FNodes)
            {
                node.Freeze();
            }

            if (IsTypeInstance)
            {
                // Instances freeze their arguments and definitions freeze their parameters,
                // matching which list each kind fills.
                foreach (var arg in Arguments)
                {
                    arg.Freeze();
                }
            }
            else
            {
                foreach (var param in Parameters)
                {
                    param.Freeze();
                }
            }

            if (LayeredPatch != null)
            {
                LayeredPatch.Freeze();
            }

            base.Freeze();
        }

        /// <summary>
        /// Definitions keep FDestructor and their mapping caches here; only their operation cache
        /// is cleared.
        /// </summary>
        internal void ClearCache()
        {
            if (IsTypeInstance)
            {
                FDirectSuperTypes = null;
                FDestructor = null;
                FTypeMappings = null;
            }
            FCachedOperations = null;
        }
    }
}
