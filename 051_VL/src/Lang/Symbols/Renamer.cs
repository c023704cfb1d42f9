/*
 * Rewrites a model solution so that the names and references stored in it follow the renames
 * recorded in a ChangeSet. Apply walks the element tree from the solution downward through Update
 * and UpdateChildren. At each step it pairs a model element with its symbol from the old
 * compilation, looked up through the parent symbol's GetChild. Nodes get their node reference or
 * interface list rewritten. Patches and pins get new names, and slots and datahubs get new type
 * annotations. Every reference goes through UpdateReference, which replaces matching non-fixed
 * choices and returns a clone only when something changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VL.Core;
using VL.Core.Utils;
using VL.Model;
using VL.Model.Internal;
using static VL.Model.Internal.ModelExtensions;
using Solution = VL.Model.Internal.Solution;
using Document = VL.Model.Internal.Document;
using Node = VL.Model.Internal.Node;
using Patch = VL.Model.Internal.Patch;
using Slot = VL.Model.Internal.Slot;
using DataHub = VL.Model.Internal.DataHub;
using Pin = VL.Model.Internal.Pin;
using Compound = VL.Model.Internal.Compound;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Holds only the change set and the cancellation token, which every UpdateChildren call passes
    /// on.
    /// </summary>
    class Renamer
    {
        public readonly ChangeSet ChangeSet;
        public readonly CancellationToken Token;

        public Renamer(ChangeSet changeSet, CancellationToken token)
        {
            ChangeSet = changeSet;
            Token = token;
        }

        public VL.Model.Internal.Solution Apply(VL.Model.Internal.Solution solution)
        {
            // The old compilation acts as the root parent symbol, so the first GetChild lookups
            // start from it. The cast holds because the solution branch returns either the same
            // solution or its updated copy.
            return (Solution)Update(solution, ChangeSet.OldCompilation);
        }

        /// <summary>
        /// Names are compared without their smell on both the old and the new side, so a reference
        /// matches whatever its smell is.
        /// </summary>
        static NameAndVersion StripSmell(NameAndVersion name)
        {
            NameVersionAndSmell.Split(name, out var strippedName, out var smell);
            return strippedName;
        }

        VL.Model.Internal.Compound UpdateChildren(VL.Model.Internal.Compound compound, PatchedCompoundSymbol compoundSymbol)
        {
            // Each child is updated with this compound's symbol as its parent symbol, which may be
            // null.
            return compound.UpdateChildren(Token, e => Update(e, compoundSymbol));
        }

        VL.Model.Internal.Element Update(VL.Model.Internal.Element element, PatchedCompoundSymbol parentSymbol)
        {
            if (element is Solution solution)
            {
                // With neither explicit nor implicit renames there is nothing to rewrite, and the
                // same instance comes back without any traversal.
                if (ChangeSet.Renames.Count == 0 && ChangeSet.ImplicitRenames.Count == 0)
                    return solution;

                return solution.UpdateChildren(Token, e => Update(e, parentSymbol));
            }

            // Documents the change set can reuse are returned as they are. Other documents fall
            // through to the compound branch at the end, which recurses into them with their
            // dereferenced symbol.
            if (element is Document doc)
            {
                // Unchanged documents don't need to be updated
                if (ChangeSet.TryGetReusableDocument(doc.Identity, out var _))
                    return doc; 
            }
            else if (element is Node node)
            {
                // If parent PatchDescription has never been used we have no parent symbol
                var nodeSymbol = parentSymbol?.GetChild(node.Identity).Dereference(ChangeSet.OldCompilation) as PatchedCompoundSymbol;
                var nodeDefinitionSymbol = nodeSymbol as PatchedNodeSymbol;
                if (nodeDefinitionSymbol != null)
                {
                    // Renames for a node are keyed by the tracing id of its raw node definition.
                    // Every rename in that list is applied to the node reference in turn.
                    if (ChangeSet.Renames.TryGetValue(nodeDefinitionSymbol.RawNodeDefinition.TracingId, out var renames))
                    {
                        var newReference = UpdateReference(renames, node.NodeReference) as ChoiceBasedNodeReference;
                        node = node.WithNodeReference(newReference);
                    }
                }
                else if (nodeSymbol is PatchedConcreteTypeSymbol type && node is INodeDefinition typeDefinition)
                {
                    // For a type definition, the interface list is rebuilt from the old symbol's
                    // super type annotations instead of being edited in place. The pooled copy is
                    // cleared, and each annotation then adds either its renamed reference or its
                    // original one, keeping annotation order.
                    var typeDefinitionSymbol = type.PatchReference.Dereference(ChangeSet.OldCompilation) as TypeMasterPatchSymbol;
                    if (typeDefinitionSymbol != null)
                    {
                        using var pooledInterfaces = typeDefinition.Interfaces.ToPooledList();
                        var tmp = pooledInterfaces.Value;
                        tmp.Clear();

                        foreach (var superType in typeDefinitionSymbol.SuperTypeAnnotations)
                        {
                            var superTypeSymbol = superType.ResolvedType;
                            if (ChangeSet.Renames.TryGetValue(superTypeSymbol.TracingId, out var _renames))
                            {
                                var newTypeReference = UpdateReference(_renames, superType.Reference) as TypeReference;
                                tmp.Add(newTypeReference);
                            }
                            else
                            {
                                tmp.Add(superType.Reference);
                            }
                        }
                        node = node.WithInterfaces(tmp);
                    }
                }

                // The node's own references are rewritten first, then its children are visited
                // with the node's symbol as their parent. That symbol is null when the parent had
                // none.
                return UpdateChildren(node, nodeSymbol);
            }
            else if (element is Patch subpatch)
            {
                // Unlike nodes and compounds, the patch's child symbol is used without being
                // dereferenced against the old compilation.
                var patchSymbol = parentSymbol?.GetChild(subpatch.Identity) as PatchSymbol;
                if (patchSymbol != null)
                {
                    var pd = patchSymbol.PatchDescription;
                    // A renamed patch description takes the name of the first pin among the rename
                    // targets. If no pin is there, or the patch has no symbol, it falls through to
                    // the compound branch with its name unchanged.
                    if (ChangeSet.Renames.TryGetValue(pd.Identity, out var renames))
                    {
                        var pin = renames.Select(r => r.NewElement).OfType<IPin>().FirstOrDefault();
                        if (pin != null)
                            return UpdateChildren(subpatch.WithName(pin.Name), patchSymbol);
                    }
                }
            }
            else if (element is Slot slot)
            {
                // Slots without a type annotation are left alone. Slots are leaves, so no children
                // are visited.
                if (slot.TypeAnnotation != null)
                {
                    var slotSymbol = parentSymbol?.GetChild(slot.Identity) as PatchedSlotSymbol;
                    if (slotSymbol != null && TryUpdateTypeReference(slot.TypeAnnotation, slotSymbol.AnnotatedType, out var newTypeReference))
                        slot = slot.WithTypeAnnotation(newTypeReference);
                }
                return slot;
            }
            else if (element is DataHub datahub)
            {
                if (datahub.TypeAnnotation != null)
                {
                    var dataHubSymbol = parentSymbol?.GetChild(datahub.Identity) as PatchedDataHubSymbol;
                    if (dataHubSymbol != null && dataHubSymbol.AnnotatedType is IConcreteTypeSymbol && TryUpdateTypeReference(datahub.TypeAnnotation, dataHubSymbol.AnnotatedType, out var newTypeReference))
                        datahub = datahub.WithTypeAnnotation(newTypeReference);
                }

                // Pin renaming works on the datahub after any type annotation update, so both
                // changes end up in the result.
                if (datahub is Pin pin)
                {
                    var pinSymbol = parentSymbol?.GetChild(pin.Identity) as PatchedNodePinSymbol;
                    if (pinSymbol != null)
                    {
                        var symbol = pinSymbol.Definition;
                        IPin newPin = null;
                        // An explicit rename wins. An implicit rename is used only when there is
                        // no explicit one and its direction (input or output) matches the pin's.
                        if (ChangeSet.Renames.TryGetValue(symbol.TracingId, out var renames))
                            newPin = renames.Select(r => r.NewElement).OfType<IPin>().FirstOrDefault();

                        // Check for implicit renames
                        if (newPin == null && ChangeSet.ImplicitRenames.TryGetValue(symbol.TracingId, out var implicitRename) && pin.IsInput == implicitRename.IsInput)
                            newPin = implicitRename;

                        if (newPin != null)
                        {
                            // For a Dynamic group, the group name is replaced inside the pin's own
                            // name. For example, with symbol name "Input" and new name "Value", a
                            // pin named "Input 2" becomes "Value 2". Replace changes every
                            // occurrence of the old name in the pin's name.
                            switch (symbol.PinGroupKind)
                            {
                                case PinGroupKind.Single:
                                    datahub = pin.WithName(newPin.Name);
                                    break;
                                case PinGroupKind.Dynamic:
                                    datahub = pin.WithName(pin.Name.Replace(symbol.Name, newPin.Name));
                                    break;
                                case PinGroupKind.MultiDimensional:
                                    // For multi-dimensional groups only the group name changes;
                                    // the pin's own name is kept.
                                    datahub = pin.WithPinGroupName(newPin.Name);
                                    break;
                            }
                        }
                    }
                }
                return datahub;
            }

            // Any other compound, including a document that was not reused, recurses with its own
            // dereferenced symbol as the parent.
            if (element is Compound compound)
                return UpdateChildren(compound, parentSymbol?.GetChild(compound.Identity).Dereference(ChangeSet.OldCompilation) as PatchedCompoundSymbol);

            // Any other element kind is returned unchanged.
            return element;
        }

        /// <summary>
        /// Checks the type itself first. If it was renamed, the whole reference is rewritten from
        /// its rename list and its arguments are not examined. Otherwise each reference argument i
        /// is paired with symbol argument i and updated recursively. For example, a reference to
        /// List of Foo, where only Foo was renamed, comes back with argument 0 rewritten. A
        /// reference with fewer arguments than the symbol gets null from ElementAtOrDefault, so the
        /// extra positions are skipped.
        /// </summary>
        bool TryUpdateTypeReference(ITypeSymbolReference typeReference, ITypeSymbol type, out TypeReference updatedTypeReference)
        {
            if (type is IConcreteTypeSymbol concreteType && typeReference is TypeReference tr)
            {
                // If the type itself changed return the updated type
                if (ChangeSet.Renames.TryGetValue(concreteType.TracingId, out var renames))
                {
                    updatedTypeReference = (TypeReference)UpdateReference(renames, tr);
                    return true;
                }

                // Maybe a type argument changed
                var typeArgs = typeReference.TypeArguments;
                for (int i = 0; i < concreteType.Arguments.Length; ++i)
                {
                    if (typeReference.TypeArguments.ElementAtOrDefault(i) is TypeReference argType &&
                        TryUpdateTypeReference(argType, concreteType.Arguments[i], out var newArgType))
                    {
                        typeArgs = typeArgs.SetItem(i, newArgType);
                    }
                }

                // SetItem runs only when an argument actually changed, so a collection that
                // differs from the original means at least one argument was rewritten.
                if (typeArgs != typeReference.TypeArguments)
                {
                    updatedTypeReference = new TypeReference(tr) { TypeArguments = typeArgs };
                    return true;
                }
            }

            updatedTypeReference = null;
            return false;
        }

        /// <summary>
        /// Renames are applied in list order, each to the previous result, so successive renames of
        /// the same element compose.
        /// </summary>
        ChoiceBasedReference UpdateReference(List<VL.Lang.Symbols.Rename> renames, ChoiceBasedReference reference)
        {
            foreach (var r in renames)
                reference = UpdateReference(r, reference);
            return reference;
        }

        ChoiceBasedReference UpdateReference(VL.Lang.Symbols.Rename rename, ChoiceBasedReference reference)
        {
            // A missing reference stays missing; every rename then also yields null.
            if (reference == null)
                return null;

            // The choices are copied into a pooled list, edited by index, and compared with the
            // originals at the end.
            var pooledChoices = reference.Choices.ToPooledList();
            var choices = pooledChoices.Value;

            if (rename.OldElement is ICanvas oldCanvas)
            {
                var newCanvas = rename.NewElement as ICanvas;
                for (int i = 0; i < choices.Count; i++)
                {
                    var choice = choices[i];
                    if (choice.Fixed)
                        continue;

                    // In .vl files category categories are updates with both names
                    if (choice is CategoryReference catRef)
                    {
                        // For a plain category canvas, a choice matching the old short name gets
                        // the new short name. Its outer reference and its flags are kept.
                        if (oldCanvas.CanvasType == CanvasType.Category && newCanvas.CanvasType == CanvasType.Category)
                        {
                            if ((string)catRef.Name == oldCanvas.Name)
                            {
                                choices[i] = new CategoryReference(newCanvas.Name, catRef.OuterCategoryReference, catRef.NeedsToBeDirectParent, catRef.IsGlobal);
                            }
                        }
                        else if (oldCanvas.CanvasType == CanvasType.FullCategory && newCanvas.CanvasType == CanvasType.FullCategory)
                        {
                            // For a full category canvas, the choice must match the old full name.
                            // It is rewritten only when the new category is the root or a direct
                            // child of the root, and then it takes the new category's short name.
                            if ((string)catRef.Name == oldCanvas.ManualCategory?.FullName)
                            {
                                var newManualCategory = newCanvas.ManualCategory;
                                if (newManualCategory is not null && 
                                    (newManualCategory.IsRoot || newManualCategory.ParentCategory.IsRoot))
                                {
                                    choices[i] = new CategoryReference(newManualCategory.Name, catRef.OuterCategoryReference, catRef.NeedsToBeDirectParent, catRef.IsGlobal);
                                }
                            }
                        }
                    }
                    // ...in .cs / .vm files they are just updated with the full name.
                    else if (choice is FullNameCategoryReference fnCat
                        && oldCanvas.CanvasType == CanvasType.FullCategory)
                    {
                        // Full-name category references simply swap the old full name for the new
                        // one.
                        if (fnCat.ID == oldCanvas.ManualCategory?.FullName && newCanvas.CanvasType == CanvasType.FullCategory)
                        {
                            choices[i] = new FullNameCategoryReference(newCanvas.ManualCategory.FullName);
                        }
                    }
                }
            }
            else
            {
                // We support renaming a node to a completely different category/name
                if (rename.OldElement is INodeDefinition oldNode)
                {
                    var newNode = rename.NewElement as INodeDefinition;
                    var oldStrippedName = StripSmell(oldNode.Name);
                    var newStrippedName = StripSmell(newNode.Name);

                    for (int i = 0; i < choices.Count; i++)
                    {
                        var choice = choices[i];
                        if (choice.Fixed)
                            continue;

                        // Node, operation call and process choices match on the stripped name. If
                        // the old element is not a node definition, they are renamed only when its
                        // first patch's first process definition is public.
                        if (choice.Kind.HasFlagFast(ElementKind.NodeFlag) || choice.Kind.HasFlagFast(ElementKind.OperationCallFlag) || choice.Kind.HasFlagFast(ElementKind.ProcessAppFlag))
                        {
                            if (oldNode.Kind.IsAnyNodeDefinition())
                            {
                                if (choice is Choice c)
                                {
                                    if (c.Name == oldStrippedName)
                                        choices[i] = new Choice(c.Kind, newStrippedName);
                                }
                            }
                            else
                            {
                                var pd = oldNode.Children.OfType<IPatch>().FirstOrDefault();
                                if (pd != null)
                                {
                                    var pub = pd.Children.OfType<IProcessDefinition>().FirstOrDefault();
                                    if (pub != null && pub.IsPublic)
                                    {
                                        if (choice is Choice c)
                                        {
                                            if (c.Name == oldStrippedName)
                                                choices[i] = new Choice(c.Kind, newStrippedName);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (choice.Kind.HasFlagFast(ElementKind.Category) || choice.Kind.HasFlagFast(ElementKind.TypeFlag))
                            {
                                // For a type definition, a category or type choice carrying the
                                // old name takes the new one. The continue statements keep type
                                // definitions out of the category walk below.
                                if (oldNode.Kind.IsAnyTypeDefinition())
                                {
                                    if (choice is CategoryReference cat)
                                    {
                                        if (cat.Name == oldStrippedName)
                                        {
                                            // We're done
                                            choices[i] = new CategoryReference((string)newStrippedName, cat.NeedsToBeDirectParent, cat.Kind);
                                            continue;
                                        }
                                    }
                                    if (choice is Choice cho)
                                    {
                                        if (cho.Name == oldStrippedName)
                                            choices[i] = new Choice(cho.Kind, newStrippedName, cho.SortKey, cho.Fixed);
                                    }
                                    continue;
                                }
                            }
                            // Walks the old and new categories in step from the innermost level
                            // outward, and replaces the choice at the first level where it matches
                            // the old name but differs from the new. For example, with old A.B,
                            // new A.C and choice "B", the choice becomes "C". With choice "A", the
                            // level named A has the same name on both sides, so nothing changes.
                            // The walk stops when either chain runs out.
                            if (choice is CategoryReference catRef && oldNode.Kind.IsAnyNodeDefinition())
                            {
                                var oldNodeCategory = oldNode.Category;
                                var newNodeCategory = newNode.Category;
                                for (; oldNodeCategory != null && newNodeCategory != null; oldNodeCategory = oldNodeCategory.ParentCategory, newNodeCategory = newNodeCategory.ParentCategory)
                                {
                                    if ((string)catRef.Name == oldNodeCategory.Name && (string)catRef.Name != newNodeCategory.Name)
                                    {
                                        choices[i] = new CategoryReference(newNodeCategory.Name, catRef.NeedsToBeDirectParent, catRef.Kind);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (rename.OldElement is IPatch oldPatch)
                {
                    var newPatch = rename.NewElement as IPatch;
                    var oldStrippedName = StripSmell(oldPatch.Name);
                    var newStrippedName = StripSmell(newPatch.Name);

                    for (int i = 0; i < choices.Count; i++)
                    {
                        var choice = choices[i];
                        if (choice.Fixed)
                            continue;

                        // Patch renames touch only node and operation call choices whose name
                        // matches the old stripped name.
                        if (choice.Kind.HasFlagFast(ElementKind.NodeFlag) || choice.Kind.HasFlagFast(ElementKind.OperationCallFlag))
                        {
                            if (choice is Choice c)
                            {
                                if (c.Name == oldStrippedName)
                                    choices[i] = new Choice(c.Kind, newStrippedName);
                            }
                        }
                    }
                }
            }

            // On a change, the clone takes the pooled list as its choices and the list is not
            // freed here.
            if (!choices.SequenceEqual(reference.Choices))
            {
                var clone = reference.Clone() as ChoiceBasedReference;
                clone.SetChoices(choices);
                return clone;
            }

            // There is no need for an array clone if nothing changed
            pooledChoices.Free();
            return reference;
        }
    }
}
