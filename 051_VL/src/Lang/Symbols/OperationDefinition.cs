/*
 * Defines operation node definitions and process node definitions built from them. An operation
 * keeps its patch, layer, generic parameters and kind flags, and every setter goes through
 * ThrowIfFrozen, so all of them must be set before Freeze. Specialize copies an operation onto a
 * specialized owner type, rewrites its pins with type mappings and links back through
 * UnspecializedVersion. Help, compiler messages, adaptive-node specializations and hashing are
 * then forwarded to that unspecialized definition. Instantiate turns a definition into an
 * OperationApplication inside a patch, and ProcessDefinition collects operations and derives its
 * own pins from theirs.
 */
using Microsoft.Cci;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using VL.Lang.Symbols.Backend;
using VL.Utils;

namespace VL.Lang.Symbols
{
    public class OperationDefinition : NodeDefinition
    {
        public const String NAME_CREATE = "Create";
        public const String NAME_DTOR = "Destroy";
        
        private Backend.Patch FPatch;
        private Layer FLayer;
        private IList<TypeParameter> FGenericParameters;
        private bool FIsInterfaceOperation;
        private bool FShowCategory;
      
        /// <summary>
        /// Only read on unspecialized definitions: a specialized definition reads the list of its
        /// UnspecializedVersion instead.
        /// </summary>
        internal DistinctOpenOperationSpecializations FUsedAdaptiveNodeSpecializations;

        public OperationDefinition(ConcreteType containingType, Category parent) : base(containingType, parent)
        {
            FGenericParameters = new List<TypeParameter>();
            FUsedAdaptiveNodeSpecializations = new DistinctOpenOperationSpecializations();
        }


        public Backend.Patch Patch
        {
            get
            {
                return FPatch;
            }
            set
            {
                // Like every setter here, this rejects changes once the definition is frozen, so
                // values must be assigned between construction and Freeze.
                ThrowIfFrozen();


                FPatch = value;

            }
        }

        public Layer Layer
        {
            get { return FLayer; }
            set
            {
                ThrowIfFrozen();


                FLayer = value;

            }
        }

        /// <summary>
        /// There is no setter, so callers and Copy fill the returned list in place. After Freeze
        /// the list is swapped for a read-only wrapper, and adding to it then throws
        /// NotSupportedException.
        /// </summary>
        public IList<TypeParameter> GenericParameters
        {
            get { return FGenericParameters; }

        }

        public bool IsInterfaceOperation
        {
            get
            {
                return FIsInterfaceOperation;
            }
            set
            {
                ThrowIfFrozen();

                FIsInterfaceOperation = value;

            }
        }

        public bool ShowCategory
        {
            get { return FShowCategory; }
            set
            {
                ThrowIfFrozen();


                FShowCategory = value;

            }
        }

        internal IReadOnlyList<OperationSpecialization> UsedAdaptiveNodeSpecializations
        {
            get
            {
                // Resolves through the whole UnspecializedVersion chain, so all specializations of
                // one operation see one shared list.
                return UnspecializedVersion != null ? UnspecializedVersion.UsedAdaptiveNodeSpecializations : FUsedAdaptiveNodeSpecializations;
            }
        }

        public bool IsAdaptiveLeave
        {
            get
            {
                // An operation is an adaptive leave when the host's adaptive category is among all
                // its categories.
                return AllCategories.Contains(SymbolHost.GSymbolHost.AdaptiveCategory);
            }
        }

        public override T Dispatch<T> (INodeDefinitionVisitor<T> visitor)
        {
            // The visitor is chosen only by whether UnspecializedVersion is set.
            if (IsSpecialized)
                return visitor.VisitSpecialized(this);
            else
                return visitor.VisitUnspecialized(this);
        }

        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            base.AppendToRendering<T>(r, b);

            // Adds the generic arity after the base rendering, e.g. "`2" for an operation with two
            // generic parameters. Nothing is added for non-generic operations or when the
            // rendering omits parameter counts.
            if (r.IncludeParameterCount)
            {               
                if (this.IsGenericOperation)
                {
                    b.Append("`");
                    b.Append(GenericParameters.Count);
                }
            }
        }


        private bool FIsACreate;
        public bool IsACreate
        {
            get
            {
                return FIsACreate;
            }

            set
            {
                ThrowIfFrozen();

                FIsACreate = value;

            }
        }

        private bool FIsStaticConstructor;
        public bool IsStaticConstructor
        {
            get
            {
                return FIsStaticConstructor;
            }

            set
            {
                ThrowIfFrozen();

                FIsStaticConstructor = value;

            }
        }

