/*
 * Builds the CCI metadata members of an emitted type from its operation symbols.
 * CreateStaticFields yields static fields for constant pads and for unconnected input pin values,
 * and CreateStaticScope binds each static field to a single FieldSlot that compiled patches read
 * and write through. CreateMethods yields a static constructor first, then one
 * PatchedStaticMethodDefinition per operation, preceded by a DEBUG variant when tracing applies.
 * The static constructor's body is built lazily from the type's static scope and writes the
 * initial value of each static field. PatchedStaticMethodDefinition compiles a patch into a body
 * that returns its single output, returns nothing, or constructs an instance of the containing
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Symbols;
using VL.Model;
using GenericTypeInstance = Microsoft.Cci.Immutable.GenericTypeInstance;

namespace VL.Lang.Platforms.CIL.Cci
{
    /// <summary>
    /// Static method compiled from an operation's patch, whose signature follows the output count:
    /// exactly one output becomes the return value, otherwise the method returns void and every
    /// output becomes a parameter.
    /// </summary>
    sealed class PatchedStaticMethodDefinition : PatchedMethodDefinition
    {
        /// <summary>
        /// The document passed to the base is taken from the containing type, so all methods of one
        /// type share that type's document.
        /// </summary>
        public PatchedStaticMethodDefinition(IEmittedTypeDefinition containingTypeDefinition, IOperationDefinitionSymbol operationDefinitionSymbol, bool isDebug, IMethodDefinition debugMethod, IName name) 
            : base(containingTypeDefinition.Document, containingTypeDefinition, operationDefinitionSymbol, isDebug, debugMethod, name)
        {
        }

        public IEmittedTypeDefinition ContainingTypeDefinition => FContainingTypeDefinition;

        /// <summary>
        /// The patch is built before anything else so that the state construction and return
        /// statements appended afterwards follow the patch's own statements in the same block.
        /// </summary>
        protected override void CompileMethodBody(PatchBuilder patchBuilder, Slot tracerSlot, IPatchSymbol patch)
        {
            var scope = patchBuilder.Scope;

            // Build it
            patchBuilder.Build(patch, scope);

            var outputPins = MemberSymbol.Outputs;

            // Operations bound to the type that have a state output act as creators: instead of
            // returning a pin value, the body constructs a new instance of the containing type.
            // The constructor arguments are positional, in this order: node context, a fresh
            // identity, then one value per non-static field in the order of
            // DefinitionSymbol.Fields.
            if (MemberSymbol.IsBoundToType && MemberSymbol.HasStateOutput())
            {
                var expressionBuilder = scope.ExpressionBuilder;

                // Add node context if any
                var arguments = new List<IExpression>();
                // The node context comes from an input named exactly "Node Context"; when there is
                // no such input, the default value of the host's node context type is passed in
                // its place, so the argument count stays the same.
                var nodeContextInput = MemberSymbol.Inputs.FirstOrDefault(p => p.Name == "Node Context");
                if (nodeContextInput != null)
                {
                    arguments.Add(patchBuilder.GetExpression(nodeContextInput));
                }
                else
                {
                    arguments.Add(expressionBuilder.GetDefaultValueExpression(patchBuilder.Host.NodeContextType));
                }

                // Each node must have an identity, we add it to the end of the node context.
                arguments.Add(new MethodCall
                {
                    IsStaticCall = true,
                    MethodToCall = patchBuilder.Host.VLObjectNewIdentityMethod,
                    Type = patchBuilder.Host.PlatformType.SystemUInt32
                });


                // Add instance fields
                var symbol = ContainingTypeDefinition.DefinitionSymbol;
                // A field with a slot in this scope passes that slot's current value. A field
                // without one passes the language-level default for its type, except a field typed
                // as the containing type itself, which gets the plain CLR default instead.
                foreach (var field in ContainingTypeDefinition.DefinitionSymbol.Fields.Where(f => !f.IsStatic))
                {
                    var node = scope.GetSlot(field.Slot);
                    if (node != null)
                    {
                        arguments.Add(node.Read(scope));
                    }
                    else if (field.Type != symbol)
                    {
                        arguments.Add(expressionBuilder.GetDefaultValueExpression(field.Type));
                    }
                    else
                    {
                        arguments.Add(expressionBuilder.GetClrDefaultValueExpression(field.Type));
                    }
                }

                // Create an instance of it
                var constructor = ContainingTypeDefinition.GetInstanceMember(ContainingTypeDefinition.Constructor);
                // GetInstanceMember specializes the constructor when InstanceType is a generic
                // instance, so the call targets the constructed generic type rather than the open
                // definition.
                var stateExpression = new CreateObjectInstance
                {
                    Arguments = arguments,
                    MethodToCall = constructor,
                    Type = ContainingTypeDefinition.InstanceType,
                };

                var returnStatement = new ReturnStatement();
                // With a single output, that output must be the state, so the new object is the
                // return value. With several outputs, the state is written to its own output slot
                // and the method returns no value, which matches the void return type from
                // GetReturnType.
                if (outputPins.Length == 1)
                {
                    returnStatement.Expression = stateExpression;
                }
                else
                {
                    // Write it to the state slot
                    var stateOutput = outputPins.First(o => o.IsState);
                    scope.GetSlot(stateOutput).WriteToBlock(scope, stateExpression, patchBuilder);
                }
                // Return state
                scope.Block.Statements.Add(returnStatement);
                // Returning here skips the plain-output path below, so a creator never appends a
                // second return statement.
                return;
            }

            // Outside the creator case, a single output is returned through GetExpressionOrDefault
            // on its pin. With zero or several outputs the return is empty, and any outputs travel
            // through the parameters from CreateOutputParameters.
            if (outputPins.Length == 1)
            {
                var returnPin = outputPins[0];
                // Return result in Block
                scope.Block.Statements.Add(new ReturnStatement { Expression = Expr.GetExpressionOrDefault(patchBuilder, returnPin.PinInPatch) });
            }
            else
            {
                // Return empty result
                scope.Block.Statements.Add(new ReturnStatement());
            }
        }

        /// <summary>
        /// Must agree with CompileMethodBody: exactly one output gives that output's type, mapped
        /// through ParameterMap; zero outputs, or two or more, give void.
        /// </summary>
        protected override ITypeReference GetReturnType()
        {
            var outputPins = MemberSymbol.Outputs;
            if (outputPins.Length == 1)
                return Compilation.GetCciType(outputPins[0].Type, ParameterMap);
            else
                return Host.PlatformType.SystemVoid;
        }

        /// <summary>
        /// index is the position of the first output parameter. Parameters are produced only when
        /// there is more than one output, one per output with consecutive indices; for example,
        /// starting at 2 with three outputs yields indices 2, 3 and 4. A single output yields
        /// nothing because it is the return value.
        /// </summary>
        protected override IEnumerable<PatchedParameterDefinition> CreateOutputParameters(ushort index)
        {
            // If we have more than one output, we need to generate multiple ref parameters
            if (MemberSymbol.Outputs.Length > 1)
            {
                foreach (var output in MemberSymbol.Outputs)
                    yield return new PatchedParameterDefinition(this, output, index++);
            }
        }
    }

    static class ImplementationHelpers
    {
        /// <summary>
        /// True only when the node's definition is an operation definition that passes the rules
        /// below; any other kind of definition is never inlined.
        /// </summary>
        public static bool CanInline(this INodeSymbol node)
        {
            return node.NodeDefinition is IOperationDefinitionSymbol operationDefinitionSymbol && operationDefinitionSymbol.CanInline();
        }

        /// <summary>
        /// Rejects definitions marked NeverInline, bound to a type, or with a dummy body. Of the
        /// rest, a body with no nodes can be inlined; one with exactly one node can be inlined only
        /// if that node is atomic and not a region; one with two or more nodes cannot.
        /// </summary>
        public static bool CanInline(this IOperationDefinitionSymbol nodeDefinition)
        {
            if (nodeDefinition.NeverInline)
                return false;

            if (nodeDefinition.IsBoundToType)
                return false;

            var body = nodeDefinition.Body;
            if (body.IsDummy())
                return false;

            // Definitions with a single literal node can always be inlined as well
            var nodes = body.Symbols.OfType<INodeSymbol>().Count();
            if (nodes == 0)
                return true;
            // Example: a body holding a single atomic, non-region node returns true; the same body
            // returns false if that node is a region.
            if (body.Symbols.OfType<INodeSymbol>().Count() == 1)
                return body.Symbols.OfType<INodeSymbol>().First() is { IsAtomic: true, IsRegion: false };
            return false;
        }

        /// <summary>
        /// Specialization happens only when InstanceType is a GenericTypeInstance and the result is
        /// a T; in every other case, including non-generic types, the unspecialized member is
        /// returned unchanged.
        /// </summary>
        public static T GetInstanceMember<T>(this IEmittedTypeDefinition type, T unspecializedMember) where T : class, ITypeDefinitionMember
        {
            var member = (type.InstanceType as GenericTypeInstance)?.SpecializeMember(unspecializedMember, type.Host.InternFactory) as T;
            if (member == null)
                member = unspecializedMember;
            return member;
        }

        /// <summary>
        /// Yields at most one attribute. When the type has an Element, it yields an element
        /// attribute whose TracingId named argument carries the element's identity as a uint
        /// constant; a type without an Element gets none.
        /// </summary>
        public static IEnumerable<ICustomAttribute> CreateAttributes(this IEmittedTypeDefinition typeDefinition)
        {
            if (typeDefinition.Element != null)
            {
                var host = typeDefinition.Host;
                yield return new CustomAttribute()
                {
                    Constructor = host.ElementAttributeCtor,
                    NamedArguments = new List<IMetadataNamedArgument>(1)
                    {
                        new MetadataNamedArgument()
                        {
                            ArgumentName = host.NameTable.GetNameFor("TracingId"),
                            ArgumentValue = new MetadataConstant()
                            {
                                Value = typeDefinition.Element.Identity,
                                Type = host.PlatformType.SystemUInt32,
                            },
                            Type = host.PlatformType.SystemUInt32
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Constant fields come first, then pin value fields; both kinds are static, and the static
        /// constructor block has an initialization case for each.
        /// </summary>
        public static IEnumerable<IFieldDefinition> CreateStaticFields(this IEmittedTypeDefinition typeDefinition)
        {
            // Constant support fields
            foreach (var field in typeDefinition.CreateConstantFields())
            {
                yield return field;
            }

            // "Read PinValues" support fields
            foreach (var field in typeDefinition.CreatePinValueFields())
            {
                yield return field;
            }
        }

        private static IEnumerable<IFieldDefinition> CreateConstantFields(this IEmittedTypeDefinition typeDefinition)
        {
            var compilation = typeDefinition.Compilation;
            // Constant pads are gathered through GetDeepPads from every operation body, and
            // Distinct drops a pad that is reached more than once, so it gets only one field. Pads
            // whose type has no CCI mapping, or is a compile-time constant type, get no field.
            var pads = typeDefinition.Operations.SelectMany(o => PatchAndDataflowHelpers.GetDeepPads(o.Body).Where(p => p.IsConstant)).Distinct();
            foreach (var pad in pads)
            {
                var type = compilation.GetCciType(pad.Type);
                if (type != null && !TypeHelper.IsCompileTimeConstantType(type))
                    yield return new PatchedFieldDefinition(typeDefinition, pad.Slot.Field, typeDefinition.NameProvider.GetUniqueName(pad.Name));
            }
        }

        private static IEnumerable<IFieldDefinition> CreatePinValueFields(this IEmittedTypeDefinition typeDefinition)
        {
            var compilation = typeDefinition.Compilation;
            foreach (var op in typeDefinition.Operations)
            {
                // Also add support for reading constants from the extern definition as this way it can be discovered from runtime
                var pads = op.Body.GetDescendents().OfType<IPinSymbol>().Where(p => p.IsInput && !p.IsConnected && p.Value.IsNotDummy());
                // Only unconnected input pins with a non-dummy value qualify. The field type is
                // derived from the value's CLR type, not from the pin's declared type, and values
                // of unmapped or compile-time constant types are skipped.
                foreach(var pad in pads)
                {
                    var clrType = pad.Value.Type;
                    var type = compilation.GetCciType(clrType);
                    if (type != null && !TypeHelper.IsCompileTimeConstantType(type))
                        yield return new PinValueFieldDefinition(typeDefinition, pad, type);
                }
            }
        }

        /// <summary>
        /// The static constructor is yielded first. For each operation, when runtime support is
        /// enabled on the type and tracing is enabled on the operation, a debug variant is created
        /// before the regular method so that the regular method can be given a reference to it;
        /// otherwise debugMethod stays null. Both names come from the operation's textual name,
        /// with DEBUG appended for the variant, and pass through the name provider to stay unique.
        /// </summary>
        public static IEnumerable<IMethodDefinition> CreateMethods(this IEmittedTypeDefinition typeDefinition)
        {
            // Operations
            var nameProvider = typeDefinition.NameProvider;
            yield return typeDefinition.CreateStaticConstructor();
            foreach (var staticOperation in typeDefinition.Operations)
            {
                IMethodDefinition debugMethod = null;
                IName name;
                if (typeDefinition.IsRuntimeSupportEnabled && staticOperation.IsTracingEnabled)
                {
                    name = nameProvider.GetUniqueName(staticOperation.GetNameForTextualCode() + "DEBUG");
                    yield return debugMethod = new PatchedStaticMethodDefinition(typeDefinition, staticOperation, true, null, name);
                }
                name = nameProvider.GetUniqueName(staticOperation.GetNameForTextualCode());
                yield return new PatchedStaticMethodDefinition(typeDefinition, staticOperation, false, debugMethod, name);
            }
        }

        /// <summary>
        /// Only static fields are bound here; instance fields get no slot in this scope.
        /// </summary>
        public static Scope CreateStaticScope(this IEmittedTypeDefinition typeDefinition)
        {
            var scope = new Scope(typeDefinition.Document, typeDefinition.NameProvider, typeDefinition.Compilation);
            foreach(var field in typeDefinition.Fields)
            {
                if (field.IsStatic)
                {
                    typeDefinition.BindField(scope, field);
                }
            }
            return scope;
        }

        /// <summary>
        /// One FieldSlot is shared under up to three keys: the field itself, the definition symbol
        /// for patched fields, and the pin for pin value fields. Lookups by any of these keys
        /// therefore resolve to the same storage.
        /// </summary>
        private static void BindField(this IEmittedTypeDefinition typeDefinition, Scope scope, IFieldDefinition field)
        {
            var fieldSlot = new FieldSlot(typeDefinition.Host, field, expressionNew: null);
            scope.Bind(field, fieldSlot);

            // Bind it to the LIR symbol if field of an emitted operation
            if (field is PatchedFieldDefinition emittedField)
            {
                scope.Bind(emittedField.DefinitionSymbol, fieldSlot);
            }

            // Bind it to the pin symbol if field is a Pin:Value field
            if (field is PinValueFieldDefinition pinValueField)
            {
                scope.Bind(pinValueField.Pin, fieldSlot);
            }
        }

        /// <summary>
        /// Produces a private static void .cctor whose body is a StaticConstructorBlock, so its
        /// statements are compiled only when something first reads them.
        /// </summary>
        private static IMethodDefinition CreateStaticConstructor(this IEmittedTypeDefinition typeDefinition)
        {
            var host = typeDefinition.Host;
            var compilation = typeDefinition.Compilation;

            // Constructor
            var constructor = new MethodDefinition()
            {
                CallingConvention = Microsoft.Cci.CallingConvention.Default,
                ContainingTypeDefinition = typeDefinition,
                InternFactory = host.InternFactory,
                IsCil = true,
                IsRuntimeSpecial = true,
                IsSpecialName = true,
                IsStatic = true,
                IsHiddenBySignature = true,
                Name = host.NameTable.Cctor,
                Type = host.PlatformType.SystemVoid,
                Visibility = TypeMemberVisibility.Private,
            };

            var methodBody = new SourceMethodBody(host, compilation.SourceLocationProvider, compilation.LocalScopeProvider)
            {
                Block = new StaticConstructorBlock(typeDefinition, constructor),
                LocalsAreZeroed = true,
                MethodDefinition = constructor,
            };

            constructor.Body = methodBody;
            return constructor;
        }

        // Represents constructor logic if applicable
        class StaticConstructorBlock : IBlockStatement
        {
            // The type this constructor belongs to
            private readonly IEmittedTypeDefinition FType;

            // The method definition we host off
            private readonly IMethodDefinition FStaticConstructor;

            // The compiled block for this method definition
            private IBlockStatement FBlock;

            public StaticConstructorBlock(IEmittedTypeDefinition type, IMethodDefinition staticConstructor)
            {
                this.FType = type;
                this.FStaticConstructor = staticConstructor;
            }

            /// <summary>
            /// Built once, on first access to any forwarded member, by CacheNoLock, and then kept
            /// in FBlock.
            /// </summary>
            private IBlockStatement Block => InterlockedHelper.CacheNoLock(ref this.FBlock, this.CreateBlock);

            /// <summary>
            /// Pushes a child of the type's static scope so that the static field slots bound there
            /// are visible, then appends one write per static field that needs initializing. Pin
            /// value fields get the value stored on their pin. Patched fields get their initial
            /// value or, when that value is dummy, the default for the member's type. Static fields
            /// of other kinds keep the zeroed value the runtime gives them.
            /// </summary>
            private IBlockStatement CreateBlock()
            {
                var expressionBuilder = new ExpressionBuilder(FType.Host, FStaticConstructor, null, FType.Compilation, FType.Document.DocumentSymbols, FType.ParameterMap); // No debug outputs

                // The scope consists of the static class scope & node context
                var scope = FType.StaticScope.Push(FStaticConstructor, null, FType.ParameterMap);
                var patchBuilder = new PatchBuilder(scope, null, FType.ParameterMap);

                // Set fields
                foreach (var field in FType.Fields)
                {
                    if (field.IsStatic)
                    {
                        var slot = scope.GetSlot(field);

                        // Set "PinValue" fields
                        if (field is PinValueFieldDefinition readPinValueField)
                        {
                            slot.WriteToBlock(scope, expressionBuilder.GetValueExpression(readPinValueField.Pin.Value, readPinValueField.Type), patchBuilder);
                            // continue skips the patched-field check, because this field has
                            // already been initialized as a pin value.
                            continue;
                        }

                        // Set value-type operation definition field
                        if (field is PatchedFieldDefinition patchedFieldDefinition)
                        {
                            var value = patchedFieldDefinition.MemberSymbol.InitialValue;
                            if (value.IsNotDummy())
                                slot.WriteToBlock(scope, expressionBuilder.GetValueExpression(value, field.Type), patchBuilder);
                            else
                                slot.WriteToBlock(scope, expressionBuilder.GetDefaultValueExpression(patchedFieldDefinition.MemberSymbol.Type), patchBuilder);
                        }
                    }
                }

                return scope.Block;
            }

            public IEnumerable<ILocation> Locations => Block.Locations;

            public IEnumerable<IStatement> Statements => Block.Statements;

            public bool UseCheckedArithmetic => Block.UseCheckedArithmetic;

            /// <summary>
            /// Visitors see this wrapper as the block statement, and reading its members through
            /// Block builds the real block on demand.
            /// </summary>
            public void Dispatch(ICodeVisitor visitor) => visitor.Visit(this);
        }
    }
}
