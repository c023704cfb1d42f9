/*
 * Builds an in-memory CCI assembly from a post-compilation result: a Windows application when an
 * executable type exists, otherwise a library. It creates a root namespace holding VL and VL.Nodes
 * and a type builder for each source type and its nested types, and registers every definition
 * with a shared mapper. All builders are initialized in one pass and compiled in a second, and the
 * helper types their method bodies produced are then added to the assembly. For an executable it
 * also adds a static VL.Program class with an STAThread Main, which hands a state factory and a
 * per-step delegate to a WinFormsMainLoop run method that calls the entry-point operation.
 */
using Microsoft.Cci;
using Microsoft.Cci.ReflectionEmitter;
using Microsoft.Cci.MutableCodeModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VL.Lang.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Compiler variant whose DoCompile produces one complete assembly from a PostCompilation; the
    /// constructor only forwards the platform to the base class.
    /// </summary>
    class StaticCompiler : Compiler
    {
        public StaticCompiler(Platform platform) : base(platform)
        {
        }

        public string EmitSource(VLPatch type)
        {
            // Always throws, so no caller can get source text from this compiler.
            throw new NotSupportedException();
        }

        protected override CciCompilation DoCompile(PostCompilation postCompilation, CancellationToken ct)
        {
            // Only the first executable type matters: its presence picks the module kind here, and
            // it alone gets an entry point further down.
            var type = postCompilation.ExecutableTypes.FirstOrDefault();
            var assembly = CreateAssembly(postCompilation.Session, type != null ? ModuleKind.WindowsApplication : ModuleKind.DynamicallyLinkedLibrary);
            Host.RegisterAsLatest(assembly);

            var rootUnitNamespace = CreateRootUnitNamespace(assembly);
            assembly.UnitNamespaceRoot = rootUnitNamespace;

            // The "module class" <Module> sort of act as a placeholder that carries global members
            // such as entry-point methods and module-level custom attributes 
            var moduleClass = CreateModuleClass(rootUnitNamespace);
            // The module class goes into AllTypes before every other type, so it is the first
            // entry of the assembly's type list.
            assembly.AllTypes.Add(moduleClass);

            var vlNamespace = CreateUnitNamespace(rootUnitNamespace, "VL");
            rootUnitNamespace.Members.Add(vlNamespace);

            var nodesNamespace = CreateUnitNamespace(vlNamespace, "Nodes");
            vlNamespace.Members.Add(nodesNamespace);

            var cciMapper = new CciMapper(Host, Platform.CciMapper);
            var cciCompilation = new CciCompilation(Host, assembly, postCompilation, cciMapper);

            var nameProvider = new NameProvider(Host.NameTable);
            // Capacity covers top-level types only; nested builders are appended too, so the list
            // may grow past it.
            var builders = new List<TypeBuilder>(postCompilation.Types.Count);
            foreach (var t in postCompilation.Types)
            {
                var typeBuilder = TypeBuilder.Create(t, this, cciCompilation, nodesNamespace, false, nameProvider);
                // Top-level definitions are placed directly in VL.Nodes, so they are treated as
                // namespace types; nested ones are cast to NestedTypeDefinition below.
                var typeDefinition = typeBuilder.TypeDefinition as NamespaceTypeDefinition;
                nodesNamespace.Members.Add(typeDefinition);
                assembly.AllTypes.Add(typeBuilder.TypeDefinition);
                builders.Add(typeBuilder);

                // Registration happens for every type, nested ones included, before any Initialize
                // or Compile, so the mapper can resolve any source type to its definition during
                // those passes.
                cciMapper.RegisterType(t, typeBuilder.TypeDefinition);

                // Also create nested type definitions
                foreach (var nested in TypeBuilder.CreateNested(typeBuilder))
                {
                    var nestedTypeDefinition = nested.TypeDefinition as NestedTypeDefinition;
                    typeDefinition.NestedTypes.Add(nestedTypeDefinition);
                    assembly.AllTypes.Add(nested.TypeDefinition);
                    builders.Add(nested);

                    cciMapper.RegisterType(nested.Type, nested.TypeDefinition);
                }
            }

            // Process all types
            foreach (var b in builders)
            {
                // Every builder is initialized before any is compiled, so a Compile step can rely
                // on what Initialize set up on all other builders, not just the ones earlier in
                // the list.
                b.Initialize();
            }

            foreach (var builder in builders)
            {
                builder.Compile();
            }

            // Add private helper types
            foreach (var b in builders)
            {
                foreach (var m in b.MethodBuilders)
                {
                    // Helper types appear in method bodies only after Compile, which is why this
                    // pass follows it; only named type definitions are added to AllTypes.
                    foreach (var t in m.MethodDefinition.Body.PrivateHelperTypes.OfType<INamedTypeDefinition>())
                    {
                        assembly.AllTypes.Add(t);
                    }
                }
            }

            // Create program entry point
            if (type != null)
            {
                // The entry operation is the first one that is neither a create nor a destructor;
                // First throws InvalidOperationException if the type has none.
                var entryPoint = type.OperationDefinitions.First(o => !o.IsACreate && !o.IsDestructor);

                // Static class VL.Program deriving from System.Object, which holds nothing but
                // Main.
                var programdef = new NamespaceTypeDefinition
                {
                    BaseClasses = new List<ITypeReference>() { Host.PlatformType.SystemObject },
                    ContainingUnitNamespace = vlNamespace,
                    InternFactory = Host.InternFactory,
                    IsClass = true,
                    IsStatic = true,
                    Methods = new List<IMethodDefinition>(),
                    Name = Host.NameTable.GetNameFor("Program"),
                };

                vlNamespace.Members.Add(programdef);
                assembly.AllTypes.Add(programdef);

                var mainmethoddef = new MethodDefinition
                {
                    CallingConvention = CallingConvention.Default,
                    ContainingTypeDefinition = programdef,
                    InternFactory = Host.InternFactory,
                    IsCil = true,
                    IsStatic = true,
                    Name = Host.NameTable.GetNameFor("Main"),
                    Type = Host.PlatformType.SystemVoid,
                    Visibility = TypeMemberVisibility.Public
                };

                // Has no instance or state context; it is used below only to build the expression
                // that creates the initial state value.
                var exprBuilderStatic = new ExpressionBuilder(Host, mainmethoddef, cciMapper, null, null);

                // Looks up the parameterless STAThreadAttribute constructor in the core assembly;
                // Main gets this attribute because WinForms needs a single-threaded apartment.
                var stathreadAttrCtor = Microsoft.Cci.UnitHelper.FindType(Host.NameTable, Host.CoreAssembly.ResolvedAssembly, typeof(STAThreadAttribute).FullName).ResolvedType.Methods
                    .FirstOrDefault(m => m.IsConstructor && m.ParameterCount == 0);

                var stathreadAttr = new CustomAttribute
                {
                    Arguments = new List<IMetadataExpression>(),
                    NamedArguments = new List<IMetadataNamedArgument>(),
                    Constructor = stathreadAttrCtor
                };
                mainmethoddef.Attributes = new List<ICustomAttribute>(1)
                {
                    stathreadAttr
                };

                programdef.Methods.Add(mainmethoddef);

                var sourceMethodBody = new SourceMethodBody(Host, cciCompilation.SourceLocationProvider,
                    cciCompilation.LocalScopeProvider, null)
                {
                    LocalsAreZeroed = true,
                    MethodDefinition = mainmethoddef,
                };
                mainmethoddef.Body = sourceMethodBody;
                var mainmethodblock = new BlockStatement();
                sourceMethodBody.Block = mainmethodblock;

                var programMethod = cciMapper.GetMethod(entryPoint);
                var programMethodResolved = programMethod.ResolvedMethod;

                // Stays null when the entry operation has no state; System.Object then takes its
                // place as the generic argument, the factory return type and the parameter type.
                ITypeReference stateType = null;
                if (entryPoint.StateType != null)
                {
                    stateType = cciMapper.GetType(entryPoint.StateType).ResolvedType;
                }

                var isImmutable = entryPoint.ContainingType.HasImmutableDefinition;
                var runtimeType = Microsoft.Cci.UnitHelper.FindType(Host.NameTable, Host.VLLangAssembly.ResolvedUnit,
                    "VL.Lib.Runtime.WinFormsMainLoop");


                IMethodReference runMethod;
                // A type with an immutable definition uses RunImmutable, whose step delegate
                // returns the next state; otherwise Run is used and the state changes in place.
                // Each is found by the first member with that name.
                if (!isImmutable)
                {
                    runMethod = runtimeType.Members.OfType<IMethodReference>().First(m => m.Name.Value == nameof(Lib.Runtime.WinFormsMainLoop.Run));
                }
                else
                {
                    runMethod = runtimeType.Members.OfType<IMethodReference>().First(m => m.Name.Value == nameof(Lib.Runtime.WinFormsMainLoop.RunImmutable));
                }

                // Instantiates the run method with one type argument, for example Run<State> for a
                // stateful entry point or Run<object> when stateType is null.
                var runMethodGeneric = new Microsoft.Cci.Immutable.GenericMethodInstanceReference(runMethod, stateType != null ? Enumerable.Repeat(stateType, 1) : Enumerable.Repeat(Host.PlatformType.SystemObject, 1), Host.InternFactory);

                // Parameterless factory that returns the initial state; its delegate type is the
                // first parameter type of the instantiated run method.
                var factory = new AnonymousDelegate
                {
                    Parameters = new List<IParameterDefinition>(),
                    ReturnType = stateType ?? Host.PlatformType.SystemObject,
                    Type = runMethodGeneric.Parameters.First().Type
                };

                // For a stateful entry point the factory returns a freshly created state value,
                // otherwise a null object.
                factory.Body = new BlockStatement
                {
                    Statements =
                    {
                        new ReturnStatement { Expression = stateType != null ? exprBuilderStatic.GetCreateValueExpression(entryPoint.StateType) : new CompileTimeConstant { Type = Host.PlatformType.SystemObject, Value = null } }
                    }
                };

                // Step delegate, typed by the run method's second parameter; it receives the
                // current state as w and returns the next state only in the immutable case.
                var runMethodDelegate = new AnonymousDelegate
                {
                    Parameters = new List<IParameterDefinition>(),
                    ReturnType = isImmutable ? stateType : Host.PlatformType.SystemVoid,
                    Type = runMethodGeneric.Parameters.Skip(1).First().Type
                };

                var param = new ParameterDefinition
                {
                    ContainingSignature = runMethodDelegate,
                    Index = (ushort)runMethodDelegate.Parameters.Count,
                    Name = Host.NameTable.GetNameFor("w"),
                    Type = stateType ?? Host.PlatformType.SystemObject
                };
                runMethodDelegate.Parameters.Add(param);

                var runMethodDelegateBlock = new BlockStatement();

                // Builds one argument per entry-operation parameter, so each step calls the
                // operation with default inputs and discards what it writes out.
                var callArgs = new List<IExpression>((int)programMethodResolved.ParameterCount);
                foreach (var arg in programMethodResolved.Parameters)
                {
                    if (arg.IsOut)
                    {
                        // An out parameter gets a fresh local that is declared but not
                        // initialized, since the callee writes it.
                        var local = new LocalDefinition
                        {
                            MethodDefinition = mainmethoddef,
                            Name = arg.Name,
                            Type = arg.Type
                        };
                        runMethodDelegateBlock.Statements.Add(new LocalDeclarationStatement { LocalVariable = local });
                        var outArg = new OutArgument
                        {
                            Expression = new TargetExpression { Definition = local, Type = local.Type },
                            Type = arg.Type
                        };
                        callArgs.Add(outArg);
                    }
                    else if (arg.IsByReference)
                    {
                        // A ref parameter gets a local set to the type's default value so that its
                        // address can be passed.
                        var local = new LocalDefinition()
                        {
                            MethodDefinition = mainmethoddef,
                            Name = arg.Name,
                            Type = arg.Type
                        };
                        runMethodDelegateBlock.Statements.Add(new LocalDeclarationStatement { LocalVariable = local, InitialValue = new DefaultValue { DefaultValueType = local.Type, Type = local.Type } });
                        var aon = new AddressableExpression { Definition = local, Type = local.Type };
                        var refArg = new RefArgument
                        {
                            Expression = aon,
                            Type = arg.Type
                        };
                        callArgs.Add(refArg);
                    }
                    else
                    {
                        // A plain parameter is passed the default value of its type.
                        var defArg = new DefaultValue()
                        {
                            DefaultValueType = arg.Type,
                            Type = arg.Type
                        };
                        callArgs.Add(defArg);
                    }
                }

                // When there is state, the call is made on the delegate parameter w; static and
                // virtual flags are copied from the resolved operation.
                var methodCall = new MethodCall
                {
                    Arguments = callArgs,
                    IsStaticCall = programMethodResolved.IsStatic,
                    IsVirtualCall = programMethodResolved.ResolvedMethod.IsVirtual,
                    MethodToCall = programMethodResolved,
                    ThisArgument = stateType == null ? null : new BoundExpression { Definition = param, Type = param.Type },
                    Type = programMethodResolved.Type
                };
                // Immutable case: if the operation has a state output, its return value becomes
                // the next state; otherwise the call runs for its effects and w is returned
                // unchanged.
                if (isImmutable)
                {
                    if (entryPoint.StateOutput != null)
                    {
                        runMethodDelegateBlock.Statements.Add(new ReturnStatement { Expression = methodCall });
                    }
                    else
                    {
                        runMethodDelegateBlock.Statements.Add(new ExpressionStatement { Expression = methodCall });
                        runMethodDelegateBlock.Statements.Add(new ReturnStatement
                        {
                            Expression = stateType == null ? (IExpression)new DefaultValue { DefaultValueType = stateType, Type = stateType } : (IExpression)new BoundExpression { Definition = param, Type = param.Type }
                        });
                    }
                }
                else
                {
                    // Mutable case: the call updates the state object in place, so the delegate
                    // returns nothing.
                    runMethodDelegateBlock.Statements.Add(new ExpressionStatement { Expression = methodCall });
                }
                runMethodDelegate.Body = runMethodDelegateBlock;

                // Main's only statement is runMethod<T>(factory, step), and its result is
                // discarded by the ExpressionStatement.
                var createCall = new MethodCall
                {
                    Arguments = new List<IExpression> { factory, runMethodDelegate },
                    IsStaticCall = runMethodGeneric.IsStatic,
                    IsVirtualCall = runMethodGeneric.ResolvedMethod.IsVirtual,
                    MethodToCall = runMethodGeneric,
                    Type = runMethodGeneric.Type
                };

                mainmethodblock.Statements.Add(new ExpressionStatement { Expression = createCall });
                // Setting the entry point ties Main to the Windows application module kind chosen
                // at the start.
                assembly.EntryPoint = mainmethoddef;
            }

            Helpers.PrintSource(Host, assembly);

            // Lists only the top-level source types; nested types, VL.Program, the module class
            // and helper types stay out of this list even though they are in the assembly.
            cciCompilation.Types.AddRange(postCompilation.Types.Select(t => cciMapper.GetType(t) as INamespaceTypeDefinition));
            return cciCompilation;
        }
    }
}