        private bool FIsDestructor;
        public bool IsDestructor
        {
            get
            {
                return FIsDestructor;
            }

            set
            {
                ThrowIfFrozen();

                FIsDestructor = value;

            }
        }

        /// <summary>
        /// Specialization is recorded only by the back link; there is no separate flag.
        /// </summary>
        public bool IsSpecialized => UnspecializedVersion != null;

        private OperationDefinition FUnspecializedVersion;
        public OperationDefinition UnspecializedVersion
        {
            get
            {
                return FUnspecializedVersion;
            }

            set
            {
                ThrowIfFrozen();

                FUnspecializedVersion = value;

            }
        }

        public bool IsGenericOperation => GenericParameters.Count > 0;

        protected override IEnumerable<Message<Symbol>> GetCompilerMessages()
        {
            if (IsSpecialized)
            {
                // Specialized definitions report the messages of the definition they were made
                // from rather than computing their own.
                return UnspecializedVersion.CompilerMessages;
            }
            else
            {
                return base.GetCompilerMessages();
            }
        }

        public override void Freeze()
        {
            // The check only succeeds while the field still holds the mutable List. After the
            // first Freeze it holds a read-only wrapper, so a second call skips this block.
            // Parameters are frozen before the base definition.
            if (FGenericParameters is List<TypeParameter>)
            {
                var p = (List<TypeParameter>)FGenericParameters;
                foreach (var param in p)
                {
                    param.Freeze();
                }
                FGenericParameters = p.AsReadOnly();
            }
            base.Freeze();
        }

        internal OperationDefinition Specialize(ConcreteType specializedOwner, IEnumerable<TypeMapping> typeMappings)
        {
            // Copy runs first and also copies this.Patch and this.UnspecializedVersion. The
            // assignments below then overwrite those with this and null, so the order of these
            // steps matters.
            var specializedNodeDefinition = new OperationDefinition(specializedOwner, this.ParentCategory);

            specializedNodeDefinition.Copy(this);

            // AssignFrom replaces the copied pins with pins rewritten by the type mappings, owned
            // by the new definition.
            specializedNodeDefinition.Inputs.AssignFrom(this.Inputs.Select(p => p.Specialize(specializedOwner, specializedNodeDefinition, typeMappings)));
            specializedNodeDefinition.Outputs.AssignFrom(this.Outputs.Select(p => p.Specialize(specializedOwner, specializedNodeDefinition, typeMappings)));

            specializedNodeDefinition.UnspecializedVersion = this;
            // The specialized copy carries no patch of its own. Code that needs the patch has to
            // reach it through UnspecializedVersion.
            specializedNodeDefinition.Patch = null;
            return specializedNodeDefinition;
        }

        public OperationApplication Instantiate(Patch patch, IEnumerable<Type> arguments = null)
        {
            // A null argument list means no type arguments. The count must match exactly, so an
            // operation with one generic parameter instantiated with no arguments throws
            // InvalidOperationException.
            if (arguments == null)
                arguments = Enumerable.Empty<Type>();
            if (this.GenericParameters.Count != arguments.Count())
                throw new InvalidOperationException(string.Format("The number of type arguments doesn't match the number of generic type parameters."));
            
            var result = new OperationApplication(patch)
            {
                Definition = this,
                Name = this.Name,
                GenericArguments = arguments.ToList()
            };

            // Zip pairs parameter i with argument i. Because the counts are already checked equal,
            // no pair is dropped.
            var typeMappings = this.GenericParameters.Zip<TypeParameter, Type, TypeMapping>(arguments, (p, a) => new TypeMapping(p, a)).ToList();
            result.Inputs.AddRange(this.Inputs.Select(p => p.Instantiate(result, typeMappings)));
            result.Outputs.AddRange(this.Outputs.Select(p => p.Instantiate(result, typeMappings)));

            return result;
        }

        public override string Help
        {
            // The getter forwards to the unspecialized version, but the setter writes to base.
            // Setting help on a specialized definition therefore does not change what its getter
            // returns.
            get => UnspecializedVersion != null ? UnspecializedVersion.Help : base.Help;
            set => base.Help = value;
        }

        /// <summary>
        /// Each assignment goes through a frozen-checked setter, so the target must not be frozen.
        /// Generic parameters are appended to the target's existing list rather than replacing it.
        /// </summary>
        public void Copy(OperationDefinition nodeDefinition)
        {
            base.Copy(nodeDefinition);
            Patch = nodeDefinition.Patch;
            GenericParameters.AddRange(nodeDefinition.GenericParameters);
            IsACreate = nodeDefinition.IsACreate;
            IsDestructor = nodeDefinition.IsDestructor;
            UnspecializedVersion = nodeDefinition.UnspecializedVersion;
            IsInterfaceOperation = nodeDefinition.IsInterfaceOperation;
            BoundToType = nodeDefinition.BoundToType;
            ShowCategory = nodeDefinition.ShowCategory;
            Layer = nodeDefinition.Layer;
        }

