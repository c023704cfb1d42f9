/*
 * Generates C# source text for a patched type in three shapes: an abstract public class whose
 * instance methods are abstract (EmitType), a sealed program class that carries the behaviour and
 * the state handling (EmitProgram), and a public export class whose instance methods forward to a
 * static program object (EmitExportType). All output goes into the shared builder through
 * nameGenerator and SyntaxFactoryUtils, so the order of calls here is the order of the text in the
 * generated file. Each static operation also becomes a static creation method. That method builds
 * an instance with a fresh NodeContext and identity and then calls the matching instance method.
 * The program's With and member-read methods restore an instance's state, then rebuild it from
 * named values or read one slot by name.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Editing;
using Microsoft.CodeAnalysis.Rename;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using VL.AppServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Platforms.Roslyn.VLObjectFlavour;

namespace VL.Lang.Platforms.Roslyn
{
    internal partial class TargetCompilation : ITargetCompilation
    {
        partial class CodeGenerator
        {
        /// <summary>
        /// Writes the abstract public class for the type in this order: attributes, class header,
        /// binding patch, program constructor, static patch state, a static creation method per
        /// static operation, an abstract method per operation, interface property definitions and
        /// the read-property method.
        /// </summary>
        internal void EmitType(IConcreteTypeSymbol type, IPatchSymbol patch, bool tracingEnabled, bool emitWithIndirection)
        {
            // XML doc comments are written only for export flavours, and only when the options
            // also request them.
            if (VLObjectFlavourHelpers.IsExport(vlObjectFlavour) && options.GenerateXmlComments)
            {
                nameGenerator.AppendXmlComment(builder, type);
            }
            SyntaxFactoryUtils.AppendAnnotation(builder, type);
            AppendTypeAttributes(builder, nameGenerator, type, null, nameGenerator.GetTypeExpression(type, TargetTypeKind.Class, true, adaptiveInterfaceClassParameterName));

            builder.AppendClassDeclaration(type.MetadataName, nameGenerator.GetTypeParameters(type),
                Microsoft.CodeAnalysis.Accessibility.Public,
                DeclarationModifiers.Abstract,
                nameGenerator.GetBaseTypes(type, null, emitWithIndirection, VLObjectFlavourHelpers.HasTypeTracking(vlObjectFlavour)),
                constraintClauses: nameGenerator.GetTypeConstraints(type.Parameters));

            using (builder.BeginCodeBlock())
            {
                // The operations wrapper is disposed at the end of this block, so its Value must
                // not be kept beyond this method.
                using var operations = GetOperationsWithDestroy(type);

                AppendPublicAbstractVLObjectBindingPatch(type.MetadataName);
                AppendProgramConstructor(type.MetadataName);

                // This one state object feeds the patch state, the interface property definitions
                // and the read-property method, so all three see the same slots.
                var state = PatchState.New(nameGenerator, type);
                AppendPatchState(type.MetadataName, state, TargetTypeKind.AbstractClass, isStatic: true, emitWithIndirection);

                // Create methods (non static)
                foreach (var operation in operations.Value)
                {
                    // A static operation gets a static method that constructs an instance and then
                    // calls the abstract method declared just below. A non-static operation gets
                    // only the abstract declaration.
                    if (operation.IsStatic)
                    {
                        EmitCreateDefaultMethod(type, operation);
                    }

                    // EmitCreateDefaultMethod also takes its call target from
                    // GetInstanceMethodName, so the static creation method always calls this
                    // abstract method.
                    var instanceMethodName = nameGenerator.GetInstanceMethodName(operation);
                    nameGenerator.AppendMethodDeclaration(builder, operation,
                        methodName: instanceMethodName,
                        modifiers: DeclarationModifiers.Abstract);
                    builder.AppendSemicolonAndNewLine();
                }


                // Inherited interfaces are included, IVLObject is dropped and duplicates are
                // removed. For example, if the type implements A and B and both extend C, the
                // sequence A, B, C, C collapses to A, B, C, so C's definitions are emitted once.
                var extraInterfaces = nameGenerator.GetInterfaces(type)
                    .Expand(i => i.Interfaces)
                    .Where(i => !i.Equals(platformTypes.IVLObject))
                    .Distinct();

                foreach (var concreteType in extraInterfaces)
                {
                    EmitInterfaceNodePropertyDefinitions(type, state, concreteType, operations.Value, emitWithIndirection);
                }

                // Only non-static slots are offered to the read-property method; static slots
                // cannot be read by name.
                EmitGetReadPropertyMethod(state.Slots.Values.Where(s => !s.IsStatic).ToList());
            }
        }

        /// <summary>
        /// Writes a static creation method for a static operation. The method makes a new instance
        /// and returns the result of calling the instance method with the same inputs and out
        /// outputs. For CreateDefault it adds a per-thread recursion guard, and for immutable types
        /// it caches the result.
        /// </summary>
        void EmitCreateDefaultMethod(IConcreteTypeSymbol type, IOperationDefinitionSymbol operation)
        {
            // Create default
            var returnTypeName = HandleType(type.GetInstanceType());

            // Only an exact NamePart of "CreateDefault" gets the guard field and the caching.
            // Other static operations get the plain body.
            var isCreateDefault = operation.Name.NamePart == "CreateDefault";
            if (isCreateDefault)
            {
                // Because the field is thread-static, the guard only detects re-entry on the same
                // thread. A construction running on another thread does not trip it.
                builder.AppendLine($"[{nameGenerator.GetTypeExpression(typeof(ThreadStaticAttribute))}]");
                builder.AppendLine($"private static {returnTypeName} {"__instanceBeingConstructed__"};");
            }

            // Caching needs three things: the name is CreateDefault, the type is an immutable
            // definition, and the operation has exactly one output, the return value. Only then is
            // one computed instance handed to every caller.
            var isDefaultMethod = isCreateDefault && type.IsImmutableDefinition && operation.Outputs.Length == 1 && operation.Outputs[0].Modifier == ParameterModifier.@return;
            if (isDefaultMethod)
            {
                builder.AppendLine($"private static {returnTypeName} {"__DEFAULT__"};");
            }

            nameGenerator.AppendMethodDeclaration(builder, operation,
                methodName: operation.MetadataName,
                modifiers: DeclarationModifiers.Static);

            using (builder.BeginCodeBlock())
            {
                if (isDefaultMethod)
                {
                    // In the generated code, the first call runs __COMPUTE__ and stores the
                    // result, and later calls return the stored instance. By the semantics of ??=,
                    // a null result is recomputed on the next call.
                    builder.AppendLine("return __DEFAULT__ ??= __COMPUTE__();");
                    builder.AppendNewLine();

                    using (builder.BeginLocalFunction(returnTypeName, "__COMPUTE__"))
                    {
                        AppendNodeCode();
                    }
                }
                else
                {
                    AppendNodeCode();
                }
            }

            // Shared by both branches, so the method body is identical whether or not it sits
            // inside the caching local function.
            void AppendNodeCode()
            {
                if (isCreateDefault)
                {
                    // If CreateDefault is entered again on the same thread while an instance is
                    // still under construction, the generated code returns the result of
                    // ReportRecursive for that instance instead of constructing again.
                    using (builder.BeginIfStatement("__instanceBeingConstructed__ != null"))
                    {
                        builder.AppendLine($"return {nameGenerator.GetTypeExpression(typeof(CompilationHelper))}.{nameof(CompilationHelper.ReportRecursive)}({"__instanceBeingConstructed__"});");
                    }
                    // The try block is opened as raw text and indented by hand. It is closed
                    // further down, together with the finally, under the same isCreateDefault
                    // check, so the opening and closing must stay paired.
                    builder.AppendLine("try");
                    builder.AppendLine("{");
                    builder.IncreaseIndent();
                }

                // If the operation already has a NodeContext parameter, that parameter is
                // reassigned. Otherwise a local named contextParameterName is declared from
                // NodeContext.CurrentRoot. Either way the statement continues on the lines below.
                if (!nameGenerator.TryGetNodeContextParameter(operation, out var contextParameter))
                {
                    contextParameter = contextParameterName;
                    builder.AppendContent($"var {contextParameter} = {HandleType(typeof(NodeContext))}.{nameof(NodeContext.CurrentRoot)}");
                }
                else
                {
                    builder.AppendContent($"{contextParameter} = {contextParameter}");
                }
                // The finished statement has the shape: var <context> =
                // NodeContext.CurrentRoot.WithDefinitionId(<documentId>,
                // <elementId>).WithIsImmutable(<bool>); so every created instance is tagged with
                // the type's unique id.
                builder.AppendContent($".{nameof(NodeContext.WithDefinitionId)}({SyntaxFactoryUtils.LiteralExpression(type.UniqueId.DocumentId)}, {SyntaxFactoryUtils.LiteralExpression(type.UniqueId.ElementId)})");
                // Flexible types skip WithIsImmutable and keep whatever immutability the incoming
                // context already carries.
                if (!type.IsFlexible())
                {
                    builder.AppendContent($".{nameof(NodeContext.WithIsImmutable)}({SyntaxFactoryUtils.LiteralExpression(type.IsImmutableDefinition)})");
                }
                builder.AppendSemicolonAndNewLine();

                var typeExpression = nameGenerator.GetTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceMethodParameterName);
                // Every constructed instance receives a new identity from
                // PatchedObject.NewIdentity, even when its context is passed in.
                builder.AppendLine($"var {"instance"} = new {typeExpression}({contextParameter}, {HandleType(typeof(PatchedObject))}.{nameof(PatchedObject.NewIdentity)}());");
                if (isCreateDefault)
                {
                    // This is set only after the instance exists, so a nested CreateDefault call
                    // sees a non-null value and returns through the recursion guard.
                    builder.AppendAssignmentStatement("__instanceBeingConstructed__", "instance");
                }

                var methodName = nameGenerator.GetInstanceMethodName(operation);
                var concreteMethodName = methodName;
                // When the operation has node parameters, the instance method is generic, so it is
                // called with adaptiveInterfaceMethodParameterName as the type argument, e.g.
                // Create<TAdaptive>(...).
                if (operation.NodeParameters.Any())
                {
                    concreteMethodName = $"{methodName}<{adaptiveInterfaceMethodParameterName}>";
                }

                // Inputs are passed by name and then outputs as out arguments, in declaration
                // order. For an operation with input a and output r this becomes return
                // instance.M(a, out r);
                builder.AppendContent($"return {"instance"}.{concreteMethodName}");
                using (var arguments = builder.BeginArguments())
                {
                    foreach (var input in operation.GetInputs())
                    {
                        arguments.Append(nameGenerator.CachedIdentifierName(input.MetadataName));
                    }
                    foreach (var output in operation.GetOutputs())
                    {
                        arguments.Append(SyntaxFactoryUtils.Argument(RefKind.Out, nameGenerator.CachedIdentifierName(output.MetadataName)));
                    }
                }
                SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);

                if (isCreateDefault)
                {
                    builder.DecreaseIndent();
                    builder.AppendLine("}");

                    // The finally clears the guard even when construction throws. Without it,
                    // later CreateDefault calls on this thread would all be reported as recursive.
                    using (builder.BeginFinallyStatement())
                    {
                        builder.AppendAssignmentStatement("__instanceBeingConstructed__", SyntaxFactoryUtils.NullLiteralExpression());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the sealed program class. It derives from the type's abstract program class and
        /// holds the patch code, the StateType property, the two With methods and the member-read
        /// method.
        /// </summary>
        internal void EmitProgram(IConcreteTypeSymbol type, IPatchSymbol patch, bool tracingEnabled, bool isIncremental)
        {
            var programTypeName = nameGenerator.GetTypeName(type, TargetTypeKind.ProgramClass);
            // Incremental builds refer to the abstract program class by its qualified name;
            // otherwise the plain type expression is used.
            var baseProgramType = !isIncremental ? nameGenerator.GetTypeExpression(type, TargetTypeKind.AbstractProgramClass, false, adaptiveInterfaceClassParameterName) 
                : nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.AbstractProgramClass, false, adaptiveInterfaceClassParameterName);
            SyntaxFactoryUtils.AppendAnnotation(builder, type);
            builder.AppendClassDeclaration(programTypeName, nameGenerator.GetTypeParameters(type, true),
                Microsoft.CodeAnalysis.Accessibility.NotApplicable,
                DeclarationModifiers.Sealed, 
                new[] { baseProgramType },
                constraintClauses: nameGenerator.GetTypeConstraints(type));

            using (builder.BeginCodeBlock())
            {
                using var operations = GetOperationsWithDestroy(type);

                // The nested state is built around the self and state parameter names. It is
                // shared by the program patch and by the With and member-read methods emitted
                // below.
                var state = PatchState.NewNested(nameGenerator, type, patch, selfParameterName, stateParameterName);

                AppendProgramPatch(type, programTypeName,
                    state: state,
                    patch: patch,
                    operations: operations.Value,
                    tracingEnabled: tracingEnabled,
                    isOverride: true,
                    attachAttributes: false);

                // VLObjectProgram.StateType: the class holding an instance's state, emitted nested above.
                var stateType = state.GetTypeSymbol();
                var stateTypeParameters = nameGenerator.GetTypeParameters(stateType, true).ToList();
                var stateTypeName = nameGenerator.GetTypeName(stateType, TargetTypeKind.Class);
                // For a generic state type this yields typeof(Name<T1, ...>) using the state's
                // type parameters; otherwise it yields typeof(Name).
                builder.AppendLine($"public override {nameGenerator.GetTypeExpression(typeof(Type))} StateType => typeof({(stateTypeParameters.Count > 0 ? SyntaxFactoryUtils.GenericName(stateTypeName, stateTypeParameters) : stateTypeName)});");

                // __WITH__ is emitted first; the public With override emitted next builds its
                // argument list to match __WITH__'s parameters exactly.
                AppendWithMethodForProgram(state, type);
                AppendWithMethodForVLObject(state, type);
                AppendGetMemberMethodForVLObject(state, type);

                // In incremental builds, the program's static constructor stores a new program
                // instance in the class's program field. In export builds, EmitExportType's static
                // constructor fills that field through TypeTracker.ConstructProgram instead.
                if (isIncremental)
                {
                    using (builder.BeginConstructorDeclaration(programTypeName, null, Microsoft.CodeAnalysis.Accessibility.NotApplicable, DeclarationModifiers.Static))
                    {
                        builder.AppendAssignmentStatement(
                            SyntaxFactoryUtils.MemberAccessExpression(
                                nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName),
                                programFieldName),
                            SyntaxFactoryUtils.ObjectCreationExpression(nameGenerator.GetTypeExpression(type, TargetTypeKind.ProgramClass, false, adaptiveInterfaceClassParameterName)));
                    }
                }
            }
        }

        /// <summary>
        /// Emits __WITH__(self, state, slot1, ..., slotN). It returns the instance rebuilt by
        /// state.UpdateInstance, with each slot mapped to the parameter of the same identifier as
        /// its new value.
        /// </summary>
        void AppendWithMethodForProgram(PatchState state, IConcreteTypeSymbol type)
        {
            using var slotValues = Pooled.GetDictionary<Slot, string>();
            using var parameters = Pooled.GetList<string>();

            parameters.Add(SyntaxFactoryUtils.Parameter(selfParameterName, nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName)));
            parameters.Add(SyntaxFactoryUtils.Parameter(state.LocalName, nameGenerator.GetQualifiedTypeExpression(state.GetTypeSymbol(), TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName)));

            // Parameter order follows state.InstanceSlots. AppendWithMethodForVLObject passes its
            // arguments in the same iteration order, so both loops must walk the same sequence.
            foreach (var slot in state.InstanceSlots)
            {
                parameters.Add(SyntaxFactoryUtils.Parameter(slot.Identifier, HandleType(slot.Type)));
                slotValues.Value[slot] = slot.Identifier;
            }

            SyntaxFactoryUtils.AppendMethodDeclaration(builder, "__WITH__", parameters.Value, null,
                nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName),
                Microsoft.CodeAnalysis.Accessibility.NotApplicable,
                default(DeclarationModifiers),
                null, null, null);

            using (builder.BeginCodeBlock())
            {
                SyntaxFactoryUtils.AppendReturnStatement(builder, state.UpdateInstance(slotValues.Value, builder, false, state.VLObjectInstance));
            }
        }

        /// <summary>
        /// Emits the public With override taking self and a string-to-object dictionary. It returns
        /// the result of calling __WITH__ with one computed value per instance slot.
        /// </summary>
        void AppendWithMethodForVLObject(PatchState state, IConcreteTypeSymbol type)
        {
            using var parameters = Pooled.GetList<string>();
            parameters.Add(SyntaxFactoryUtils.Parameter(selfParameterName, nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName)));
            parameters.Add(SyntaxFactoryUtils.Parameter("values", nameGenerator.GetTypeExpression(typeof(IReadOnlyDictionary<string, object>))));

            SyntaxFactoryUtils.AppendMethodDeclaration(builder, withMethodName, parameters.Value, null,
                nameGenerator.GetTypeExpression(typeof(IVLObject)),
                Microsoft.CodeAnalysis.Accessibility.Public,
                DeclarationModifiers.Override,
                null, null, null);

            using (builder.BeginCodeBlock())
            {
                var self = nameGenerator.CachedIdentifierName(selfParameterName);
                // Restores the state from self's state field, so that state.Instance gives the
                // current slot values read below.
                builder.AppendLocalDeclarationStatement(
                    state.LocalName,
                    state.Restore(SyntaxFactoryUtils.MemberAccessExpression(self, stateFieldName), self));

                using var arguments = Pooled.GetList<string>();
                arguments.Add(SyntaxFactoryUtils.Argument(nameGenerator.CachedIdentifierName(selfParameterName)));
                arguments.Add(SyntaxFactoryUtils.Argument(nameGenerator.CachedIdentifierName(state.LocalName)));

                foreach (var slot in state.InstanceSlots)
                {
                    // Each slot's argument is CompilationHelper.GetValueOrExisting called with the
                    // dictionary, the slot's name literal and the current slot value passed by in.
                    var value = SyntaxFactoryUtils.InvocationExpression(
                        SyntaxFactoryUtils.MemberAccessExpression(nameGenerator.GetTypeExpression(typeof(CompilationHelper)), nameof(CompilationHelper.GetValueOrExisting)),
                        SyntaxFactoryUtils.Argument(nameGenerator.CachedIdentifierName("values")),
                        SyntaxFactoryUtils.Argument(SyntaxFactoryUtils.LiteralExpression(slot.Name)),
                        SyntaxFactoryUtils.Argument(RefKind.In, SyntaxFactoryUtils.MemberAccessExpression(state.Instance, slot.Identifier)));

                    arguments.Add(SyntaxFactoryUtils.Argument(value));
                }

                // The argument list is self, then state, then one value per slot. This matches the
                // parameter list of __WITH__ position by position.
                SyntaxFactoryUtils.AppendReturnStatement(builder, SyntaxFactoryUtils.InvocationExpression(nameGenerator.CachedIdentifierName("__WITH__"), arguments.Value));
            }
        }

        /// <summary>
        /// Emits the read-property override. It restores the state and compares the key against
        /// each instance slot name in turn.
        /// </summary>
        void AppendGetMemberMethodForVLObject(PatchState state, IConcreteTypeSymbol type)
        {
            using var parameters = Pooled.GetList<string>();
            parameters.Add(SyntaxFactoryUtils.Parameter(selfParameterName, nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName)));
            parameters.Add(SyntaxFactoryUtils.Parameter("key", nameGenerator.GetTypeExpression(typeof(string))));

            SyntaxFactoryUtils.AppendMethodDeclaration(builder, readPropertyMethodName, parameters.Value, null,
                nameGenerator.GetTypeExpression(typeof(object)),
                Microsoft.CodeAnalysis.Accessibility.Public,
                DeclarationModifiers.Override,
                null, null, null);

            using (builder.BeginCodeBlock())
            {
                var self = nameGenerator.CachedIdentifierName(selfParameterName);
                builder.AppendLocalDeclarationStatement(
                    state.LocalName,
                    state.Restore(SyntaxFactoryUtils.MemberAccessExpression(self, stateFieldName), self));

                foreach (var slot in state.InstanceSlots)
                {
                    // Comparisons run in slot order, so if two slots share a name the first one
                    // wins.
                    builder.AppendLine($"if ({"key"} == \"{slot.Name}\") return {state.Instance}.{slot.Identifier};");
                }

                // An unmatched key returns null; so does a null key, since string == returns false
                // against a literal.
                SyntaxFactoryUtils.AppendReturnStatement(builder, SyntaxFactoryUtils.NullLiteralExpression());
            }
        }

        /// <summary>
        /// Writes the public export class. When abstractBaseType is given, the class is sealed and
        /// its instance methods are declared as overrides; otherwise it implements the type's
        /// interfaces itself.
        /// </summary>
        internal void EmitExportType(IConcreteTypeSymbol type, string abstractBaseType = null)
        {
            var state = PatchState.New(nameGenerator, type);

            SyntaxFactoryUtils.AppendAnnotation(builder, type);

            AppendTypeAttributes(builder, nameGenerator, type, abstractBaseType, null);

            builder.AppendClassDeclaration(type.MetadataName, nameGenerator.GetTypeParameters(type, true),
                Microsoft.CodeAnalysis.Accessibility.Public,
                abstractBaseType is object ? DeclarationModifiers.Sealed : DeclarationModifiers.None,
                nameGenerator.GetBaseTypes(type, abstractBaseType, emitWithIndirection: true, VLObjectFlavourHelpers.HasTypeTracking(vlObjectFlavour)),
                constraintClauses: nameGenerator.GetTypeConstraints(type));

            using (builder.BeginCodeBlock())
            {
                // A static field holding the program object, typed as the abstract program class.
                // The static constructor below assigns it once.
                SyntaxFactoryUtils.AppendFieldDeclaration(builder,
                    programFieldName,
                    nameGenerator.GetTypeExpression(type, TargetTypeKind.AbstractProgramClass, false, adaptiveInterfaceClassParameterName),
                    Microsoft.CodeAnalysis.Accessibility.Public,
                    DeclarationModifiers.Static);

                // The static constructor obtains the program from
                // TypeTracker.ConstructProgram(__TypeTracker, typeof(<program class>)) and casts
                // the result to the abstract program type.
                using (builder.BeginConstructorDeclaration(type.MetadataName, null, Microsoft.CodeAnalysis.Accessibility.NotApplicable, DeclarationModifiers.Static))
                {
                    builder.AppendAssignmentStatement(
                        SyntaxFactoryUtils.MemberAccessExpression(
                            nameGenerator.GetQualifiedTypeExpression(type, TargetTypeKind.Class, false, adaptiveInterfaceClassParameterName), 
                            programFieldName),
                        SyntaxFactoryUtils.CastExpression(
                            nameGenerator.GetTypeExpression(type, TargetTypeKind.AbstractProgramClass, false, adaptiveInterfaceClassParameterName),
                            SyntaxFactoryUtils.InvocationExpression(
                                SyntaxFactoryUtils.MemberAccessExpression(nameGenerator.GetTypeExpression(typeof(VL.AppServices.Hotswap.TypeTracker)), nameof(VL.AppServices.Hotswap.TypeTracker.ConstructProgram)),
                                "__TypeTracker",
                                SyntaxFactoryUtils.TypeOfExpression(nameGenerator.GetTypeExpression(type, TargetTypeKind.ProgramClass, false, adaptiveInterfaceClassParameterName)))));
                }

                // The __Program__ override returns the static __Program field, so every instance
                // of this class reports the same program object.
                SyntaxFactoryUtils.AppendPropertyDeclaration(builder, "__Program__", nameGenerator.GetTypeExpression(typeof(VL.AppServices.Hotswap.VLObjectProgram)),
                    Microsoft.CodeAnalysis.Accessibility.Public,
                    DeclarationModifiers.Override);
                builder.AppendLine(" => __Program;");

                using var operations = GetOperationsWithDestroy(type);
                foreach (var operation in operations.Value)
                {
                    // As in EmitType, each static operation gets a creation method. Here every
                    // operation also gets an instance method that forwards to the program.
                    if (operation.IsStatic)
                    {
                        EmitCreateDefaultMethod(type, operation);
                    }

                    // Instance method
                    EmitInstanceMethod(type, abstractBaseType, operation);
                }

                AppendPublicAbstractVLObjectBindingPatch(type.MetadataName);
                AppendProgramConstructor(type.MetadataName);

                // Generate IVLObject
                AppendPatchState(type.MetadataName, state, TargetTypeKind.Class, isStatic: true, true);

                // The interfaces are only implemented here when there is no abstract base type.
                if (abstractBaseType == null)
                {
                    EmitImplementedInterfaces(type, state, operations.Value, emitWithIndirection: true, appendPatchState: false);
                }

                AppendWithMethod();
                AppendGetSlotMethod();
            }
        }

        /// <summary>
        /// Emits a protected With override. It forwards the dictionary to __Program.__With__ with
        /// this as the instance, so the program does the rebuilding.
        /// </summary>
        void AppendWithMethod()
        {
            SyntaxFactoryUtils.AppendMethodDeclaration(builder, withMethodName,
                new[] { SyntaxFactoryUtils.Parameter("values", nameGenerator.GetTypeExpression(typeof(IReadOnlyDictionary<string, object>))) },
                null,
                nameGenerator.GetTypeExpression(typeof(IVLObject)),
                Microsoft.CodeAnalysis.Accessibility.Protected,
                DeclarationModifiers.Override,
                null, null, null);
            builder.AppendLine(" => __Program.__With__(this, values);");
        }

        /// <summary>
        /// Emits an expression-bodied instance method that calls the same-named method on the
        /// static program field. It passes this, then the inputs, then the outputs as out
        /// arguments.
        /// </summary>
        void EmitInstanceMethod(IConcreteTypeSymbol type, string abstractBaseType, IOperationDefinitionSymbol operation)
        {
            var callExpression = nameGenerator.GetMethodName(type, operation);
            var methodName = nameGenerator.CachedIdentifierName(callExpression);

            var parameterNames = nameGenerator.GetTypeParameters(operation);
            // For a generic operation, the forwarding call names its type parameters explicitly,
            // e.g. M<T>.
            if (parameterNames.Any())
            {
                methodName = SyntaxFactoryUtils.GenericName(callExpression, parameterNames.Select(p => nameGenerator.CachedIdentifierName(p)));
            }
            
            nameGenerator.AppendMethodDeclaration(builder, operation,
                methodName: callExpression,
                modifiers: abstractBaseType != null ? DeclarationModifiers.Override : DeclarationModifiers.None);

            builder.AppendContent($" => {programFieldName}.{methodName}");

            using (var arguments = builder.BeginArguments())
            {
                // The instance itself goes first, ahead of the inputs and the out outputs.
                arguments.Append(SyntaxFactoryUtils.ThisExpression());

                // params order must be same as cached
                foreach (var input in operation.GetInputs())
                {
                    arguments.Append(nameGenerator.CachedIdentifierName(input.MetadataName));
                }

                foreach (var output in operation.GetOutputs())
                {
                    arguments.Append(SyntaxFactoryUtils.Argument(RefKind.Out, nameGenerator.CachedIdentifierName(output.MetadataName)));
                }
            }

            SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
        }
    }
    }
}
