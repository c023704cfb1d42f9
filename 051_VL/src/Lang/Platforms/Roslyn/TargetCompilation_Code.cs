/*
 * Generates C# source text for patched VL types through a shared string builder. EmitClass writes
 * a sealed class declaration and, inside it, its operations, interface implementations,
 * constructors and the overrides that copy or read slots. Interface members are written by
 * EmitInterfaceNodePropertyDefinitions, which pairs property getters and setters by their imported
 * property, and by EmitInterfaceNodeMethodDefinitions, which writes sealed overrides; both hand
 * each body to EmitMethodTail. EmitMethodTail makes an app host current, may forward the call to a
 * disguised instance, calls the user operation, then fills out parameters and the return value
 * from user outputs or defaults. The with-method and its __WITH__ helper are built from one
 * ordered slot list, so argument and parameter positions line up.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Caching;
using System.Text;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.Editing;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Utils;

using VL.Lang.Symbols;
using VL.AppServices;

using static VL.Lang.Platforms.Roslyn.Helpers;
using static VL.Lang.Platforms.Roslyn.SyntaxFactoryUtils;

using IPropertySymbol = Microsoft.CodeAnalysis.IPropertySymbol;
using ITypeSymbol = VL.Lang.Symbols.ITypeSymbol;
using ParameterModifier = VL.Lang.Symbols.ParameterModifier;

namespace VL.Lang.Platforms.Roslyn
{
    partial class TargetCompilation
    {
        private sealed partial class CodeGenerator
        {
            /// <summary>
            /// Writes interface members whose bodies call the type's own operations of the same
            /// name; accessors are only gathered in the first loop and written in the second, so
            /// properties always come after the methods in the output.
            /// </summary>
            internal void EmitInterfaceNodePropertyDefinitions(IConcreteTypeSymbol type, PatchState state, IConcreteTypeSymbol interfaceType, List<IOperationDefinitionSymbol> operations, bool emitWithIndirection)
            {
                // This type expression is passed as the last argument of every member declaration
                // below, qualifying each member with the interface.
                var interfaceName = HandleType(interfaceType);

                // Keyed by the imported property, so a getter and a setter of one property end up
                // in a single entry; the pooled dictionary is returned when disposed.
                using var properties = Pooled.GetDictionary<IPropertySymbol, (IOperationDefinitionSymbol interfGetter, IOperationDefinitionSymbol interfSetter)>();

                foreach (var interfOp in interfaceType.OperationDefinitions)
                {
                    // Operations not bound to the type are not implemented here.
                    if (!interfOp.IsBoundToType)
                        continue;

                    // Accessors are only recorded in this branch; their code is written after all
                    // methods.
                    if (interfOp.MemberType is MemberType.PropertyGetter or MemberType.PropertySetter)
                    {
                        // Collect interface properties
                        var info = interfOp.UninstantiateAndUnspecialize() as ImportedPropertyOperationDefinitionSymbol;
                        // The first accessor seen for a property adds an entry whose getter and
                        // setter are both null.
                        if (!properties.Value.TryGetValue(info.PropertySymbol, out var accessors))
                            accessors = properties.Value[info.PropertySymbol] = default;
                        if (info.IsGetter)
                            accessors.interfGetter = interfOp;
                        else
                            accessors.interfSetter = interfOp;

                        // The tuple is a value type, so accessors is a copy; it must be stored
                        // back or the entry would keep its nulls.
                        properties.Value[info.PropertySymbol] = accessors;
                    }
                    else if (interfOp.MemberType == MemberType.Method)
                    {
                        // Find interface output
                        var interfReturn = interfOp.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);

                        // Find user operation
                        var userOper = operations.FirstOrDefault(o => o.IsBoundToType && o.Name == interfOp.Name && !o.IsUnused);
                        // With no matching used user operation and HasDefaultImplementation true,
                        // nothing is written for this method.
                        if (userOper is null && HasDefaultImplementation(platform, type, interfOp))
                            continue;

                        // Create interface method
                        builder.AppendMethodDeclaration(interfOp.MetadataName, nameGenerator.GetParameters(interfOp, attachAttributes: true),
                            interfOp.TypeParameters.Select(t => t.MetadataName),
                            interfReturn != null
                                ? HandleType(interfReturn.Type)
                                : null,
                            Accessibility.NotApplicable,
                            default,
                            null,
                            null,
                            interfaceName);

                        using (builder.BeginCodeBlock())
                        {
                            // userOper may still be null here, and EmitMethodTail then only
                            // assigns out parameters and returns a default or this.
                            EmitMethodTail(type, state, interfOp, interfReturn, userOper, interfaceType, emitWithIndirection);
                        }
                    }
                }

                foreach (var kv in properties.Value)
                {
                    var property = kv.Key;
                    var (interfGetter, interfSetter) = kv.Value;

                    // A getter's value is its return pin; null-conditional access yields null when
                    // the accessor is absent.
                    IPinDefinitionSymbol GetterReturn(IOperationDefinitionSymbol op) => op?.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);
                    // A setter's value is its first input that is not the this parameter.
                    IPinDefinitionSymbol SetterInput(IOperationDefinitionSymbol op) => op?.Inputs.FirstOrDefault(p => p.Modifier != ParameterModifier.@this);

                    var interfGetterReturn = GetterReturn(interfGetter);
                    var interfSetterInput = SetterInput(interfSetter);

                    // User accessors are matched by name the same way as methods above; a missing
                    // interface accessor means no lookup and a null user accessor.
                    var userGetter = interfGetter == null ? null : operations.FirstOrDefault(o => o.IsBoundToType && o.Name == interfGetter.Name && !o.IsUnused);
                    var userSetter = interfSetter == null ? null : operations.FirstOrDefault(o => o.IsBoundToType && o.Name == interfSetter.Name && !o.IsUnused);

                    // The property is skipped only when neither accessor has a user operation; if
                    // one does, both present accessors are written and the other falls back to
                    // defaults.
                    if (userSetter is null && userGetter is null && HasDefaultImplementation(platform, type, property))
                        continue;

                    // Taken from the getter when present, else from the setter's value input;
                    // every entry was created from at least one accessor.
                    var propertyType = interfGetterReturn?.Type ?? interfSetterInput?.Type;

                    // Create interface property
                    builder.AppendPropertyDeclaration(property.MetadataName, HandleType(propertyType),
                        Accessibility.NotApplicable,
                        default,
                        null,
                        interfaceName);

                    using (builder.BeginCodeBlock())
                    {
                        if (interfGetter != null)
                        {
                            using (builder.BeginCodeBlock("get"))
                            {
                                EmitMethodTail(type, state, interfGetter, interfGetterReturn, userGetter, interfaceType, emitWithIndirection);
                            }
                        }
                        if (interfSetter != null)
                        {
                            using (builder.BeginCodeBlock("set"))
                            {
                                // A setter has no return pin, so EmitMethodTail writes no return
                                // statement in it.
                                EmitMethodTail(type, state, interfSetter, null, userSetter, interfaceType, emitWithIndirection);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Writes a public sealed override for each used operation of the type that implements
            /// an operation of a non-interface type.
            /// </summary>
            internal void EmitInterfaceNodeMethodDefinitions(IConcreteTypeSymbol type, PatchState state, bool emitWithIndirection)
            {
                foreach (var interfOp in type.OperationDefinitions)
                {
                    if (interfOp.IsUnused)
                        continue;

                    var userOp = interfOp.ImplementationOf;
                    // Dummy implementations and implementations of interface operations are not
                    // written as overrides.
                    if (userOp.IsDummy() || userOp.ContainingType.IsInterface)
                        continue;

                    var interfReturn = userOp.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);

                    var modifiers = DeclarationModifiers.Override | DeclarationModifiers.Sealed;
                    builder.AppendMethodDeclaration(userOp.MetadataName,
                        nameGenerator.GetParameters(userOp, attachAttributes: true),
                        userOp.TypeParameters.Select(t => t.MetadataName),
                        interfReturn == null ? null : HandleType(interfReturn.Type),
                        Accessibility.Public,
                        modifiers);

                    using (builder.BeginCodeBlock())
                    {
                        // Roles are swapped: the implemented operation supplies the signature and
                        // the type's own operation is the one invoked; interfaceType is null, so
                        // no forwarding code is produced.
                        EmitMethodTail(type, state, userOp, interfReturn, interfOp, null, emitWithIndirection);
                    }
                }
            }

            /// <summary>
            /// Writes the statements of one member body in a fixed order: app host setup, optional
            /// forwarding, the call to userOp, out parameter assignments, then the return.
            /// </summary>
            internal void EmitMethodTail(IConcreteTypeSymbol type, PatchState state, IOperationDefinitionSymbol interfOp, 
                                IPinDefinitionSymbol interfReturnPin, IOperationDefinitionSymbol userOp, IConcreteTypeSymbol interfaceType, bool emitWithIndirection)
            {
                // Emitted first in every body, so it precedes any return the body may take; the
                // using releases it when the body exits.
                builder.AppendLine("using var __current_app_host = __GetAppHost__().MakeCurrentIfNone();");

                string userReturnOutput = null;
                IPinDefinitionSymbol userReturnPin = null;
                HashSet<IPinDefinitionSymbol> consumedUserOutputs = null;

                // Forwarding applies only when indirection is requested, to methods of an
                // interface other than the disposable one.
                if (emitWithIndirection && interfaceType is not null &&
                    interfaceType != platformTypes.Disposable &&
                    interfOp.MemberType == MemberType.Method)
                {
                    // The generated code asks TryDisguise for an instance to use for the
                    // interface; when it gets back something other than this, the call goes there
                    // instead.
                    builder.AppendLine($"var _s_e_l_f_ = {HandleType(typeof(CompilationHelper))}.TryDisguise<{HandleType(interfaceType)}>(this);");
                    switch (interfOp.MemberType)
                    {
                        case MemberType.Operator:
                        case MemberType.Property:
                        case MemberType.PropertySetter:
                        case MemberType.PropertyGetter:
                            break;

                        case MemberType.Method:
                            // When the disguise is a different object, the whole call is delegated
                            // and the rest of the body is not reached.
                            using (builder.BeginIfStatement($"_s_e_l_f_ != this"))
                            {
                                // An unused interface return pin makes the forwarded call a plain
                                // statement followed by return;.
                                var returns = interfReturnPin is not null && !interfReturnPin.IsUnused;
                                if (returns)
                                    builder.AppendContent("return ");
                                builder.AppendInvocation($"_s_e_l_f_.{interfOp.MetadataName}", GetInterfaceOperationArgumentList(interfOp));
                                builder.AppendLine(";");
                                if (returns)
                                    break;
                                builder.AppendLine("return;");
                            }
                            break;
                    }

                }

                // If there's a user method invoke it
                if (userOp != null)
                {
                    // Assume no user output pin is connected
                    consumedUserOutputs = new();

                    // The user return value is captured only when its pin is used; otherwise the
                    // call is written as a bare statement.
                    userReturnPin = userOp.Outputs.FirstOrDefault(p => p.Modifier == ParameterModifier.@return);
                    if (userReturnPin is not null && !userReturnPin.IsUnused)
                    {
                        // This ensures invocations are done even when output is unused
                        userReturnOutput = "__returnValue__";
                        builder.AppendContent($"var {userReturnOutput} = ");
                    }

                    // consumedUserOutputs is handed to the argument builder; outputs recorded
                    // there are treated below as already delivered by the call.
                    builder.AppendInvocation(userOp.MetadataName, GetConcreteOperationCaptureArgumentList(userOp, interfOp, consumedUserOutputs, nameGenerator, builder));
                    builder.AppendLine(";");
                }

                // C# requires every out parameter to be assigned before the method returns, so
                // each interface out pin gets a value here unless the call already wrote it.
                foreach (var interfPin in interfOp.Outputs)
                {
                    if (interfPin.Modifier != ParameterModifier.@out)
                        continue;

                    var interfOutput = nameGenerator.CachedIdentifierName(interfPin.MetadataName);

                    // Find a user out parameter to initialize it with
                    var userPin = userOp?.Outputs.FirstOrDefault(p => p.Name == interfPin.Name);
                    // consumedUserOutputs is non-null whenever userPin is, because userPin can
                    // only be found when userOp exists.
                    if (userPin is not null && consumedUserOutputs.Contains(userPin))
                        continue;

                    // A used user output whose type can connect to the interface pin is copied
                    // from its out_ local through a conversion; otherwise the interface pin gets
                    // its type's default, as for an interface out pin whose same-named user output
                    // is unused.
                    if (userPin is not null && !userPin.IsUnused && userPin.Type.CanConnectToSink(interfPin.Type, false, documentSymbol.DefaultScope))
                    {
                        var userOutput = nameGenerator.CachedIdentifierName("out_" + userPin.MetadataName);
                        builder.AppendAssignmentStatement(interfOutput,
                            nameGenerator.Convert(userPin.Type, interfPin.Type, userOutput));
                    }
                    else
                    {
                        builder.AppendAssignmentStatement(interfOutput, GetDefaultExpression(interfPin.Type, builder));
                    }
                }

                // return class
                if (interfReturnPin is not null && !interfReturnPin.IsUnused)
                {
                    // Return selection has three tiers: a matching user output, then the instance
                    // itself, then the type's default.
                    var originalReturnType = interfReturnPin.Type;

                    // If several outputs qualify, the last one in the list wins. An output already
                    // forwarded as an out argument is never chosen.
                    var returnClassOutput = userOp?.Outputs.LastOrDefault(p => CanForwardReturn(p, consumedUserOutputs, originalReturnType));

                    string aggregateOutput;
                    // The chosen output is read from __returnValue__ when it is the user's return
                    // pin, else from its out_ local.
                    if (returnClassOutput is not null && !returnClassOutput.IsUnused)
                    {
                        aggregateOutput = returnClassOutput == userReturnPin
                            ? userReturnOutput
                            : nameGenerator.CachedIdentifierName("out_" + returnClassOutput.MetadataName);
                    }
                    else if (type.DirectSuperTypes.Any(t => t != platformTypes.IVLObject && t.CanConnectToSink(originalReturnType, false, documentSymbol.DefaultScope)))
                    {
                        // When a direct supertype other than IVLObject can connect to the return
                        // type, the instance is returned, so a member returning that interface
                        // returns this.
                        aggregateOutput = ThisExpression();
                    }
                    else
                    {
                        // Neither a user output nor the instance fits the return type.
                        aggregateOutput = GetDefaultExpression(interfReturnPin.Type, builder);
                    }
                    
                    builder.AppendReturnStatement(aggregateOutput);
                }

                // No witness is given, and only the Expression part of the generated default is
                // used.
                string GetDefaultExpression(ITypeSymbol returnType, IndentingStringBuilder builder) => nameGenerator.GetDefaultExpression(returnType, witness: null, builder: builder).Expression;
            }

            /// <summary>
            /// Emits a sealed class for the type, with its slots, its interface implementations,
            /// constructors, the copy-with-changes methods and lookup of slot values by name.
            /// </summary>
            internal void EmitClass(IConcreteTypeSymbol type, IPatchSymbol patch, bool tracingEnabled, string abstractBaseType = null)
            {
                // Passed unchanged to AppendProgramPatch and always true in this method.
                var platformInterface = true;

                // One state per class, shared with the emitters below that receive it; its Slots
                // feed the slot-based methods.
                var state = PatchState.New(nameGenerator, type);

                var className = nameGenerator.GetTypeName(type, TargetTypeKind.Class);

                // Append attributes and test for export
                if (vlObjectFlavour.IsExport() && options.GenerateXmlComments && abstractBaseType == null)
                {
                    nameGenerator.AppendXmlComment(builder, type);
                }
                builder.AppendAnnotation(type);

                AppendTypeAttributes(builder, nameGenerator, type, abstractBaseType, null);

                // With an abstract base type the class gets no accessibility keyword instead of
                // public.
                builder.AppendClassDeclaration(className,
                    typeParameters: nameGenerator.GetTypeParameters(type, true),
                    accessibility: (abstractBaseType == null ? Accessibility.Public : Accessibility.NotApplicable),
                    modifiers: DeclarationModifiers.Sealed,
                    baseTypes: nameGenerator.GetBaseTypes(type, abstractBaseType, emitWithIndirection: false, emitWithTypeTracking: vlObjectFlavour.HasTypeTracking()),
                    constraintClauses: nameGenerator.GetTypeConstraints(type));
                using (builder.BeginCodeBlock())
                {
                    // The pooled operation list is returned when the class body is finished.
                    using var operations = GetOperationsWithDestroy(type);

                    // Create-default methods for static operations are written only when the class
                    // has no abstract base.
                    if (abstractBaseType == null)
                    {
                        foreach (var operation in operations.Value)
                        {
                            if (operation.IsStatic)
                            {
                                EmitCreateDefaultMethod(type, operation);
                            }
                        }
                    }

                    // isOverride is set exactly when an abstract base type is present.
                    AppendProgramPatch(type, className, state, patch,
                        operations.Value,
                        tracingEnabled,
                        isOverride: abstractBaseType != null,
                        platformInterface);

                    // Interfaces are implemented here only without an abstract base; false
                    // disables forwarding in EmitMethodTail.
                    if (abstractBaseType == null)
                        EmitImplementedInterfaces(type, state, operations.Value, false, appendPatchState: false);

                    // Only instance slots take part in the with-methods and the property lookup;
                    // the same list is passed to all three, so slot order matches across them.
                    var slotsList = state.Slots.Values.Where(s => !s.IsStatic).ToPooledList();
                    try
                    {
                        AppendPublicAbstractVLObjectBindingPatch(className);
                        AppendProgramConstructor(className);
                        AppendConstructorBody(className, state, TargetTypeKind.Class, true, false);
                        EmitWithMethod(slotsList.Value);
                        EmitWithHelperMethod(state, slotsList.Value, ref type);
                        EmitGetReadPropertyMethod(slotsList.Value);
                    }
                    finally
                    {
                        // The pooled list is returned even if one of the emitters throws.
                        slotsList.Dispose();
                    }
                }
            }

            /// <summary>
            /// Writes internal __WITH__ taking one parameter per instance slot, in list order, and
            /// returning the instance updated from those parameters.
            /// </summary>
            internal void EmitWithHelperMethod(PatchState state, List<Slot> instanceSlots, ref IConcreteTypeSymbol type)
            {
                using var slotIdentifiers = Pooled.GetDictionary<Slot, string>();
                using var args = Pooled.GetList<string>();
                foreach (var slot in instanceSlots)
                {
                    // Each parameter is named after the slot's identifier, and the map records
                    // that name as the expression holding the slot's new value.
                    args.Value.Add(SyntaxFactoryUtils.Parameter(slot.Identifier, HandleType(slot.Type)));
                    slotIdentifiers.Value[slot] = slot.Identifier;
                }

                builder.AppendMethodDeclaration("__WITH__", args.Value, returnType: nameGenerator.GetTypeExpression(type, TargetTypeKind.AbstractClass, false, adaptiveInterfaceClassParameterName), accessibility: Accessibility.Internal);
                using (builder.BeginCodeBlock())
                {
                    // UpdateInstance builds the returned expression from the slot-to-parameter
                    // map.
                    builder.AppendReturnStatement(state.UpdateInstance(slotIdentifiers.Value, builder));
                }
            }

            /// <summary>
            /// Writes the protected override that produces a changed copy from a dictionary keyed
            /// by slot name.
            /// </summary>
            internal void EmitWithMethod(List<Slot> instanceSlots)
            {
                using var parameters = Pooled.GetList<string>();
                parameters.Value.Add(Parameter("values", nameGenerator.GetTypeExpression(typeof(IReadOnlyDictionary<string, object>))));

                builder.AppendMethodDeclaration(withMethodName,
                    parameters: parameters.Value,
                    returnType: nameGenerator.GetTypeExpression(typeof(IVLObject)),
                    accessibility: Accessibility.Protected,
                    modifiers: DeclarationModifiers.Override);
                using (builder.BeginCodeBlock())
                {
                    using var arguments = Pooled.GetList<string>();
                    foreach (var slot in instanceSlots)
                    {
                        // One argument per slot, in the same order as the __WITH__ parameters:
                        // GetValueOrExisting gets the dictionary, the slot's name and the current
                        // field passed by in; for slots A and B the call is
                        // __WITH__(GetValueOrExisting(values, "A", in this.field of A),
                        // GetValueOrExisting(values, "B", in this.field of B)).
                        arguments.Value.Add(Argument(
                            InvocationExpression(MemberAccessExpression(nameGenerator.GetTypeExpression(typeof(CompilationHelper)),
                                    "GetValueOrExisting"),
                                new[]
                                {
                                    Argument(nameGenerator.CachedIdentifierName("values")),
                                    Argument(LiteralExpression(slot.Name)),
                                    Argument(RefKind.In,
                                        MemberAccessExpression(ThisExpression(), slot.Identifier)),
                                })));
                    }

                    // Arguments are positional, so both methods must walk the same slot list in
                    // the same order or values would land in the wrong parameters.
                    builder.AppendReturnStatement(
                        InvocationExpression(nameGenerator.CachedIdentifierName("__WITH__"), arguments.Value));
                }
            }

            /// <summary>
            /// Writes the protected override that returns a slot's field value for its slot name.
            /// </summary>
            internal void EmitGetReadPropertyMethod(List<Slot> instanceSlots)
            {
                using var parameters = Pooled.GetList<string>();
                parameters.Value.Add(Parameter("key", nameGenerator.GetTypeExpression(typeof(string))));

                builder.AppendMethodDeclaration(readPropertyMethodName,
                    parameters: parameters.Value,
                    returnType: nameGenerator.GetTypeExpression(typeof(object)),
                    accessibility: Accessibility.Protected,
                    modifiers: DeclarationModifiers.Override);
                using (builder.BeginCodeBlock())
                {
                    foreach (var slot in instanceSlots)
                    {
                        // One check per slot compares key with the slot name using string ==; if
                        // two slots share a name the first wins, and for slots X and Y the key "Y"
                        // fails the first check and returns Y's field.
                        builder.AppendLine($"if (key == {LiteralExpression(slot.Name)}) return this.{slot.Identifier};");
                    }

                    // Unknown keys, and every key when the type has no instance slots, return
                    // null.
                    builder.AppendLine($"return null;");
                }
            }
        }
    }
}
