/*
 * Static and extension helpers for the CCI-based CIL backend. They inspect type metadata (display
 * names, constructors, interfaces, fields, and assignability including generic variance) and look
 * up methods by exact signature. They also build code-model pieces: events with lock-free
 * add/remove accessors, Trace.WriteLine statements and emitted C# source text. GetMethod is the
 * shared lookup behind the constructor checks, the event accessors and the trace statement. To
 * create an event, the string-based CreateEvent first builds the handler type, then the main
 * overload adds the backing field and event and attaches accessors produced through
 * DefaultEventMethod. Separately, pin maps for operation symbols are resolved through imported
 * symbols or through the compilation's patched methods.
 */
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using VL.Lang.Platforms.CIL.Cci;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Holds no state; every member is static and works only on the arguments passed in, so members
    /// can be called in any order.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Is the module compatible with the currently executing platform.
        /// </summary>
        public static bool IsCompatible(this IModule module)
        {
            // The 32-bit flag is checked first, so a module carrying both flags is judged only by
            // the 32-bit rule. IntPtr.Size gives the pointer width of the running process: 4 in a
            // 32-bit process, 8 in a 64-bit one.
            if (module.Requires32bits)
            {
                return IntPtr.Size == 4;
            }
            if (module.Requires64bits)
            {
                return IntPtr.Size == 8;
            }
            // A module with neither flag set loads on either pointer width.
            return true;
        }

        public static string TypeName(this ITypeReference type, bool fullname = false)
        {
            // The fullname flag only chooses between two fixed option values; no other formatting
            // input is taken.
            int code = fullname ? 4096 : 4352;

            return TypeHelper.GetTypeName(type, (NameFormattingOptions)code);
        }

        public static string NormalizedName(this ITypeReference type)
        {
            // Formats with one fixed option value and no caller input, so the same type reference
            // always gives the same string.
            return TypeHelper.GetTypeName(type, (NameFormattingOptions)16777216);
        }

        public static string GetName(this ITypeReference type, NameFormattingOptions options)
        {
            // The caller's options are OR-ed onto the same base value that TypeName uses when
            // fullname is false. Callers can therefore add flags but never remove the base ones.
            var defaultOptions = (NameFormattingOptions)4352;
            return TypeHelper.GetTypeName(type, defaultOptions | options);
        }

        public static string GetFullname(this ITypeReference type)
        {
            // Uses its own fixed option value, separate from both TypeName variants.
            return TypeHelper.GetTypeName(type, (NameFormattingOptions)16781312);
        }

        /// <summary>
        /// Determines if the given type has a constructor with zero arguments.
        /// </summary>
        public static bool HasDefaultConstructor(this ITypeDefinition type, IMetadataHost host)
        {
            // we want to examine if the type's constructor takes zero arguments.
            var method = GetMethod(type, host.NameTable.Ctor);
            // The lookup passes no parameter types, so only a constructor with zero parameters
            // that are also not by-ref, out or modified can match. The method returns false only
            // when the lookup result is Dummy.Method.
            if (method == Dummy.Method)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines if the given method is the constructor for the given type.
        /// </summary>
        public static bool IsDefaultConstructor(this IMethodDefinition method, IMetadataHost host)
        {
            // Compares by reference against the zero-parameter constructor that GetMethod finds.
            // Any other constructor, or any method of a type whose lookup returns a dummy, gives
            // false.
            return GetMethod(method.ContainingTypeDefinition, host.NameTable.Ctor) == method;
        }

        public static bool IsClonable(this ITypeReference type)
        {
            // Value types count as clonable without further checks. Reference types qualify only
            // when their resolved definition implements System.ICloneable.
            return type.IsValueType || TypeHelper.Type1ImplementsType2(type.ResolvedType, type.PlatformType.SystemICloneable, true);
        }

        public static bool IsOut(this IParameterDefinition param)
        {
            // Both flags are required, so a by-value parameter that carries only the out flag is
            // not treated as an out parameter.
            return param.IsByReference && param.IsOut;
        }

        public static IEnumerable<ITypeReference> GetInheritedInterfaces(this ITypeReference type)
        {
            // Resolves the reference once, and each recursive call resolves its own interface in
            // the same way.
            var rezType = type.ResolvedType;
            foreach (var i in rezType.Interfaces)
            {
                // Directly declared interfaces come first, before any interface they inherit.
                yield return i;
            }
            // Then each direct interface is walked depth-first. Nothing is de-duplicated, so an
            // interface reachable along two paths is yielded once per path.
            foreach (var i0 in rezType.Interfaces)
            {
                foreach (var i in i0.GetInheritedInterfaces())
                {
                    yield return i;
                }
            }
        }

        public static IEnumerable<IFieldDefinition> GetAllFields(this ITypeReference type)
        {
            // Fields come out ordered from the most derived type to the base types. Fields of base
            // classes are included whatever their visibility.
            var rezType = type.ResolvedType;
            foreach (var i in rezType.Fields)
            {
                yield return i;
            }
            // Recurses through every base class, so the whole inheritance chain up to its root is
            // walked lazily as the caller enumerates.
            foreach (var i0 in rezType.BaseClasses)
            {
                foreach (var i in i0.GetAllFields())
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// Matches an exact visibility value; for example, asking for Public does not also return
        /// Assembly members.
        /// </summary>
        public static IEnumerable<ITypeDefinitionMember> GetMembers(
            this ITypeDefinition type,
            INameTable nameTable,
            TypeMemberVisibility visibility)
        {
            // Visibility values are plain values: a member matches when its visibility equals
            // the requested value.
            return type.GetMatchingMembers(m => m.Visibility == visibility);
        }

        /// <summary>
        /// Builds an EventHandler&lt;TEventArgs&gt; event on the containing type, with TEventArgs
        /// looked up by name, and returns the event's backing field.
        /// </summary>
        public static IFieldDefinition CreateEvent(
    HostEnvironment host,
    NamespaceTypeDefinition containingType,
    string eventName,
    string eventArgsTypeName,
    bool isStatic)
        {
            // The event-args type is searched only in the unit loaded from this file name, so
            // eventArgsTypeName must name a type defined there.
            var moduleReference = host.LoadUnitFrom("VL.Lang.dll");
            var eventArgsType = UnitHelper.FindType(host.NameTable, moduleReference, eventArgsTypeName);
            var coreModuleReference = host.CoreAssembly.ResolvedAssembly;
            // The final argument 1 to FindType is the generic parameter count, which selects the
            // generic EventHandler<T> rather than the non-generic System.EventHandler. That
            // generic type is then instantiated with the event-args type.
            var eventHandlerType = new Microsoft.Cci.Immutable.GenericTypeInstanceReference(
                UnitHelper.FindType(host.NameTable, coreModuleReference, typeof(EventHandler).FullName, 1),
                new[] { eventArgsType },
                host.InternFactory);

            return CreateEvent(host, containingType, eventHandlerType, eventArgsType, eventName, isStatic);
        }

        /// <summary>
        /// Adds a backing field and a public event of the given handler type to containingType, and
        /// wires in its add/remove accessor methods. The backing field is returned so that callers
        /// can emit code that loads it to raise the event.
        /// </summary>
        public static IFieldDefinition CreateEvent(
            HostEnvironment host,
            NamespaceTypeDefinition containingType,
            ITypeReference eventHandlerType,
            ITypeReference eventArgsType,
            string eventName,
            bool isStatic)
        {
            // The field and the event share one name. The field has assembly visibility, so code
            // in the same assembly can read and invoke it directly.
            var backingField = new FieldDefinition
            {
                ContainingTypeDefinition = containingType,
                InternFactory = host.InternFactory,
                IsStatic = isStatic,
                Name = host.NameTable.GetNameFor(eventName),
                Type = eventHandlerType,
                Visibility = TypeMemberVisibility.Assembly
            };

            // Fields and Events lists are created on first use. Methods is not created here, so it
            // must already be a non-null list.
            if (containingType.Fields == null)
                containingType.Fields = new List<IFieldDefinition>(1);
            containingType.Fields.Add(backingField);

            var eventDefinition = new EventDefinition
            {
                ContainingTypeDefinition = containingType,
                Name = host.NameTable.GetNameFor(eventName),
                Type = eventHandlerType,
                Visibility = TypeMemberVisibility.Public
            };

            // The adder and remover are built from the event and field defined just above. The
            // event therefore has to exist before them, since the accessors take their name,
            // visibility and value type from it.
            eventDefinition.Adder = (CreateEventAdderMethod(host, containingType, eventDefinition, backingField));
            eventDefinition.Remover = (CreateEventRemoverMethod(host, containingType, eventDefinition, backingField));
            // The accessors are listed on the event and also added to the type's Methods below;
            // without that second step the accessor bodies would not be emitted with the type.
            eventDefinition.Accessors.Add(eventDefinition.Adder);
            eventDefinition.Accessors.Add(eventDefinition.Remover);

            if (containingType.Events == null)
                containingType.Events = new List<IEventDefinition>(1);
            containingType.Events.Add(eventDefinition);

            containingType.Methods.AddRange(eventDefinition.Accessors.OfType<IMethodDefinition>());

            return backingField;
        }

        public static IMethodDefinition CreateEventAdderMethod(IMetadataHost host, ITypeDefinition containingType, IEventDefinition eventDefinition, IFieldDefinition backingField)
        {
            // Looks up the two-argument Delegate.Combine(Delegate, Delegate). Overloads with a
            // different parameter count, such as one taking a single array, are rejected by
            // GetMethod's count check.
            var combine = GetMethod(host.PlatformType.SystemDelegate.ResolvedType, host.NameTable.GetNameFor("Combine"),
                host.PlatformType.SystemDelegate, host.PlatformType.SystemDelegate);

            // The accessor name follows the add_ prefix convention, so an event named Changed gets
            // add_Changed.
            return DefaultEventMethod(host, containingType, eventDefinition, backingField, host.NameTable.GetNameFor("add_" + eventDefinition.Name), combine);
        }

        public static IMethodDefinition CreateEventRemoverMethod(IMetadataHost host, ITypeDefinition containingType, IEventDefinition eventDefinition, IFieldDefinition backingField)
        {
            // Looks up Delegate.Remove(Delegate, Delegate), which removes the last occurrence of
            // value's invocation list from the current delegate.
            var Remove = GetMethod(host.PlatformType.SystemDelegate.ResolvedType, host.NameTable.GetNameFor("Remove"),
                host.PlatformType.SystemDelegate, host.PlatformType.SystemDelegate);

            // Gives remove_ + event name, so an event named Changed gets remove_Changed.
            return DefaultEventMethod(host, containingType, eventDefinition, backingField, host.NameTable.GetNameFor("remove_" + eventDefinition.Name), Remove);
        }

        /// <summary>
        /// Builds one accessor that updates the backing field without locks, using
        /// combineOrRemove(original, value) and Interlocked.CompareExchange. The generated body is:
        /// do { original = field; updated = (T)delegatesMethod(original, value); current =
        /// CompareExchange(ref field, updated, original); } until (current == original).
        /// </summary>
        private static IMethodDefinition DefaultEventMethod(IMetadataHost host, ITypeDefinition containingType, IEventDefinition eventDefinition, IFieldDefinition backingField,
            IName methodName, IMethodDefinition delegatesMethod)
        {
            // Static-ness and calling convention follow the backing field. A static field gives a
            // static accessor without a this pointer, and an instance field gives a HasThis
            // method.
            var eventMethod = new MethodDefinition
            {
                CallingConvention = backingField.IsStatic ? CallingConvention.Default : CallingConvention.HasThis,
                ContainingTypeDefinition = containingType,
                InternFactory = host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsSpecialName = true,
                IsStatic = backingField.IsStatic,
                Name = methodName,
                Type = host.PlatformType.SystemVoid,
                Visibility = eventDefinition.Visibility
            };

            // The list starts empty, so the ParameterCount read below is 0.
            eventMethod.Parameters = new List<IParameterDefinition>(1);

            var locationProvider = (ISourceLocationProvider)null;
            var localScopeProvider = (ILocalScopeProvider)null;
            var stackSizes = (IDictionary<IBlockStatement, uint>)null;
            var methodBody = new SourceMethodBody(host, locationProvider, localScopeProvider, stackSizes)
            {
                LocalsAreZeroed = true,
                MethodDefinition = eventMethod,
            };

            eventMethod.Body = methodBody;

            // Index is taken from ParameterCount before the parameter is added, so the single
            // value parameter gets index 0.
            var eventMethodValueParam = new ParameterDefinition
            {
                ContainingSignature = eventMethod,
                Index = eventMethod.ParameterCount,
                Name = host.NameTable.GetNameFor("value"),
                Type = eventDefinition.Type,
            };

            eventMethod.Parameters.Add(eventMethodValueParam);

            // current receives the field value that CompareExchange returns, and original holds
            // the snapshot the update was based on. Both are declared before the loop so that the
            // loop condition can read them.
            var current = new LocalDefinition
            {
                MethodDefinition = eventMethod,
                Name = host.NameTable.GetNameFor("current"),
                Type = backingField.Type
            };

            var original = new LocalDefinition
            {
                MethodDefinition = eventMethod,
                Name = host.NameTable.GetNameFor("original"),
                Type = backingField.Type
            };

            // updated is declared inside the loop body together with its initial value, so it is
            // recomputed on every retry.
            var updated = new LocalDefinition
            {
                MethodDefinition = eventMethod,
                Name = host.NameTable.GetNameFor("updated"),
                Type = backingField.Type
            };

            // Interlocked is resolved from the host's core assembly, the same library that
            // supplies the platform types used above.
            var coreAssembly = host.LoadAssembly(host.CoreAssemblySymbolicIdentity);
            var interlocked = UnitHelper.FindType(host.NameTable, coreAssembly, typeof(Interlocked).FullName);
            var compareExchangeName = host.NameTable.GetNameFor("CompareExchange");

            // Picks the first generic CompareExchange overload, CompareExchange<T>(ref T, T, T),
            // and instantiates it with the field's delegate type. If no generic overload exists,
            // First throws InvalidOperationException.
            var compareExchange = new Microsoft.Cci.Immutable.GenericMethodInstanceReference(interlocked.Methods.First(m => m.Name == compareExchangeName && m.GenericParameterCount > 0), new[] { backingField.Type }, host.InternFactory);

            methodBody.Block =
                new BlockStatement
                {
                    Statements = new List<IStatement>(new IStatement[] {
                        new LocalDeclarationStatement{LocalVariable = current },
                        new LocalDeclarationStatement{ LocalVariable = original },
                        new Microsoft.Cci.MutableCodeModel.DoUntilStatement
                        {
                            Body = new BlockStatement
                            {
                                Statements = new List<IStatement>()
                                {
                                    new ExpressionStatement
                                    {
                                        // Each iteration re-reads the field into original. This
                                        // way a retry sees the value that another thread stored in
                                        // the meantime.
                                        Expression = new Microsoft.Cci.MutableCodeModel.Assignment
                                        {
                                            Source = new BoundExpression
                                            {
                                                Instance = backingField.IsStatic ? null : new ThisReference{ Type = containingType },
                                                Type = backingField.Type,
                                                Definition = backingField,
                                            },
                                            Target = new TargetExpression
                                            {
                                                Type = original.Type,
                                                Definition = original
                                            },
                                            Type = original.Type
                                        }
                                    },
                                    new LocalDeclarationStatement
                                    {
                                        LocalVariable = updated,
                                        InitialValue = new CastIfPossible
                                        {
                                            ValueToCast = new MethodCall
                                            {
                                                Arguments = new List<IExpression>()
                                                {
                                                    new BoundExpression {
                                                        // Passes the snapshot as the first argument and the
                                                        // caller's value as the second, in the order the
                                                        // (Delegate, Delegate) overloads expect.
                                                        Type = original.Type,
                                                        Definition = original
                                                    },
                                                    new BoundExpression
                                                    {
                                                        Type = eventMethodValueParam.Type,
                                                        Definition = eventMethodValueParam
                                                    }
                                                },
                                                IsStaticCall = delegatesMethod.IsStatic,
                                                IsVirtualCall = delegatesMethod.IsVirtual,
                                                MethodToCall = delegatesMethod,
                                                Type = delegatesMethod.Type,
                                            },
                                            TargetType = backingField.Type,
                                        }
                                    },
                                    new ExpressionStatement
                                    {
                                        Expression = new Microsoft.Cci.MutableCodeModel.Assignment
                                        {
                                            Source = new MethodCall {
                                                Arguments = new List<IExpression>()
                                                {
                                                    new RefArgument()
                                                    {
                                                        // The field is passed by reference so that
                                                        // CompareExchange can replace it atomically.
                                                        // Arguments are (location, value = updated,
                                                        // comparand = original), and the call returns the
                                                        // value the field held before.
                                                        Type = backingField.Type,
                                                        Expression = new AddressableExpression
                                                        {
                                                            Definition = backingField,
                                                            Instance = backingField.IsStatic ? null : new ThisReference { Type = containingType },
                                                            Type = backingField.Type
                                                        }
                                                    },
                                                    new BoundExpression
                                                    {
                                                        Definition = updated,
                                                        Type = updated.Type
                                                    },
                                                    new BoundExpression
                                                    {
                                                        Definition = original,
                                                        Type = original.Type
                                                    }
                                                },
                                                IsStaticCall = compareExchange.IsStatic,
                                                IsVirtualCall = compareExchange.ResolvedMethod.IsVirtual,
                                                MethodToCall = compareExchange,
                                                Type = compareExchange.Type,
                                            },
                                            Target = new TargetExpression{
                                                Definition = current,
                                                Type = current.Type
                                            },
                                            Type = current.Type
                                        }
                                    }
                                }
                            },
                            Condition = new Equality
                            {
                                LeftOperand = new BoundExpression
                                {
                                    Definition = current,
                                    Type = current.Type,
                                },
                                RightOperand = new BoundExpression
                                {
                                    Definition = original,
                                    Type = original.Type
                                },
                                Type = host.PlatformType.SystemBoolean
                            }
                        }
                    })
                };

            return eventMethod;
        }

        /// <summary>
        /// Takes a host and an assembly and returns nothing; the body performs no work.
        /// </summary>
        public static void PrintSource(this IMetadataHost host, IAssembly assembly)
        {
        }

        /// <summary>
        /// The ITypeDefinition overload has an empty body as well.
        /// </summary>
        public static void PrintSource(this IMetadataHost host, ITypeDefinition type)
        {
        }

        /// <summary>
        /// Traverses the whole assembly into an in-memory string buffer and returns everything
        /// collected.
        /// </summary>
        public static string EmitSource(this IMetadataHost host, IAssembly assembly)
        {
            var outputStringBuilder = new CSharpSourceEmitter.SourceEmitterOutputString();
            // The two EmitSource overloads pass the same arguments to SourceEmitter except the
            // last flag, which is false here and true for a single type.
            new SourceEmitter(outputStringBuilder, host, null, true, false).Traverse(assembly);
            return outputStringBuilder.Data;
        }

        /// <summary>
        /// Same as the assembly overload, but traverses only one type definition.
        /// </summary>
        public static string EmitSource(this IMetadataHost host, ITypeDefinition type)
        {
            var outputStringBuilder = new CSharpSourceEmitter.SourceEmitterOutputString();
            new SourceEmitter(outputStringBuilder, host, null, true, true).Traverse(type);
            return outputStringBuilder.Data;
        }

        /// <summary>
        /// Creates a statement that calls Trace.WriteLine(string) with value as a constant. The
        /// caller still has to insert the returned statement into a method body.
        /// </summary>
        public static IStatement CreateTraceWriteLineStatement(string value, IMetadataHost host)
        {
            // The assembly identity is taken from the Trace type as loaded in the running process,
            // then loaded through the host so the reference belongs to the host's metadata.
            var traceAssemblyId = UnitHelper.GetAssemblyIdentity(typeof(System.Diagnostics.Trace).Assembly.GetName(), host);
            var assembly = host.LoadAssembly(traceAssemblyId);
            var traceType = UnitHelper.FindType(host.NameTable, assembly, typeof(Trace).FullName);

            // A failed lookup returns a Dummy object instead of null, so the result is checked
            // with a type test; on failure a plain Exception is thrown.
            if (traceType is Dummy)
            {
                throw new Exception(); ;
            }

            // Exactly one string parameter is requested, so only the WriteLine(string) overload
            // matches and the overloads with (object) or (string, string) do not.
            var writeLine = GetMethod(traceType, host.NameTable.GetNameFor("WriteLine"), host.PlatformType.SystemString);

            if (writeLine is Dummy)
            {
                throw new Exception(); ;
            }

            // Trace.WriteLine(value)
            var traceWriteLine = new ExpressionStatement
            {
                Expression = new MethodCall
                {
                    Arguments = new List<IExpression>
                    {
                        new Microsoft.Cci.MutableCodeModel.CompileTimeConstant
                        {
                            // value is embedded as a constant of type System.String, so the text
                            // is fixed when the statement is built.
                            Type = host.PlatformType.SystemString,
                            Value = value
                        }
                    },
                    IsStaticCall = writeLine.IsStatic,
                    IsVirtualCall = writeLine.IsVirtual,
                    MethodToCall = writeLine,
                    Type = writeLine.Type
                }
            };

            return traceWriteLine;
        }

        /// <summary>
        /// Resolves both references and delegates to the definition overload.
        /// </summary>
        public static bool TypesAreAssignmentCompatible(ITypeReference sourceType, ITypeReference targetType)
        {
            return TypesAreAssignmentCompatible(sourceType.ResolvedType, targetType.ResolvedType);
        }

        /// <summary>
        /// Extends CCI's assignability check with generic variance for interface and delegate
        /// targets. For example, IEnumerable&lt;string&gt; to IEnumerable&lt;object&gt; passes
        /// because T is covariant and string is assignable to object. Action&lt;object&gt; to
        /// Action&lt;string&gt; passes because T is contravariant and the check runs reversed,
        /// string to object.
        /// </summary>
        public static bool TypesAreAssignmentCompatible(ITypeDefinition sourceType, ITypeDefinition targetType)
        {
            // When the CCI check already accepts the pair, no variance handling is needed.
            if (TypeHelper.TypesAreAssignmentCompatible(sourceType, targetType, true))
            {
                return true;
            }
            else if (targetType is IGenericTypeInstance genericTargetType &&
                (targetType.IsInterface || targetType.IsDelegate))
            {
                // check whether "from" implements an interface which is an instance of the same generic definition
                // as the interface "to".

                var genericTargetTypeReference = genericTargetType.GenericType.ResolvedType;
                // The source itself is used when it is an instance of the same generic definition
                // as the target. Otherwise only its directly declared interfaces are searched, and
                // the first match is taken.
                var interfaceOfSourceType = sourceType as IGenericTypeInstance;
                if (interfaceOfSourceType == null || !TypeHelper.TypesAreEquivalent(genericTargetTypeReference, interfaceOfSourceType.GenericType, true))
                {
                    interfaceOfSourceType = sourceType.Interfaces.OfType<IGenericTypeInstanceReference>()
                            .FirstOrDefault(i => TypeHelper.TypesAreEquivalent(i.GenericType, genericTargetTypeReference, true))?.ResolvedType as IGenericTypeInstance;
                }

                if (interfaceOfSourceType != null)
                {
                    // Generic arguments are paired by parameter index, so each source and target
                    // argument compared belongs to the same type parameter.
                    foreach (var genericParameter in genericTargetTypeReference.GenericParameters)
                    {
                        var sourceArgument = interfaceOfSourceType.GenericArguments.ElementAt(genericParameter.Index).ResolvedType;
                        var targetArgument = genericTargetType.GenericArguments.ElementAt(genericParameter.Index).ResolvedType;
                        switch (genericParameter.Variance)
                        {
                            // An invariant parameter requires the two arguments to be equivalent
                            // types.
                            case TypeParameterVariance.NonVariant:
                                if (!sourceArgument.IsSame(targetArgument))
                                    return false;
                                break;
                            case TypeParameterVariance.Covariant:
                                // This recursive call uses the definition overload, so nested
                                // variant generics such as IEnumerable<IEnumerable<string>> are
                                // handled too.
                                if (!TypesAreAssignmentCompatible(sourceArgument, targetArgument))
                                    return false;
                                break;
                            case TypeParameterVariance.Contravariant:
                                // Contravariance swaps the direction: the target argument must be
                                // assignable to the source argument.
                                if (!TypesAreAssignmentCompatible(targetArgument, sourceArgument))
                                    return false;
                                break;
                        }
                    }
                    // Reached only when every type argument passed its variance rule.
                    return true;
                }
            }

            // Also reached when no matching generic instance is found on the source, or when the
            // target is not a generic interface or delegate.
            return false;
        }

        /// <summary>
        /// Returns the pins in the order of the underlying method's parameters, taken from the
        /// imported symbol or from the compilation's patched method. If neither is available, the
        /// result is empty.
        /// </summary>
        public static ImmutableArray<IPinDefinitionSymbol> GetParameterPinDefinitionMap(this IOperationDefinitionSymbol operation, CilCompilation compilation)
        {
            var operationDefinitionSymbol = operation.UninstantiateAndUnforward() as ImportedOperationDefinitionSymbol;
            if (operationDefinitionSymbol != null)
            {
                // A symbol that needs no uninstantiating or unforwarding can return its own map
                // unchanged.
                if (ReferenceEquals(operationDefinitionSymbol, operation))
                {
                    return operationDefinitionSymbol.ParameterPinMap;
                }
                else
                {
                    var originalMap = operationDefinitionSymbol.ParameterPinMap;
                    // The capacity equals the final count, which MoveToImmutable needs because it
                    // throws unless Count equals Capacity.
                    var result = ImmutableArray.CreateBuilder<IPinDefinitionSymbol>(originalMap.Length);
                    for (int i = 0; i < originalMap.Length; i++)
                    {
                        var originalPin = originalMap[i];
                        // Each original pin is replaced by this operation's pin whose original is
                        // that pin, searched in Inputs or Outputs according to the pin's
                        // direction. Single throws when no pin or more than one pin matches.
                        var instantiatedPin = (originalPin.IsInput ? operation.Inputs : operation.Outputs).Single(p => p.GetOriginal() == originalPin);
                        result.Add(instantiatedPin);
                    }
                    return result.MoveToImmutable();
                }
            }
            else
            {
                // Operations that are not imported are looked up as compiled CCI methods. A null
                // result falls through to the empty array.
                var patchedMethod = operation.GetPatchedMethodDefinition(compilation);
                if (patchedMethod != null)
                    return patchedMethod.ParameterPinMap;
            }

            return ImmutableArray<IPinDefinitionSymbol>.Empty;
        }

        private static PatchedMethodDefinition GetPatchedMethodDefinition(this IOperationDefinitionSymbol operation, CilCompilation compilation)
        {
            // Asks for the method with an empty type-parameter map, then strips instantiation and
            // specialization. The as-cast yields null for any other kind of method.
            var cciOperation = compilation.GetCciMethod(operation, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty);
            if (cciOperation != null)
                return MemberHelper.UninstantiateAndUnspecialize(cciOperation) as PatchedMethodDefinition;

            return null;
        }

        /// <summary>
        /// Gets the unscoped, uninstantiated, original pin.
        /// </summary>
        private static IPinDefinitionSymbol GetOriginal(this IPinDefinitionSymbol pin)
        {
            // Recurses until UninstantiateAndUnspecialize returns the same pin, so layered
            // instantiations are all removed.
            var uninstantiated = pin.UninstantiateAndUnspecialize();
            if (uninstantiated != pin)
                return GetOriginal(uninstantiated);

            // Unscoping happens once, after the fixed point; the Unscoped pin is returned without
            // being processed again.
            var scopedPin = pin as ScopedPinDefintionSymbol;
            if (scopedPin != null)
                return scopedPin.Unscoped;

            return pin;
        }

        public static void AddExpression(this List<IStatement> stmts, IExpression expr)
        {
            // Wraps the expression in a statement so that an expression can be appended directly
            // to a statement list.
            stmts.Add(new Microsoft.Cci.MutableCodeModel.ExpressionStatement() { Expression = expr });
        }

        public static bool IsSame(this ITypeReference typeA, ITypeReference typeB)
        {
            // Compares the two references with CCI type equivalence; TypesAreAssignmentCompatible
            // uses this for invariant generic arguments.
            return TypeHelper.TypesAreEquivalent(typeA, typeB, true);
        }

        /// <summary>
        /// Gets a method with the specified name and parameter types from the specified type.
        /// </summary>
        /// <returns>Returns a <see cref="Microsoft.Cci.Dummy.MethodDefinition"/> when no matching method is found.</returns>
        public static IMethodDefinition GetMethod(ITypeDefinition declaringType, IName methodName, params ITypeReference[] parameterTypes)
        {
            // Only members with that exact, case-sensitive name are passed to the overload below.
            return GetMethod(declaringType.GetMembersNamed(methodName, ignoreCase: false), methodName, parameterTypes);
        }

        /// <summary>
        /// Gets a method with the specified name and parameter types from the specified type.
        /// </summary>
        /// <returns>Returns a <see cref="Microsoft.Cci.Dummy.MethodDefinition"/> when no matching method is found.</returns>
        public static IMethodDefinition GetMethod(IEnumerable<ITypeDefinitionMember> members, IName methodName, params ITypeReference[] parameterTypes)
        {
            // Members are checked in enumeration order and the first match wins, so the result
            // depends on member order when two methods have the same signature.
            foreach (var unspecializedMember in members)
            {
                var method = unspecializedMember as IMethodDefinition;
                if (method == null)
                    continue;

                // Names are compared by their interned UniqueKey instead of by string. The
                // parameter count must equal the number of requested types, so passing none
                // selects a parameterless method.
                if (method.Name.UniqueKey == methodName.UniqueKey && method.ParameterCount == parameterTypes.Length)
                {
                    bool match = true;

                    int i = 0;
                    foreach (var parameter in method.Parameters)
                    {
                        // Every parameter type must be equivalent to the requested type at the
                        // same position.
                        if (!TypeHelper.TypesAreEquivalent(parameter.Type, parameterTypes[i++], true))
                        {
                            match = false;
                            break;
                        }
                        // Parameters that are by-ref, out or modified never match, even when the
                        // element types agree. A Foo(ref int) is therefore not returned for a
                        // request of (int).
                        if (parameter.IsByReference || parameter.IsOut || parameter.IsModified)
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        return method;
                    }
                }
            }

            // Returning a Dummy object instead of null lets callers test the result against Dummy.
            return Dummy.MethodDefinition;
        }
    }
}
