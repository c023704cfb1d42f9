/*
 * Builds each runtime compilation as a new CCI assembly named with a generation counter. Types
 * already compiled in the previous generation are reused. TypeAndOperationCollector copies their
 * mappings for fields, type parameters, methods, parameters, constants and loop-region helper
 * types from the old CciMapper into the new one. Only the remaining types go through type
 * builders, which must all be initialized before any of them is compiled. MutableMethodBuilder
 * shapes each method signature, turning outputs into out parameters for void operations, and ends
 * each body with a return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VL.Core.Diagnostics;
using VL.Core.Properties;
using VL.Lang.Symbols;
using Microsoft.Cci;
using VL.Lang.Symbols.Backend;
using Assembly = Microsoft.Cci.MutableCodeModel.Assembly;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL.Cci
{
    class MutableMethodBuilder : MethodBuilder
    {
        public MutableMethodBuilder(MutableProductTypeBuilder typeBuilder, 
            OperationDefinition operationDefinition, IMethodReference debugMethod)
            : base(typeBuilder, operationDefinition, debugMethod)
        {
            // The return type comes from the mapper; when it is void, each regular output becomes
            // a by-reference out parameter appended after the existing parameters.
            FMethodDefinition.Type = Mapper.GetReturnTypeForNode(operationDefinition);

            // If void, add parameters with "out" keyword to resolve references to the outlets
            if (FMethodDefinition.Type == Host.PlatformType.SystemVoid)
            {
                foreach (var regularOutput in operationDefinition.RegularOutputs)
                {
                    var p = new ParameterDefinition()
                    {
                        Index = FMethodDefinition.ParameterCount,
                        Name = FCompiler.Host.NameTable.GetNameFor(regularOutput.NameForTextualCode),
                        ContainingSignature = FMethodDefinition,
                        Type = Mapper.GetType(regularOutput.Type),
                        IsOut = true,
                        IsByReference = true
                    };

                    FMethodDefinition.Parameters.Add(p);

                    // Keep track of the parameters again so that pin references in the body can be resolved
                    Mapper.RegisterParameter(regularOutput, p);
                }
            }
        }

        /// <summary>
        /// Builds the patch's nodes into the scope's block, then appends the closing return
        /// statement; a method without a patch gets only a bare return.
        /// </summary>
        protected override void CompileMethodBody(Scope scope, bool debug)
        {
            var patch = FOperationDefinition.Patch;
            if (patch != null)
            {
                // Build body
                var builder = new PatchBuilder(scope, debug);
                builder.Build(patch, scope);

                var outlets = patch.Outlets.OfType<ParameterPad>().ToList();

                // Return value of void methods has a different structure
                if (outlets.Count == 1)
                {
                    // Exactly one ParameterPad outlet makes the upstream expression feeding that
                    // outlet the return value; with zero or several outlets a bare return is
                    // emitted instead.
                    scope.Block.Statements.Add(new ReturnStatement()
                    {
                        Expression = builder.GetUpstreamExpression(outlets[0], true),
                        Locations = new List<ILocation>(1) { scope.GetLocation(outlets[0]) }
                    });
                }
                else
                {
                    scope.Block.Statements.Add(new ReturnStatement() 
                    { 
                        Locations = new List<ILocation>(1) {scope.GetLocation(patch)}
                    });
                }
            }
            else
            {
                scope.Block.Statements.Add(new ReturnStatement() 
                { 
                    Locations = new List<ILocation>(1) { scope.GetLocation(patch) }
                });
            }

        }
    }

    class DynamicCompiler : Compiler
    {
        /// <summary>
        /// The last completed compilation, which is the source of reusable type definitions and of
        /// the unit to remove; it is null until the first compilation finishes.
        /// </summary>
        CciCompilation FPreviousCompilation;
        /// <summary>
        /// Suffix for unit names; it is incremented on every DoCompile call, including cancelled
        /// ones.
        /// </summary>
        int generation = 1;

        /// <summary>
        /// For a type reused from the previous compilation, looks up each CCI definition in the old
        /// mapper and registers the same object in the new mapper, so newly compiled code can
        /// resolve references to it.
        /// </summary>
        class TypeAndOperationCollector : TypeVisitor<bool>
        {
            readonly CciMapper NewMapper;
            readonly CciMapper OldMapper;
            readonly NestedTypeAndConstantCollector Collector;

            public TypeAndOperationCollector(CciMapper oldMapper, CciMapper newMapper)
            {
                OldMapper = oldMapper;
                NewMapper = newMapper;
                Collector = new NestedTypeAndConstantCollector(this);
            }

            /// <summary>
            /// Product types also carry fields, which are re-registered before the base visit
            /// handles the type itself.
            /// </summary>
            public override bool Visit(ProductType type)
            {
                foreach (var field in type.Fields)
                {
                    var fieldRef = OldMapper.GetField(field);
                    NewMapper.RegisterMember(field, fieldRef);
                }

                return base.Visit(type);
            }

            public override bool Visit(ConcreteType type)
            {
                // We can safely re-register the type
                var typeRef = OldMapper.GetType(type);
                NewMapper.RegisterType(type, typeRef);

                // Map all type params
                foreach (var typeParam in type.Parameters)
                {
                    var typeParamRef = OldMapper.GetType(typeParam);
                    NewMapper.RegisterType(typeParam, typeParamRef);
                }

                // Map all node defs
                foreach (var nodeDef in type.OperationDefinitions)
                {
                    var nodeDefRef = OldMapper.GetMethod(nodeDef);
                    NewMapper.RegisterMember(nodeDef, nodeDefRef);

                    // Map all generic type params
                    foreach (var typeParam in nodeDef.GenericParameters)
                    {
                        var typeParamRef = OldMapper.GetType(typeParam);
                        NewMapper.RegisterType(typeParam, typeParamRef);
                    }

                    // Map all params
                    foreach (var param in nodeDef.InAndOutputs)
                    {
                        var paramRef = OldMapper.GetParameter(param);
                        // Parameters the old mapper has no entry for come back null and are
                        // skipped rather than registered.
                        if (paramRef != null)
                        {
                            NewMapper.RegisterParameter(param, paramRef);
                        }
                    }

                    // Map nested types and constants by scanning the patch
                    var patch = nodeDef.Patch;
                    if (patch != null)
                    {
                        Collector.Traverse(patch);
                    }
                }

                return base.Visit(type);
            }

            /// <summary>
            /// Walks a patch to re-register constants, whose definitions are fields, and to hand
            /// loop-region helper types back to the outer visitor.
            /// </summary>
            class NestedTypeAndConstantCollector : PatchTraverser
            {
                readonly TypeAndOperationCollector Collector;
                readonly CciMapper NewMapper;
                readonly CciMapper OldMapper;

                public NestedTypeAndConstantCollector(TypeAndOperationCollector collector)
                {
                    this.Collector = collector;
                    this.NewMapper = collector.NewMapper;
                    this.OldMapper = collector.OldMapper;
                    // Without this, constants and loops inside nested regions would not be
                    // reached.
                    this.TraverseIntoRegions = true;
                }

                public override void TraverseChildren(Constant constant)
                {
                    var constantRef = OldMapper.GetField(constant);
                    NewMapper.RegisterMember(constant, constantRef);

                    base.TraverseChildren(constant);
                }

                public override void TraverseChildren(LoopRegion region)
                {
                    var helperType = region.PrivateHelperType;
                    if (helperType != null)
                    {
                        // Dispatching into the outer collector maps the helper type's own fields,
                        // methods and parameters, and it recurses into that type's patches in
                        // turn.
                        helperType.Dispatch(Collector);
                    }

                    base.TraverseChildren(region);
                }
            }
        }

        public DynamicCompiler(Platform platform)
            : base(platform)
        {
        }

        /// <summary>
        /// Reuses or compiles every type of the post-compilation into a fresh unit, swaps that unit
        /// in on the host and returns the result; a cancelled request returns the previous
        /// compilation instead.
        /// </summary>
        protected override CciCompilation DoCompile(PostCompilation postCompilation, CancellationToken ct)
        {
            // Create a new unit for this runtime compilation
            var unitName = Host.NameTable.GetNameFor("dynamic" + generation++);
            var unit = new Assembly() { Name = unitName };
            var unitNs = new RootUnitNamespace()
            {
                Unit = unit,
            };
            unit.UnitNamespaceRoot = unitNs;

            // Create a compilation object
            var cciMapper = new CciMapper(Host, Platform.CciMapper);
            var compilation = new CciCompilation(Host, unit, postCompilation, cciMapper);

            var typesToCompile = new List<ConcreteType>();
            if (FPreviousCompilation != null)
            {
                // Copy definitions from the previous compilation
                CciMapper previousMapper = FPreviousCompilation.CciMapper;
                var collector = new TypeAndOperationCollector(previousMapper, cciMapper);
                foreach (var compiledType in postCompilation.Types)
                {
                    // Check whether we already compiled it
                    var cciType = previousMapper.TryGetType(compiledType) as INamespaceTypeDefinition;
                    if (cciType != null)
                    {
                        // Reuse type and add to new unit
                        unitNs.Members.Add(cciType);
                        compilation.Types.Add(cciType);

                        // Dispatch on type to map all generic params, method defs and method params
                        compiledType.Dispatch(collector);
                    }
                    else
                    {
                        typesToCompile.Add(compiledType);
                    }
                }
            }
            else
            {
                // With no earlier compilation there is nothing to reuse, so every type is
                // compiled.
                typesToCompile = postCompilation.Types;
            }

            // Cancellation is checked before the host is touched, so the previous unit stays
            // registered and the new one is discarded.
            if (ct.IsCancellationRequested)
                return FPreviousCompilation;

            Host.RegisterAsLatest(unit);
            // The old unit is dropped by its assembly identity only after the new one has been
            // registered.
            if (FPreviousCompilation != null)
            {
                // Remove old unit
                Host.RemoveUnit(FPreviousCompilation.Assembly.AssemblyIdentity);
            }

            Host.RegisterAsLatest(unit); // We need to register the "compilation" unit (required for internal and static nodes) 

            // Create a new name provider for this compilation so that we don't run out of name space
            var typeNames = new NameProvider(Host.NameTable);

            // Create type builders for all types
            var typeBuilders = new List<TypeBuilder>();
            // Each new type gets a builder whose definition joins the unit namespace; nested
            // builders are attached to that definition's NestedTypes, and every definition is
            // registered with the mapper.
            foreach (var type in typesToCompile)
            {
                // Create type builder
                var builder = TypeBuilder.Create(type, this, compilation, unitNs, Settings.Default.RuntimeSupport, typeNames);

                // Create the corresponding type definition
                var td = builder.TypeDefinition as NamespaceTypeDefinition;
                unitNs.Members.Add(td);

                // Register the type builders nested types and the nested types within the type as types
                typeBuilders.Add(builder);
                // Registration happens before any Initialize or Compile, so references between
                // types in this batch can be resolved.
                cciMapper.RegisterType(type, td);
                foreach (var nestedTypeBuilder in TypeBuilder.CreateNested(builder))
                {
                    ((td.NestedTypes)).Add(nestedTypeBuilder.TypeDefinition as NestedTypeDefinition);
                    typeBuilders.Add(nestedTypeBuilder);
                    cciMapper.RegisterType(nestedTypeBuilder.Type, nestedTypeBuilder.TypeDefinition);
                }
            }

            // First initialize each type (defines fields, etc.)
            foreach (var builder in typeBuilders)
            {
                // Every type is initialized before any body is compiled, so fields and methods of
                // all types already exist when compiled code refers to another type.
                builder.Initialize();
            }

            // Compile all types and all enclosed members
            foreach (var builder in typeBuilders)
            {
                builder.Compile();
            }

            // Add the newly compiled CCI types to compilation
            compilation.Types.AddRange(typesToCompile.Select(t => cciMapper.GetType(t) as INamespaceTypeDefinition));

            // Stored only when compilation runs to the end, so the next generation reuses these
            // definitions.
            FPreviousCompilation = compilation;

            return compilation;
        }
    }
}
