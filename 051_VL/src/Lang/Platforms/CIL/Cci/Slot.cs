/*
 * Abstracts a storage location in generated CCI code behind one interface. Subclasses here cover a
 * local, a parameter, a field and an array element. Each slot yields read expressions, addressable
 * expressions, ref/out targets and write statements. Scope binds symbols to slots, and
 * WriteToBlock is the common write path: it converts or boxes the value to the slot's type and
 * appends the resulting statement to the scope's current Block. IsInitialized lets a local be
 * declared by its first write and only assigned afterwards, and lets by-ref parameters count as
 * set once written.
 */
using System;
using System.Linq;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci;
using System.Collections.Immutable;
using static Microsoft.Cci.MutableCodeModel.MutableModelHelper;
using VL.Model;
using VL.Lang.Symbols;
using VL.Core;
#pragma warning disable RECS0001

namespace VL.Lang.Platforms.CIL.Cci
{
    abstract class Slot
    {
        public readonly HostEnvironment Host;

        /// <summary>
        /// Assumes Host is a MetadataHostEnvironment; the cast throws otherwise.
        /// </summary>
        public IInternFactory InternFactory => ((MetadataHostEnvironment)Host).InternFactory;

        /// <summary>
        /// Set by subclasses once a declaration or a first write has been produced for this slot.
        /// </summary>
        public bool IsInitialized { get; protected set; }

        public abstract ITypeReference Type { get; }

        /// <summary>
        /// Indicates that write to this slot shouldn't happen
        /// </summary>
        public virtual bool IsReadOnly => false;

        public virtual bool IsCached => false;

        public abstract AddressableExpression GetAddress(Scope scope);

        public Slot(HostEnvironment host)
        {
            Host = host;
        }

        public abstract Expression Read(Scope scope);

        public void WriteToBlock(Scope scope, IExpression value, IPatchCompiler compiler)
        {
            if (value != null)
            {
                var type = Type.ResolvedType;
                // A value that is not assignable to the slot's resolved type is first converted
                // through Expr.Convert. A value-type result is then boxed if the slot holds a
                // reference type, for example an int written into an object slot.
                if (!Helpers.TypesAreAssignmentCompatible(value.Type, type))
                    value = Expr.Convert(value, type, compiler, true);
                if (value.Type.IsValueType && type.IsReferenceType)
                    value = Expr.Box(value, Host.PlatformType);
            }
            // A null value skips conversion and reaches Write unchanged; an uninitialized
            // LocalSlot turns that into a declaration with no initial value.
            scope.Block.Statements.Add(Write(scope, value));
        }

        /// <summary>
        /// Copy the value of the specified slot to this slot.
        /// </summary>
        public void WriteToBlock(Scope scope, Slot value, IPatchCompiler compiler)
        {
            // Reads the source slot in this scope, so the copy passes through the same conversion
            // and boxing as any other value.
            WriteToBlock(scope, (IExpression)value.Read(scope), compiler);
        }

        public void Initialize(Scope scope, IPatchCompiler compiler)
        {
            // Emits a write of null; for a LocalSlot this is the bare declaration.
            WriteToBlock(scope, null, compiler);
        }

        public Slot GetArrayRedirectSlot(Scope scope, IPatchCompiler compiler)
        {
            // The slot itself is used as the key. Once a redirect exists, later calls in this
            // scope, and in scopes that copy its bindings, reuse the same local.
            var slot = scope.GetSlot(this);
            if (slot == null)
            {
                var spreadType = Type as IGenericTypeInstanceReference;
                // Only instances of the host's spread generic type are redirected. Their single
                // field named "_array" is read once into a new local whose name is "arr" plus the
                // method's counter.
                if (spreadType != null && Helpers.IsSame(spreadType.GenericType, Host.SpreadType))
                {
                    // Use the inner array field as slot
                    var arrayField = new FieldSlot(Host, spreadType.ResolvedType.Fields.Single(f => f.Name.Value == "_array"), this);
                    slot = scope.CreateLocalSlot("arr", arrayField.Type);
                    slot.WriteToBlock(scope, arrayField.Read(scope), compiler);

                    // And rebind for future references as to node are still on the list of symbols
                    scope.Bind(this, slot);
                }
                else
                {
                    // Other slots redirect to themselves and are not bound.
                    slot = this;
                }
            }
            return slot;
        }