        /// <summary>
        /// Two distinct definitions are equal only if both are specializations of the same
        /// unspecialized definition and their containing types compare equal. Distinct
        /// unspecialized definitions are never equal.
        /// </summary>
        public bool Equals(OperationDefinition other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (UnspecializedVersion == null)
                return false;
            if (!ReferenceEquals(UnspecializedVersion, other.UnspecializedVersion))
                return false;
            return this.ContainingType == other.ContainingType;
        }

        public override bool Equals(object obj)
        {
            var op = obj as OperationDefinition;
            if (op == null)
                return false;
            else
                return Equals(op);
        }

        /// <summary>
        /// Specializations hash like their unspecialized version, so definitions that Equals treats
        /// as equal share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            if (UnspecializedVersion != null)
                return UnspecializedVersion.GetHashCode();
            else
                return base.GetHashCode();
        }

        /// <summary>
        /// Nulls are handled here before Equals is reached: two nulls are equal, and one null is
        /// unequal.
        /// </summary>
        public static bool operator ==(OperationDefinition lhs, OperationDefinition rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;
            return lhs.Equals(rhs);
        }

        public static bool operator !=(OperationDefinition lhs, OperationDefinition rhs)
        {
            return !(lhs == rhs);
        }
    }

    /// <summary>
    /// A process node built from a concrete type, whose pins are derived from its operation
    /// definitions rather than declared directly.
    /// </summary>
    public class ProcessDefinition : NodeDefinition
    {

        internal ProcessDefinition(ConcreteType type, Category parentCategory, String name = null) : base(type, parentCategory)
        {
            // The name defaults to the type's name, and the process is set to evaluate
            // automatically.
            Name = name ?? type.Name;
            AutoEvaluate = true;
            Source = type.Source;            
            OperationDefinitions = new List<OperationDefinition>();
        }

        /// <summary>
        /// Operations are appended, so calling this twice accumulates operations, and the pins are
        /// recomputed each time.
        /// </summary>
        internal static void SetOperations(ProcessDefinition procDef, IEnumerable<OperationDefinition> processOperations)
        {
            procDef.OperationDefinitions.AddRange(processOperations);
            SelectPins(procDef);
        }

        internal static void SelectPins(ProcessDefinition procDef)
        {
            // Both pin lists are replaced wholesale. ShallHaveInstanceOutput must therefore
            // already be set when this runs.
            procDef.Inputs.AssignFrom(SelectInputs(procDef));
            procDef.Outputs.AssignFrom(SelectOutputs(procDef));
        }

        private static IEnumerable<Pin> SelectInputs(ProcessDefinition procDef)
        {
            // Inputs are every non-state input of every operation, in operation order. Pins with
            // the same name from different operations are all kept.
            foreach (var op in procDef.OperationDefinitions)
            {
                foreach (var pin in op.Inputs.Where(p => !p.IsState))
                {
                    yield return pin;
                }
            }
        }

        private static IEnumerable<Pin> SelectOutputs(ProcessDefinition procDef)
        {
            var operations = procDef.OperationDefinitions;

            // When requested, the instance (state) output comes first, followed by the regular
            // outputs of every operation that is not a create.
            if (procDef.ShallHaveInstanceOutput)
            {
                var stateOut = SelectStateOutput(operations);
                if (stateOut != null)
                    yield return stateOut;
            }

            foreach (var op in operations.Where(o => !o.IsACreate))
            {
                foreach (var pin in op.RegularOutputs)
                {
                    yield return pin;
                }
            }
        }

        public bool ShallHaveInstanceOutput;

        private static Pin SelectStateOutput(IEnumerable<OperationDefinition> operations)
        {

            // The operation that supplies the state output is chosen in this order: the one named
            // "Update", else the first non-create, else the first at all. For example, [Create,
            // Update] picks Update, [Create, Evaluate] picks Evaluate, and [Create] picks Create.
            // The result is that operation's first state output, or null.
            OperationDefinition op = operations.FirstOrDefault(o => o.Name== "Update");
            if (op == null)
                op = operations.Where(o => !o.IsACreate).FirstOrDefault();
            if (op == null)
                op = operations.FirstOrDefault();
            if (op != null)
            {
                return op.Outputs.FirstOrDefault(o => o.IsState);
            }
            return null;
        }

        public List<OperationDefinition> OperationDefinitions
        {
            get;
            private set;
        }

        public override T Dispatch<T>(INodeDefinitionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
