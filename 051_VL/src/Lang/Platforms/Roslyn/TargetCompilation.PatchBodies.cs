/*
 * Generates the C# body text for a patch or node operation inside the Roslyn code generator, along
 * with helpers that write type attributes and adapt an interface operation's pins to a concrete
 * operation's call. CompilePatchOrNodeBody uses a PatchCompiler to write statements into a rented
 * scratch builder. It then copies them into the caller's builder, wrapped in slot declarations,
 * slot disposal, a try/finally block or return statements, depending on how the state is stored
 * and whether the operation is Destroy. The argument-list helpers yield argument strings in
 * parameter order. consumedUserOutputs collects the user outputs that were forwarded directly, and
 * CanForwardReturn then excludes those outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.AppServices;
using VL.Core.CompilerServices;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;

namespace VL.Lang.Platforms.Roslyn
{
    partial class TargetCompilation : ITargetCompilation
    {
        partial class CodeGenerator
        {
        /// <summary>
        /// Patch statements go into a separate body builder first, so that slot declarations, a try
        /// block and the final state update can be placed around them in builder afterwards. When
        /// selfLocal is given, it names the variable holding the instance. It replaces this, and
        /// its state field is read or written.
        /// </summary>
        void CompilePatchOrNodeBody(
            AddedClass c,
            BoundOperation bo,
            IndentingStringBuilder builder,
            ThreadNameSyntaxGenerator nameGenerator,
            PatchState rootState,
            string tracerLocal = null,
            string selfLocal = null)
        {
            using (var pooledBody = IndentingStringBuilderPool.Rent())
            {
                var body = pooledBody.Value;

                // A static type gets a fresh state kept on the stack, so its slots become locals
                // declared before the body. An instance type works directly on rootState.
                var state = c.Type.IsStatic ? rootState.NewStateOnStack() : rootState;
                // Only non-static class types write fields as they go. In all other cases
                // assignments stay pending until AppendReturnAssignments flushes them with
                // UpdateInstance.
                var writeFieldsImmediately = c.Type.Kind.HasFlagFast(ElementKind.ClassType) && !c.Type.IsStatic;
                var isInitializer = bo.Operation.IsStatic && bo.Operation is LayerOperationDefinitionSymbol;
                // Both expressions are null for static types. Without a selfLocal, the receiver is
                // this.
                var targetExpr = !c.Type.IsStatic ? nameGenerator.GetQualifiedTypeExpression(c.Type, TargetTypeKind.AbstractClass, false, adaptiveInterfaceClassParameterName) : null;
                var selfExpr = c.Type.IsStatic ? null : (selfLocal ?? ThisExpression());

                // Create the patch compiler
                var patchCompiler = new PatchCompiler(
                    nameGenerator,
                    body,
                    state: state,
                    sharedExpressions: bo.BoundExpressions,
                    witness: bo.Witness,
                    createChildContexts: bo.CreateSubContexts,
                    path: (targetExpr, selfExpr),
                    tracerLocal: tracerLocal)
                {
                    WriteFieldsImmediately = writeFieldsImmediately,
                    Operation = bo.Operation
                };

                // Ignore static slots - they're always written from the patch
                var relevantSlots = state.Slots.Values.Where(f => !f.IsStatic);
                // An initializer is a static layer operation definition. It must leave every
                // non-static slot with a value, either before the patch statements or in the flush
                // after them.
                if (isInitializer)
                {
                    // The new private state object is stored in self's state field before any slot
                    // is written.
                    if (selfLocal is not null)
                    {
                        // Use ObjectInitializer for initializers
                        body.AppendLocalDeclarationStatement(
                            state.LocalName,
                            ObjectCreationExpression(state.GetPrivateTypeExpression()));

                        // no need to call GetTargetState - this is an initializer
                        body.AppendAssignmentStatement(
                            MemberAccessExpression(selfLocal, stateFieldName),
                            state.Instance);
                    }

                    // Slots with no initializer of their own get a default value up front only
                    // when the patch contains a fragment whose process node is this node, or
                    // contains a dataflow node.
                    var hasPatch = bo.Patch != null && bo.Patch.FloodedSymbols.Any(s =>
                    {
                        if ((s is IFragmentSymbol f && f.Process.NodeDefinition.IsThisNode())
                        || (s is INodeSymbol n && IsDataflowNode(n)))
                            return true;

                        return false;
                    });

                    foreach (var slot in relevantSlots)
                    {
                        // Unmanaged slots and slots marked InitEarly are written before the patch
                        // statements are generated. Managed slots without InitEarly wait for the
                        // flush below.
                        if (!slot.IsManaged || slot.InitEarly)
                        {
                            var initializer = slot.Initializer?.Invoke();
                            if (initializer is null && hasPatch)
                            {
                                if (slot.Type.IsRecursive(compilation))
                                {
                                    initializer = DefaultExpression(nameGenerator.GetTypeExpression(slot.Type));
                                }
                                else
                                {
                                    initializer = nameGenerator.GetDefaultExpression(slot.Type, bo.Witness, body).Expression;
                                }
                            }
                            if (initializer != null)
                                patchCompiler.WriteSlot(slot, initializer);
                        }
                    }
                }
                else
                {
                    // An ordinary operation reads its state back from self's state field. Without
                    // a selfLocal, an instance type whose object flavour tracks types first emits
                    // a call to __CheckOutdated__.
                    if (selfLocal is not null)
                    {
                        body.AppendLocalDeclarationStatement(
                            state.LocalName,
                            state.Restore(MemberAccessExpression(selfLocal, stateFieldName), selfLocal));
                    }
                    else if (!c.Type.IsStatic && vlObjectFlavour.HasTypeTracking())
                    {
                        body.AppendExpressionStatement(
                           InvocationExpression(nameGenerator.CachedIdentifierName("__CheckOutdated__")));
                    }
                }

                // Write the patch
                if (bo.Patch != null)
                {
                    patchCompiler.GeneratePatchStatements(bo.Patch, annotate: true);
                }

                if (isInitializer)
                {
                    // Flush remaining slots that have not been written (not needed by output pins)
                    foreach (var slot in relevantSlots)
                    {
                        // State.Assignments holds the slots already written, so only slots the
                        // patch left unassigned are filled here.
                        if (!state.Assignments.ContainsKey(slot))
                        {
                            var initializer = slot.Initializer?.Invoke();

                            if (initializer is null)
                            {
                                // don't initialize managed slots - don't want to instantiate all resources 
                                if (slot.IsManaged && slot.Type.IsObject())
                                    continue;

                                // For a recursive slot type the plain default(T) expression is
                                // used instead of the generator's default expression. The same
                                // choice is made in the early-write loop above.
                                if (slot.Type.IsRecursive(compilation))
                                {
                                    initializer = DefaultExpression(nameGenerator.GetTypeExpression(slot.Type));
                                }
                                else
                                {
                                    initializer = nameGenerator.GetDefaultExpression(slot.Type, bo.Witness, body).Expression;
                                }
                            }

                            patchCompiler.WriteSlot(slot, initializer);
                        }
                    }
                }
                else
                {
                    // For non-initializers with on-stack state, the initializer of each needed
                    // slot is invoked and its result discarded. Only the call itself matters here.
                    if (state.IsOnStack)
                        foreach (var slot in relevantSlots)
                        {
                            if (slot.IsNeeded)
                                slot.Initializer?.Invoke();
                        }
                }

                // Generate output statements with local variables
                patchCompiler.AppendNeededLocalVariables(builder, bo.Operation, selfLocal);

                // in this scope, write to output locals
                foreach (var pinDefinition in Helpers.GetOutputs(bo.Operation))
                {
                    // Each declared output pin is matched to a patch output by Name. If the patch
                    // has no such output, or there is no patch, the pin gets the type's default
                    // expression.
                    var pinName = pinDefinition.MetadataName;
                    var patchOutput = bo.Patch?.Outputs.FirstOrDefault(p => p.Name == pinDefinition.Name);
                    var expression = patchOutput != null ?
                        patchCompiler.GetExpression(patchOutput) :  // Get the already written expression
                        nameGenerator.GetDefaultExpression(pinDefinition.Type, bo.Witness, body).Expression;  // Fallback to default init

                    body.AppendAssignmentStatement(
                        nameGenerator.CachedIdentifierName(pinName), 
                        expression);
                }

                // Destroy on a type with a self variable or managed non-static slots gets special
                // handling. The body and return are wrapped in try/finally, so disposal runs even
                // when the body throws. The early return skips the regular path below, so on-stack
                // slots are not declared as locals here.
                if (bo.Operation.IsBoundToType && bo.Operation.Name == NameAndVersion.Destroy)
                {
                    // We don't need to declare the locals here...
                    var hasUsedManagedSlots = selfLocal != null || state.Slots.Values.Any(s => s.IsManaged && !s.IsStatic);
                    if (hasUsedManagedSlots)
                    {
                        using (builder.BeginTryStatement())
                        {
                            builder.AppendContent(body, true);
                            AppendReturnAssignments(builder);
                        }
                        using (builder.BeginFinallyStatement())
                        {
                            // With a self variable, disposal goes through CompilationHelper on
                            // self's state field. Otherwise the state disposes its own managed
                            // slots.
                            if (selfLocal is not null)
                            {
                                builder.AppendExpressionStatement(
                                    InvocationExpression(
                                        MemberAccessExpression(
                                            nameGenerator.GetTypeExpression(typeof(CompilationHelper)),
                                            "ShieldedDisposeForManagedFields"),
                                        Argument(MemberAccessExpression(selfLocal, stateFieldName))));
                            }
                            else
                            {
                                state.DisposeManagedSlots(builder);
                            }
                        }
                        return;
                    }
                }

                // On-stack slots are declared before the body and their managed slots disposed
                // after it, and only then is the return written. Instance state needs neither
                // step.
                if (state.IsOnStack)
                {
                    state.DeclareSlotsAsLocals(builder);
                    builder.AppendContent(body, true);
                    state.DisposeManagedSlots(builder);
                    AppendReturnAssignments(builder);
                }
                else
                {
                    builder.AppendContent(body, true);
                    AppendReturnAssignments(builder);
                }

                // Static types return the value bound to the return pin, or the type's default
                // when the patch has no such pin or no bound expression. Instance types return the
                // state object, or a void return if there is no return type.
                void AppendReturnAssignments(IndentingStringBuilder builder)
                {
                    if (c.Type.IsStatic)
                    {
                        if (bo.ReturnType != null)
                        {
                            // The return output is the output pin carrying the return modifier,
                            // looked up in the patch outputs by Name.
                            var returnOutput = bo.Operation.Outputs.Where(p => p.Modifier == ParameterModifier.@return).FirstOrDefault();
                            var returnPin = bo.Patch?.Outputs.FirstOrDefault(p => p.Name == returnOutput.Name);
                            var expression = returnPin != null ? bo.BoundExpressions.ValueOrDefault(returnPin) : null;
                            if (expression == null)
                                expression = nameGenerator.GetDefaultExpression(returnOutput.Type, bo.Witness, builder).Expression;

                            builder.AppendReturnStatement(expression);
                        }
                        else
                        {
                            builder.AppendReturnStatement(null);
                        }
                    }
                    else
                    {
                        var stateExpr = selfLocal ?? state.Instance;

                        // When fields were not written immediately and assignments are pending,
                        // UpdateInstance emits the update and supplies the expression to return.
                        if (!patchCompiler.WriteFieldsImmediately && state.HasPendingAssignments)
                            stateExpr = state.UpdateInstance(builder, isInitializer, selfLocal);

                        // Assignments are cleared after each emission. This matters because the
                        // Destroy branch and the regular path each emit a return through this
                        // function.
                        state.ClearAssignments();

                        if (bo.ReturnType != null)
                            builder.AppendReturnStatement(stateExpr);
                        else
                            builder.AppendReturnStatement(null);
                    }
                }
            }
        }

        /// <param name="abstractBaseType">The name of generated abstract base type</param>
        /// <param name="adaptiveType">The type recorded in the adaptive type attribute</param>
        void AppendTypeAttributes(IndentingStringBuilder builder, ThreadNameSyntaxGenerator nameGenerator, IConcreteTypeSymbol type, string abstractBaseType = null, string adaptiveType = null)
        {
            // SerializableAttribute is always added. A generated abstract base type also gets
            // PrivateImplAttribute in place of naming and custom attributes, and
            // AdaptiveTypeAttribute is added when adaptiveType is given.
            nameGenerator.AppendElementAttribute(builder, type);

            builder.AppendLine($"[{HandleType(typeof(SerializableAttribute))}]");

            if (abstractBaseType != null)
            {
                builder.AppendLine($"[{HandleType(typeof(PrivateImplAttribute))}]");
            }
            else
            {
                nameGenerator.AppendNamingAttributes(builder, type, false);
                nameGenerator.AppendCustomAttributes(builder, type);
            }

            if (adaptiveType != null)
            {
                builder.AppendLine($"[{HandleType(typeof(AdaptiveTypeAttribute))}(typeof({adaptiveType}))]");
            }
        }

        string GetDocSymbolExpression(DocSymbols d, string basePath)
        {
            // The document path becomes a string literal relative to basePath.
            return LiteralExpression(PathUtils.GetRelativePath(basePath, d.FilePath));
        }

        static bool IsMatchingImplementation(IOperationDefinitionSymbol operation, IOperationDefinitionSymbol interfaceOperation)
        {
            // Operations match by Name only: the operation must be bound to a type and must not be
            // marked unused. Pins and types are not compared.
            return operation.IsBoundToType && operation.Name == interfaceOperation.Name && !operation.IsUnused;
        }

        bool CanForwardReturn(IPinDefinitionSymbol pin, HashSet<IPinDefinitionSymbol> consumedUserOutputs, ITypeSymbol originalReturnType)
        {
            // A pin can carry the return value only if it was not already forwarded as an out
            // argument and its type connects to the original return type within the document's
            // default scope.
            return !consumedUserOutputs.Contains(pin) && pin.Type.CanConnectToSink(originalReturnType, false, documentSymbol.DefaultScope);
        }

        bool CanConnectToReturnType(IConcreteTypeSymbol type, ITypeSymbol originalReturnType)
        {
            return type.CanConnectToSink(originalReturnType, false, documentSymbol.DefaultScope);
        }

        /// <summary>
        /// Yields the non-state inputs by metadata name and then the out outputs prefixed with out,
        /// each in declaration order. For example, inputs (state, A, B) and outputs (out X, return
        /// R) give "A", "B", "out X".
        /// </summary>
        IEnumerable<string> GetInterfaceOperationArgumentList(IOperationDefinitionSymbol interfOp)
        {
            // Forward all input pins of the interface function in the original order
            foreach (var input in interfOp.Inputs)
            {
                // Don't connect state flow here
                if (input.IsState)
                    continue;

                yield return input.MetadataName;
            }

            foreach (var output in interfOp.Outputs)
            {
                if (output.Modifier != ParameterModifier.@out)
                    continue;

                yield return $"out {output.MetadataName}";
            }
        }

        /// <summary>
        /// Builds the argument list for calling the user operation from inside the interface
        /// operation. Its arguments follow the user operation's pin order, not the interface's.
        /// </summary>
        IEnumerable<string> GetConcreteOperationCaptureArgumentList(
            IOperationDefinitionSymbol userOp,
            IOperationDefinitionSymbol interfOp,
            HashSet<IPinDefinitionSymbol> consumedUserOutputs,
            ThreadNameSyntaxGenerator nameGenerator,
            IndentingStringBuilder builder)
        {
            foreach (var input in userOp.Inputs)
            {
                // Skip state
                if (input.IsState)
                    continue;

                // Find the parameter in the interface function with the same name
                var matchingInterfParam = interfOp.Inputs
                    .FirstOrDefault(p => !p.IsState && p.Name == input.Name);

                // If found forward it
                if (matchingInterfParam != null)
                {
                    // Forward the input
                    string connector = matchingInterfParam.MetadataName;

                    // Call implicit converter only if type differs
                    if (!matchingInterfParam.Type.Equals(input.Type))
                    {
                        // The interface value passes through a converter only when the types are
                        // not equal. For example, an interface input "A" of another type becomes
                        // the converted expression, while an equal type passes "A" unchanged.
                        connector = nameGenerator.Convert(matchingInterfParam.Type, input.Type, connector);
                    }
                    yield return connector;
                }
                else
                {
                    // Use formal parameter
                    yield return GetFormalArgument(input.Type, builder);
                }
            }

            // Return outputs: we can use the passed in user outputs, but should use
            // a) real out parameters
            // b) formal parameters (so writes go nowhere)
            foreach (var output in userOp.Outputs)
            {
                // Only out outputs take an argument position. Return outputs are left out, and
                // CanForwardReturn handles them.
                if (output.Modifier != ParameterModifier.@out)
                    continue;

                var matchingOutput = interfOp.Outputs
                    .FirstOrDefault(p => p.Modifier == ParameterModifier.@out &&
                         p.Name == output.Name);

                // Kind of matching concrete output is available and if type matches we can forward it
                if (matchingOutput != null && matchingOutput.Type.Equals(output.Type))
                {
                    // A forwarded output is recorded as consumed, so it cannot also be chosen as
                    // the forwarded return value.
                    consumedUserOutputs.Add(output);
                    yield return $"out {matchingOutput.MetadataName}";
                }
                else
                {
                    // Use formal parameter
                    yield return $"out {HandleType(output.Type)} out_{output.MetadataName}";
                }
            }
        }
    }
    }
}