        /// <summary>
        /// Used to expose an indirect view to the slot that can be passed by reference (ref, out keyword). Might not be supported by all slots.
        /// </summary>
        public abstract TargetExpression IndirectWrite(Scope scope);

        public abstract IStatement Write(Scope scope, IExpression value);
    }

    /// <summary>
    /// Slot over a method local. Its first Write or IndirectWrite emits the declaration, so the
    /// declaration appears in the block before any use.
    /// </summary>
    class LocalSlot : Slot
    {
        public readonly ILocalDefinition Local;

        public LocalSlot(HostEnvironment host, ILocalDefinition local)
            : base(host)
        {
            Local = local;
        }

        public override bool IsCached { get { return true; } }

        public override ITypeReference Type { get { return Local.Type; } }

        public override AddressableExpression GetAddress(Scope scope)
        {
            return new AddressableExpression()
            { 
                Definition = Local,
                Type = Local.Type
            };
        }

        public override Expression Read(Scope scope)
        {
            return new BoundExpression()
            {
                Definition = Local,
                Type = Local.Type
            };
        }

        public override IStatement Write(Scope scope, IExpression value)
        {
            // The first write becomes the declaration, with the value as its initializer; later
            // writes are plain assignments.
            if (!IsInitialized)
                return Initialize(scope, value);

            return new ExpressionStatement
            {
                Expression = new Assignment()
                {
                    Source = value,
                    Target = IndirectWrite(scope),
                    Type = Local.Type
                }
            };
        }

        public override TargetExpression IndirectWrite(Scope scope)
        {
            // A ref/out use before any write needs the local declared first, so the declaration is
            // appended to the block right away, ahead of the statement that will contain this
            // target.
            if (!IsInitialized)
                scope.Block.Statements.Add(Initialize(scope));

            return new TargetExpression()
            {
                Definition = Local,
                Type = Local.Type
            };
        }

        IStatement Initialize(Scope scope, IExpression initialValue = null)
        {
            // The flag flips as soon as the statement is created, before the caller adds it to a
            // block.
            IsInitialized = true;
            return new LocalDeclarationStatement
            {
                LocalVariable = Local,
                InitialValue = initialValue
            };
        }
    }

    class ParameterSlot : Slot
    {
        readonly IParameterDefinition Parameter;

        public ParameterSlot(HostEnvironment host, IParameterDefinition parameter) 
            : base(host)
        {
            Parameter = parameter;
            // By-value parameters already hold the argument, so they count as initialized; by-ref
            // ones become initialized only through a write via IndirectWrite.
            IsInitialized = !parameter.IsByReference;
        }

        /// <summary>
        /// By-ref parameters are not cached, because every read goes through a dereference of the
        /// pointer.
        /// </summary>
        public override bool IsCached { get { return !Parameter.IsByReference; } }

        public override ITypeReference Type
        {
            get { return Parameter.Type; }
        }

        public override AddressableExpression GetAddress(Scope scope)
        {
            // For a by-ref parameter the address definition is the dereferenced value; otherwise
            // it is the parameter itself.
            return new AddressableExpression
            {
                Definition = Parameter.IsByReference ? Dereference(scope) : (object)Parameter,
                Type = Parameter.Type
            };
        }

        public override Expression Read(Scope scope)
        {
            if (Parameter.IsByReference)
                return Dereference(scope);

            return new BoundExpression()
            {
                Definition = Parameter,
                Type = Parameter.Type
            };
        }

        public override IStatement Write(Scope scope, IExpression value)
        {
            return new ExpressionStatement
            {
                Expression = new Assignment()
                {
                    Source = value,
                    Target = IndirectWrite(scope),
                    Type = Parameter.Type
                }
            };
        }

        public override TargetExpression IndirectWrite(Scope scope)
        {
            IsInitialized = true;

            if (Parameter.IsByReference)
            {
                return new TargetExpression()
                {
                    Definition = Dereference(scope),
                    Type = Parameter.Type
                };
            }

            return new TargetExpression()
            {
                Definition = Parameter,
                Type = Parameter.Type
            };
        }

