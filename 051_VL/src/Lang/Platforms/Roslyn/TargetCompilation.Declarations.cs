/*
 * Emits C# source text for the declarations of VL types and operations: abstract adaptive base
 * classes and interfaces, classes that hold patch state, constructors, and the program methods of
 * each operation, all appended to the shared `builder`. `AppendProgramPatch` is the main entry. It
 * registers a patch's slots, emits each operation through `AppendProgramOperation`, and then emits
 * the fields or state classes for those slots along with any inlays. The slot set on `PatchState`
 * is shared by all these steps and can grow while operation bodies are generated, so the field
 * declarations are written after the operations. When tracing or debugging is on, each operation
 * gets a second "__TRACE__" method that the normal method calls whenever a tracer is registered.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Editing;
using Microsoft.CodeAnalysis.Text;
using Stride.Core.Mathematics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.AppServices.Hotswap;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;

namespace VL.Lang.Platforms.Roslyn
{
    partial class TargetCompilation : ITargetCompilation
    {
        private sealed partial class CodeGenerator
        {
            /// <summary>
            /// Emits a protected override method named by `readPropertyMethodName` that takes a
            /// string `key` and returns object. Its expression body hands the lookup to
            /// `__Program.__ReadProperty__`, passing the current instance along with the key.
            /// </summary>
            internal void AppendGetSlotMethod()
            {
                var parameter = Parameter("key", nameGenerator.GetTypeExpression(typeof(string)));
                builder.AppendMethodDeclaration(readPropertyMethodName, new[] { parameter }, returnType: nameGenerator.GetTypeExpression(typeof(object)), accessibility: Accessibility.Protected,
                    modifiers: DeclarationModifiers.Override);
                builder.AppendLine(" => __Program.__ReadProperty__(this, key);", false);
            }

            /// <summary>
            /// Emits a public abstract class for the type, derived from `VLObjectProgram&lt;T&gt;`
            /// with `T` set to the type's instance type. Inside it goes one abstract instance
            /// method per operation, Destroy included, plus abstract With and ReadProperty methods.
            /// </summary>
            internal void AppendAdaptiveInterfaceDeclaration(IConcreteTypeSymbol type)
            {
                // The open generic `VLObjectProgram<>` is closed over the instance type of `type`,
                // so the emitted base class matches that type's own parameters.
                var vlObjectType = ((IConcreteTypeSymbol)platformTypes.GetTypeSymbol(typeof(VLObjectProgram<>))).CreateInstance(new[] { type.GetInstanceType() });
                
                builder.AppendClassDeclaration(
                    name: nameGenerator.GetTypeName(type, TargetTypeKind.AbstractProgramClass), 
                    typeParameters: nameGenerator.GetTypeParameters(type, true),
                    accessibility: Accessibility.Public,
                    modifiers: DeclarationModifiers.Abstract,
                    baseTypes: new[] { nameGenerator.GetTypeExpression((VL.Lang.Symbols.ITypeSymbol)vlObjectType) },
                    attributes: null,
                    constraintClauses: nameGenerator.GetTypeConstraints(type)
                );

                using (var _ = builder.BeginCodeBlock())
                {
                    // Each abstract method takes an explicit self parameter whose type is the
                    // class expression, named after `adaptiveInterfaceClassParameterName`; the
                    // same expression is used for self in the With and ReadProperty declarations
                    // below.
                    var interfaceType = nameGenerator.GetTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName);

                    // `GetOperationsWithDestroy` returns a pooled list, and the `using` gives it
                    // back once the loop has finished.
                    using var operations = GetOperationsWithDestroy(type);
                    foreach (var operation in operations.Value)
                    {
                        var methodName = nameGenerator.GetInstanceMethodName(operation);
                        // `DeclarationModifiers.Abstract` together with a null body means the
                        // declaration ends at the signature, so a semicolon is added right after
                        // it.
                        nameGenerator.AppendMethodDeclaration(builder, operation, methodName, DeclarationModifiers.Abstract, null, selfParameterName, interfaceType, false, false);
                        builder.AppendSemicolonAndNewLine();
                    }

                    AppendAbstractWithNoCreationMethodDeclaration(type);

                    AppendAbstractReadPropertyDeclaration(type);
                }
            }

            /// <summary>
            /// Declares the abstract With method, which takes self and a read-only string-to-object
            /// dictionary of values and returns an `IVLObject`; it has no body.
            /// </summary>
            internal void AppendAbstractWithNoCreationMethodDeclaration(IConcreteTypeSymbol type)
            {
                var selfParameter = Parameter(selfParameterName, nameGenerator.GetTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName));
                var valuesParameter = Parameter("values", nameGenerator.GetTypeExpression(typeof(IReadOnlyDictionary<string, object>)));

                builder.AppendMethodDeclaration(withMethodName, new[] { selfParameter, valuesParameter }, 
                    returnType: nameGenerator.GetTypeExpression(typeof(IVLObject)), accessibility: Accessibility.Public,
                    modifiers: DeclarationModifiers.Abstract);
                builder.AppendSemicolonAndNewLine();
            }

            /// <summary>
            /// Declares the abstract ReadProperty counterpart: self plus a string `key`, returning
            /// object, matching the override that `AppendGetSlotMethod` emits.
            /// </summary>
            internal void AppendAbstractReadPropertyDeclaration(IConcreteTypeSymbol type)
            {
                var selfParameter = Parameter(selfParameterName, nameGenerator.GetTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName));
                var keyParameter = Parameter("key", nameGenerator.GetTypeExpression(typeof(string)));

                builder.AppendMethodDeclaration(readPropertyMethodName, new[] { selfParameter, keyParameter }, returnType: nameGenerator.GetTypeExpression(typeof(object)), accessibility: Accessibility.Public,
                    modifiers: DeclarationModifiers.Abstract);
                builder.AppendSemicolonAndNewLine();
            }

            /// <summary>
            /// Emits a public interface named "IAdaptive" plus the operation's metadata name,
            /// marked with `AdaptiveInterfaceAttribute`, that carries the operation's type
            /// parameters and constraints and has one static abstract method with the operation's
            /// signature.
            /// </summary>
            internal void AppendAdaptiveInterfaceDeclarations(IOperationDefinitionSymbol operation)
            {
                var typeParameters = operation.TypeParameters.Select(p => p.MetadataName);
                builder.AppendInterfaceDeclaration("IAdaptive" + operation.MetadataName, typeParameters, Accessibility.Public,
                    baseTypes: null, attributes: new[] { nameGenerator.GetAttribute(typeof(AdaptiveInterfaceAttribute), null, null) },
                    constraintClauses: nameGenerator.GetTypeConstraints(operation.TypeParameters));

                // The code block is closed only when the method returns, after the single member
                // has been written.
                using var _ = builder.BeginCodeBlock();

                // Parameters are all inputs followed by the outputs that have the `out` modifier.
                // An input gets `RefKind.None` and each of those outputs gets `RefKind.Out`, so an
                // operation with inputs a, b and out-output c gives (a, b, out c). Each parameter
                // carries its pin attribute.
                var parameters = operation.Inputs.Concat(operation.Outputs.Where(p => p.Modifier == ParameterModifier.@out))
                    .Select(p => Parameter(p.MetadataName, HandleType(p.Type), p.IsInput ? RefKind.None : RefKind.Out,
                        attributes: new[] { nameGenerator.GetPinAttribute(p) })
                    );
                // The first output marked `return` becomes the return type. If there is none,
                // `FirstOrDefault` yields null and the method is declared without one.
                var returnType = operation.Outputs.Where(p => p.Modifier == ParameterModifier.@return).Select(p => HandleType(p.Type)).FirstOrDefault();

                nameGenerator.AppendElementAttribute(builder, operation);
                nameGenerator.AppendNamingAttributes(builder, operation, true);

                // `Accessibility.NotApplicable` emits no access keyword, and the member is
                // declared static abstract.
                builder.AppendMethodDeclaration(operation.MetadataName, parameters, returnType: returnType, accessibility: Accessibility.NotApplicable, modifiers: DeclarationModifiers.Static | DeclarationModifiers.Abstract);
                builder.AppendSemicolonAndNewLine();
            }

            /// <summary>
            /// Emits a sealed, serializable class that stores a patch state. It implements the
            /// interfaces of the state's type and has one field per slot, a public parameterless
            /// constructor, a copy constructor and, when applicable, a Dispose method.
            /// </summary>
            internal void AppendPatchStateType(PatchState state)
            {
                // Everything below runs inside the scope returned by `PrepareForEmit`, which is
                // disposed only after the whole class has been written.
                using (state.PrepareForEmit())
                {
                    var type = state.GetTypeSymbol();

                    builder.AppendClassDeclaration(
                        name: nameGenerator.GetTypeName(type, TargetTypeKind.Class),
                        typeParameters: nameGenerator.GetTypeParameters(type, true),
                        accessibility: Accessibility.NotApplicable,
                        modifiers: DeclarationModifiers.Sealed,
                        baseTypes: type.Interfaces.Select(i => nameGenerator.GetTypeExpression((VL.Lang.Symbols.ITypeSymbol)i)),
                        attributes: new[] { ApplyAttribute(typeof(SerializableAttribute), null) },
                        constraintClauses: nameGenerator.GetTypeConstraints(type)
                    );

                    using var _ = builder.BeginCodeBlock();

                    // Fields are declared first, so the copy constructor emitted below refers to
                    // members that the class already declares.
                    foreach (var slot in state.Slots.Values)
                    {
                        slot.AppendAsFieldDeclaration(builder);
                    }

                    // Constructor
                    builder.AppendConstructorDeclaration(
                        containingTypeName: type.MetadataName,
                        parameters: null,
                        accessibility: Accessibility.Public,
                        modifiers: default,
                        attributes: null,
                        initializer: null);
                    // Adds a second constructor that copies each non-static slot from an instance
                    // of the same class. It has no base initializer because `isVLObject` is false.
                    AppendConstructorBody(type.MetadataName, state, TargetTypeKind.Class, isVLObject: false, emitWithIndirection: false);


                    // Dispose is emitted only when `Disposable` is listed among the type's direct
                    // supertypes; inherited indirectly does not count.
                    if (type.DirectSuperTypes.Contains(platformTypes.Disposable))
                    {
                        // The `IDisposable` type expression passed as the last argument ties the
                        // Dispose method to that interface, and its body disposes the slots the
                        // state treats as managed.
                        builder.AppendMethodDeclaration("Dispose", null, null, null, Accessibility.NotApplicable, default, null, null,
                            nameGenerator.GetTypeExpression(typeof(IDisposable)));
                        using (builder.BeginCodeBlock())
                        {
                            state.DisposeManagedSlots(builder);
                        }
                    }
                }
            }

            /// <summary>
            /// Emits a public static partial class for the type and fills it through
            /// `AppendProgramPatch`, using a fresh `PatchState`, no patch symbol, tracing off and
            /// no overrides.
            /// </summary>
            internal void AppendPublicVLObjectProgramDeclaration(IConcreteTypeSymbol type)
            {
                var state = PatchState.New(nameGenerator, type);

                var typeName = nameGenerator.GetTypeName(type, TargetTypeKind.Class);

                builder.AppendClassDeclaration(
                    name: typeName,
                    typeParameters: nameGenerator.GetTypeParameters(type, true),
                    accessibility: Accessibility.Public,
                    modifiers: DeclarationModifiers.Static | DeclarationModifiers.Partial
                );

                // The class body stays open until the method returns, so all program members land
                // inside it.
                using var _ = builder.BeginCodeBlock();

                using var operations = GetOperationsWithDestroy(type);
                AppendProgramPatch(type, typeName, state, patch: null, operations.Value, tracingEnabled: false, isOverride: false, attachAttributes: true);
            }

            /// <summary>
            /// Emits only a public parameterless constructor that chains to `base()`.
            /// </summary>
            internal void AppendPublicAbstractVLObjectBindingPatch(string typeName)
            {
                builder.AppendConstructorDeclaration(
                    containingTypeName: typeName,
                    parameters: null,
                    accessibility: Accessibility.Public,
                    modifiers: default,
                    attributes: null,
                    initializer: "base()");
            }

            /// <summary>
            /// Emits a public constructor taking a `NodeContext` and a `uint` identity, and
            /// forwards both to the base constructor in that same order.
            /// </summary>
            internal void AppendProgramConstructor(string typeName)
            {
                // Both lists are pooled and returned when the method exits. Parameters and
                // arguments are added in pairs so that position i in one list lines up with
                // position i in the other.
                using var parameters = Pooled.GetList<string>();
                using var arguments = Pooled.GetList<string>();

                parameters.Add(Parameter(contextParameterName, HandleType(typeof(NodeContext))));
                arguments.Add(Argument(nameGenerator.CachedIdentifierName(contextParameterName)));

                parameters.Add(Parameter(identityParameterName, HandleType(typeof(uint))));
                arguments.Add(Argument(nameGenerator.CachedIdentifierName(identityParameterName)));

                builder.AppendConstructorDeclaration(
                   containingTypeName: typeName,
                   parameters.Value,
                   accessibility: Accessibility.Public,
                   modifiers: default,
                   attributes: null,
                   initializer: "base(" + ArgumentList(arguments.Value) + ")");
            }

            /// <summary>
            /// Emits a copy constructor whose first parameter, "other", has the state's own type.
            /// It then assigns each non-static slot from other to this, in the order the slots are
            /// enumerated.
            /// </summary>
            internal void AppendConstructorBody(string typeName, PatchState state, TargetTypeKind targetTypeKind, bool isVLObject, bool emitWithIndirection)
            {
                using var arguments = Pooled.GetList<string>();
                using var parameters = Pooled.GetList<string>();

                var otherParameter = nameGenerator.CachedIdentifierName(otherParameterName);
                parameters.Add(Parameter(otherParameterName, nameGenerator.GetTypeExpression(state.GetTypeSymbol(), targetTypeKind, false, adaptiveInterfaceClassParameterName)));
                arguments.Add(Argument(otherParameter));

                // The non-short-circuit `&` needs both flags to be true. Only then is an extra
                // object-typed state parameter added and passed to the base constructor after
                // other.
                if (isVLObject & emitWithIndirection)
                {
                    parameters.Add(Parameter(stateParameterName, nameGenerator.GetTypeExpression((VL.Lang.Symbols.ITypeSymbol)platformTypes.Object)));
                    arguments.Add(Argument(nameGenerator.CachedIdentifierName(stateParameterName)));
                }

                // The base initializer, which receives other and possibly state, is emitted only
                // for VL objects; for a plain state class the constructor has no initializer. The
                // `using` keeps the constructor body open until the assignments below have been
                // written.
                using var ctor = builder.BeginConstructorDeclaration(
                    containingTypeName: typeName,
                    parameters.Value,
                    accessibility: Accessibility.Public,
                    modifiers: default,
                    attributes: null,
                    initializer: isVLObject ? "base(" + ArgumentList(arguments.Value) + ")" : null);

                var thisExpression = ThisExpression();
                foreach (var slot in state.Slots.Values)
                {
                    // Static slots belong to the type rather than to an instance, so they are not
                    // copied.
                    if (!slot.IsStatic)
                        builder.AppendContent(AssignmentStatement(MemberAccessExpression(thisExpression, slot.Identifier), MemberAccessExpression(otherParameter, slot.Identifier)), false);
                }
            }

            /// <summary>
            /// Generates every member for a type's program. It emits each operation, regenerating
            /// the lifecycle operations when they add instance slots, then the slot fields or state
            /// classes, the needed sub-state classes and the inlays.
            /// </summary>
            internal void AppendProgramPatch(IConcreteTypeSymbol type, string typeName, PatchState state,
                IPatchSymbol patch, List<IOperationDefinitionSymbol> operations, bool tracingEnabled, bool isOverride, bool attachAttributes = true)
            {
                // `AddedClass` is passed by `ref` to each operation emitter, so any change an
                // emitter makes to the context is seen by the operations emitted after it.
                var context = default(AddedClass);
                context.TracingEnabled = tracingEnabled;
                context.Type = type;
                context.IsOverride = isOverride;
                context.State = state;

                if (patch is not null)
                {
                    // The patch's own slots are registered before any operation is emitted, so
                    // every body sees them. When `patch` is null, only the slots that the
                    // operations create are present.
                    foreach (var slot in patch.GetSlots())
                    {
                        context.State.GetOrCreateSlot(slot, witnessParameter: null);
                    }
                }

                using var otherOperations = Pooled.GetList<IOperationDefinitionSymbol>();
                foreach (var operation in operations)
                {
                    // Create, CreateDefault and Destroy bound to the type are held back and
                    // emitted last, after every other operation has had the chance to add its
                    // instance slots.
                    if (operation.IsBoundToType && (operation.Name == NameAndVersion.Create || operation.Name == NameAndVersion.CreateDefault || operation.Name == NameAndVersion.Destroy))
                    {
                        otherOperations.Add(operation);
                        continue;
                    }

                    AppendProgramOperation(operation, attachAttributes, ref context);
                }

                // We need to codegen for specific operations again if the number of instance slots changed
                var instanceSlotCount = context.State.InstanceSlotCount;
                // The builder's length and current line are recorded before the lifecycle
                // operations are written, so their text can be cut off again.
                var savedGeneratedLength = builder.Length;
                var currentLine = builder.CurrentLine;

                foreach (var operation in otherOperations.Value)
                {
                    AppendProgramOperation(operation, attachAttributes, ref context);
                }

                // For example, if the other operations left 3 instance slots and emitting Create
                // raised the count to 4, the text just written is removed and all held-back
                // operations are emitted again with 4 slots known. This regeneration happens at
                // most once.
                if (context.State.InstanceSlotCount > instanceSlotCount)
                {
                    builder.Remove(savedGeneratedLength, currentLine);
                    foreach (var operation in otherOperations.Value)
                    {
                        AppendProgramOperation(operation, attachAttributes, ref context);
                    }
                }

                // Codegen for all the nested patch states
                if (context.State.IsNested)
                {
                    // A nested state gets its own class holding the slot fields. Otherwise the
                    // fields go straight into the class being built.
                    AppendPatchStateType(context.State);
                }
                else
                {
                    foreach (var slot in context.State.Slots)
                    {
                        slot.Value.AppendAsFieldDeclaration(builder);
                    }
                }

                foreach (var nestedState in context.State.SubStates)
                {
                    // Sub-states that are not needed produce no class.
                    if (!nestedState.IsNeeded)
                        continue;

                    AppendPatchStateType(nestedState);
                }

                // Codegen for inlays
                if (context.State.PatchInlays.Count > 0)
                {
                    // A single generator is shared by all inlays, and they are emitted in list
                    // order.
                    var generator = new PatchInlayCodeGenerator(nameGenerator, documentSymbol, context.Type, vlObjectFlavour, context.TracingEnabled);
                    for (int i = 0; i < context.State.PatchInlays.Count; i++)
                    {
                        generator.Generate(builder, context.State.PatchInlays[i]);
                    }
                }
            }

            /// <summary>
            /// Emits the program method for one operation and, when debugging applies, a trace twin
            /// of it. Both get the same top-level patch id.
            /// </summary>
            internal void AppendProgramOperation(IOperationDefinitionSymbol operation, bool attachAttributes, ref AddedClass context)
            {
                var operationPatch = operation.GetPatch(compilation);

                var createSubContexts = operation is OperationDefinitionSymbol { IsAutoGenerated: false };

                // Debug output is on when tracing is enabled for the context, or when the
                // operation's patch is marked debug and the flavour is not an export flavour. A
                // null patch with tracing off means no debug output.
                var debug = context.TracingEnabled || operationPatch is not null && operationPatch.IsDebug && !VLObjectFlavourHelpers.IsExport(vlObjectFlavour);
                AppendProgramOperation(operation, operationPatch, debug, isTraceMethod: false, GetTopLevelPatchId(context.Type, operation), createSubContexts, context.IsOverride, attachAttributes, ref context);

                if (debug)
                {
                    // The trace twin is never an override and gets no attributes, so only the
                    // normal method carries the public signature metadata.
                    AppendProgramOperation(operation, operationPatch, debug, isTraceMethod: true, GetTopLevelPatchId(context.Type, operation), createSubContexts, isOverride: false, attachAttributes: false, context: ref context);
                }
            }

            /// <summary>
            /// Writes a single method: its declaration, then a body that either compiles the patch
            /// directly or first hands off to the trace method. The flags decide which of these
            /// forms is emitted.
            /// </summary>
            internal void AppendProgramOperation(IOperationDefinitionSymbol operation, IPatchSymbol patch, bool methodTracingEnabled, bool isTraceMethod, uint topLevelPatchId, bool createSubContexts, 
                bool isOverride, bool attachAttributes, ref AddedClass context)
            {
                var operationContext = default(BoundOperation);
                operationContext.Operation = operation;
                operationContext.CreateSubContexts = createSubContexts;
                operationContext.Patch = patch;

                var methodName = nameGenerator.GetMethodName(context.Type, operation);

                // The trace method's name is the normal name with the suffix added, so for example
                // "Update" becomes "Update__TRACE__".
                var traceMethodName = methodName + "__TRACE__";

                operationContext.ReturnType = nameGenerator.GetReturnType(operation).expression;
                // For a nested state, methods take an explicit self parameter whose type is the
                // qualified class, and the body reaches the state through it.
                var nestedContext = context.State.IsNested;
                var tracerIdentifier = "__tracer";

                // self
                var selfParameter = nestedContext ? selfParameterName : null;
                var selfExpression = nestedContext ? nameGenerator.CachedIdentifierName(selfParameter) : null;

                // declaration
                var modifiers = DeclarationModifiers.None;
                // Static takes precedence: a static type never gets override, even when
                // `isOverride` is set.
                if (context.Type.IsStatic)
                    modifiers = DeclarationModifiers.Static;
                else if (isOverride)
                    modifiers = DeclarationModifiers.Override;

                // Only the trace variant gets the extra tracer parameter, named "__tracer", which
                // its body uses when it compiles.
                nameGenerator.AppendMethodDeclaration(builder, operation, isTraceMethod ? traceMethodName : methodName, modifiers,
                    tracerParameterName: isTraceMethod ? tracerIdentifier : null, 
                    selfParameterName: nestedContext ? selfParameter : null, 
                    selfType: nestedContext ? nameGenerator.GetQualifiedTypeExpression(context.Type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName) : null,
                    attachAttributes: attachAttributes
                );

                // The code block is disposed in `finally`, so the body's braces and indentation
                // are closed even if compiling the body throws.
                var blockIndentation = builder.BeginCodeBlock();
                try
                {
                    // start the session
                    operationContext.BoundExpressions = new Dictionary<INamedSymbol, string>();
                    using var visibleInputs = Pooled.GetList<IPinDefinitionSymbol>();

                    if (patch is not null)
                        builder.AppendAnnotation(patch);

                    // The constructor-like Create calls `EnsureSufficientExecutionStack` first,
                    // which throws `InsufficientExecutionStackException` when the stack is close
                    // to its limit instead of letting nested creation overflow it.
                    if (operation.IsBoundToType && operation.Name == NameAndVersion.Create)
                    {
                        builder.AppendLine($"{nameGenerator.GetTypeExpression(typeof(System.Runtime.CompilerServices.RuntimeHelpers))}.{"EnsureSufficientExecutionStack"}();");
                    }

                    foreach (var pin in Helpers.GetInputs(operation))
                    {
                        visibleInputs.Add(pin);
                        // Input pins are matched to the patch's input nodes by Name, and a matched
                        // node is bound to the identifier of the pin's metadata name. Pins with no
                        // matching node, or any pin when the patch is null, stay unbound.
                        var node = patch?.Inputs.FirstOrDefault(p => p.Name == pin.Name);
                        if (node != null)
                            operationContext.BoundExpressions.Add(node, nameGenerator.CachedIdentifierName(pin.MetadataName));
                    }

                    // The witness comes from the operation's own node parameters when there are
                    // any; otherwise from the type's node parameters; otherwise there is no
                    // witness.
                    var witnessFromAbstractClass = operation.NodeParameters.Any() ? adaptiveInterfaceMethodParameterName : (context.Type.NodeParameters.Any() ? adaptiveInterfaceClassParameterName : null);
                    operationContext.Witness = null;
                    if (witnessFromAbstractClass != null)
                        operationContext.Witness = new WitnessParameter(witnessFromAbstractClass);

                    if (methodTracingEnabled)
                    {
                        var traceParameterIdentifier = nameGenerator.CachedIdentifierName(tracerIdentifier);

                        // The trace method compiles the body with the tracer identifier in scope,
                        // so the generated code can report to it.
                        if (isTraceMethod)
                        {
                            CompilePatchOrNodeBody(context, operationContext, builder, nameGenerator, context.State, traceParameterIdentifier, selfExpression);
                        }
                        else
                        {
                            // The normal method first tries to get a tracer for the top-level
                            // patch id. If it finds one, it calls the trace method and leaves, for
                            // example `if (PatchTracer.TryGet(7, out var __tracer)) { return
                            // Update__TRACE__(__tracer, a, out b); }`; if not, it falls through to
                            // the untraced body below.
                            using (builder.BeginIfStatement($"{nameGenerator.GetTypeExpression(typeof(PatchTracer))}.{"TryGet"}({topLevelPatchId}, out var {tracerIdentifier})"))
                            {
                                // For a method with a return value the call is prefixed with
                                // "return"; a void method gets a bare return after the call
                                // instead, so the untraced body never runs while a tracer is
                                // active.
                                if (operationContext.ReturnType is not null)
                                {
                                    builder.AppendContent("return ", false);
                                }

                                var traceMethodName_GENERIC = traceMethodName;
                                var typeParameters = nameGenerator.GetTypeParameters(operation);
                                // When the operation is generic, its type parameters are passed on
                                // explicitly in the call to the trace method.
                                if (typeParameters.Any())
                                {
                                    traceMethodName_GENERIC = SyntaxFactoryUtils.GenericName(traceMethodName_GENERIC, typeParameters);
                                }

                                using (var invocation = builder.BeginInvocationExpression(traceMethodName_GENERIC))
                                {
                                    // The call passes its arguments in the trace method's
                                    // parameter order: self when nested, then the tracer, then the
                                    // inputs, then each output as an out argument.
                                    if (selfExpression is not null)
                                        invocation.Append(selfExpression);
                                    invocation.Append(traceParameterIdentifier);

                                    foreach (var pin in Helpers.GetInputs(operation))
                                    {
                                        invocation.Append(pin.MetadataName);
                                    }

                                    foreach (var pin in Helpers.GetOutputs(operation))
                                    {
                                        invocation.Append(Argument(RefKind.Out, pin.MetadataName));  
                                    }
                                }

                                builder.AppendLine(";", false);

                                if (operationContext.ReturnType is null)
                                {
                                    builder.AppendReturnStatement();
                                }
                            }

                            // The untraced body is emitted after the if block and runs only when
                            // `TryGet` found no tracer.
                            CompilePatchOrNodeBody(context, operationContext, builder, nameGenerator, context.State, null, selfExpression);
                        }
                    }
                    else
                    {
                        // With tracing off, the method contains only the compiled body, with no
                        // tracer check and no tracer identifier.
                        CompilePatchOrNodeBody(context, operationContext, builder, nameGenerator, context.State, null, selfExpression);
                    }
                }
                finally
                {
                    blockIndentation.Dispose();
                }
            }
        }
    }
}
