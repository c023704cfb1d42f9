using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Collections;
using VL.Model;
using VL.Model.Internal;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    // Rename represents a change that happened in a compound.
    // The new element has basically the same identity (Reference.TracingId) as the old element.
    // But the Reference is different for every element in the compound: one containing a pointer to OldElement, the other to NewElement
    // Both rely on !! NOT SERIALIZED !! context so both can only be used while this ChangeSet is in scope.
    // Note: Renames to INodeDefinitions may occur to dependency definitions but in that case there's no mapping of two symbols that reference the same source, so new dependencies need to be added
    internal class Rename
    {
        public readonly IElement OldElement;
        public readonly IElement NewElement;

        public Rename(IElement oldElement, IElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public override string ToString()
        {
            return OldElement + " -> " + NewElement;
        }
    }

    // See "Handling Changes" on the Microsoft.Roslyn.Recoverable wiki-page to understand the general idea behind this.
    internal class ChangeSet
    {
        [Flags]
        private enum DocumentChangeKind
        {
            None = 0,
            Local = 2, // the patches changed but not the corresponding symbol
            Global = 4, // if it was something related to loading or lexical scope
        }

        public readonly Helper.Graph<uint, DocSymbols> DocumentGraph;

        public readonly PreCompilation OldCompilation;

        public readonly VL.Model.Internal.Solution OldSolution;
        public readonly VL.Model.Internal.Solution NewSolution;

        public readonly bool ChangesAreLocal;

        public readonly HashSet<NameAndVersion> ChangedNames = new HashSet<NameAndVersion>();

        public readonly HashSet<uint> ChangedDocumentIds = new HashSet<uint>();

        public readonly HashSet<uint> InvalidDocumentIds = new HashSet<uint>();

        public readonly HashSet<uint> ChangedDefinitionIds = new HashSet<uint>();

        public readonly Dictionary<uint, List<Rename>> Renames = new Dictionary<uint, List<Rename>>();

        // To not loose the original definition (and the corresponding BuildItem) when the user renames required inputs
        public readonly Dictionary<uint, IPin> ImplicitRenames = new Dictionary<uint, IPin>();

        public ChangeSet(PreCompilation oldCompilation, VL.Model.Internal.Solution newSolution, bool changesAreLocal, CancellationToken token)
        {
            OldCompilation = oldCompilation;
            ChangesAreLocal = changesAreLocal;
            OldSolution = oldCompilation.Solution;
            NewSolution = newSolution;
            Collect(OldSolution, NewSolution, oldCompilation);
            token.ThrowIfCancellationRequested();

            // With local changes the old graph is copied vertex by vertex without edges, and only
            // changed documents are marked invalid. Dependents are not invalidated, because their
            // lexical scope cannot have changed.
            if (changesAreLocal)
            {
                var documentGraph = DocumentGraph = new Helper.Graph<uint, DocSymbols>();
                foreach (var oldDocSymbol in oldCompilation.DocumentSymbols)
                {
                    // Copy existing document vertices within new graph
                    var vertex = documentGraph.AddVertex(oldDocSymbol.Identity, oldDocSymbol);
                    if (ChangedDocumentIds.Contains(oldDocSymbol.Identity))
                    {
                        vertex.invalid = true;
                    }
                }
            }
            else
            {
                // For non-local changes the graph is rebuilt and invalidation spreads from changed
                // documents to every document that depends on them.
                DocumentGraph = oldCompilation.BuildDocumentGraph(false, false);
                InvalidateDocumentGraph(DocumentGraph);
            }
        }

        void AddRename(uint id, Rename rename)
        {
            // Ids map to lists because one element can get several renames, for example its own
            // rename plus one from an enclosing canvas.
            if (!Renames.TryGetValue(id, out var list))
            {
                Renames[id] = list = new List<Rename>(1);
            }
            list.Add(rename);
        }

        void Collect(ICompound oldCompound, ICompound newCompound, PatchedCompoundSymbol oldSymbol)
        {
            if (oldSymbol is null)
                return;

            // Old children are indexed by Identity. Each new child that matches is taken out, so
            // what is left afterwards is exactly the children that were removed.
            var oldChildren = oldCompound.Children;  
            var removedChildren = new Dictionary<uint, IElement>();
            foreach (var oldChild in oldChildren)
                removedChildren.Add(oldChild.Identity, oldChild);

            foreach (var newChild in newCompound.Children)
            {
                var key = newChild.Identity;
                if (removedChildren.ValueOrDefault(key) is { } oldChild)
                {
                    removedChildren.Remove(key);
                    // Reference equality means the element is unchanged, so both the comparison
                    // and the recursion into its subtree are skipped.
                    if (!ReferenceEquals(oldChild, newChild))
                    {
                        CheckForChanges(oldChild, newChild, oldSymbol);
                        // Recursion only happens when the old child still resolves to a patched
                        // compound symbol. Otherwise Collect would return early anyway on a null
                        // symbol.
                        if (oldChild is ICompound oldCompound2 && newChild is ICompound newCompound2
                            && oldSymbol.GetChild(oldCompound2.Identity).Dereference(OldCompilation) is PatchedCompoundSymbol oldSymbol2)
                        {
                            Collect(oldCompound2, newCompound2, oldSymbol2);
                        }
                    }
                }
                else
                {
                    CollectAddedOrRemovedNames(newChild);
                }
            }

            // Collect removed names
            foreach (var child in removedChildren.Values)
                CollectAddedOrRemovedNames(child);
        }

        void CheckForImplicitStatePinRenaming(
            IPinDefinitionSymbol? processStatePin,
            ImmutableArray<IPinDefinitionSymbol> oldPinSymbols, 
            ICompound parent, 
            ImmutableArray<IElement> newElements, 
            ImmutableArray<IElement> oldElements,
            string oldName,
            string newName)
        {
            // Only the first pin symbol (index 0) is taken as the state pin. If there are no pins,
            // this is null and neither case applies.
            var oldPinSymbol = oldPinSymbols.ElementAtOrDefault(index: 0);
            
            // Case one: the old first pin symbol was named oldName, and a pin with that name
            // exists only in the new elements. The new pin is mapped to newName so the original
            // symbol and BuildItem stay tied to it.
            if (oldPinSymbol?.Name == oldName 
                && newElements.OfType<IPin>().Any(p => p.Name == oldName)
                && oldElements.OfType<IPin>().None(p => p.Name == oldName))
            {
                // The user deleted the "State Output" pin and thus the implicit rename in the symbol is gone
                // Create an implicit rename manually from the original symbol data to the symbol of whatever the user created a "State Output" to
                var newPin = new VL.MutableModel.Pin(oldPinSymbol.Kind, parent, newName);
                ImplicitRenames[oldPinSymbol.TracingId] = newPin;
                if (processStatePin != null)
                    ImplicitRenames[processStatePin.TracingId] = newPin;
            }

            // Case two: the old first pin symbol already had newName, and the pin named oldName is
            // gone from the new elements. The mapping goes back to a pin named oldName.
            if (oldPinSymbol?.Name == newName
                && newElements.OfType<IPin>().None(p => p.Name == oldName)
                && oldElements.OfType<IPin>().Any(p => p.Name == oldName))
            {
                // The user renamed the "State Output" to something else and thus the implicit rename in the symbol is gone
                // Create an implicit rename manually from the original symbol data to the symbol of "State Output"
                var newPin = new VL.MutableModel.Pin(oldPinSymbol.Kind, parent, oldName);
                ImplicitRenames[oldPinSymbol.TracingId] = newPin;
                if (processStatePin != null)
                    ImplicitRenames[processStatePin.TracingId] = newPin;
            }
        }

        void CheckForChanges(IElement oldElement, IElement newElement, PatchedCompoundSymbol parentSymbol)
        {
            if (newElement.Kind == ElementKind.Document)
            {
                ChangedDocumentIds.Add(newElement.Identity);

                // Happens when other elements like a patch body or a method overload are added
                if (oldElement is IDocument oldDocument && newElement is IDocument newDocument)
                {
                    var classificationResult = ClassifyDocumentChange(oldDocument, newDocument);
                    if (classificationResult.HasFlag(DocumentChangeKind.Local))
                    {
                        // Happens when a document's creation position/focus point changes
                        AddAllDefinitionsToChangeSet(newDocument.Patch);
                    }
                    if (classificationResult.HasFlag(DocumentChangeKind.Global))
                    {
                        // Happens when options, dependencies, namespaces, etc. are changed which basically influence lexical scope
                        InvalidDocumentIds.Add(newElement.Identity);
                    }
                }
                // Documents are handled only at the document level. Definition and pin checks
                // further down never apply to them.
                return;
            }

            if (newElement.Kind.IsAnyDefinition() && 
                oldElement is INodeDefinition oldDef && 
                newElement is INodeDefinition newDef)
            {
                ChangedDefinitionIds.Add(newElement.Identity);
                // A name change records both names, so lookups under either the old or the new
                // name are invalidated. The rename is also pushed onto every nested definition.
                if (oldDef.Name != newDef.Name)
                {
                    ChangedNames.Add(oldDef.Name);
                    ChangedNames.Add(newDef.Name);
                    var rename = new Rename(oldDef, newDef);
                    AddRename(newDef.Identity, rename);
                    AddAllDefinitionsToChangeSet(newDef, rename);
                }
                // A category change alone propagates to nested definitions but adds no rename for
                // the definition itself and no changed names.
                if (oldDef.Category != newDef.Category)
                {
                    var rename = new Rename(oldDef, newDef);
                    AddAllDefinitionsToChangeSet(newDef, rename);
                }
                return;
            }

            if (oldElement is IPatch oldPatch && newElement is IPatch newPatch)
            {
                if (oldPatch.Name != newPatch.Name)
                {
                    ChangedNames.Add(oldPatch.Name);
                    ChangedNames.Add(newPatch.Name);

                    var rename = new Rename(oldPatch, newPatch);
                    AddRename(newPatch.Identity, rename);
                }

                var oldPatchSymbol = parentSymbol.GetChild(oldPatch.Identity) as OperationSubPatchSymbol;
                if (oldPatchSymbol != null &&
                    oldPatchSymbol.IsCreate == false)
                {
                    var parentSymbols = oldPatchSymbol.Parent.Symbols;
                    var oldProcessDefinitionSymbol = parentSymbols
                        .OfType<PatchedProcessDefinitionSymbol.ReferenceSymbol>()
                        .Select(r => r.Dereference(OldCompilation))
                        .OfType<PatchedProcessDefinitionSymbol>()
                        .Where(p => p.Operations.Any(o => o.Name == oldPatchSymbol.Name))
                        .FirstOrDefault();

                    // Required to find the right "State Output" symbol when the user already renamed the operation pin
                    var implicitRenameStateSymbol = oldProcessDefinitionSymbol?.GetStateOutput();

                    var parentClass = oldPatchSymbol.GetAncestor<PatchedConcreteTypeSymbol>();
                    var implicitRenameOperationSymbol =
                            parentClass?.OperationDefinitions.FirstOrDefault(o => o.TracingId == oldPatch.Identity);

                    // Required for operation definitions
                    if (implicitRenameOperationSymbol != null)
                    {
                        // The state input and state output of the operation are checked
                        // separately. Only the output check also carries the process definition's
                        // state output symbol.
                        CheckForImplicitStatePinRenaming(
                                null,
                                implicitRenameOperationSymbol.Inputs,
                                newPatch,
                                newPatch.Children,
                                oldPatch.Children,
                                "Input",
                                "State Input");

                        CheckForImplicitStatePinRenaming(
                            implicitRenameStateSymbol, 
                            implicitRenameOperationSymbol.Outputs, 
                            newPatch,
                            newPatch.Children, 
                            oldPatch.Children, 
                            "Output",
                            "State Output");
                    }
                }
                return;
            }

            if (oldElement is ICanvas oldCanvas && newElement is ICanvas newCanvas)
            {
                // A change to the canvas name, category or type changes the category path of
                // everything inside it, so all nested definitions get invalidated.
                if (oldCanvas.Name != newCanvas.Name
                    || oldCanvas.ManualCategory != newCanvas.ManualCategory
                    || oldCanvas.CanvasType != newCanvas.CanvasType)
                {
                    var rename = new Rename(oldCanvas, newCanvas);
                    AddAllDefinitionsToChangeSet(newCanvas, rename);
                }
                return;
            }

            if (oldElement is IPin oldPin && newElement is IPin newPin)
            {
                if (oldPin.Name != newPin.Name)
                {
                    AddRename(newPin.Identity, new Rename(oldPin, newPin));
                }
                return;
            }
        }

        void AddAllDefinitionsToChangeSet(ICompound compound, Rename rename = null)
        {
            // Recursively add definitions in subpatches
            foreach (var child in compound.Children)
            {
                if (child is INodeDefinition node && node.Kind.IsAnyDefinition())
                {
                    if (rename != null)
                        AddRename(node.Identity, rename);
                    ChangedDefinitionIds.Add(node.Identity);
                }
                if (child is IPatch && rename != null)
                {
                    AddRename(child.Identity, rename);
                }
                // Recursion stops at full category canvases. Definitions under them are not marked
                // by this outer change.
                if (!(child is ICanvas c && c.Kind == ElementKind.FullCategory) && child is ICompound compound2)
                {
                    AddAllDefinitionsToChangeSet(compound2, rename);
                }
            }
        }

        internal static bool AreEqual(IDependency a, IDependency b)
        {
            if (ReferenceEquals(a, b))
                return true;
            
            if (a.Location != b.Location)
                return false;

            if (a.IsForward != b.IsForward)
                return false;

            if (a.TouchCount != b.TouchCount)
                return false;

            if (a is IPackageDependency pa && b is IPackageDependency pb)
            {
                // Packages are compared by reference, so two package dependencies count as equal
                // only when they point to the very same package object.
                if (!ReferenceEquals(pa.Package, pb.Package))
                    return false;
            }

            // The concrete type must match too, so dependencies of different kinds sharing
            // location, forward flag and touch count are still unequal.
            return a.GetType() == b.GetType();
        }

        private DocumentChangeKind ClassifyDocumentChange(IDocument previous, IDocument next)
        {
            // A different file path is treated as Global with no dependency comparison.
            if (previous.FilePath != next.FilePath)
                return DocumentChangeKind.Global;

            // Both directions are checked: a dependency removed from previous or added in next
            // must each count. Flags are OR-ed, so Local from one side and Global from the other
            // yield both.
            return ClassifyDependencies(previous, next) | ClassifyDependencies(next, previous);
        }

        private DocumentChangeKind ClassifyDependencies(IDocument previous, IDocument next)
        {
            var result = DocumentChangeKind.None;
            var nextDeps = next.Children.OfType<IDependency>().ToList();
            foreach (var dep in previous.Children.OfType<IDependency>())
            {
                if (!nextDeps.Any(cs => AreEqual(cs, dep)))
                {
                    // A changed forward dependency alters what the document exposes to others, so
                    // it returns Global at once without looking at the remaining dependencies.
                    if (dep.IsForward)
                        return DocumentChangeKind.Global;

                    // A missing non-forward dependency is only Local; the loop keeps going,
                    // because a later forward dependency can still raise the result to Global.
                    result = DocumentChangeKind.Local;
                }
            }

            return result;
        }

        void CollectAddedOrRemovedNames(IElement element)
        {
            // Documents are skipped along with their whole subtree, so adding or removing a
            // document never adds names.
            if (element is IDocument)
            {
                // Don't collect any names in documents. E.g. references to type names in documents was causing constant invalidation
                return;
            }

            if (element is INodeDefinition def && def.Kind.IsAnyDefinition())
                ChangedNames.Add(def.Name);
            if (element is IPatch patch)
                ChangedNames.Add(patch.Name);
            if (element is ICompound compound)
                foreach (var child in compound.Children)
                    CollectAddedOrRemovedNames(child);
        }

        void InvalidateDocumentGraph(Helper.Graph<uint, DocSymbols> documentGraph)
        {
            void TraverseSelfAndIncoming(Helper.Vertex<DocSymbols> v)
            {
                // onStack marks visited vertices, so cycles in the incoming edges end here instead
                // of recursing forever. The flags are reset after the outer loop.
                if (v.onStack)
                    return;
                v.onStack = true;
                var vDocumentSymbol = v.Value;
                ChangedDefinitionIds.AddRange(vDocumentSymbol.Definitions.Select(def => def.TracingId));
                foreach (var e in v.Incoming)
                {
                    TraverseSelfAndIncoming(e.From);
                }
            }

            // Invalidate changed graph parts and traverse dependencies until no more invalidation is required
            foreach (var vertex in documentGraph.Vertices)
            {
                var v = vertex.Value;
                // A changed document marks itself and its dependents invalid, so they are not
                // reused. Only documents whose lexical scope changed also have all their
                // definitions, and those of their dependents, added to ChangedDefinitionIds.
                if (ChangedDocumentIds.Contains(v.TracingId))
                    Helper.GraphHelper.MarkSelfAndIncomingAsInvalid(vertex);
                if (InvalidDocumentIds.Contains(v.TracingId))
                    TraverseSelfAndIncoming(vertex);
            }
            // Remove dfs flags
            foreach (var v in documentGraph.Vertices)
                v.onStack = false;
        }

        public bool TryGetReusableDocument(uint id, out DocSymbols documentSymbol)
        {
            // Invalid vertices and ids missing from the graph are both treated as not reusable.
            if (DocumentGraph.VertexMap.TryGetValue(id, out var documentVertex) && !documentVertex.invalid)
            {
                documentSymbol = documentVertex.Value;
                return true;
            }
            documentSymbol = null;
            return false;
        }

        public bool TryGetReusableItem(uint documentId, INodeDefinition node, out BuildItem item)
        {
            // Can only reuse an item
            // 1. when both the item's declaration and the referenced INodeDefinition are in the same document
            // 2. the INodeDefinition was not changed
            var documentVertex = DocumentGraph.VertexMap.ValueOrDefault(documentId);
            var documentSymbol = documentVertex?.Value;
            // A missing document vertex or a changed definition prevents reuse. The item must
            // still be found in that document's DefinitionMap.
            if (documentSymbol != null && !ChangedDefinitionIds.Contains(node.Identity))
            {
                return documentSymbol.DefinitionMap.TryGetValue(node.Identity, out item);
            }
            item = null;
            return false;
        }
    }
}