        Expression Dereference(Scope scope)
        {
            // Loads the parameter typed as a managed pointer to its own type and dereferences it.
            // Read, GetAddress and IndirectWrite use this for by-ref parameters.
            return new AddressDereference()
            {
                Address = new BoundExpression()
                {
                    Definition = Parameter,
                    Type = GetManagedPointerTypeReference(Parameter.Type, InternFactory, Parameter.Type)
                },
                Type = Parameter.Type
            };
        }
    }

    /// <summary>
    /// Slot over a field, optionally on an instance held in another slot; with no instance slot the
    /// field is accessed with a null instance expression.
    /// </summary>
    class FieldSlot : Slot
    {
        readonly IFieldDefinition Field;
        readonly Slot Instance;

        public FieldSlot(HostEnvironment host, IFieldDefinition field, Slot instance = null)
            : base(host)
        {
            Field = field;
            Instance = instance;
        }

        /// <summary>
        /// Readonly and constant fields report read-only, so EnsureSlot with writeable set shadows
        /// them with a local.
        /// </summary>
        public override bool IsReadOnly => Field.IsReadOnly || Field.IsCompileTimeConstant;

        public override bool IsCached => Field.IsCompileTimeConstant;

        public override ITypeReference Type { get { return Field.Type; } }

        public override AddressableExpression GetAddress(Scope scope)
        {
            return new AddressableExpression 
            { 
                Definition = Field, 
                Instance = Instance?.ToThisArgument(scope), 
                Type = Field.Type 
            };
        }

        public override Expression Read(Scope scope)
        {
            // Constant fields are read as a literal of their compile-time value, with the
            // constant's own type, instead of as a field load.
            if (Field.IsCompileTimeConstant)
            {
                return new CompileTimeConstant() 
                { 
                    Value = Field.CompileTimeValue.Value,
                    Type = Field.CompileTimeValue.Type
                };
            }

            return new BoundExpression()
            { 
                Definition = Field, 
                Instance = Instance?.ToThisArgument(scope),
                Type = Field.Type
            };
        }

        public override IStatement Write(Scope scope, IExpression value)
        {
            IsInitialized = true;

            return new ExpressionStatement
            {
                Expression = new Assignment()
                {
                    Source = value,
                    Target = IndirectWrite(scope),
                    Type = Field.Type
                }
            };
        }

        public override TargetExpression IndirectWrite(Scope scope)
        {
            IsInitialized = true;

            return new TargetExpression()
            {
                Definition = Field,
                Instance = Instance?.ToThisArgument(scope),
                Type = Field.Type
            };
        }
    }

    /// <summary>
    /// Element of the array held in Array at the positions read from Indices, one slot per index.
    /// </summary>
    class ArraySlot : Slot
    {
        readonly Slot Array;
        readonly Slot[] Indices;

        public ArraySlot(HostEnvironment host, Slot array, params Slot[] indices) 
            : base(host)
        {
            Array = array;
            Indices = indices;
        }

        public override bool IsCached => true;

        public override bool IsReadOnly => false;
        
        /// <summary>
        /// The array slot's type must be an IArrayType; the cast throws otherwise.
        /// </summary>
        public override ITypeReference Type => ((IArrayType)Array.Type).ElementType;

        public override AddressableExpression GetAddress(Scope scope)
        {
            return new AddressableExpression
            {
                Definition = Read(scope),
                Type = Type
            };
        }

        public override Expression Read(Scope scope)
        {
            // The array and index slots are read anew on each call, so every read, address or
            // write re-emits those expressions.
            return new ArrayIndexer()
            {
                IndexedObject = Array.Read(scope),
                Indices = Indices.Select(i => i.Read(scope)).ToList<IExpression>(),
                Type = Type
            };
        }

        public override IStatement Write(Scope scope, IExpression value)
        {
            IsInitialized = true;

            return new ExpressionStatement
            {
                Expression = new Assignment()
                {
                    Source = value,
                    Target = IndirectWrite(scope),
                    Type = Type
                }
            };
        }

        public override TargetExpression IndirectWrite(Scope scope)
        {
            IsInitialized = true;

            // The target uses the array indexer as its definition and reads the array again as its
            // instance.
            return new TargetExpression()
            {
                Definition = Read(scope),
                Instance = Array.Read(scope),
                Type = Type
            };
        }
    }
}
