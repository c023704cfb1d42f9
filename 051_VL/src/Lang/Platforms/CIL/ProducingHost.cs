/*
 * Wraps imported CIL type definitions and turns each into a VL symbol type that the compiler can
 * use, building the member list, the exported type and its nodes lazily on first access.
 * TypeDefinitionWrapper<TType> holds the shared logic. Reading ExportedType or IsBuiltIn runs
 * LoadExportedType once: it resolves an existing built-in symbol or builds a new enum, interface,
 * product or foreign type, registers it and its type parameters with the importer's CciMapper,
 * then adds the operations of the imported members and any process nodes. The subclasses differ
 * only in where the TypeAttribute and NodeAttributes come from, and in the extra operator members
 * that primitive types get.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Lang.Compiler;
using System.Xml.Linq;
using Microsoft.Cci;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Base wrapper for one imported type definition. Results are cached in plain fields with no
    /// locking, so each instance is expected to be used from one thread at a time.
    /// </summary>
    abstract class TypeDefinitionWrapper<TType> : TypeDefinitionWrapper, IImportedTypeDefinition where TType : ITypeDefinition
    {
        /// <summary>
        /// Importer of the owning symbol source, copied in the constructor so members and wrappers
        /// created here share it.
        /// </summary>
        public readonly Importer Importer;

        /// <summary>
        /// Source module that owns this type; it is stored as the importer tag on every symbol type
        /// built here.
        /// </summary>
        protected readonly ModuleSymbolSource symbolSource;
        // type means ITypeDefinition or INamespaceTypeDefinition or INestedTypeDefinition
        protected readonly TType type;
        /// <summary>
        /// Optional import description; when present it decides which members are imported instead
        /// of the NodeAttribute check.
        /// </summary>
        protected readonly TypeImporter.TIType tiType;
        /// <summary>
        /// Only stores its arguments; no importing happens until a lazy property is read.
        /// </summary>
        public TypeDefinitionWrapper(ModuleSymbolSource symbolSource, TType type, TypeImporter.TIType tiType = null)
        {
            this.Importer = symbolSource.Importer;
            this.symbolSource = symbolSource;
            this.type = type;
            this.tiType = tiType;
        }

        public ITypeDefinition ImportedType
        {
            get { return type; }
        }

        /// <summary>
        /// Host environment of the importer; supplies the name table and the keys of the attribute
        /// types.
        /// </summary>
        public HostEnvironment Host => Importer.Host;

        private bool isBuiltIn;
        /// <summary>
        /// Reading this forces LoadExportedType. It is true when an existing built-in symbol was
        /// resolved by name, or when the TypeAttribute marks the type as built in.
        /// </summary>
        public bool IsBuiltIn
        {
            get
            {
                if (!isLoaded)
                {
                    LoadExportedType();
                }
                return isBuiltIn;
            }
        }

        private bool? isFullyImported;
        /// <summary>
        /// Computed once and cached. It is true only when every member returned by GetMembers on
        /// the name table was imported, and every inherited interface also has an imported
        /// definition that is fully imported. For example, a type with 4 members of which 3 are
        /// imported gives false without looking at its interfaces.
        /// </summary>
        public bool IsFullyImported
        {
            get
            {
                if (!isFullyImported.HasValue)
                {
                    // Counts every member of the type, public or not, so any member the import
                    // filters skip makes the result false.
                    var availableMemberCount = type.GetMembers(Host.NameTable).Count();

                    var importedMemberCount = GetImportedMembers().Count();

                    isFullyImported = availableMemberCount == importedMemberCount;

                    // Interfaces are checked only while the result is still true. The loop stops
                    // at the first interface that has no imported definition or is not fully
                    // imported.
                    if (isFullyImported.Value)
                        foreach (var inh in type.GetInheritedInterfaces())
                        {
                            // Maps an instantiated interface such as IEnumerable<int> back to its
                            // generic definition, which is the form the importer stores
                            // definitions under.
                            var t = Importer.GetImportedTypeDefinition(TypeHelper.UninstantiateAndUnspecialize(inh));
                            isFullyImported = t != null ? t.IsFullyImported : false;
                            if (!isFullyImported.Value) break;
                        }
                }
                return isFullyImported.Value;
            }
        }

        private IMethodReference restoreMethod;
        /// <summary>
        /// Symbol source count from the last scan of the restore methods. It starts at zero, so the
        /// first scan happens once the importer reports a non-zero count.
        /// </summary>
        private int lastSeenSymbolSourceCount;
        /// <summary>
        /// Returns null for non-generic types. Otherwise it rescans the importer's restore methods
        /// whenever the symbol source count has changed since the last scan, and keeps the first
        /// method whose type, reduced to its generic definition, has this type's interned key. A
        /// later match leaves the kept method in place and only logs a trace warning.
        /// </summary>
        public IMethodReference RestoreMethod
        {
            get
            {
                if (!type.IsGeneric) return null;
                var symbolSourceCount = Importer.SymbolSourceCount;
                if (lastSeenSymbolSourceCount != symbolSourceCount)
                {
                    var typeKey = type.InternedKey;
                    foreach (var method in Importer.RestoreMethods)
                        if (TypeHelper.UninstantiateAndUnspecialize(method.Type).InternedKey == typeKey)
                        {
                            if (restoreMethod != null)
                                System.Diagnostics.Trace.TraceWarning("The restore method {0} for type {1} was skipped because another {2} was already defined.", method, this, restoreMethod);
                            else
                                restoreMethod = method;
                        }
                    // Records the count so later reads skip the scan until another symbol source
                    // changes the count.
                    lastSeenSymbolSourceCount = symbolSourceCount;
                }

                return restoreMethod;
            }
        }

        /// <summary>
        /// Cache of the wrapped members; null until GetImportedMembers first runs.
        /// </summary>
        List<IImportedTypeDefinitionMember> importedMembers;
        /// <summary>
        /// Builds the member list once. Members that are not public and visible are skipped, and so
        /// is any member that is not a method, property or field. With an import description, a
        /// member is kept only if its name is listed there. Without one, it must carry the
        /// NodeAttribute or be a BuiltInMember.
        /// </summary>
        public virtual IEnumerable<IImportedTypeDefinitionMember> GetImportedMembers()
        {
            if (importedMembers == null)
            {
                importedMembers = new List<IImportedTypeDefinitionMember>();
                if (tiType != null)
                {
                    // Groups the description's members by their .NET name so that overloads share
                    // a key; for example, two entries named "Add" form one group of two.
                    ILookup<string, TypeImporter.TIMember> tiMembers = tiType.Members.ToLookup(m => m.DotNetName);
                    foreach (var m in type.Members)
                    {
                        if (!ImportHelper.IsPublicAndVisible(m))
                            continue;

                        var name = m.Name.Value;
                        if (!tiMembers.Contains(name))
                            continue;

                        var method = m as IMethodDefinition;
                        if (method != null)
                        {
                            // Among the entries with that name, picks the first one whose
                            // signature matches this method. A method whose overload is not listed
                            // is skipped.
                            var tiMethod = tiMembers[name].FirstOrDefault(t => ImportHelper.IsMatch(method, t, Host));
                            if (tiMethod == null)
                                continue;

                            var wrapper = new MethodDefinitionWrapper(Importer, this, method, MemberType.Method, tiMethod);
                            importedMembers.Add(wrapper);
                            continue;
                        }

                        var property = m as IPropertyDefinition;
                        if (property != null)
                        {
                            // Contains has already ensured at least one entry exists, but Single
                            // throws InvalidOperationException if the description lists this
                            // property name more than once.
                            var tiMember = tiMembers[name].Single();
                            var wrapper = new PropertyDefinitionWrapper(Importer, this, property, tiMember);
                            importedMembers.Add(wrapper);
                            continue;
                        }

                        var fieldDef = m as IFieldDefinition;
                        if (fieldDef != null)
                        {
                            // As with properties, Single throws if the description lists the field
                            // name more than once.
                            var tiMember = tiMembers[name].Single();
                            var wrapper = new FieldDefinitionWrapper(Importer, this, fieldDef, tiMember);
                            importedMembers.Add(wrapper);
                            continue;
                        }
                    }
                }
                else
                {
                    // Interned key of the NodeAttribute type, read once and then compared against
                    // each member's attributes.
                    var nodeAttributeKey = Host.NodeAttributeType.InternedKey;
                    foreach (var m in type.Members)
                    {
                        if (!ImportHelper.IsPublicAndVisible(m))
                            continue;

                        // Nur wenn es im Backing Type NodeAttrib hat oder es wie ein MFunction ist
                        if (!ImportHelper.HasAttribute(m, nodeAttributeKey) && !(m is BuiltInMember))
                            continue;

                        var method = m as IMethodDefinition;
                        if (method != null)
                        {
                            var wrapper = new MethodDefinitionWrapper(this.Importer, this, method, MemberType.Method);
                            importedMembers.Add(wrapper);
                            continue;
                        }

                        var property = m as IPropertyDefinition;
                        if (property != null)
                        {
                            var wrapper = new PropertyDefinitionWrapper(this.Importer, this, property);
                            importedMembers.Add(wrapper);
                            continue;
                        }

                        var fieldDef = m as IFieldDefinition;
                        if (fieldDef != null)
                        {
                            var wrapper = new FieldDefinitionWrapper(this.Importer, this, fieldDef);
                            importedMembers.Add(wrapper);
                            continue;
                        }
                    }
                }
            }
            return importedMembers;
        }

        Symbols.ConcreteType exportedType;
        /// <summary>
        /// Forces LoadExportedType on first read. It stays null when the importer rejects the
        /// type's signature.
        /// </summary>
        public Symbols.ConcreteType ExportedType
        {
            get
            {
                if (!isLoaded)
                {
                    LoadExportedType();
                }
                return exportedType;
            }
        }

        /// <summary>
        /// Set at the start of LoadExportedType. If that load is re-entered through ExportedType or
        /// IsBuiltIn, it does not start again and sees the partly built state instead. A rejected
        /// type is also never retried.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Produces the VL symbol for this type. When CheckSignature fails it returns with nothing
        /// built or registered. Otherwise it resolves or creates exportedType, registers it and its
        /// type parameters with the CciMapper, adds the operations of the non-built-in imported
        /// members and finally adds the process nodes.
        /// </summary>
        private void LoadExportedType()
        {
            isLoaded = true;

            var host = Host;
            var importer = this.Importer;

            if (!importer.CheckSignature(type))
                return;

            var cciMapper = importer.CciMapper;

            // Category named by the TypeAttribute; the boolean argument is passed through to the
            // symbol host's lookup.
            var category = importer.SymbolHost.GetCategoryForFullName(TypeAttribute.Category, true);

            // Array types always map to the host's single MutableArray symbol rather than to a new
            // symbol per array.
            var arrayType = type as IArrayType;
            // Non-array types are looked up among the built-in symbols by name. A candidate must
            // match the category, the generic parameter count and the version, and none or several
            // matches both give null.
            if (arrayType != null)
                exportedType = importer.SymbolHost.MutableArray;
            else
            {
                // I'm not sure if there's really any case, that resolving for conrete types is ambiguous. In the past it was considered ambiguous when two types had the same sugggested type from VLPlatformAttributes. One in an older assembly.
                exportedType = importer.SymbolHost.BuiltInSymbolResolver.ResolveByName<Symbols.ConcreteType>(TypeAttribute.Name)
                    .Where(t => t.ParentCategory == category
                             && t.Parameters.Count == type.GenericParameterCount
                             && t.Version == TypeAttribute.Version).SingleOrDefaultIfNoneOrMany();
            }

            // A resolved built-in symbol skips the whole construction block, but it is still
            // registered and receives member operations and process nodes below.
            if (exportedType != null) isBuiltIn = true;
            else
            {
                isBuiltIn = TypeAttribute.IsBuiltin;

                var knownTypeStructure = TypeAttribute.KnownTypeStructure;

                // Enum entries come only from compile-time constant fields, which leaves out the
                // enum's instance value field. The index counts only those constants, so A = 1 and
                // B = 4 become entries (A, 0, 1) and (B, 1, 4).
                if (type.IsEnum)
                {
                    // Exported form of the underlying integer type, used both as the enum's base
                    // and to type each entry's value.
                    var baseType = importer.GetExportedType(type.UnderlyingType.ResolvedType) as ConcreteType;
                    exportedType = new Symbols.EnumType(baseType, category)
                    {
                        Entries = type.Fields
                            .Where(f => f.IsCompileTimeConstant)
                            .Select((f, index) => new Symbols.EnumType.EnumEntry(f.Name.Value, index, new Symbols.PrimitiveValue(baseType, f.CompileTimeValue.Value)))
                            .Memoize()
                    };
                }
                else if (type.TypeCode == PrimitiveTypeCode.NotPrimitive || type.TypeCode == PrimitiveTypeCode.Char || type.TypeCode == PrimitiveTypeCode.UInt8)
                {
                    // Static classes become a NullType, interfaces an InterfaceType carrying the
                    // full-import flag, known structures a ProductType, and every other class or
                    // struct a ForeignType.
                    if (type.IsStatic)
                        exportedType = new NullType(category) { _ImporterTag_SymbolSource = symbolSource };
                    else if (type.IsInterface)
                        exportedType = new InterfaceType(category)
                        {
                            IsFullyImported = this.IsFullyImported
                        };
                    else if (knownTypeStructure != KnownTypeStructure.None)
                    {
                        // A product type with the Float32 fields implied by its known structure; a
                        // structure that is none of the three vector kinds gets no fields.
                        var structType = new ProductType(category) { _ImporterTag_SymbolSource = symbolSource };
                        exportedType = structType;
                        // The field checks add up: Vector2 gets X and Y, Vector3 adds Z, and
                        // Vector4 adds Z and W, so the fields are always added in X, Y, Z, W
                        // order.
                        if (knownTypeStructure == KnownTypeStructure.Vector2 ||
                            knownTypeStructure == KnownTypeStructure.Vector3 ||
                            knownTypeStructure == KnownTypeStructure.Vector4)
                        {
                            structType.AddField(new ProductTypeField() { Name = "X", Type = Symbols.SymbolHost.GSymbolHost.Float32 });
                            structType.AddField(new ProductTypeField() { Name = "Y", Type = Symbols.SymbolHost.GSymbolHost.Float32 });
                        }
                        if (knownTypeStructure == KnownTypeStructure.Vector3 ||
                            knownTypeStructure == KnownTypeStructure.Vector4)
                        {
                            structType.AddField(new ProductTypeField() { Name = "Z", Type = Symbols.SymbolHost.GSymbolHost.Float32 });
                        }
                        if (knownTypeStructure == KnownTypeStructure.Vector4)
                        {
                            structType.AddField(new ProductTypeField() { Name = "W", Type = Symbols.SymbolHost.GSymbolHost.Float32 });
                        }
                    }
                    else
                        exportedType = new ForeignType(category) { _ImporterTag_SymbolSource = symbolSource };
                }

                // Name and version come from the attribute, so a newly built symbol carries the
                // same identity that the built-in lookup above compares on.
                exportedType.Name = TypeAttribute.Name;
                exportedType.Version = TypeAttribute.Version;
                exportedType.IsValueType = type.IsValueType;

                // Immutability and GUI hiding are set only when the attribute states them
                // explicitly; otherwise the symbol keeps its own defaults.
                if (TypeAttribute.HasIsImmutableValue)
                {
                    exportedType.IsImmutableDefinition = TypeAttribute.IsImmutable;
                }
                exportedType.KnownTypeStructure = knownTypeStructure;
                if (TypeAttribute.HasHiddenValue)
                {
                    exportedType.HiddenForGUI = TypeAttribute.Hidden;
                }
                // Set here again so the enum and interface symbols, which are not tagged where
                // they are created, also record their source.
                exportedType._ImporterTag_SymbolSource = symbolSource;

                exportedType.IsClonable = type.IsClonable();
                exportedType.IsCreatable = type.HasDefaultConstructor(host);
                exportedType.Help = TypeAttribute.GetHelpString();

                // One VL type parameter per generic parameter, in declaration order, so
                // Parameters[i] always corresponds to GenericParameters[i].
                foreach (var g in type.GenericParameters)
                {
                    var tp = new Symbols.TypeParameter()
                    {
                        Name = g.Name.Value,
                        DefiningSymbol = exportedType,
                        IsContraVariant = g.Variance == TypeParameterVariance.Contravariant,
                        IsCoVariant = g.Variance == TypeParameterVariance.Covariant,
                        MustBeValueType = g.MustBeValueType,
                        MustBeReferenceType = g.MustBeReferenceType,
                    };

                    cciMapper.RegisterType(tp, g);
                    exportedType.Parameters.Add(tp);
                }

                // Runs after every parameter has been created and registered, so a constraint that
                // names a later parameter of the same type finds its mapping already present.
                var constraintIndex = 0;
                foreach (var g in type.GenericParameters)
                {
                    if (g.Constraints.Any())
                    {
                        // The counter advances for every parameter, including those without
                        // constraints, keeping the index aligned with Parameters.
                        var tp = exportedType.Parameters[constraintIndex];
                        var constraints = g.Constraints.Select(c => importer.GetExportedType(c));
                        tp.TypeConstraints = TypeConstraint.AddByImport(tp, constraints);
                    }
                    constraintIndex++;
                }

                var superTypes = importer.GetExportedSuperTypes(type);
                // Interfaces list no base class in metadata, so Object is put at the front of
                // their super types by hand.
                if (type.IsInterface)
                {
                    // All interfaces implicitely inherit from Object
                    superTypes = EnumerableEx.Return(importer.SymbolHost.Object).Concat(superTypes);
                }

                // Die Definition ändert sich nicht, die Instanzen sind unterschiedlich abhängig vom Gekapselten Typen.
                exportedType.DirectSuperTypesOfDefinition = superTypes.Memoize();
            }

            // Registration happens for resolved built-in symbols and newly built ones alike.
            cciMapper.RegisterType(exportedType, type);

            // all packages have their generic params opend so that the type parameter may be reused recursively
            var parameterIndex = 0;
            // Maps the CIL generic parameters to the symbol's parameters again. For a resolved
            // built-in symbol this is the only mapping, and the parameter-count filter used in
            // that lookup keeps the index in range.
            foreach (var g in type.GenericParameters)
                cciMapper.RegisterType(exportedType.Parameters[parameterIndex++], g);
            // For arrays, the element type is mapped to the first parameter of MutableArray.
            if (arrayType != null)
                cciMapper.RegisterType(exportedType.Parameters[0], arrayType.ElementType);

            // Each member that is not built in contributes all of its exported operations to the
            // type. Built-in members are passed over here.
            foreach (var member in GetImportedMembers().OrderBy(m => m is IMethodDefinition ? 1 : 0)) // Give the importer all methods first - use order by since it is a memoized enumerable
            {
                if (member.IsBuiltIn)
                    continue; // BuiltIn members are added through a different mechanism and do not need the following logic

                foreach (var operation in member.ExportedOperations)
                {
                    exportedType.AddNode(operation);
                }
            }

            // Process nodes are added last, after every member operation, so that the name lookup
            // in GetProcessNodeOperations can see all of them.
            foreach (var processNodeAttribute in ProcessNodeAttributes)
            {
                exportedType.AddNode(CreateProcessDefinition(processNodeAttribute));
            }
        }

        /// <summary>
        /// Supplies the name, category, version and flags used by LoadExportedType; each subclass
        /// decides where it comes from.
        /// </summary>
        public abstract TypeAttribute TypeAttribute { get; }

        /// <summary>
        /// NodeAttributes that each describe one process node built from the type's operations.
        /// </summary>
        public abstract IEnumerable<NodeAttribute> ProcessNodeAttributes { get; }

        /// <summary>
        /// Yields operations in the order the attribute lists their names, so the process
        /// definition receives them in that order.
        /// </summary>
        IEnumerable<Symbols.OperationDefinition> GetProcessNodeOperations(NodeAttribute processNodeAttribute)
        {
            foreach (var opName in processNodeAttribute.Operations)
            {
                Symbols.OperationDefinition op;
                // Operation names and the names listed in the attribute are both lowercased before
                // being compared, so the match ignores case. Names that match nothing are
                // silently dropped.
                op = exportedType.OperationDefinitions.FirstOrDefault(o => o.Name.ToLower() == opName.ToLower());
                if (op != null)
                    yield return op;
            }
        }

        /// <summary>
        /// Places the process in the parent of the type's default node category. It gets an
        /// instance output only when the exported type has at least one interface.
        /// </summary>
        Symbols.NodeDefinition CreateProcessDefinition(NodeAttribute processNodeAttribute)
        {
            var processDefinition = new Symbols.ProcessDefinition(exportedType, exportedType.DefaultCategoryForNodes.ParentCategory, processNodeAttribute.Name)
            {
                ShallHaveInstanceOutput = exportedType.Interfaces.Any()
            };
            Symbols.ProcessDefinition.SetOperations(processDefinition, GetProcessNodeOperations(processNodeAttribute));
            return processDefinition;
        }

        Symbols.ConcreteType exportedInstanceType;
        /// <summary>
        /// For a generic type this is the exported form of its instance type, the type applied to
        /// its own parameters; otherwise it is ExportedType itself. Only a non-null result is
        /// cached, so while ExportedType is null every read returns null again.
        /// </summary>
        public Symbols.ConcreteType ExportedInstanceType
        {
            get
            {
                if (exportedInstanceType == null && ExportedType != null)
                {
                    if (type.IsGeneric)
                        exportedInstanceType = (Symbols.ConcreteType)Importer.GetExportedType(type.InstanceType);
                    else
                        exportedInstanceType = ExportedType;
                }

                return exportedInstanceType;
            }
        }

        /// <summary>
        /// Marks the wrapper in trace output, such as the restore-method warning, apart from the
        /// raw CIL type.
        /// </summary>
        public override string ToString()
        {
            return type.ToString() + " (Imported)";
        }
    }

    /// <summary>
    /// Reads the TypeAttribute and the NodeAttributes from the custom attributes placed on the type
    /// itself.
    /// </summary>
    abstract class NamedTypeDefinitionWrapper<TType> : TypeDefinitionWrapper<TType>, IImportedTypeDefinition where TType : INamedTypeDefinition
    {
        public NamedTypeDefinitionWrapper(ModuleSymbolSource symbolSource, TType type, TypeImporter.TIType tiType = null) : base(symbolSource, type, tiType)
        {
        }

        TypeAttribute typeAttribute;
        List<NodeAttribute> processNodeAttributes;

        /// <summary>
        /// Looks for the attribute whose type has the TypeAttribute key. SingleOrDefault throws if
        /// the type carries more than one, and the result is cached only when it is non-null.
        /// </summary>
        public override TypeAttribute TypeAttribute
        {
            get
            {
                if (typeAttribute == null)
                {
                    // Check if it has an TypeAttribute
                    var typeAttributeKey = Host.TypeAttributeType.InternedKey;
                    var attribute = type.Attributes.SingleOrDefault(a => a.Type.InternedKey == typeAttributeKey);
                    typeAttribute = TypeAttribute.ToTypeAttribute(attribute);
                }
                return typeAttribute;
            }
        }

        /// <summary>
        /// Collects every NodeAttribute on the type into a list the first time it is read; a type
        /// without any gives an empty list that is then reused.
        /// </summary>
        public override IEnumerable<NodeAttribute> ProcessNodeAttributes
        {
            get
            {
                if (processNodeAttributes == null)
                {
                    processNodeAttributes = new List<NodeAttribute>();

                    var nodeAttributeKey = Host.NodeAttributeType.InternedKey;
                    var attribs = type.Attributes.Where(a => a.Type.InternedKey == nodeAttributeKey);
                    processNodeAttributes.AddRange(attribs.Select(c => NodeAttribute.ToNodeAttribute(c)));
                }
                return processNodeAttributes;
            }
        }

    }

    /// <summary>
    /// Used for Namespace or Module type definitions.
    /// Attributes are defined in the concrete type on the defined assembly.
    /// </summary>
    class NamespaceTypeDefinitionWrapper : NamedTypeDefinitionWrapper<INamespaceTypeDefinition>
    {
        public NamespaceTypeDefinitionWrapper(ModuleSymbolSource symbolSource, INamespaceTypeDefinition type, TypeImporter.TIType tiType = null) : base(symbolSource, type, tiType)
        {
        }
    }

    /// <summary>
    /// Nested class types defined in a TypeAttribute on the surrounding class
    /// </summary>
    class NestedTypeDefinitionWrapper : NamedTypeDefinitionWrapper<INestedTypeDefinition>
    {
        public NestedTypeDefinitionWrapper(ModuleSymbolSource symbolSource, INestedTypeDefinition type, TypeImporter.TIType tiType = null) : base(symbolSource, type, tiType)
        {
        }
    }

    /// <summary>
    /// PrimitiveType definitions defined in a TypeAttribute on the converted class
    /// </summary>
    class PrimitiveTypeDefinitionWrapper : NamespaceTypeDefinitionWrapper
    {
        /// <summary>
        /// Adds operator members that depend on the primitive type code in front of the members
        /// found by the base import.
        /// </summary>
        public PrimitiveTypeDefinitionWrapper(ModuleSymbolSource symbolSource, INamespaceTypeDefinition type, TypeImporter.TIType tiType = null) : base(symbolSource, type, tiType)
        {
        }

        /// <summary>
        /// A separate cache from the base list, because the base result is appended to it only
        /// once.
        /// </summary>
        List<IImportedTypeDefinitionMember> builtinMembers;
        /// <summary>
        /// The type code picks the operator set. The eight integer codes get 13 operators,
        /// including integer division and shifts. Float32 and Float64 get 11, with real division
        /// and no shifts. Boolean and NotPrimitive get equality, inequality and the three bitwise
        /// operators. The codes listed last get none, and any code not named throws
        /// NotImplementedException.
        /// </summary>
        public override IEnumerable<IImportedTypeDefinitionMember> GetImportedMembers()
        {
            if (builtinMembers == null)
            {
                builtinMembers = new List<IImportedTypeDefinitionMember>();
                var platformType = Host.PlatformType;
                var nameTable = Host.NameTable;
                switch (type.TypeCode)
                {
                    case PrimitiveTypeCode.Boolean:
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null));
                        break;

                    case PrimitiveTypeCode.Int8:
                    case PrimitiveTypeCode.Int16:
                    case PrimitiveTypeCode.Int32:
                    case PrimitiveTypeCode.Int64:
                    case PrimitiveTypeCode.UInt8:
                    case PrimitiveTypeCode.UInt16:
                    case PrimitiveTypeCode.UInt32:
                    case PrimitiveTypeCode.UInt64:
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThan, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThanOrEqual, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpIntegerDivision, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpLeftShift, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThan, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThanOrEqual, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpRightShift, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction, null));
                        break;

                    case PrimitiveTypeCode.Float32:
                    case PrimitiveTypeCode.Float64:
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpAddition, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpDivision, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThan, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpGreaterThanOrEqual, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThan, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpLessThanOrEqual, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpModulus, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpMultiply, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpSubtraction, null));
                        break;

                    case PrimitiveTypeCode.NotPrimitive:
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpEquality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpInequality, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseAnd, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpBitwiseOr, null));
                        Add(new BuiltInMethodDefinition(Host, type, nameTable.OpExclusiveOr, null));
                        break;

                    case PrimitiveTypeCode.Char:
                    case PrimitiveTypeCode.IntPtr:
                    case PrimitiveTypeCode.Pointer:
                    case PrimitiveTypeCode.Reference:
                    case PrimitiveTypeCode.String:
                    case PrimitiveTypeCode.UIntPtr:
                    case PrimitiveTypeCode.Void:
                    case PrimitiveTypeCode.Invalid:
                        break;

                    default:
                        throw new NotImplementedException();
                }

                // Members from the base import follow the operators; the base keeps its own cache
                // of them.
                builtinMembers.AddRange(base.GetImportedMembers());
            }
            return builtinMembers;
        }

        /// <summary>
        /// Writes into builtinMembers, so it can only be called while GetImportedMembers is filling
        /// that list.
        /// </summary>
        void Add(BuiltInMethodDefinition method)
        {
            builtinMembers.Add(new MethodDefinitionWrapper(Importer, this, method, MemberType.Method));
        }
    }

    /// <summary>
    /// Wraps a CIL array type, which LoadExportedType maps to the host's MutableArray symbol.
    /// </summary>
    class ArrayTypeDefinitionWrapper : TypeDefinitionWrapper<IArrayType>
    {
        public ArrayTypeDefinitionWrapper(ModuleSymbolSource symbolSource, IArrayType arrayType) : base(symbolSource, arrayType)
        {
        }

        /// <summary>
        /// Builds a new attribute on every read; LoadExportedType reads it several times and uses
        /// only its values: Array, in category Collections, built in.
        /// </summary>
        public override TypeAttribute TypeAttribute => new TypeAttribute() { Name = "Array", Category = "Collections", IsBuiltin = true };

        /// <summary>
        /// Array types never define process nodes.
        /// </summary>
        public override IEnumerable<NodeAttribute> ProcessNodeAttributes => Enumerable.Empty<NodeAttribute>();
    }
}
