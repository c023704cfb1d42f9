/*
 * Turns the patched types and operations of a pre-compilation into baked backend types. Generic
 * types are closed once per set of type arguments, and each needed operation is copied onto the
 * baked type. The operation's patch layer is transformed and then translated into a backend patch.
 * Compile drives the run: it drops cached instances whose types left the compilation, instantiates
 * what executable types need, drops and rebuilds instances that later additions invalidated, then
 * freezes and registers every baked type. TypeTemplate, TypeInstance, OperationTemplate,
 * OperationInstance and FieldInstance form a cache tree that outlives one call, and Dependencies
 * links drive invalidation. An operation body goes through PrepareLayer (model rewriters on a deep
 * copy), the Allocator (backend symbols into a shared SymbolMap), the Assigner (owners and
 * connections from that map) and the vector, helper-constructor and field-initializer passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;

using VL.Lang.Symbols;
using static VL.Lang.Symbols.Backend.SymbolExtensions;
using Backend = VL.Lang.Symbols.Backend;
using Type = VL.Lang.Symbols.Type;
using VLPadType = VL.Lang.Model.VLPadType;
using VLRegionKind = VL.Lang.Model.VLRegionKind;

namespace VL.Lang.Compiler
{
    /// <summary>
    /// Keeps state across Compile calls. The template and instance caches survive each call, so a
    /// later compile reuses baked types frozen earlier and only rebuilds what became obsolete or
    /// invalid.
    /// </summary>
    public class PostCompiler
    {
        /// <summary>
        /// Supplies Float32, the type every unmapped generic parameter closes to.
        /// </summary>
        private readonly SymbolHost Host;

        public PostCompiler(SymbolHost host)
        {
            Host = host;
        }

        /// <summary>
        /// Optional transformations for all patches.
        /// </summary>
        private void ApplyTransformations(Patch patch)
        {
            TransformProcessNodes(patch);
            TransformHigherOrderRegions(patch);
            TransformEnabledPins(patch);
            TransformPinGroups(patch);
        }
        

        private void TransformProcessNodes(Patch patch)
        {
            new ProcessNodeTransformer().Rewrite(patch);
        }

        private void TransformEnabledPins(Patch patch)
        {
            new EnabledPinTransformer().Rewrite(patch);
        }

        private void TransformHigherOrderRegions(Patch patch)
        {
            new HigherOrderRegionTransformer().Rewrite(patch);
        }

        private void TransformPinGroups(Patch patch)
        {
            new PinGroupTransformer().Rewrite(patch);
        }

        /// <summary>
        /// Replaces a higher order region by one abstraction region for each used function-typed
        /// input of its operation, followed by the operation itself.
        /// </summary>
        class HigherOrderRegionTransformer : PatchRewriter
        {
            public override object Rewrite(HigherOrderRegion region)
            {
                // First create the abstraction and function regions
                return ReplaceWithOperationAndAbstractions(region);
            }

            /// <summary>
            /// An iterator, so the body runs only when the returned sequence is enumerated. Regions
            /// come out in input order and the operation comes last. Each abstraction region gets a
            /// Functionality output typed like the input. It takes over the layer of the higher
            /// order region that is named exactly like the input; Single throws if there is no such
            /// layer or more than one. Its output is then connected to that input.
            /// </summary>
            IEnumerable<NodeInNode> ReplaceWithOperationAndAbstractions(HigherOrderRegion region)
            {
                var operation = region.HigherOrderOperation;
                foreach (var input in operation.Inputs)
                {
                    if (!input.IsUnused)
                    {
                        // An input of type function?
                        if (input.Definition != null && input.Definition.Type is FuncType)
                        {
                            // Create the abstraction region
                            var abstractionRegion = new Region(region.Owner)
                            {
                                Kind = VLRegionKind.Abstraction,
                                Layer = region.Layer,
                                Name = input.Name + "Region",
                                Source = region.Source
                            };

                            var functionality = new Pin(abstractionRegion, false, abstractionRegion.OutputCount)
                            {
                                Name = "Functionality",
                                Type = input.Type
                            };
                            abstractionRegion.Outputs.Add(functionality);

                            // The new patch is owned by the higher order region. SymbolMover moves
                            // the chosen layer and its constants, nodes and pads into it, and
                            // RewriteChildren then rewrites the moved content, so nested higher
                            // order regions are expanded as well.
                            abstractionRegion.Patch = new Patch(region);
                            var abstractionLayer = region.Patch.Layers.Single(l => l.Name == input.Name);
                            var symbolMover = new SymbolMover(abstractionRegion.Patch);
                            symbolMover.Traverse(abstractionLayer);
                            RewriteChildren(abstractionRegion.Patch);

                            // Connect the abstraction region output to the input pin
                            Helpers.Connect(functionality, input);

                            yield return abstractionRegion;
                        }
                    }
                }

                yield return operation;

                // Don't remove the higher order operation as we need it later on
            }

            /// <summary>
            /// This implementation actually ignores children below regions.
            /// </summary>
            class SymbolMover : LayerTraverser
            {
                /// <summary>
                /// Target patch: every moved symbol gets it as Owner and is appended to the
                /// matching collection of it.
                /// </summary>
                private readonly Patch NewPatch;

                public SymbolMover(Patch newPatch)
                {
                    NewPatch = newPatch;
                    // Regions nested in the moved layer move as single nodes; the symbols inside
                    // them stay in their own patches.
                    TraverseIntoRegions = false;
                }

                public override bool TraverseChildren(Constant constant)
                {
                    constant.Owner = NewPatch;
                    NewPatch.Constants.Add(constant);
                    return false;
                }

                public override bool TraverseChildren(Layer layer)
                {
                    // The layer's contents are moved by the base traversal before the layer itself
                    // is re-owned and added to the new patch.
                    base.TraverseChildren(layer);

                    layer.Owner = NewPatch;
                    NewPatch.Layers.Add(layer);
                    return false;
                }

                public override bool TraverseChildren(HigherOrderRegion region)
                {
                    // The cast makes a nested higher order region move like any other region
                    // instead of taking a higher-order-specific path here.
                    return base.TraverseChildren((Region)region);
                }

                public override bool TraverseChildren(NodeInNode node)
                {
                    node.Owner = NewPatch;
                    NewPatch.Nodes.Add(node);

                    return false;
                }

                public override bool TraverseChildren(Pad pad)
                {
                    pad.Owner = NewPatch;
                    // Input pads become inlets of the new patch and output pads become outlets.
                    if (pad.IsInput)
                        NewPatch.Inlets.Add(pad);
                    else
                        NewPatch.Outlets.Add(pad);

                    return false;
                }
            }
        }

        /// <summary>
        /// The idea for the concept of an enabled pin is that you have an IfElse region, that only *sets* its outputs if it's condition pin is set to True.
        /// It is not meant to have a 'False' region.
        /// In the textual code we get something like this:
        /// 
        /// public float[] Op(bool Enabled, float Spread)
        ///    {
        ///        float[] Output = default(float[]);
        ///        
        ///        if(Enabled)
        ///        {
        ///            Output = ((float[])<VirtualInput>)ShapesVL.RegularPolygon(Spread);
        ///        }
        ///        
        ///        return Output;        
        ///    }
        /// </summary>
        class EnabledPinTransformer : PatchRewriter
        {
            public override object Rewrite(ProcessApplication process)
            {
                return base.Rewrite(process);
            }

            public override object Rewrite(HigherOrderRegion region)
            {
                return base.Rewrite(region);
            }

            /// <summary>
            /// If the operation has a used enabled pin, that pin is removed from its inputs,
            /// relying on the pin's Index being its position in Inputs. Only when something is
            /// connected to it is the operation wrapped in an if-else region with that pin as
            /// condition. An unconnected enabled pin is just dropped, and the operation stays an
            /// unconditional call.
            /// </summary>
            public override object Rewrite(OperationApplication operation)
            {
                var enabledPin = operation.Inputs.FirstOrDefault(p => p.IsEnabledPin);
                if (enabledPin != null && !enabledPin.IsUnused)
                {
                    // 1. Remove pin
                    operation.Inputs.RemoveAt((int) enabledPin.Index);

                    // 2. If enabled is connected... transform
                    if (enabledPin.Connections.Count > 0)
                        return ReplaceWithRegion(operation, enabledPin);
                }
        
                // 3. Nothing bad happen, continue rewrite
                return base.Rewrite(operation);
            }

            /// <summary>
            /// Builds the if-else region in the operation's owner and layer and copies its unused
            /// state. The removed enabled pin becomes the condition pin, and the operation is moved
            /// into a new True layer of the region's patch. The returned region takes the
            /// operation's place in the rewritten patch.
            /// </summary>
            IfElseRegion ReplaceWithRegion(OperationApplication operation, Pin enabledPin)
            {
                var region = new IfElseRegion(operation.Owner)
                {
                    Name = "if-else-" + operation.Name + "-region",
                    Layer = operation.Layer,
                    IsUnused = operation.IsUnused,
                };

                region.Patch = new Patch(region);

                // Create the condition pin
                region.ConditionPin = enabledPin;
                // The enabled pin keeps its connections, so whatever fed the enabled pin now
                // drives the region's condition.
                Helpers.AddPin(region, enabledPin);

                region.TrueLayer = new Layer(region.Patch) { Name = "True" };
                region.Patch.Layers.Add(region.TrueLayer);

                // Move operation into true region
                operation.Owner = region.Patch;
                operation.Layer = region.TrueLayer;
                region.Patch.Nodes.Add(operation);

                // Add bypass for state
                var inputPin = operation.Inputs.FirstOrDefault(p => p.Name == "Input");
                var outputPin = operation.Outputs.FirstOrDefault(p => p.Name == "Output");
                // Only operations that have both a pin named Input and a pin named Output get the
                // following pins and pads; others are wrapped without them. The original pins,
                // with their outside connections, become pins of the region, while fresh copies
                // take their place in the operation, so outside links now end at the region.
                if (inputPin != null && outputPin != null)
                {
                    // Copy the pin definitions
                    var copier = new PatchShallowCopier();
                    var newInputPinDefinition = copier.Copy(inputPin);
                    newInputPinDefinition.Source = null;
                    var newOutputPinDefinition = copier.Copy(outputPin);
                    newOutputPinDefinition.Source = null;

                    // Introduce them as pins in the target operation
                    Helpers.AddPin(region, inputPin);
                    Helpers.AddPin(region, outputPin);

                    // Add them as definition to the original operation
                    operation.Inputs[(int)newInputPinDefinition.Index] = newInputPinDefinition;
                    // Both copies are stored at the indexes of the pins they were copied from, so
                    // the operation's pin order does not change.
                    operation.Outputs[(int)newOutputPinDefinition.Index] = newOutputPinDefinition;

                    // For the rest of the transformation the definitions are what we need
                    var oldInputPin = inputPin;
                    var oldOutputPin = outputPin;
                    inputPin = newInputPinDefinition;
                    outputPin = newOutputPinDefinition;

                    Helpers.Relate(oldInputPin, oldOutputPin);

                    // Add pads to access the original operation
                    var inputPad = new Pad(region.Patch, sourceMode: true)
                    {
                        Name = oldOutputPin.Name,
                        Type = oldOutputPin.Type,
                        Layer = region.TrueLayer,
                    };
                    // The inlet pad above (source mode) and the outlet pad below are both named
                    // and typed after the old Output pin. The inlet is related to the region's
                    // Input pin and the outlet to its Output pin.
                    Helpers.Relate(oldInputPin, inputPad);
                    region.Patch.Inlets.Add(inputPad);

                    var outputPad = new Pad(region.Patch, sourceMode: false)
                    {
                        Name = oldOutputPin.Name,
                        Type = oldOutputPin.Type,
                        Layer = region.TrueLayer
                    };
                    Helpers.Relate(oldOutputPin, outputPad);
                    region.Patch.Outlets.Add(outputPad);

                    // Connections carried over by the copier are cleared, so the operation inside
                    // the True layer reads only from the inlet pad and writes only to the outlet
                    // pad.
                    inputPin.Connections.Clear();
                    outputPin.Connections.Clear();
                    Helpers.Connect(inputPad, inputPin);
                    Helpers.Connect(outputPad, outputPin);
                }

                return region;
            }
        }

        /// <summary>
        /// Dissolves each process application into the sequence of its operation applications,
        /// which replace it in the patch.
        /// </summary>
        class ProcessNodeTransformer : PatchRewriter
        {
            public override object Rewrite(ProcessApplication process)
            {
                return ReplaceWithOperations(process);
            }

            IEnumerable<OperationApplication> ReplaceWithOperations(ProcessApplication process)
            {
                return process.Operations;
            }
        }

        /// <summary>
        /// Splits a used operation whose definition has a pin group and which has a replicated pin
        /// into a chain of copies that each combine two group inputs. The original is then pushed
        /// to the unused symbols.
        /// </summary>
        class PinGroupTransformer : PatchRewriter
        {
            public override object Rewrite(OperationApplication operation)
            {
                if (!operation.IsUnused && operation.Definition.HasPinGroup && operation.InAndOutputs.Any(p => p.IsReplicated))
                    return ReplaceWithNewOperations(operation);

                return base.Rewrite(operation);
            }

            /// <summary>
            /// Works on the first pin group only. The used inputs of that group span firstIndex to
            /// lastIndex, and loop step i pairs the running value with input i+1. Example: group
            /// inputs at 1, 2 and 3 give steps 1 and 2. The first copy takes inputs 1 and 2, and
            /// its output becomes previousOutput. The second copy takes that output plus input 3
            /// and inherits the original output's links, so (a+b)+c replaces a three-input node.
            /// </summary>
            IEnumerable<OperationApplication> ReplaceWithNewOperations(OperationApplication operation)
            {
                var copier = new PatchShallowCopier();
                var group = operation.PinGroups.First();

                // Only used group inputs count; First and Last below throw when there are none.
                var inputGroup = operation.Inputs.Where(p => !p.IsUnused && p.Group == group);

                Pin previousOutput = null;
                var firstIndex = inputGroup.First().Index;
                var lastIndex = inputGroup.Last().Index;
                // Runs lastIndex - firstIndex times; a group with one used input yields no copies
                // at all, and the original is still marked unused.
                for (ushort i = firstIndex; i < lastIndex; i++)
                {
                    //actually creating a new operation is only needed for the pins, that are actually connected
                    if (!operation.Inputs[i + 1].IsUnused)
                    {
                        // The shallow copy keeps the operation's other settings; its pin lists are
                        // emptied and refilled below from copies of the original's pins.
                        var newOperation = copier.Copy(operation);
                        newOperation.Inputs.Clear();
                        newOperation.Outputs.Clear();

                        //All pins, that are added to the new operation are really only needed,
                        //if the pin was in a group. Pins, that were not in a group should be added anyways,
                        //so that pins like the NodeContext or EnabledPin will be written.
                        foreach (var pin in operation.InAndOutputs)
                        {
                            var newPin = copier.Copy(pin);
                            newPin.Owner = newOperation;
                            // Each pin copy starts unconnected and gets only the links the
                            // branches below give it.
                            newPin.Connections.Clear();
                            if (!pin.IsInGroup)
                                ConnectLikeOriginalAndAddPin(newOperation, pin, newPin);
                            else if (pin.IsInput)
                            {
                                //all inputs of the group get an new operation, except of the first
                                if (pin.Index == firstIndex)
                                {
                                    // previousOutput is null only while building the first copy;
                                    // later copies take the output of the copy made before them as
                                    // their first group input.
                                    if (previousOutput != null)
                                    {
                                        Helpers.Connect(newPin, previousOutput);
                                        Helpers.AddPin(newOperation, newPin);
                                    }
                                    else
                                        ConnectLikeOriginalAndAddPin(newOperation, pin, newPin);
                                }
                                //add to the new operations only, if they are connected
                                else if (pin.Index == i + 1)
                                {
                                    //the node that is increasing the group size has just one input pin in the group.
                                    //therefore this pin has no definition while writing the op node in the patch,
                                    //so we do not get any warnings when we change the name of this pin...
                                    if (pin.Definition != null)
                                        newPin.Name = pin.Definition.Name;
                                    // Group inputs other than the first and input i+1 are left out
                                    // of this copy.
                                    ConnectLikeOriginalAndAddPin(newOperation, pin, newPin);
                                }
                                //outputs of the group get an new operation, except of the last
                                //the last get the outputs from the original operation
                            }
                            else
                            {
                                // Only the last step (i == lastIndex - 1) passes the original
                                // output's connections on. Earlier outputs get no Source and serve
                                // as links that feed the next copy in the chain.
                                if (i == (lastIndex - 1))
                                {
                                    ConnectLikeOriginalAndAddPin(newOperation, pin, newPin);
                                }
                                else
                                {
                                    newPin.Source = null;
                                    Helpers.AddPin(newOperation, newPin);
                                }

                                previousOutput = newPin;
                            }
                        }

                        yield return newOperation;
                    }
                }

                // Reached only once the caller has enumerated the whole sequence; the original is
                // marked unused with no severity.
                Helpers.PushToUnused(operation, MessageSeverity.None, "Was removed by pin group transformer.");
            }

            private static void ConnectLikeOriginalAndAddPin(OperationApplication newOperation, Pin original, Pin copy)
            {
                ConnectLikeOriginal(original, copy);
                Helpers.AddPin(newOperation, copy);
            }

            /// <summary>
            /// Links the copy to every partner the original has over valid connections; ToArray
            /// takes a snapshot before any new link is made.
            /// </summary>
            private static void ConnectLikeOriginal(Pin original, Pin copy)
            {
                foreach (var link in original.ValidConnections.ToArray())
                    Helpers.Connect(copy, link.OtherEnd(original));
            }
        }

        /// <summary>
        /// Substitutes type parameters recursively through concrete types. A generic definition is
        /// instantiated with each of its own parameters closed. A non-constant type instance is
        /// rebuilt from its definition with closed arguments. Other concrete types, and constant
        /// instances, are returned unchanged.
        /// </summary>
        private VL.Lang.Symbols.ConcreteType CloseType(VL.Lang.Symbols.Type openType, ImmutableList<TypeMapping> typeMappings)
        {
            var concreteType = openType as ConcreteType;
            if (concreteType != null)
            {
                // Example: for Foo<T> with mapping T to String, the parameter T closes to String
                // and the result is Foo<String>.
                if (concreteType.IsGenericTypeDefinition)
                {
                    var closedTypeArguments = concreteType.Parameters.Select(p => CloseType(p, typeMappings)).ToArray();
                    return concreteType.CreateInstance(closedTypeArguments);
                }

                if (concreteType.IsTypeInstance)
                {
                    if (concreteType.IsConstant())
                        return concreteType;

                    var closedTypeArguments = concreteType.Arguments.Select(arg => CloseType(arg, typeMappings)).ToArray();
                    return concreteType.Definition.CreateInstance(closedTypeArguments);
                }

                return concreteType;
            }

            // A non-concrete type is treated as a type parameter; the first mapping from it to a
            // concrete type wins.
            foreach (var typeMapping in typeMappings)
                if (openType.Equals(typeMapping.SubstFrom) && typeMapping.SubstTo is ConcreteType)
                    return (ConcreteType)typeMapping.SubstTo;

            // With no such mapping the parameter closes to Float32, the same default that
            // InstantiateNeededTypesAndOperations uses for generics that have no instance.
            return Host.Float32;
        }

        /// <summary>
        /// Only specialized operations bound to a type need closing. The containing type is closed,
        /// and the closed type's operation that shares the same unspecialized version is returned;
        /// First throws if there is none. Any other operation is returned as it is.
        /// </summary>
        private OperationDefinition CloseOperation(OperationDefinition openOperation, ImmutableList<TypeMapping> typeMappings)
        {
            if (openOperation.IsSpecialized && openOperation.BoundToType)
            {
                var openBoundType = openOperation.ContainingType;
                var closedBoundType = CloseType(openBoundType, typeMappings);
                var openlyCalledUnspecializedVersionOfOperation = openOperation.UnspecializedVersion;
                return closedBoundType.OperationDefinitions.First(o => o.UnspecializedVersion == openlyCalledUnspecializedVersionOfOperation);
            }

            return openOperation;
        }

        /// <summary>
        /// For a closed type instance, returns the field whose UnspecializedVersion is the open
        /// field. Otherwise the open field itself is returned.
        /// </summary>
        private ProductTypeField CloseField(ProductTypeField openField, ImmutableList<TypeMapping> typeMappings)
        {
            var closedProductType = CloseType(openField.ContainingType, typeMappings) as ProductType;
            if (closedProductType.IsTypeInstance)
                return closedProductType.Fields.First(f => f.UnspecializedVersion == openField);

            return openField;
        }

        /// <summary>
        /// Reports progress 0 at the start and 1 at the end. The caches persist between calls, so
        /// each call first removes what no longer belongs to the pre-compilation and then
        /// instantiates and bakes what is missing.
        /// </summary>
        public PostCompilation Compile(PreCompilation preCompilation, IProgress<float> progress)
        {
            SetProgress(progress, 0f);
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var postCompilation = new PostCompilation(preCompilation);

            // Collect everything which is no longer part of the compilation
            var obsoleteTypeInstances = new List<TypeInstance>();
            var obsoleteTypeTemplates = new List<TypeTemplate>();
            // A template whose open type is no longer part of the compilation is obsolete together
            // with all its instances.
            foreach (var typeTemplate in TypeTemplates)
            {
                if (!preCompilation.AllTypes.Contains(typeTemplate.OpenType))
                {
                    obsoleteTypeTemplates.Add(typeTemplate);
                    obsoleteTypeInstances.AddRange(typeTemplate.Instances);
                }
            }
            // Standalone instances are checked by their closed type.
            foreach (var typeInstance in TypeInstances)
            {
                if (!preCompilation.AllTypes.Contains(typeInstance.ClosedType))
                    obsoleteTypeInstances.Add(typeInstance);
            }

            // Template instances appear in both lists; removing an instance that is already gone
            // has no effect.
            RemoveTypeTemplates(obsoleteTypeTemplates);
            RemoveTypeInstances(obsoleteTypeInstances);

            // First pass: creates and bakes whatever the executable types need. Operations added
            // to instances frozen in an earlier compile mark those instances invalid.
            InstantiateNeededTypesAndOperations(preCompilation);

            // Drop the invalid instances and create them again
            var allTypeInstances = TypeInstances.Concat(TypeTemplates.SelectMany(t => t.Instances));
            // IsValid is false when any dependency is invalid, so instances that use an invalid
            // one are dropped along with it.
            var invalidTypeInstances = allTypeInstances.Where(typeInstance => !typeInstance.IsValid).ToList();
            RemoveTypeInstances(invalidTypeInstances);

            // Second pass: recreates the dropped instances unfrozen, so they can take all their
            // operations and fields.
            InstantiateNeededTypesAndOperations(preCompilation);

            foreach (var typeInstance in allTypeInstances)
            {
                // Private helper product types are kept out of both lists. NewTypes gets only
                // instances that are not frozen yet; every instance is frozen at the end of a
                // call, so these are the ones baked during this call.
                var productType = typeInstance.BakedType as ProductType;
                if (productType == null || !productType.IsPrivateHelper)
                {
                    if (!typeInstance.IsFrozen)
                        postCompilation.NewTypes.Add(typeInstance.BakedType);
                    postCompilation.Types.Add(typeInstance.BakedType);
                }
            }

            // Freezing here makes any operation or field requested in a later compile invalidate
            // the instance instead of adding to a baked type that was already handed out.
            foreach (var typeInstance in TypeInstances)
                typeInstance.Freeze();

            foreach (var typeTemplate in TypeTemplates)
                typeTemplate.FreezeInstances();

            // Standalone instances register under their closed type and template instances under
            // the template's open type, so one open type can map to several baked types.
            foreach (var typeInstance in TypeInstances)
                postCompilation.AddType(typeInstance.ClosedType, typeInstance.BakedType);

            foreach (var typeTemplate in TypeTemplates)
            {
                foreach (var typeInstance in typeTemplate.Instances)
                    postCompilation.AddType(typeTemplate.OpenType, typeInstance.BakedType);
            }

            // Layer copies are reused only within one compile; the next call prepares layers
            // afresh.
            Copies.Clear();

            postCompilation.TimeSpan = stopwatch.Elapsed;
            SetProgress(progress, 1f);
            Trace.TraceInformation("Post compilation took {0} ms", stopwatch.ElapsedMilliseconds);

            return postCompilation.Freeze();
        }

        /// <summary>
        /// Three passes that fill the caches. First, non-generic operations of non-generic
        /// executable types. Second, at least one instance of every executable type together with
        /// its operations. Third, the interface operations of every instantiated type. Operations
        /// that use adaptive node specializations are not instantiated by any pass here.
        /// </summary>
        private void InstantiateNeededTypesAndOperations(PreCompilation preCompilation)
        {
            // Plain operations of non generic types
            foreach (var type in preCompilation.ExecutableTypes)
            {
                // Pass 1: generic type definitions are skipped here; pass 2 handles them.
                if (!type.IsGenericTypeDefinition)
                {
                    foreach (var operation in type.OperationDefinitions)
                    {
                        if (!operation.IsGenericOperation && !operation.UsedAdaptiveNodeSpecializations.Any())
                            GetOperationInstance(operation, Enumerable.Empty<ConcreteType>(), new OperationSpecialization[0], ImmutableList<TypeMapping>.Empty);
                    }
                }
            }

            // Make sure every executable type has at least one instance
            foreach (var type in preCompilation.ExecutableTypes)
            {
                // Pass 2: a generic type reuses the first existing instance of its template. If
                // there is none, every parameter is mapped to Float32; for example Foo<T, U>
                // becomes Foo<Float32, Float32>. When an instance is reused, typeMappings stays
                // empty.
                var typeMappings = ImmutableList<TypeMapping>.Empty;
                TypeInstance typeInstance;
                if (type.IsGenericTypeDefinition)
                {
                    typeInstance = GetTypeTemplate(type).Instances.FirstOrDefault();
                    if (typeInstance == null)
                    {
                        typeMappings = type.Parameters.Select(p => new TypeMapping(p, Host.Float32)).ToImmutableList();
                        var closedType = CloseType(type, typeMappings);
                        typeInstance = GetTypeInstance(closedType, typeMappings);
                    }
                }
                else
                    typeInstance = GetTypeInstance(type, typeMappings);

                // Every instance picked here is flagged as one whose baked type must be
                // executable.
                typeInstance.BakedType.MustBeExecutable = true;

                foreach (var operation in typeInstance.ClosedType.OperationDefinitions)
                {
                    if (!operation.UsedAdaptiveNodeSpecializations.Any())
                    {
                        if (operation.IsGenericOperation)
                        {
                            // A generic operation is instantiated only when its template has no
                            // instance yet, with Float32 for each of its own generic parameters
                            // added to the type's mappings.
                            if (GetOperationTemplate(operation, typeMappings).Instances.FirstOrDefault() == null)
                            {
                                var operationTypeMappings = typeMappings.AddRange(operation.GenericParameters.Select(p => new TypeMapping(p, Host.Float32)));
                                var closedOperation = CloseOperation(operation, operationTypeMappings);
                                var closedArguments = operation.GenericParameters.Select(p => Host.Float32);
                                GetOperationInstance(closedOperation, closedArguments, new OperationSpecialization[0], ImmutableList<TypeMapping>.Empty);
                            }
                        }
                        else
                        {
                            GetOperationInstance(operation, Enumerable.Empty<ConcreteType>(), new OperationSpecialization[0], ImmutableList<TypeMapping>.Empty);
                        }
                    }
                }
            }

            // Interface operations of all instantiated types
            foreach (var typeInstance in TypeTemplates.SelectMany(t => t.Instances).Concat(TypeInstances).ToList())
            {
                // Pass 3 walks a ToList snapshot, because GetOperationInstance below can add type
                // instances to TypeTemplates and TypeInstances.
                foreach (var operation in typeInstance.ClosedType.OperationDefinitions)
                {
                    if (operation.IsInterfaceOperation && !operation.IsGenericOperation && !operation.UsedAdaptiveNodeSpecializations.Any())
                        GetOperationInstance(operation, Enumerable.Empty<ConcreteType>(), new OperationSpecialization[0], ImmutableList<TypeMapping>.Empty);
                }
            }
        }

        /// <summary>
        /// The template is taken out of TypeTemplates before its instances are removed, so the
        /// removal loop does not touch the list it was handed.
        /// </summary>
        private void RemoveTypeTemplates(List<TypeTemplate> obsoleteTypeTemplates)
        {
            foreach (var typeTemplate in obsoleteTypeTemplates)
            {
                TypeTemplates.Remove(typeTemplate);
                RemoveTypeInstances(typeTemplate.Instances);
            }
        }

        /// <summary>
        /// Grows the removal set before removing anything. For each obsolete instance it adds the
        /// template instances whose type arguments contain its closed type, or whose operation
        /// instances have arguments containing it. It also adds the instances of private helper
        /// types of loop regions in its patch. Instances found this way are not searched again.
        /// Then each one is removed from every list and from every Dependencies set.
        /// </summary>
        private void RemoveTypeInstances(List<TypeInstance> obsoleteTypeInstances)
        {
            // A separate copy, so instances added below do not change the list being iterated,
            // which can be a template's own Instances list.
            var typeInstancesToRemove = obsoleteTypeInstances.ToList();
            foreach (var obsoleteTypeInstance in obsoleteTypeInstances)
            {
                var obsoleteOpenType = obsoleteTypeInstance.ClosedType;

                // Instances which make use of the obsolete type
                foreach (var typeTemplate in TypeTemplates)
                {
                    typeInstancesToRemove.AddRange(typeTemplate.Instances.Where(typeInstance =>
                        typeInstance.ClosedType.GetAllConcreteTypeArguments(null).Contains(obsoleteOpenType) ||
                        typeInstance.OperationTemplates
                            .SelectMany(ot => ot.Instances)
                            .SelectMany(oi => oi.ClosedArguments)
                            .SelectMany(a => a.GetAllConcreteTypeArguments(null))
                            .Contains(obsoleteOpenType)));
                }

                // Private helper types of its loop regions
                if (obsoleteOpenType.LayeredPatch != null)
                {
                    foreach (var loopRegion in obsoleteOpenType.LayeredPatch.DeepRegions.OfType<LoopRegion>())
                    {
                        // GetTypeInstance returns the helper type's instance, creating and baking
                        // one first if none exists yet.
                        if (loopRegion.PrivateHelperType != null)
                            typeInstancesToRemove.Add(GetTypeInstance(loopRegion.PrivateHelperType, ImmutableList<TypeMapping>.Empty));
                    }
                }
            }

            // Each instance is taken out of every template's list and the standalone list, and out
            // of the Dependencies of the instances that remain.
            foreach (var typeInstance in typeInstancesToRemove)
            {
                foreach (var typeTemplate in TypeTemplates)
                    RemoveTypeInstance(typeTemplate.Instances, typeInstance);

                RemoveTypeInstance(TypeInstances, typeInstance);
            }
        }

        private static void RemoveTypeInstance(List<TypeInstance> typeInstances, TypeInstance obsoleteInstance)
        {
            typeInstances.Remove(obsoleteInstance);
            foreach (var typeInstance in typeInstances)
                typeInstance.Dependencies.Remove(obsoleteInstance);
        }

        /// <summary>
        /// Returns the transformed copy of a model layer. On the first request for any layer of a
        /// patch, the whole patch is deep-copied, transformed, and every copied layer is cached.
        /// Later requests for sibling layers therefore reuse the same copy.
        /// </summary>
        private Layer PrepareLayer(Layer layer)
        {
            Layer preparedLayer;
            if (!Copies.TryGetValue(layer, out preparedLayer))
            {
                var patch = layer.Owner;
                // Pre-seeding the mapping with patch.Owner mapped to itself keeps the copy
                // attached to the same owner instead of copying the owner too.
                var copier = new PatchDeepCopier(new Dictionary<object, object>() { { patch.Owner, patch.Owner } });
                var patchCopy = copier.Copy(patch);
                ApplyTransformations(patchCopy);

                foreach (var mapping in copier.Mappings)
                {
                    if (mapping.Key is Layer)
                        Copies.Add((Layer)mapping.Key, (Layer)mapping.Value);
                }

                // Throws if the copier produced no copy of the requested layer.
                preparedLayer = Copies[layer];
            }
            return preparedLayer;
        }

        /// <summary>
        /// Only patched generic types get a template, created on the first request. Others yield
        /// null, which callers read as "use the type as it is".
        /// </summary>
        private TypeTemplate GetTypeTemplate(ConcreteType genericOpenType)
        {
            if (genericOpenType.IsPatched())
            {
                var typeTemplate = TypeTemplates.FirstOrDefault(t => t.OpenType == genericOpenType);
                if (typeTemplate == null)
                {
                    typeTemplate = new TypeTemplate(this, genericOpenType);
                    TypeTemplates.Add(typeTemplate);
                }
                return typeTemplate;
            }

            return null;
        }

        /// <summary>
        /// A closed generic instance goes through its definition's template. A non-generic patched
        /// type gets one standalone instance, whose mappings are the outer scope. Anything else
        /// yields null.
        /// </summary>
        private TypeInstance GetTypeInstance(ConcreteType closedType, ImmutableList<TypeMapping> outerScope)
        {
            if (closedType.IsTypeInstance)
            {
                var typeTemplate = GetTypeTemplate(closedType.Definition);
                if (typeTemplate != null)
                    return typeTemplate.GetTypeInstance(closedType);
            }
            else if (closedType.IsPatched())
            {
                var typeInstance = TypeInstances.FirstOrDefault(t => t.ClosedType == closedType);
                if (typeInstance == null)
                {
                    typeInstance = new TypeInstance(this, closedType, outerScope);
                    // Adding the instance before Bake lets lookups made while baking, such as a
                    // type that refers to itself, find this instance instead of creating a second
                    // one.
                    TypeInstances.Add(typeInstance);
                    typeInstance.Bake();
                }
                return typeInstance;
            }

            return null;
        }

        /// <summary>
        /// Generic operations are instantiated through the instance of their containing type;
        /// operations not bound to a type yield null.
        /// </summary>
        private OperationTemplate GetOperationTemplate(OperationDefinition closedGenericOperation, ImmutableList<TypeMapping> outerScope)
        {
            if (closedGenericOperation.BoundToType)
            {
                var containingType = closedGenericOperation.ContainingType;
                var typeInstance = GetTypeInstance(containingType, outerScope);
                if (typeInstance != null)
                    return typeInstance.GetOperationTemplate(closedGenericOperation);
            }

            return null;
        }

        /// <summary>
        /// Null means the operation is not patched here; BakeOperation then uses it as it is or
        /// looks up its specialization.
        /// </summary>
        private OperationInstance GetOperationInstance(OperationDefinition closedOperation, IEnumerable<ConcreteType> closedArguments, OperationSpecialization[] closedAdaptiveImplementations, ImmutableList<TypeMapping> outerScope)
        {
            if (closedOperation.IsGenericOperation)
            {
                var operationTemplate = GetOperationTemplate(closedOperation, outerScope);
                if (operationTemplate != null)
                    return operationTemplate.GetOperationInstance(closedArguments, closedAdaptiveImplementations);
            }
            else
            {
                var typeInstance = GetTypeInstance(closedOperation.ContainingType, outerScope);
                if (typeInstance != null)
                    return typeInstance.GetUngenericOperationInstance(closedOperation, closedAdaptiveImplementations);
            }

            return null;
        }

        /// <summary>
        /// Field instances are cached on the instance of their containing type.
        /// </summary>
        private FieldInstance GetFieldInstance(ProductTypeField closedField, ImmutableList<TypeMapping> outerScope)
        {
            var containingType = closedField.ContainingType;
            return GetTypeInstance(containingType, outerScope).GetFieldInstance(closedField);
        }

        /// <summary>
        /// Stores and reports an absolute progress value; Compile sets 0 and 1.
        /// </summary>
        private void SetProgress(IProgress<float> progress, float value)
        {
            overallProgress = value;
            progress.Report(overallProgress);
        }

        private void IncreaseProgress(IProgress<float> progress, float value)
        {
            overallProgress += value;
            progress.Report(overallProgress);
        }

        /// <summary>
        /// Adds a weighted share. Example: an individual progress of 0.5 with a total share of 0.4
        /// adds 0.2.
        /// </summary>
        private void IncreaseProgress(IProgress<float> progress, float indiviualProgress, float totalShare)
        {
            IncreaseProgress(progress, indiviualProgress * totalShare);
        }

        private float overallProgress;

        /// <summary>
        /// Caches that live as long as the compiler: templates of generic patched types, and
        /// instances of non-generic ones.
        /// </summary>
        private readonly List<TypeTemplate> TypeTemplates = new List<TypeTemplate>();
        private readonly List<TypeInstance> TypeInstances = new List<TypeInstance>();

        /// <summary>
        /// Maps model layers to their transformed copies for the current compile; cleared at the
        /// end of Compile.
        /// </summary>
        private readonly Dictionary<Layer, Layer> Copies = new Dictionary<Layer, Layer>();

        /// <summary>
        /// After Freeze, the type instance owning the object no longer adds new members to its
        /// baked type and invalidates itself instead.
        /// </summary>
        private class Freezable
        {
            public bool IsFrozen { get; private set; }

            public virtual void Freeze()
            {
                IsFrozen = true;
            }
        }

        /// <summary>
        /// Holds one TypeInstance for each distinct closed type of a generic patched type.
        /// </summary>
        private class TypeTemplate
        {
            public readonly PostCompiler Compiler;
            public readonly ConcreteType OpenType;
            public readonly List<TypeInstance> Instances = new List<TypeInstance>();

            private readonly Dictionary<object, object> Copies = new Dictionary<object, object>();

            public TypeTemplate(PostCompiler compiler, ConcreteType openType)
            {
                this.Compiler = compiler;
                OpenType = openType;
            }

            /// <summary>
            /// New instances start with an empty outer scope; the TypeInstance constructor adds the
            /// parameter mappings. The instance is added before Bake for the same recursion reason
            /// as in PostCompiler.GetTypeInstance.
            /// </summary>
            public TypeInstance GetTypeInstance(ConcreteType closedType)
            {
                var existing = Instances.FirstOrDefault(i => i.ClosedType == closedType);
                if (existing != null) return existing;

                var typeInstance = new TypeInstance(Compiler, closedType, ImmutableList<TypeMapping>.Empty, this);
                Instances.Add(typeInstance);
                typeInstance.Bake();
                return typeInstance;
            }

            public void FreezeInstances()
            {
                foreach (var instance in Instances)
                {
                    instance.Freeze();
                }
            }

            public override string ToString()
            {
                return $"{{ OpenType: {OpenType}, Instances: {Instances.Count} }}";
            }
        }

        /// <summary>
        /// A closed type, its baked copy, and the operations and fields instantiated for it.
        /// Dependencies holds the other instances whose baked symbols this one uses, and IsValid
        /// walks them.
        /// </summary>
        private class TypeInstance : Freezable
        {
            public readonly PostCompiler Compiler;
            public readonly TypeTemplate Template;
            public readonly ConcreteType ClosedType;
            public readonly ConcreteType BakedType;
            public readonly ValueCloser valueCloser;

            /// <summary>
            /// The outer scope plus, for template instances, each open parameter mapped to the
            /// matching closed argument.
            /// </summary>
            public readonly ImmutableList<TypeMapping> TypeMappings;

            public readonly List<OperationTemplate> OperationTemplates = new List<OperationTemplate>();
            public readonly List<OperationInstance> OperationInstances = new List<OperationInstance>();
            public readonly List<FieldInstance> FieldInstances = new List<FieldInstance>();

            public readonly HashSet<TypeInstance> Dependencies = new HashSet<TypeInstance>();
            /// <summary>
            /// Set while IsValid walks the dependencies, so that cycles end instead of recursing
            /// forever.
            /// </summary>
            private bool Validating;
            public bool IsInvalid { get; private set; }

            private readonly Dictionary<object, object> Copies = new Dictionary<object, object>();
            /// <summary>
            /// Counts how often each operation name has been baked in this type.
            /// </summary>
            private Dictionary<string, int> IndexPerOperationName = new Dictionary<string, int>();

            /// <summary>
            /// The first call for a name returns 0, and later calls return 1, 2 and so on.
            /// OperationInstance.Bake appends these as "|1", "|2".
            /// </summary>
            public int GetIndexPerOperationName(string name)
            {
                int index = 0;
                if (IndexPerOperationName.TryGetValue(name, out index))
                {
                    index++;
                    IndexPerOperationName[name] = index;
                }
                else
                    IndexPerOperationName.Add(name, index);
                return index;
            }

            private readonly Dictionary<ProductTypeField, ProductTypeField> ClosedFieldsOfPrivateHelperTypes =
                new Dictionary<ProductTypeField, ProductTypeField>();

            /// <summary>
            /// The baked type is a fresh copy of the closed type with its Definition cleared and
            /// executability off. Members are added later as operations and fields are baked. For a
            /// template instance whose open type has parameter T and is closed with argument A, the
            /// mapping T to A is added. A closed type named Foo with arguments named A and B gets
            /// the baked name Foo_for_A_B.
            /// </summary>
            public TypeInstance(PostCompiler compiler, ConcreteType closedType, ImmutableList<TypeMapping> outerScope, TypeTemplate template = null)
            {
                Compiler = compiler;
                Template = template;
                ClosedType = closedType;

                if (Template != null)
                    TypeMappings = outerScope.AddRange(Template.OpenType.Parameters.Zip(ClosedType.Arguments, (p, a) => new TypeMapping(p, a)));
                else
                    TypeMappings = outerScope;

                // Create the baked type instance
                valueCloser = new ValueCloser(this);
                var typeCopier = new TypeCopier();
                var bakedTypeInstance = closedType.Dispatch(typeCopier);

                // Adapt the name and parent if required
                bakedTypeInstance.Definition = null;
                bakedTypeInstance.IsImmutableDefinition = closedType.HasImmutableDefinition;
                bakedTypeInstance.MustBeExecutable = false;

                if(ClosedType.Arguments.Length>0)
                    bakedTypeInstance.Name = closedType.Name + "_for_" + string.Join("_", ClosedType.Arguments.Select(arg => arg.Name));

                BakedType = bakedTypeInstance;
            }

            /// <summary>
            /// Bakes each direct super type, which records it as a dependency, and sets the results
            /// on the baked type. A private helper product type gets all its operations
            /// instantiated right away.
            /// </summary>
            public void Bake()
            {
                // Iterate over all direct super types and make sure that the dependencies are created
                var closedSuperTypes = new List<ConcreteType>();
                foreach (var openSuperType in ClosedType.DirectSuperTypes)
                {
                    var closedSuperType = BakeType(openSuperType, TypeMappings);
                    closedSuperTypes.Add(closedSuperType);
                }
                BakedType.DirectSuperTypesOfDefinition = closedSuperTypes;

                // If this is a private helper type, then create the only instance - the create operation
                var productType = ClosedType as ProductType;
                if (productType != null && productType.IsPrivateHelper)
                {
                    foreach (var operationDefinition in productType.OperationDefinitions)
                        GetUngenericOperationInstance(operationDefinition, new OperationSpecialization[0]);
                }
            }

            /// <summary>
            /// Compile drops invalid instances, along with every instance that depends on them, and
            /// rebuilds them on its second pass.
            /// </summary>
            public void Invalidate()
            {
                IsInvalid = true;
            }

            public OperationTemplate GetOperationTemplate(OperationDefinition openOperation)
            {
                var template = OperationTemplates.FirstOrDefault(i => i.OpenOperation == openOperation);
                if (template == null)
                {
                    template = new OperationTemplate(this, openOperation);
                    OperationTemplates.Add(template);
                }
                return template;
            }

            public OperationInstance GetUngenericOperationInstance(OperationDefinition closedOperation, OperationSpecialization[] closedAdaptiveImplementations)
            {
                // Instances are matched by operation and by the exact sequence of adaptive
                // implementations.
                var existing = OperationInstances.FirstOrDefault(o => o.OpenOperation == closedOperation && o.ClosedAdaptiveImplementations.SequenceEqual(closedAdaptiveImplementations));
                if (existing != null) return existing;

                var operationInstance = new OperationInstance(this, closedOperation, new List<ConcreteType>(), closedAdaptiveImplementations);
                OperationInstances.Add(operationInstance);
                operationInstance.Bake();

                // Before freezing, the baked operation joins the baked type. Afterwards the type
                // only marks itself invalid, so that Compile rebuilds it with the operation
                // included.
                if (!IsFrozen)
                    BakedType.AddNode(operationInstance.BakedOperation);
                else
                {
                    Invalidate();
                }

                return operationInstance;
            }
            
            public FieldInstance GetFieldInstance(ProductTypeField closedField)
            {
                // Fields are matched by name and type, not by field object.
                var existing = FieldInstances.FirstOrDefault(f => f.ClosedField.Name == closedField.Name && f.ClosedField.Type == closedField.Type);
                if (existing != null) return existing;

                var fieldInstance = new FieldInstance(this, closedField);
                FieldInstances.Add(fieldInstance);
                fieldInstance.Bake();

                if (!IsFrozen)
                    ((ProductType)BakedType).AddField(fieldInstance.BakedField);
                else
                {
                    Invalidate();
                }

                return fieldInstance;
            }

            /// <summary>
            /// Maps a closed type to what the backend uses. A patched type becomes its baked copy
            /// and a dependency. An instance of a non-patched generic is rebuilt with baked
            /// arguments, so a list of a patched type becomes a list of that type's baked copy.
            /// Constant instances and other types stay as they are.
            /// </summary>
            public ConcreteType BakeType(ConcreteType closedType, ImmutableList<TypeMapping> outerScope)
            {
                var typeInstance = Compiler.GetTypeInstance(closedType, outerScope);
                if(typeInstance != null)
                {
                    AddDependency(typeInstance);
                    return typeInstance.BakedType;
                }

                // Figure out whether it's a concrete type instance
                if (closedType.IsTypeInstance)
                {
                    if (closedType.IsConstant())
                        return closedType;

                    var bakedTypeArguments = closedType.Arguments.Select(arg => BakeType((ConcreteType) arg, outerScope)).ToArray();
                    return closedType.Definition.CreateInstance(bakedTypeArguments);
                }

                return closedType;
            }

            /// <summary>
            /// Same scheme for operations: a patched operation becomes its baked operation and a
            /// dependency. A specialized operation bound to a type that is not patched here is
            /// looked up on the baked containing type through its unspecialized version. Anything
            /// else is used unchanged.
            /// </summary>
            public OperationDefinition BakeOperation(OperationDefinition closedOperation, IEnumerable<ConcreteType> closedArguments, OperationSpecialization[] adaptiveNodeImplementations, ImmutableList<TypeMapping> outerScope)
            {
                var operationInstance = Compiler.GetOperationInstance(closedOperation, closedArguments, adaptiveNodeImplementations, outerScope);
                if(operationInstance != null)
                {
                    AddDependency(operationInstance.ContainingTypeInstance);
                    return operationInstance.BakedOperation;
                }
                
                // Check for specializations
                if (closedOperation.IsSpecialized && closedOperation.BoundToType)
                    return BakeType(closedOperation.ContainingType, outerScope).GetSpecializedOperation(closedOperation.UnspecializedVersion);

                return closedOperation;
            }

            /// <summary>
            /// A field becomes its baked field, and the field's type instance becomes a dependency.
            /// </summary>
            public ProductTypeField BakeField(ProductTypeField closedField, ImmutableList<TypeMapping> outerScope)
            {
                var typeInstance = Compiler.GetFieldInstance(closedField, outerScope);
                if (typeInstance != null)
                {
                    AddDependency(typeInstance.ContainingTypeInstance);
                    return typeInstance.BakedField;
                }

                return closedField;
            }

            /// <summary>
            /// Closing substitutes type parameters; baking then swaps patched types for their baked
            /// copies.
            /// </summary>
            public ConcreteType CloseAndBake(Type openType, ImmutableList<TypeMapping> typeMappings)
            {
                var closedType = Compiler.CloseType(openType, typeMappings);
                return BakeType(closedType, typeMappings);
            }

            public OperationDefinition CloseAndBake(OperationDefinition openOperation, IEnumerable<Type> openArguments, ImmutableList<TypeMapping> typeMappings, OperationSpecialization[] openAdaptiveImplementations)
            {
                var closedOperation = Compiler.CloseOperation(openOperation, typeMappings);
                var closedArguments = openArguments.Select(a => Compiler.CloseType(a, typeMappings));
                return BakeOperation(closedOperation, closedArguments, openAdaptiveImplementations, typeMappings);
            }

            public ProductTypeField CloseAndBake(ProductTypeField openField, ImmutableList<TypeMapping> typeMappings)
            {
                ProductTypeField closedField;
                // Fields of private helper types are specialized directly rather than through
                // CloseField. The result is cached per open field in this instance, so repeated
                // requests return the same closed field.
                if (openField.ContainingType.IsPrivateHelper)
                {
                    if (!ClosedFieldsOfPrivateHelperTypes.TryGetValue(openField, out closedField))
                    {
                        // Create specializations
                        closedField = openField.Specialize(openField.ContainingType, typeMappings);
                        ClosedFieldsOfPrivateHelperTypes.Add(openField, closedField);
                    }
                }
                else
                {
                    closedField = Compiler.CloseField(openField, typeMappings);
                }

                return BakeField(closedField, typeMappings);
            }

            public IValue CloseAndBake(IValue value, ImmutableList<TypeMapping> typeMappings)
            {
                return valueCloser.Close(value, typeMappings);
            }

            private void AddDependency(TypeInstance typeInstance)
            {
                // Self references are not recorded, so a type that uses itself does not depend on
                // itself.
                if (typeInstance != this)
                    Dependencies.Add(typeInstance);
            }

            /// <summary>
            /// Freezes the operation templates, operations and fields first, and marks itself
            /// frozen last.
            /// </summary>
            public override void Freeze()
            {
                foreach (var operationTemplate in OperationTemplates)
                    operationTemplate.Freeze();

                foreach (var operation in OperationInstances)
                    operation.Freeze();

                foreach (var field in FieldInstances)
                    field.Freeze();

                base.Freeze();
            }

            public bool IsValid
            {
                get
                {
                    if (IsInvalid)
                        return false;
                    // Example: A depends on B and B depends on A. A sets Validating and asks B, B
                    // asks A, and A answers true because it is already validating. The walk ends,
                    // and the result then depends only on the IsInvalid flags.
                    if (Validating)
                        return true;
                    Validating = true;
                    try
                    {
                        return Dependencies.All(d => d.IsValid);
                    }
                    finally
                    {
                        Validating = false;
                    }
                }
            }

            public override string ToString()
            {
                return $"{{ ClosedType: {ClosedType}, BakedType: {BakedType} }}";
            }
        }

        /// <summary>
        /// The instances of one generic operation of a type instance, one for each distinct
        /// combination of closed arguments and adaptive implementations.
        /// </summary>
        private class OperationTemplate : Freezable
        {
            public readonly TypeInstance ContainingTypeInstance;
            public readonly OperationDefinition OpenOperation;
            public readonly List<OperationInstance> Instances = new List<OperationInstance>();

            public OperationTemplate(TypeInstance containingTypeInstance, OperationDefinition openOperation)
            {
                ContainingTypeInstance = containingTypeInstance;
                OpenOperation = openOperation;
            }

            public OperationInstance GetOperationInstance(IEnumerable<ConcreteType> closedArguments, OperationSpecialization[] closedAdaptiveImplementations)
            {
                var existing = Instances.FirstOrDefault(i => i.ClosedArguments.SequenceEqual(closedArguments) && i.ClosedAdaptiveImplementations.SequenceEqual(closedAdaptiveImplementations));

                if (existing != null) return existing;

                var operationInstance = new OperationInstance(ContainingTypeInstance, OpenOperation, closedArguments.ToList(), closedAdaptiveImplementations, this);
                Instances.Add(operationInstance);
                operationInstance.Bake();

                // Same freeze rule as for non-generic operations: a frozen type is invalidated
                // instead of changed.
                if (!ContainingTypeInstance.IsFrozen)
                    ContainingTypeInstance.BakedType.AddNode(operationInstance.BakedOperation);
                else
                {
                    ContainingTypeInstance.Invalidate();
                }

                return operationInstance;
            }

            public override void Freeze()
            {
                foreach (var operationInstance in Instances)
                    operationInstance.Freeze();

                base.Freeze();
            }

            public override string ToString()
            {
                return $"{{ OpenOperation: {OpenOperation}, Instances: {Instances.Count} }}";
            }
        }

        /// <summary>
        /// One baked operation: the copied definition with closed pins and, when the operation has
        /// a layer, the backend patch built from it.
        /// </summary>
        private class OperationInstance : Freezable
        {
            public readonly TypeInstance ContainingTypeInstance;
            public readonly OperationTemplate Template;
            public readonly OperationDefinition OpenOperation;
            public readonly List<ConcreteType> ClosedArguments;
            public readonly ImmutableList<TypeMapping> TypeMappings;

            public OperationDefinition BakedOperation;
            public readonly OperationSpecialization[] ClosedAdaptiveImplementations;

            public OperationInstance(TypeInstance containingTypeInstance, OperationDefinition openOperation, List<ConcreteType> closedArguments, OperationSpecialization[] closedAdaptiveImplementations, OperationTemplate template = null)
            {
                ContainingTypeInstance = containingTypeInstance;
                OpenOperation = openOperation;
                ClosedArguments = closedArguments;
                Template = template;
                this.ClosedAdaptiveImplementations = closedAdaptiveImplementations;

                if (template != null)
                {
                    var compiler = containingTypeInstance.Compiler;
                    // For a generic instance, each generic parameter of the operation is mapped to
                    // its closed argument on top of the type's mappings.
                    TypeMappings = containingTypeInstance.TypeMappings.AddRange(template.OpenOperation.GenericParameters.Zip(closedArguments, (p, a) => new TypeMapping(p, compiler.CloseType(a, TypeMappings))));
                }
                else
                    TypeMappings = containingTypeInstance.TypeMappings;
            }

            /// <summary>
            /// Order matters here. The definition copy and its pins must exist before allocation.
            /// Allocation must fill SymbolMap before the Assigner runs. Wiring must be done before
            /// vector regions are inlined and helper constructors copied. Field initializers run
            /// last, on the finished patches.
            /// </summary>
            public void Bake()
            {
                var openOperation = OpenOperation;
                var bakedType = ContainingTypeInstance.BakedType;

                // Create a copy suitable for nodes
                var bakedOperation = new OperationDefinition(bakedType, bakedType.DefaultCategoryForNodes);
                bakedOperation.Copy(openOperation);

                // A second operation of the same name in this type is renamed; for example, Update
                // becomes Update|1.
                var index = ContainingTypeInstance.GetIndexPerOperationName(openOperation.Name);
                if (index > 0)
                    bakedOperation.Name = openOperation.Name + "|" + index;

                // The copy is a plain, non-generic operation of the baked type.
                bakedOperation.UnspecializedVersion = null;
                bakedOperation.GenericParameters.Clear();

                // Bake the input and output nodes
                bakedOperation.Inputs.AssignFrom(openOperation.Inputs.Where(p => !p.IsUnused).Select(p => ClosePinForNodeDefinition(bakedOperation, p)));
                bakedOperation.Outputs.AssignFrom(openOperation.Outputs.Where(p => !p.IsUnused).Select(p => ClosePinForNodeDefinition(bakedOperation, p)));

                // Must be set before allocation, because the Allocator binds parameter pads to
                // this operation's pins.
                BakedOperation = bakedOperation;

                // A specialized operation uses the layer of its unspecialized version.
                var openLayer = OpenOperation.IsSpecialized ? OpenOperation.UnspecializedVersion.Layer : OpenOperation.Layer;
                if (openLayer != null)
                {
                    // The layer comes from the transformed copy of its patch.
                    var postLayer = ContainingTypeInstance.Compiler.PrepareLayer(openLayer);

                    // The Allocator creates one backend symbol per model symbol into SymbolMap.
                    // The Assigner then uses that map to set owners, connections and related pins.
                    var allocator = new Allocator(this, TypeMappings, ClosedAdaptiveImplementations);
                    var bakedPatch = allocator.Allocate(postLayer);
                    bakedPatch.Operation = bakedOperation;

                    var assigner = new Assigner(this, TypeMappings, allocator.SymbolMap);
                    assigner.Traverse(postLayer);

                    // Vector regions are inlined only after connections exist, because their
                    // contents are copied together with those connections.
                    VectorRegionTransformer.TransformAll(bakedPatch);

                    // Helper constructors copy each loop region's create patch, which the Assigner
                    // has already filled.
                    var privateHelperTypeCreateOperationBuilder = new PrivateHelperTypeConstructorBuilder();
                    privateHelperTypeCreateOperationBuilder.Traverse(bakedPatch);

                    bakedOperation.Patch = bakedPatch;
                    bakedOperation.Layer = postLayer;

                    // Create operations and every helper constructor get create nodes for their
                    // unconnected field pads.
                    var initializer = new FieldInitializer();
                    if (OpenOperation.IsACreate)
                        initializer.Traverse(bakedPatch);

                    foreach (var cp in privateHelperTypeCreateOperationBuilder.ConstructorPatches)
                        initializer.Traverse(cp);
                }
                else
                {
                    // Operations without a layer get an empty backend patch that only points back
                    // at the operation.
                    bakedOperation.Patch = new Backend.Patch
                    {
                        Operation = bakedOperation
                    };
                }
            }

            private Pin ClosePinForNodeDefinition(OperationDefinition bakedOperation, Pin openPin)
            {
                var closedType = ContainingTypeInstance.Compiler.CloseType(openPin.Type, TypeMappings);
                // The pin type is closed with this operation's mappings but baked with the type's
                // mappings. Flags, Source and a closed default value are carried over from the
                // open pin.
                var closedPin = new Pin(bakedOperation, openPin.IsInput, openPin.Index) {Type = ContainingTypeInstance.BakeType(closedType, ContainingTypeInstance.TypeMappings)};
                closedPin.Name = openPin.Name;
                closedPin.IsState = openPin.IsState;
                closedPin.IsEnabledPin = openPin.IsEnabledPin;
                closedPin.Source = openPin.Source;
                if (openPin.HasDefaultValue)
                {
                    var closedValue = ContainingTypeInstance.CloseAndBake(openPin.DefaultValue, TypeMappings);
                    closedPin.DefaultValue = closedValue;
                }
                return closedPin;
            }

            public override string ToString()
            {
                return string.Format("{{ ClosedArguments: {0} BakedOperation: {1} }}", string.Join(", ", ClosedArguments), BakedOperation);
            }
        }

        private class FieldInstance : Freezable
        {
            public readonly TypeInstance ContainingTypeInstance;
            public readonly ProductTypeField ClosedField;

            public ProductTypeField BakedField;

            public FieldInstance(TypeInstance containingTypeInstance, ProductTypeField closedField)
            {
                ContainingTypeInstance = containingTypeInstance;
                ClosedField = closedField;
            }

            /// <summary>
            /// The baked field's type is the baked closed type. ContainingType is null when the
            /// baked type is not a product type.
            /// </summary>
            public void Bake()
            {
                // Create a copy suitable
                BakedField = new ProductTypeField()
                {
                    Type = ContainingTypeInstance.BakeType((ConcreteType)ClosedField.Type, ContainingTypeInstance.TypeMappings),
                    Name = ClosedField.Name,
                    ContainingType = ContainingTypeInstance.BakedType as ProductType,
                    Source = ClosedField.Source,
                    IsStatic = ClosedField.IsStatic,
                    HiddenForGUI = ClosedField.HiddenForGUI,
                    Origins = ClosedField.Origins
                };
            }

            public override string ToString()
            {
                return $"{{ ClosedField: {ClosedField}, BakedField: {BakedField} }}";
            }
        }

        #region After Allocation Transformers / Analyzes

        /// <summary>
        /// Gives each unconnected sink field pad a create node of its concrete type. Pads whose
        /// type has neither a DefaultCreate nor any create operation are left as they are.
        /// </summary>
        class FieldInitializer : Backend.PatchTraverser
        {
            public FieldInitializer()
            {
                TraverseIntoRegions = true;
            }

            public override void TraverseChildren(Backend.FieldPad pad)
            {
                // Only of interest for source fields
                if (pad.IsSource)
                    return;

                // Only if not connected to something else
                if (pad.Connections.Count > 0)
                    return;

                // Legal code should only contain concrete types
                var concreteType = pad.Type as ConcreteType;
                if (concreteType == null)
                    return;

                // Find create operation
                var create = concreteType.DefaultCreate ?? concreteType.OperationDefinitions.FirstOrDefault(o => o.IsACreate);
                if (create == null)
                    return;

                // Create node for it - for now only a simple node - no wrapping
                var patch = pad.Owner;
                // The node's pins copy the create definition's pins, inputs with their default
                // values. Only the definition's inputs become input pins and only its outputs
                // become output pins.
                var operationApplication = new Backend.OperationApplication(create.Name, create)
                {
                    Owner = patch
                };
                operationApplication.Inputs.AddRange(create.Inputs.Select(p => new Backend.Pin(p.Name, p.Type, p.IsInput)
                {
                    DefaultValue = p.DefaultValue,
                    Definition = p,
                    Node = operationApplication
                }));
                operationApplication.Outputs.AddRange(create.Outputs.Select(p => new Backend.Pin(p.Name, p.Type, p.IsInput)
                {
                    Definition = p,
                    Node = operationApplication,
                }));
                // The create's single output feeds the pad; Single on the next line throws if the
                // create has more or fewer than one output.
                patch.Nodes.Add(operationApplication);

                // Now connect it
                pad.Connect(operationApplication.Outputs.Single());

                base.TraverseChildren(pad);
            }
        }

        /// <summary>
        /// Turns each loop region's create patch into the body of its private helper type's create
        /// operation.
        /// </summary>
        class PrivateHelperTypeConstructorBuilder : Backend.PatchTraverser
        {
            public readonly List<Backend.Patch> ConstructorPatches = new List<Backend.Patch>();

            public PrivateHelperTypeConstructorBuilder()
            {
                TraverseIntoRegions = true;
            }

            public override void TraverseChildren(Backend.LoopRegion region)
            {
                var privateHelperType = region.PrivateHelperType;
                if (privateHelperType != null)
                {
                    // Modify the create operation to create the property patch
                    var createOperation = privateHelperType.OperationDefinitions.Single(o => o.IsACreate);

                    // Create a declaration pad that maps to all product variables we reference from within the helper patch
                    var padMapping = new Dictionary<object, object>();
                    var pins = new List<Backend.ParameterPad>();
                    // Each inlet and each referenced source of the create patch becomes a new
                    // input parameter of the create operation, appended after its existing inputs.
                    // Single above throws unless the helper type has exactly one create operation.
                    var allhubs = region.CreatePatch.Inlets as IEnumerable<Backend.DataHub> ?? Enumerable.Empty<Backend.DataHub>();
                    allhubs = allhubs.Concat(region.CreatePatch.ReferencedSources);

                    foreach (var pad in allhubs)
                    {
                        var inputPinDefinition = new Pin(createOperation, true, createOperation.InputCount)
                        {
                            Name = pad.Name,
                            Type = pad.Type
                        };
                        createOperation.Inputs.Add(inputPinDefinition);
                        var pin = new Backend.ParameterPad(inputPinDefinition.Name, inputPinDefinition);
                        pins.Add(pin);
                        padMapping.Add(pad, pin);
                    }

                    // The copier maps those hubs to the parameter pads, so the copied patch reads
                    // the parameters instead of the loop's own symbols.
                    var copier = new Backend.PatchDeepCopier(padMapping);
                    createOperation.Patch = copier.Copy(region.CreatePatch);
                    createOperation.Patch.Operation = createOperation;

                    // Parameter pads are moved into the copied patch, and are added as inlets
                    // unless the copy already holds them.
                    foreach (var pin in pins)
                    {
                        pin.Owner = createOperation.Patch;
                        if (!createOperation.Patch.Inlets.Contains(pin))
                            createOperation.Patch.Inlets.Add(pin);
                    }

                    // Collected so OperationInstance.Bake can run the FieldInitializer over these
                    // patches.
                    ConstructorPatches.Add(createOperation.Patch);
                }

                base.TraverseChildren(region);
            }
        }

        /// <summary>
        /// Removes vector regions by inlining their update patch into the enclosing patch.
        /// </summary>
        private static class VectorRegionTransformer
        {
            public static void TransformAll(Backend.Patch patch)
            {
                // Each round inlines the first vector region found directly in the patch and
                // removes it, until none are left. The patches of the remaining regions are then
                // processed recursively.
                while (true)
                {
                    var region = patch.Regions().OfType<Backend.VectorRegion>().FirstOrDefault();
                    if (region == null)
                        break;

                    Transform(region);
                    patch.Nodes.Remove(region);
                }

                foreach (var r in patch.Regions())
                {
                    foreach (var p in r.Patches())
                        TransformAll(p);
                }
            }

            /// <summary>
            /// Copies the update patch's constants, non-vector pads and nodes into the owner patch
            /// twice. Pass j maps each vector inlet to output j of its split-and-join node and each
            /// vector outlet to input j. Referenced sources map to themselves and the update patch
            /// maps to the owner patch, so each copy reads and writes through those nodes.
            /// </summary>
            private static void Transform(Backend.VectorRegion region)
            {
                var patch = region.Owner;

                var createPatch = region.UpdatePatch;

                // Related pads other than accumulator pads are the vector pads; they are replaced
                // by split-and-join pins and are not copied.
                var allvecPads = createPatch.Inlets.OfType<Backend.RelatedPad>().Where(p => !(p is Backend.AccumulatorPad)).ToArray()
                    .Concat(createPatch.Outlets.OfType<Backend.RelatedPad>().Where(p => !(p is Backend.AccumulatorPad)).ToArray());

                // Ensure all split and join nodes have been created and their OperationDefinitions have been specialized - which already happens in the Accumulator
                foreach (var p in allvecPads)
                {
                    var splitAndJoinNode = region.SplitAndJoinNodes[p];
                    var relatedPin = p.RelatedPin;
                }
                // Each output-side related pin is renamed to its definition's name.
                foreach (Backend.RelatedPad p in createPatch.Outlets.OfType<Backend.RelatedPad>().Where(p => !(p is Backend.AccumulatorPad)).ToArray())
                {
                    var splitAndJoinNode = region.SplitAndJoinNodes[p];
                    var relatedPin = p.RelatedPin;
                    relatedPin.Name = relatedPin.Definition.Name;
                }

                // Now perfom the actual transformation
                // Do it twice to create the proper nodes for the Backend.Patch and the Vector<Backend.Patch>
                for (int j = 0; j < 2; j++)
                {
                    // Create the deep copy patch mapping
                    var mapping = new Dictionary<object, object>();

                    // Referenced sources map to themselves, so copied nodes keep reading the same
                    // outer hubs.
                    foreach (var p in createPatch.ReferencedSources)
                        mapping.Add(p, p);

                    foreach (var p in createPatch.Inlets.OfType<Backend.RelatedPad>())
                        mapping.Add(p, region.SplitAndJoinNodes[p].Outputs[j]);

                    foreach (var p in createPatch.Outlets.OfType<Backend.RelatedPad>())
                        mapping.Add(p, region.SplitAndJoinNodes[p].Inputs[j]);

                    // Mapping the update patch to the owner patch makes the copied symbols belong
                    // to the owner.
                    mapping.Add(createPatch, patch);

                    var copier = new Backend.PatchDeepCopier(mapping);

                    var nodesToCopy = createPatch.Constants.Concat<Backend.PatchSymbol>(createPatch.Inlets.Concat(createPatch.Outlets).Where(p => !allvecPads.Contains(p))).Concat(createPatch.Nodes);
                    var copiedSymbols = copier.Copy(nodesToCopy);

                    // Copied accumulator pads become inlets when they are sources and outlets
                    // otherwise.
                    patch.Constants.AddRange(copiedSymbols.OfType<Backend.Constant>());
                    patch.Inlets.AddRange(copiedSymbols.OfType<Backend.AccumulatorPad>().Where(p => p.IsSource));
                    patch.Outlets.AddRange(copiedSymbols.OfType<Backend.AccumulatorPad>().Where(p => !p.IsSource));
                    patch.Nodes.AddRange(copiedSymbols.OfType<Backend.Node>());

                    // Walk the new Patch to introduce all the new connections
                    var fixUpConnections = new FixUpConnections();
                    fixUpConnections.Traverse(copiedSymbols);
                }
            }

            /// <summary>
            /// Currently sets the connections.
            /// </summary>
            class FixUpConnections : Backend.PatchTraverser
            {
                public FixUpConnections()
                {
                    TraversePins = true;
                    TraverseIntoRegions = true;
                }

                /// <summary>
                /// Copied hubs point at their partners, but partners outside the copy may not point
                /// back. Adding the reverse entry when it is missing makes every connection two-way
                /// without creating duplicates.
                /// </summary>
                public override void TraverseChildren(Backend.DataHub dataHub)
                {
                    foreach (var connectedTo in dataHub.Connections)
                    {
                        if (!connectedTo.Connections.Contains(dataHub))
                            connectedTo.Connections.Add(dataHub);
                    }
                }
            }
        }
        #endregion // After Allocation Transformers / Analyzes

        /// <summary>
        /// Rebuilds constant values with closed and baked types.
        /// </summary>
        class ValueCloser : ValueVisitor<IValue>
        {
            readonly TypeInstance ContainingTypeInstance;
            ImmutableList<TypeMapping> TypeMappings;

            public ValueCloser(TypeInstance containingTypeInstance)
            {
                ContainingTypeInstance = containingTypeInstance;
            }

            /// <summary>
            /// The mappings are kept in a field for the whole dispatch, so nested field and element
            /// values are closed with the same mappings.
            /// </summary>
            public IValue Close(IValue openValue, ImmutableList<TypeMapping> typeMappings)
            {
                TypeMappings = typeMappings;
                return openValue.Dispatch(this);
            }

            Type Close(Type openType)
            {
                return ContainingTypeInstance.CloseAndBake(openType, TypeMappings);
            }

            /// <summary>
            /// Values without a more specific case are returned unchanged.
            /// </summary>
            public override IValue Visit(IValue value)
            {
                return value;
            }

            public override IValue Visit(IProductValue value)
            {
                return new ProductValue(
                    Close(value.Type) as ProductType,
                    value.Fields.Select(f => f.Dispatch(this))
                    );
            }

            public override IValue Visit(IArrayValue value)
            {
                return new ArrayValue(
                    Close(value.Type) as ArrayType,
                    value.Count,
                    value.Values.Select(v => v.Dispatch(this))
                    );
            }

            public override IValue Visit(IFuncValue value)
            {
                return new FuncValue(Close(value.Type) as FuncType, value.Value);
            }

            public override IValue Visit(IForeignValue value)
            {
                return new ForeignValue((ConcreteType) Close(value.Type), value.Value);
            }
        }

        /// <summary>
        /// Creates a new type of the same kind in the same parent category and copies the source
        /// type's settings into it; TypeInstance uses this to make its baked type.
        /// </summary>
        class TypeCopier : TypeVisitor<ConcreteType>
        {
            public override ConcreteType Visit(NullType type)
            {
                var newType = new NullType(type.ParentCategory);
                newType.Copy(type);
                return newType;
            }

            public override ConcreteType Visit(ProductType type)
            {
                var newType = new ProductType(type.ParentCategory);
                newType.Copy(type);
                return newType;
            }

            public override ConcreteType Visit(InterfaceType type)
            {
                var newType = new InterfaceType(type.ParentCategory);
                newType.Copy(type);
                return newType;
            }
        }
        
        /// <summary>
        /// First pass over a prepared layer. It creates one backend symbol per model symbol and
        /// records each one in SymbolMap, keyed by the model object.
        /// </summary>
        class Allocator : LayerTraverser
        {
            private readonly OperationInstance OperationInstance;
            private readonly TypeInstance ContainingTypeInstance;
            private readonly PostCompiler Closer;
            private ImmutableList<TypeMapping> TypeMappings;
            Backend.Patch CurrentPatch;

            public readonly Dictionary<object, object> SymbolMap = new Dictionary<object, object>();
            /// <summary>
            /// Pairs each adaptive node specialization used by the open operation with the
            /// implementation at the same position. closedAdaptiveImplementations needs an entry
            /// for every used specialization.
            /// </summary>
            public readonly Dictionary<OperationSpecialization, OperationSpecialization> ImplForAdaptive = new Dictionary<OperationSpecialization, OperationSpecialization>();

            public Allocator(OperationInstance operationInstance, ImmutableList<TypeMapping> typeMappings, OperationSpecialization[] closedAdaptiveImplementations)
            {
                OperationInstance = operationInstance;
                TypeMappings = typeMappings;
                ContainingTypeInstance = operationInstance.ContainingTypeInstance;
                Closer = ContainingTypeInstance.Compiler;
                TraversePins = false;

                for (int i = 0; i < this.OperationInstance.OpenOperation.UsedAdaptiveNodeSpecializations.Count; i++)
                {
                    var a = this.OperationInstance.OpenOperation.UsedAdaptiveNodeSpecializations[i];
                    var impl = closedAdaptiveImplementations[i];
                    ImplForAdaptive.Add(a, impl);
                }
            }

            /// <summary>
            /// The backend patch of the top layer is read back from SymbolMap after the traversal.
            /// </summary>
            public Backend.Patch Allocate(Layer layer)
            {
                Traverse(layer);
                return SymbolMap[layer] as Backend.Patch;
            }

            /// <summary>
            /// Each layer, including those inside regions, gets its own backend patch. Restoring
            /// the previous one afterwards sends the rest of the parent layer's symbols back to the
            /// parent's patch.
            /// </summary>
            public override bool TraverseChildren(Layer layer)
            {
                var oldPatch = CurrentPatch;
                try
                {
                    CurrentPatch = new Backend.Patch();
                    SymbolMap.Add(layer, CurrentPatch);
                    return base.TraverseChildren(layer);
                }
                finally
                {
                    CurrentPatch = oldPatch;
                }
            }

            /// <summary>
            /// Constants get their type and value closed and baked.
            /// </summary>
            public override bool TraverseChildren(Constant constant)
            {
                var type = ContainingTypeInstance.CloseAndBake(constant.Type, TypeMappings);
                var value = ContainingTypeInstance.CloseAndBake(constant.DefaultValue, TypeMappings);
                var postConstant = new Backend.Constant(constant.NameForTextualCode, type, value);
                SymbolMap.Add(constant, postConstant);
                CurrentPatch.Constants.Add(postConstant);
                return false;
            }

            /// <summary>
            /// Each pad kind maps to a backend pad of the matching kind with a closed, baked type;
            /// unknown kinds throw.
            /// </summary>
            public override bool TraverseChildren(Pad pad)
            {
                var type = ContainingTypeInstance.CloseAndBake(pad.Type, TypeMappings);
                Backend.Pad postPad;
                switch (pad.PadType)
                {
                    case VLPadType.Default:
                        // A default pad inside a region becomes a region pad. In an operation's
                        // own patch it becomes a parameter bound to the baked operation's pin with
                        // the same index as the pad's related pin.
                        if (pad.Owner.Owner is Region)
                            postPad = new Backend.RegionPad(pad.NameForTextualCode, type, pad.IsInput);
                        else
                        {
                            var def = pad.RelatedPin;
                            var opDef = OperationInstance.BakedOperation;
                            var opDefPin = def.IsInput ? opDef.Inputs[def.Index] : opDef.Outputs[def.Index];
                            postPad = new Backend.ParameterPad(pad.NameForTextualCode, opDefPin);
                        }
                        break;
                    case VLPadType.Iteration:
                        postPad = new Backend.IterationPad(pad.NameForTextualCode, type);
                        break;
                    case VLPadType.Alive:
                        postPad = new Backend.AlivePad(pad.NameForTextualCode, type);
                        break;
                    case VLPadType.Accumulator:
                        postPad = new Backend.AccumulatorPad(pad.NameForTextualCode, type, pad.IsInput);
                        break;
                    case VLPadType.Field:
                        var closedField = ContainingTypeInstance.CloseAndBake(pad.FieldInOwnersState, TypeMappings);
                        postPad = new Backend.FieldPad(pad.NameForTextualCode, closedField, pad.IsInput);
                        break;
                    default:
                        throw new NotSupportedException();
                }

                AssignFields(pad, postPad);
                SymbolMap.Add(pad, postPad);
                // Sources become inlets of the current patch and sinks become outlets.
                if (postPad.IsSource)
                    CurrentPatch.Inlets.Add(postPad);
                else
                    CurrentPatch.Outlets.Add(postPad);

                return base.TraverseChildren(pad);
            }

            private void AssignFields(DataHub hub, Backend.DataHub postHub)
            {
                if (hub.HasDefaultValue)
                    postHub.DefaultValue = ContainingTypeInstance.CloseAndBake(hub.DefaultValue, TypeMappings);
                // The multiple-consumers flag is computed only for sources.
                if (hub.IsSource)
                    postHub.HasMultipleConsumers = hub.HasMultipleConsumers();
            }

            public override bool TraverseChildren(ProcessApplication process)
            {
                return base.TraverseChildren(process);
            }

            /// <summary>
            /// nodeOfOp stays the model node; it is the SymbolMap key and the source of original
            /// pins even when operation is swapped below.
            /// </summary>
            public override bool TraverseChildren(OperationApplication operation)
            {
                var nodeOfOp = operation;
                // Adaptive leaf arguments are replaced by the implementation chosen for this
                // instance; other arguments stay.
                var adapt = operation.AdaptiveNodeArguments.Select(adaptive => adaptive.OperationDefinition.IsAdaptiveLeave ? ImplForAdaptive[adaptive] : adaptive).ToArray();

                // An adaptive leaf node is itself replaced by an application of the first chosen
                // implementation, keeping its layer and style layer. Its adaptive list is then
                // emptied because the implementation is already concrete.
                if (operation.Definition.IsAdaptiveLeave)
                {
                    operation = adapt[0].CreateApplication(nodeOfOp.Owner);
                    operation.Layer = nodeOfOp.Layer;
                    operation.StyleDefiningLayer = nodeOfOp.StyleDefiningLayer;
                    adapt = new OperationSpecialization[] { };
                }

                var closedDefinition = ContainingTypeInstance.CloseAndBake(operation.Definition, operation.GenericArguments, TypeMappings, adapt);
                var postOperation = new Backend.OperationApplication(operation.NameForTextualCode, closedDefinition);

                // Allocate mappings for generic arguments
                var genericArguments = operation.GenericArguments.Select(a => ContainingTypeInstance.CloseAndBake(a, TypeMappings));
                // Generic parameters still on the closed definition are paired with the closed
                // generic arguments, to close pin types taken from the definition.
                var mappings = closedDefinition.GenericParameters.Zip(genericArguments, (p, a) => new TypeMapping(p, a)).ToImmutableList();

                // Pins come from the possibly replaced node but are keyed under the model node's
                // pins that have the same name.
                AllocatePins(postOperation, operation.Inputs, nodeOfOp.Inputs, postOperation.Inputs, mappings, closedDefinition.Inputs);
                AllocatePins(postOperation, operation.Outputs, nodeOfOp.Outputs, postOperation.Outputs, mappings, closedDefinition.Outputs);

                // Only definitions that are still generic, which means not baked here, carry
                // generic arguments on the application.
                if (closedDefinition.GenericParameters.Count > 0)
                    postOperation.GenericArguments.AddRange(genericArguments);

                SymbolMap.Add(nodeOfOp, postOperation);
                CurrentPatch.Nodes.Add(postOperation);

                return base.TraverseChildren(operation);
            }

            private Backend.Pin AllocatePin(Backend.Node postNode, Pin pin, Pin originalPin)
            {
                var type = ContainingTypeInstance.CloseAndBake(pin.Type, TypeMappings);
                var postPin = new Backend.Pin(pin.NameForTextualCode, type, pin.IsInput) { Node = postNode, IsState = pin.IsState };
                AssignFields(pin, postPin);
                // A pin without an original counterpart is not put into SymbolMap.
                if (originalPin != null)
                    SymbolMap.Add(originalPin, postPin);
                return postPin;
            }

            private void AllocatePins(Backend.Node postNode, IList<Pin> pins, IList<Pin> originalPins, IList<Backend.Pin> postPins)
            {
                foreach (var pin in pins)
                {
                    if (pin.IsUnused)
                        continue;

                    // Region callers pass the same list twice, so each pin is its own original.
                    var originalPin = pins == originalPins ? pin : originalPins.FirstOrDefault(p => p.Name == pin.Name);
                    var postPin = AllocatePin(postNode, pin, originalPin);
                    postPins.Add(postPin);
                }
            }

            /// <summary>
            /// Pins are matched to definition pins by position among the allocated pins. The nth
            /// allocated pin takes the nth definition pin's type with generic parameters
            /// substituted, its state flag and its default value. Pins beyond the definitions keep
            /// their own closed type.
            /// </summary>
            private void AllocatePins(Backend.Node postNode, IList<Pin> pins, IList<Pin> originalPins, IList<Backend.Pin> postPins, ImmutableList<TypeMapping> pinTypeMappings, IList<Pin> pinDefs)
            {
                var pinDefIndex = 0;
                foreach (var pin in pins)
                {
                    // Unused pins without a definition are skipped and use up no definition slot.
                    if (pin.IsUnused && pin.Definition == null)
                        continue; // State pins with definition must be added

                    var originalPin = pins == originalPins ? pin : originalPins.FirstOrDefault(p => p.Name == pin.Name);

                    var postPin = AllocatePin(postNode, pin, originalPin);

                    // Fill derived type based on definition

                    if (pinDefIndex < pinDefs.Count)
                    {
                        var pinDef = pinDefs[pinDefIndex++];

                        postPin.Definition = pinDef;
                        
                        postPin.Type = pinDef.Type.CreateCloneBySubstitution(pinTypeMappings);

                        postPin.IsState = pinDef.IsState;

                        if (pinDef.DefaultValue != null)
                            postPin.DefaultValue = ContainingTypeInstance.CloseAndBake(pinDef.DefaultValue, pinTypeMappings);
                    }

                    postPins.Add(postPin);
                }
            }

            private void AllocatePins(Backend.Node postNode, Node node, Node originalNode)
            {
                AllocatePins(postNode, node.Inputs, originalNode.Inputs, postNode.Inputs);
                AllocatePins(postNode, node.Outputs, originalNode.Outputs, postNode.Outputs);
            }

            public override bool TraverseChildren(HigherOrderRegion region)
            {
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(ForLoopRegion region)
            {
                var postRegion = new Backend.ForLoopRegion(region.NameForTextualCode);
                AllocatePins(postRegion, region, region);
                SymbolMap.Add(region, postRegion);
                CurrentPatch.Nodes.Add(postRegion);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(ForEachLoopRegion region)
            {
                var postRegion = new Backend.ForEachLoopRegion(region.NameForTextualCode);
                AllocatePins(postRegion, region, region);
                SymbolMap.Add(region, postRegion);
                CurrentPatch.Nodes.Add(postRegion);
                return base.TraverseChildren(region);
            }

            /// <summary>
            /// Vector regions get no pins here; their pads are tied to split-and-join nodes by the
            /// Assigner.
            /// </summary>
            public override bool TraverseChildren(VectorRegion region)
            {
                var postRegion = new Backend.VectorRegion(region.NameForTextualCode);
                SymbolMap.Add(region, postRegion);
                CurrentPatch.Nodes.Add(postRegion);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(IfElseRegion region)
            {
                var postRegion = new Backend.IfElseRegion(region.NameForTextualCode);
                AllocatePins(postRegion, region, region);
                SymbolMap.Add(region, postRegion);
                CurrentPatch.Nodes.Add(postRegion);
                return base.TraverseChildren(region);
            }

            /// <summary>
            /// Only neutral and abstraction regions get a backend region here; for other kinds only
            /// the children are traversed.
            /// </summary>
            public override bool TraverseChildren(Region region)
            {
                switch (region.Kind)
                {
                    case VLRegionKind.Neutral:
                        {
                            var postRegion = new Backend.NeutralRegion(region.NameForTextualCode);
                            AllocatePins(postRegion, region, region);
                            SymbolMap.Add(region, postRegion);
                            CurrentPatch.Nodes.Add(postRegion);
                        }
                        break;
                    case VLRegionKind.Abstraction:
                        {
                            var postRegion = new Backend.AbstractionRegion(region.NameForTextualCode);
                            AllocatePins(postRegion, region, region);
                            SymbolMap.Add(region, postRegion);
                            CurrentPatch.Nodes.Add(postRegion);
                        }
                        break;
                    case VLRegionKind.IfElse:
                        break;
                    case VLRegionKind.VertexShader:
                        break;
                    case VLRegionKind.FragmentShader:
                        break;
                    case VLRegionKind.HigherOrderFunction:
                        break;
                    default:
                        break;
                }

                return base.TraverseChildren(region);
            }
        }

        /// <summary>
        /// Second pass over the same layer. It looks up each model symbol's backend counterpart in
        /// SymbolMap and sets owners, connections, related pins, region patches and source
        /// elements. Each SymbolMap[...] lookup expects the Allocator to have added that key and
        /// throws otherwise.
        /// </summary>
        class Assigner : LayerTraverser
        {
            private readonly TypeInstance TypeInstance;
            private readonly OperationInstance OperationInstance;
            private readonly ImmutableList<TypeMapping> TypeMappings;
            private readonly Dictionary<object, object> SymbolMap;

            public Assigner(OperationInstance operationInstance, ImmutableList<TypeMapping> typeMappings, Dictionary<object, object> symbolMap)
            {
                TypeInstance = operationInstance.ContainingTypeInstance;
                OperationInstance = operationInstance;
                TypeMappings = typeMappings;
                SymbolMap = symbolMap;
            }

            /// <summary>
            /// Hubs without a backend hub in SymbolMap are skipped.
            /// </summary>
            private IEnumerable<Backend.DataHub> GetConverted(IEnumerable<DataHub> hubs)
            {
                foreach (var hub in hubs)
                {
                    object obj;
                    if (SymbolMap.TryGetValue(hub, out obj))
                    {
                        var postHub = obj as Backend.DataHub;
                        if (postHub != null)
                            yield return postHub;
                    }
                }
            }

            public override bool TraverseChildren(Symbol symbol)
            {
                // Tag elements to patch for debugging
                object obj;
                // Backend symbols get their model element's Source as CodeElement.
                if (SymbolMap.TryGetValue(symbol, out obj))
                {
                    var postSymbol = obj as Backend.PatchSymbol;
                    if (postSymbol != null)
                        postSymbol.CodeElement = symbol.Source;
                }
                return base.TraverseChildren(symbol);
            }

            public override bool TraverseChildren(DataHub dataHub)
            {
                // Connections are added from this hub's side only; each partner adds its own when
                // it is visited.
                var postHub = SymbolMap[dataHub] as Backend.DataHub;
                var connectedTo = GetConverted(dataHub.ValidConnections.Select(l => l.OtherEnd(dataHub)));
                postHub.Connections.AddRange(connectedTo);

                return base.TraverseChildren(dataHub);
            }

            public override bool TraverseChildren(Constant constant)
            {
                var postConstant = SymbolMap[constant] as Backend.Constant;
                // The owner is the backend patch of the constant's layer.
                postConstant.Owner = SymbolMap[constant.Layer] as Backend.Patch;
                postConstant.CodeElement = constant.Source;

                return false;
            }

            public override bool TraverseChildren(Pad pad)
            {
                var postPad = SymbolMap[pad] as Backend.Pad;
                postPad.Owner = SymbolMap[pad.Layer] as Backend.Patch;

                var postRelatedPad = postPad as Backend.RelatedPad;
                // RelatedPin becomes null when the related pin has no backend counterpart.
                if (postRelatedPad != null && pad.RelatedPin != null)
                    postRelatedPad.RelatedPin = SymbolMap.ValueOrNull(pad.RelatedPin) as Backend.Pin;

                return base.TraverseChildren(pad);
            }

            public override bool TraverseChildren(Pin pin)
            {
                var postPin = SymbolMap[pin] as Backend.Pin;

                if (pin.RelatedPin != null)
                    postPin.RelatedPin = SymbolMap.ValueOrNull(pin.RelatedPin) as Backend.Pin;

                return base.TraverseChildren(pin);
            }

            public override bool TraverseChildren(OperationApplication operation)
            {
                var postOperation = SymbolMap[operation] as Backend.OperationApplication;
                postOperation.Owner = SymbolMap[operation.Layer] as Backend.Patch;

                // Inputs of an adaptive leaf node that have no backend pin, because the
                // replacement has no pin of that name, are removed from the model node. The base
                // traversal looks each pin up in SymbolMap and would fail on them.
                if (operation.Definition.IsAdaptiveLeave)
                {
                    // Walking backwards keeps the indexes of pins not yet visited stable while
                    // removing.
                    for (int i = operation.Inputs.Count - 1; i >= 0; i--)
                    {
                        var inputPin = operation.Inputs[i];
                        if (!SymbolMap.ContainsKey(inputPin))
                            operation.Inputs.Remove(inputPin);
                    }
                }
                return base.TraverseChildren(operation);
            }

            public override bool TraverseChildren(Region region)
            {
                // Regions of kinds the Allocator skipped have no entry and are only traversed.
                var postRegion = SymbolMap.ValueOrNull(region) as Backend.Region;
                if (postRegion != null)
                {
                    postRegion.Owner = SymbolMap[region.Layer] as Backend.Patch;

                    switch (region.Kind)
                    {
                        case VLRegionKind.Neutral:
                            {
                                var neutralRegion = postRegion as Backend.NeutralRegion;
                                // Neutral and abstraction regions use the first layer of their
                                // patch.
                                var patch = region.Patch.Layers[0];
                                neutralRegion.Patch = SymbolMap[patch] as Backend.Patch;
                                InitPatchOfRegion(region.Patch, patch, neutralRegion, neutralRegion.Patch);
                            }
                            break;
                        case VLRegionKind.Abstraction:
                            {
                                var abstractionRegion = postRegion as Backend.AbstractionRegion;
                                var patch = region.Patch.Layers[0];
                                abstractionRegion.Patch = SymbolMap[patch] as Backend.Patch;
                                InitPatchOfRegion(region.Patch, patch, abstractionRegion, abstractionRegion.Patch);
                            }
                            break;
                        case VLRegionKind.IfElse:
                            break;
                        case VLRegionKind.VertexShader:
                            break;
                        case VLRegionKind.FragmentShader:
                            break;
                        case VLRegionKind.HigherOrderFunction:
                            break;
                        default:
                            break;
                    }
                }

                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(LoopRegion region)
            {
                var postRegion = SymbolMap[region] as Backend.LoopRegion;

                // The create patch is wired only when the loop has a create layer that is used.
                if (region.CreateLayer != null && !region.CreateLayer.IsUnused)
                {
                    postRegion.CreatePatch = SymbolMap[region.CreateLayer] as Backend.Patch;
                    InitPatchOfRegion(region.Patch, region.CreateLayer, postRegion, postRegion.CreatePatch);
                }

                postRegion.UpdatePatch = SymbolMap[region.UpdateLayer] as Backend.Patch;
                InitPatchOfRegion(region.Patch, region.UpdateLayer, postRegion, postRegion.UpdatePatch);

                var privateHelperType = region.PrivateHelperType;
                if (privateHelperType != null)
                {
                    // The loop's private helper type is closed and baked for this instance.
                    var closedPrivateHelperType = OperationInstance.ContainingTypeInstance.CloseAndBake(privateHelperType, TypeMappings) as ProductType;
                    postRegion.PrivateHelperType = closedPrivateHelperType;
                }

                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(ForLoopRegion region)
            {
                var postRegion = SymbolMap[region] as Backend.ForLoopRegion;
                // The iteration count pin is replaced by its backend pin.
                postRegion.IterationCountPin = SymbolMap[region.IterationCountPin] as Backend.Pin;

                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(ForEachLoopRegion region)
            {
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(VectorRegion region)
            {
                var postRegion = SymbolMap[region] as Backend.VectorRegion;

                // The split-and-join table is rebuilt with backend pads as keys and backend
                // operations as values, which VectorRegionTransformer reads.
                foreach (var pair in region.SplitAndJoinNodes)
                    postRegion.SplitAndJoinNodes[SymbolMap[pair.Key] as Backend.Pad] = SymbolMap[pair.Value] as Backend.OperationApplication;

                if (region.CreateLayer != null)
                {
                    postRegion.CreatePatch = SymbolMap[region.CreateLayer] as Backend.Patch;
                    InitPatchOfRegion(region.Patch, region.CreateLayer, postRegion, postRegion.CreatePatch);
                }

                postRegion.UpdatePatch = SymbolMap[region.UpdateLayer] as Backend.Patch;
                InitPatchOfRegion(region.Patch, region.UpdateLayer, postRegion, postRegion.UpdatePatch);

                var privateHelperType = region.PrivateHelperType;
                if (privateHelperType != null)
                {
                    var closedPrivateHelperType = OperationInstance.ContainingTypeInstance.CloseAndBake(privateHelperType, TypeMappings) as ProductType;
                    postRegion.PrivateHelperType = closedPrivateHelperType;
                }

                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(IfElseRegion region)
            {
                var postRegion = SymbolMap[region] as Backend.IfElseRegion;
                // Condition pin and True patch are replaced by their backend counterparts.
                postRegion.ConditionPin = SymbolMap[region.ConditionPin] as Backend.Pin;
                postRegion.TruePatch = SymbolMap[region.TrueLayer] as Backend.Patch;
                InitPatchOfRegion(region.Patch, region.TrueLayer, postRegion, postRegion.TruePatch);

                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(HigherOrderRegion region)
            {
                // Do nothing: we want to ignore HOFs - especially since we don't want to traverse their sub regions which we already converted as part of the post region transformation
                return false;
            }

            /// <summary>
            /// Makes the hubs of enclosing scopes that the layer uses available to the region
            /// patch, and links the patch to its region.
            /// </summary>
            private void InitPatchOfRegion(Patch patch, Layer layer, Backend.Region postRegion, Backend.Patch postPatch)
            {
                // Add hubs referenced from upper scope

                AssignReferencedSources(patch, layer, postPatch);

                // Turn on support for regions
                postPatch.Region = postRegion;
            }

            private void AssignReferencedSources(Patch patch, Layer layer, Backend.Patch postPatch)
            {
                var referencedSources = patch.GetReferencedSources(layer);
                var converted = GetConverted(referencedSources);
                // Distinct keeps each referenced source once, even when several symbols in the
                // layer use it.
                postPatch.ReferencedSources.AddRange(converted.Distinct());
            }
        }
    }
}
