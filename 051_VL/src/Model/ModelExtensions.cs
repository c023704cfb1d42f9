/*
 * Extension methods over the VL model tree, where each red Element wraps an immutable green node
 * and changes return new versions instead of altering the given element. Query helpers classify
 * hubs, pins, links and messages. The Update*Children/Descendents family rebuilds a container's
 * green child list from a callback whose result replaces, removes or expands each child, and
 * BatchUpdate runs such work on a mutable copy before applying the final green. Deletion runs
 * RemoveDescendentsEager → GetSelectionForDeletion → RemoveDescendents → CleanInvalidElements.
 * Copying runs Insert → GetSelectionForDuplication → PackIntoContainer → Merge, whose
 * MergeInternal overloads are picked by runtime type and share one id map from pasted to resulting
 * elements.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis.Shared.Extensions;
using VL.Core;
using VL.Core.Utils;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model.Internal;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;

namespace VL.Model
{
    /// <summary>
    /// Besides its constants, the only shared state it reads is VLSession.Instance and, when
    /// runtime messages are enumerated, RuntimeUtils.LatestMessages.
    /// </summary>
    public static class ModelExtensions
    {
        /// <summary>
        /// HasHdeFileExtension compares with string.EndsWith, which is case-sensitive, so a path
        /// ending in a lower-case variant of this text does not match.
        /// </summary>
        public const string HdeFileExtension = ".HDE.vl";

        /// <summary>
        /// Fallback size. FindSpaceInPatchForRect uses it when a requested width or height is zero,
        /// and as the footprint of every existing child canvas. GetCorrectedBounds substitutes it
        /// for empty node bounds.
        /// </summary>
        public static readonly Size2 CanvasDummySize = new Size2(200, 60);
        /// <summary>
        /// Margin to the left of and above a definition. FindSpaceInPatchForRect adds it to the
        /// searched size, and GetCorrectedBounds takes it off a definition's bounds.
        /// </summary>
        public static readonly Size2 DefLeftTopExtraPixels = new Size2(10, 30);

        public static bool HasCustomValue(this DataHub hub)
        {
            // True only for a non-null value that either has no data-hub symbol to compare against
            // or differs from that symbol's default. For example, a value of 0 against a default
            // of 0 is not custom, while any non-null value on a hub without an IDataHubSymbol is.
            return hub.Value != null 
                && (hub.GetSymbol() is not IDataHubSymbol dhs
                || !object.Equals(hub.Value, dhs.GetDefaultValue()));
        }

        public static bool IsBorderControlPoint(this Element e) => e is ControlPoint cp && cp.IsBorderControlPoint;

        //Not to use for signature pins (check for that)
        public static bool IsPinOnNodeOrRegion(this Element e) => e is Pin pin && pin.Parent is Node;

        /// <summary>
        /// A pin counts only when its direct parent is a Node whose kind IsAnyProcessApp accepts;
        /// pins sitting on patches never qualify.
        /// </summary>
        public static bool IsPinOnProcessNode(this Element e) => e is Pin pin
            && pin.Parent is Node node
            && NodeKindHelper.IsAnyProcessApp(node.Kind);

        /// <summary>
        /// Exact, case-sensitive comparison, so a pin named "index" does not count.
        /// </summary>
        public static bool IsLoopPinName(this Pin pin) => (pin.Name == "Index") || (pin.Name == "Break") || (pin.Name == "Keep");

        public static bool IsIOBox(this Element element) => element is Pad p && p.IsIOBox;

        /// <summary>
        /// Same test as the single-argument overload, but it also hands back the cast control
        /// point; when the result is false, the out value is null.
        /// </summary>
        public static bool IsBorderControlPoint(this Element e, out ControlPoint bcp)
        {
            if (e is ControlPoint cp && cp.IsBorderControlPoint)
            {
                bcp = cp;
                return true;
            }

            bcp = null;
            return false;
        }

        public static bool IsControlPointInLink(this DataHub hub) => hub is ControlPoint cp && cp.IsLinkPoint;

        /// <summary>
        /// Control points count only when they are border points. Any other element counts when it
        /// is a pin whose parent is a Patch rather than a Node. MoveBy uses this to find signature
        /// pins.
        /// </summary>
        public static bool IsSignatureHub(this Element e) => e is ControlPoint cp
            ? cp.IsBorderControlPoint
            : e is Pin pin && pin.Parent is Patch;

        public static bool IsPinOfPatch(this Element e) => e is Pin pin && pin.Parent is Patch;

        /// <summary>
        /// Follows incoming links upstream, through control points, to a pin. That pin is returned
        /// only if it lives on a patch whose parent node is the node of the top-level definition of
        /// the pin's symbol; otherwise the result is null.
        /// </summary>
        public static Pin GetConnectedOperationInputPin(this Element e)
        {
            var hub = e is Pin pin ? pin.GetUpstreamPin() : null;

            if (hub == null)
                return null;

            var symbol = hub.GetSymbol();
            // The result is null when the upstream pin is not directly inside a patch or has no
            // symbol yet.
            if (!(hub.Parent is Patch p) || symbol is null)
                return null;

            // This chain yields null when the symbol has no top-level definition, or when that
            // definition has no node.
            var parentOperationNodeId = PatchAndDataflowHelpers.GetTopLevelDefinition(symbol)?.Node?.Identity;

            if (parentOperationNodeId == p.ParentNode.Identity)
                return hub;

            return null;
        }

        /// <summary>
        /// Control points go by their Alignment and pins by direction, so every input pin counts as
        /// top-aligned and every output pin as bottom-aligned; other elements are neither.
        /// </summary>
        public static bool IsTopAlignedHub(this Element e) => e is ControlPoint cp
            ? cp.Alignment == Alignment.Top
            : e is Pin pin && pin.IsInput;

        public static bool IsBottomAlignedHub(this Element e) => e is ControlPoint cp
            ? cp.Alignment == Alignment.Bottom
            : e is Pin pin && pin.IsOutput;

        public static IEnumerable<Link> GetLinks(this DataHub hub, bool incomingLinks)
            => incomingLinks ? hub.IncomingLinks : hub.OutgoingLinks;

        public static DataHub GetHub(this Link link, bool source)
        {
            return source ? link.Source : link.Sink;
        }

        public static bool CanReplaceWithDelegate(this DataHub dataHub, out IConcreteTypeSymbol delType)
        {
            // Only a hub with no incoming links and at least one outgoing link qualifies. The
            // candidate type is the SinkType of the first outgoing link's sink, so further
            // outgoing links are never consulted.
            if (dataHub.IncomingLinks.None() && dataHub.OutgoingLinks.Any())
                delType = dataHub.OutgoingLinks.First().Sink.DataHubSymbol()?.SinkType as IConcreteTypeSymbol;
            else
                delType = null;

            // False both when no type was found and when the type found is not a delegate; in the
            // latter case delType stays set.
            return delType is not null && delType.IsDelegate();
        }

        /// <summary>
        /// Walks upstream along the first incoming link only. A Pin source is returned, a
        /// ControlPoint source is stepped through recursively, and a missing link or any other
        /// source type gives null. For example, pin A → cp1 → cp2 → this hub returns A.
        /// </summary>
        public static Pin GetUpstreamPin(this DataHub dataHub)
        {
            var incomingLink = dataHub.IncomingLinks.FirstOrDefault();
            var upstreamDataHub = incomingLink?.Source;

            if (upstreamDataHub is Pin)
                return upstreamDataHub as Pin;

            if (upstreamDataHub is ControlPoint)
                return GetUpstreamPin(upstreamDataHub);

            return null;
        }

        /// <summary>
        /// Mirror of GetUpstreamPin along the first outgoing link; when a hub has several outgoing
        /// links, only the first is followed.
        /// </summary>
        public static Pin GetDownstreamPin(this DataHub dataHub)
        {
            var outgoingLink = dataHub.OutgoingLinks.FirstOrDefault();
            var downstreamDataHub = outgoingLink?.Sink;

            if (downstreamDataHub is Pin)
                return downstreamDataHub as Pin;

            if (downstreamDataHub is ControlPoint)
                return GetDownstreamPin(downstreamDataHub);

            return null;
        }

        /// <summary>
        /// Checks run in a fixed order: no alignment gives Simple whatever the flags, and a
        /// feedback link beats splicer support. For example, Top with both flags true gives
        /// Accumulator, Top with only supportsSplicer gives Splicer, and Top with neither gives
        /// Border.
        /// </summary>
        public static ControlPointKind GetControlPointKind(this Alignment alignment, bool hasFeedbackLink, bool supportsSplicer)
        {
            if (alignment == Alignment.None)
                return ControlPointKind.Simple;

            if (hasFeedbackLink)
                return ControlPointKind.Accumulator;
            
            if (supportsSplicer)
                return ControlPointKind.Splicer;

            return ControlPointKind.Border;
        }

        public static string Intern(this string value) => string.Intern(value);

        public static bool IsNullOrWhitespace(this string value) => string.IsNullOrWhiteSpace(value);

        public static string NameVersionAndModelCategory(this Node node)
        {
            // Joins the name with the category's full name in brackets; for example, a node "Add"
            // in category "Math" gives "Add [Math]".
            return (string)node.Name + " [" + node.Category.FullName + "]";
        }

        public static bool HasHdeFileExtension(this string filePath)
        {
            return filePath.EndsWith(HdeFileExtension);
        }

        public static void RestoreAndMakeCurrent(this Solution solution, SolutionUpdateKind kind = SolutionUpdateKind.All, Canvas canvas = null)
        {
            var session = VLSession.Instance;
            // Nothing happens without a session instance. The work is queued with RunAndForget, so
            // this method returns before the restore and the update have run.
            session?.RunAndForget(async () =>
            {
                // The restore must finish first, because the update is run with the restored
                // solution rather than the one passed in.
                solution = await session.RestoreAsync(solution);
                await session.UpdateAsync(solution, kind, canvas);
            });
        }

        public static void MakeCurrent(this Solution solution, SolutionUpdateKind kind = SolutionUpdateKind.All, Canvas canvas = null)
        {
            var session = VLSession.Instance;
            // Skips the restore step of RestoreAndMakeCurrent and updates with the solution as
            // given; it also does nothing when there is no session.
            session?.RunAndForget(() => session.UpdateAsync(solution, kind, canvas));
        }

        /// <summary>
        /// Runs the update against the session (its current solution) and makes the solution of the
        /// element it returns current. The element this is called on only marks the caller.
        /// </summary>
        public static void MakeCurrent(this Element element, Func<VLSession, Element> update)
        {
            var session = VLSession.Instance;
            // update is called inside the queued work, so it sees the session as it is when that
            // work runs, not as it was when MakeCurrent was called.
            session?.RunAndForget(() => session.UpdateAsync(update(session).Solution));
        }

        public static Task MakeCurrentAsync(this Solution solution, SolutionUpdateKind kind = SolutionUpdateKind.All, Canvas canvas = null)
        {
            // Unlike the other variants, there is no null check on VLSession.Instance, so a
            // session must exist. The returned task lets callers await the update.
            return VLSession.Instance.UpdateAsync(solution, kind, canvas);
        }

        public static TElement GetFrom<TElement>(this TElement elem, Compound state) where TElement : Element
        {
            // A null element passes through as null; any other element is mapped into state by
            // GetNewElement.
            return elem == null ? elem : state.GetNewElement(elem);
        }

        public static TElement GetFrom<TElement>(this ElementId elemId, Compound state) where TElement : Element
        {
            // Looks the id up among state's descendants. The result is null when the id is absent
            // or the element has another type, because the cast uses as.
            return state.GetDescendent(elemId) as TElement;
        }

        public static TElement GetCurrent<TElement>(this TElement elem) where TElement : Element
        {
            // Maps the element into VLSession.Instance.CurrentSolution, so a session must exist.
            return VLSession.Instance.CurrentSolution.GetNewElement(elem);
        }

        public static DataHub GetFrom(this DataHubId elemId, Compound state)
        {
            return state.GetDescendent(elemId) as DataHub;
        }

        public static TElement WithAttributes<TElement>(this TElement element, IEnumerable<Model.Internal.AttributeData> value)
            where TElement : Element
        {
            // Attributes live on the green node. A green copy carrying the new attributes is
            // wrapped back with WithGreen.
            return element.WithGreen(element.Green.WithAttributes(value));
        }

        public static IEnumerable<Node> GetAllNonGenericDefinitions(this Compound compound)
            => compound.AllTopLevelDefinitions.Where(n => !n.IsGeneric);

        public static bool IsAssigned(this Element element)
        {
            // Discards the containing patches; see the overload with the out parameter.
            return element.IsAssigned(out var containingPatches);
        }

        public static bool IsAssigned(this Element element, out IEnumerable<Patch> containingPatches)
        {
            // An element is assigned when at least one of its containing patches has Sub topology.
            // The out value is a lazy query, so each enumeration of it evaluates ContainingPatches
            // again.
            containingPatches = element.ContainingPatches.Where(p => p.PatchTopo == PatchTopology.Sub);
            return containingPatches.Any();
        }

        public static T BatchUpdate<T>(this T element, Func<T, T> update) where T : Compound
        {
            // update edits a temporary red built over the same green with the extra flag set. Only
            // the final green is then handed to the original element's WithGreen, so the
            // intermediate red wrappers never reach the caller.
            var mutableElement = (T)(element.Green.CreateRed(element.Parent, element, true));
            return element.WithGreen(update(mutableElement).Green); // detaches mutableElement
        }

        public static async Task<T> BatchUpdateAsync<T>(this T element, Func<T, Task<T>> update) where T : Compound
        {
            // Async form of BatchUpdate: the same kind of mutable copy is awaited through update
            // before the resulting green is applied.
            var mutableElement = (T)(element.Green.CreateRed(element.Parent, element, true));
            var updatedElement = await update(mutableElement); // detaches mutableElement
            return element.WithGreen(updatedElement.Green);
        }

        /// <summary>
        /// Iterates over the children of the given element, projecting each child that's of type TElement using the given 
        /// update function. If the update function returns an element (i.e. not simply the given argument) the returned 
        /// element is a new child that's put in place of the given element.
        /// If the element is a Canvas then we recurse into its children doing the same thing.
        /// </summary>
        public static TContainer UpdateActualChildren<TContainer, TElement>(this TContainer container, Func<TElement, object> update)
            where TContainer : Compound
            where TElement : Element
        {
            // Starts from the current green children and patches that array child by child; the
            // red Children only drive the loop and feed update.
            var newChildren = container.Green.Children;
            foreach (var child in container.Children)
            {
                // Children that aren't TElement pass through as themselves.
                var result = child is TElement ? update((TElement)child) : (object)child;
                // A Canvas result is recursed into with the same update, so elements nested in
                // canvases are reached without descending into other compounds.
                if (result is Canvas c)
                    result = UpdateActualChildren<Canvas, TElement>(c, update);

                if (result is Element element)
                {
                    // Only a changed green is swapped in, at the same position. Returning the
                    // child itself leaves the array as it is.
                    if (element.Green != child.Green)
                        newChildren = newChildren.Replace(child.Green, element.Green);
                }
                else
                {
                    // Any non-Element result, including null, removes the child. An
                    // IEnumerable<Element> result has its greens appended at the end of the list,
                    // not at the child's old position.
                    newChildren = UpdateInternalList(newChildren, child, result);
                }
            }
            // A single WithChildren and WithGreen at the end, so the container is rebuilt once
            // however many children changed.
            return container.WithGreen(container.Green.WithChildren(newChildren));
        }

        public static TContainer UpdateChildrenBatched<TContainer, TElement>(this TContainer container, Func<TElement, object> update)
            where TContainer : Compound
            where TElement : Element
        {
            // Same per-child rules as UpdateChildren, applied to BatchUpdate's mutable copy.
            return container.BatchUpdate(c => c.UpdateChildren(update));
        }

        public static Task<TContainer> UpdateChildrenBatchedAsync<TContainer, TElement>(this TContainer container, Func<TElement, Task<object>> update)
            where TContainer : Compound
            where TElement : Element
        {
            return container.BatchUpdateAsync(c => c.UpdateChildrenAsync(update));
        }

        /// <summary>
        /// UpdateActualChildren without the canvas recursion: only direct children are visited.
        /// </summary>
        public static TContainer UpdateChildren<TContainer, TElement>(this TContainer container, Func<TElement, object> update)
            where TContainer : Compound
            where TElement : Element
        {
            var newChildren = container.Green.Children;
            foreach (var child in container.Children)
            {
                var result = child is TElement ? update((TElement)child) : (object)child;
                if (result is Element element)
                {
                    if (element.Green != child.Green)
                        newChildren = newChildren.Replace(child.Green, element.Green);
                }
                else
                {
                    newChildren = UpdateInternalList(newChildren, child, result);
                }
            }
            return container.WithGreen(container.Green.WithChildren(newChildren));
        }

        public static async Task<TContainer> UpdateChildrenAsync<TContainer, TElement>(this TContainer container, Func<TElement, Task<object>> update)
            where TContainer : Compound
            where TElement : Element
        {
            var newChildren = container.Green.Children;
            foreach (var child in container.Children)
            {
                // Children are awaited one at a time and in order, so two updates never overlap.
                var result = child is TElement ? await update((TElement)child) : (object)child;
                if (result is Element element)
                {
                    if (element.Green != child.Green)
                        newChildren = newChildren.Replace(child.Green, element.Green);
                }
                else
                {
                    newChildren = UpdateInternalList(newChildren, child, result);
                }
            }
            return container.WithGreen(container.Green.WithChildren(newChildren));
        }

        public static TContainer UpdateDescendentsBatched<TContainer, TElement>(this TContainer container, Func<TElement, object> update, bool traverseIntoCanvases = true)
            where TContainer : Compound
            where TElement : Element
        {
            return container.BatchUpdate(c => c.UpdateDescendents(update, traverseIntoCanvases));
        }

        public static TContainer UpdateDescendents<TContainer, TElement>(this TContainer container, Func<TElement, object> update, bool traverseIntoCanvases = true)
            where TContainer : Compound
            where TElement : Element
        {
            var newChildren = container.Green.Children;
            foreach (var child in container.Children)
            {
                // Top-down: update sees each child before that child's descendants are processed,
                // and the recursion then runs on whatever update returned.
                var result = child is TElement ? update((TElement)child) : (object)child;

                if (result is Element element)
                {
                    // Recursion goes into the result, not the original child. Canvases are skipped
                    // when traverseIntoCanvases is false, and a non-Element result ends the
                    // descent for that child.
                    if (element is Compound compound && (traverseIntoCanvases || !(compound is Canvas)))
                        element = UpdateDescendents<Compound, TElement>(compound, update, traverseIntoCanvases);

                    // Compared against the original child's green, so a change anywhere in the
                    // subtree triggers the replacement.
                    if (element.Green != child.Green)
                        newChildren = newChildren.Replace(child.Green, element.Green);
                }
                else
                {
                    newChildren = UpdateInternalList(newChildren, child, result);
                }
            }
            return container.WithGreen(container.Green.WithChildren(newChildren));
        }

        public static TContainer UpdateDescendentsBottomUpBatched<TContainer, TElement>(this TContainer container, Func<TElement, object> update, bool traverseIntoCanvases = true)
            where TContainer : Compound
            where TElement : Element
        {
            return container.BatchUpdate(c => c.UpdateDescendentsBottomUp(update, traverseIntoCanvases));
        }

        public static TContainer UpdateSelfAndDescendentsBottomUpBatched<TContainer>(
            this TContainer container, 
            Func<Element, Element> update, 
            bool traverseIntoCanvases = true)
            where TContainer : Compound
        {
            return container.BatchUpdate(c => c.UpdateSelfAndDescendentsBottomUp(update, traverseIntoCanvases));
        }

        public static TContainer UpdateDescendentsBottomUp<TContainer>(this TContainer container, Func<Element, object> update, bool traverseIntoCanvases = true)
            where TContainer : Compound
            => container.UpdateDescendentsBottomUp<TContainer, Element>(update, traverseIntoCanvases);

        public static TContainer UpdateDescendentsBottomUp<TContainer, TElement>(this TContainer container, Func<TElement, object> update, bool traverseIntoCanvases = true)
            where TContainer : Compound
            where TElement : Element
        {
            var newChildren = container.Green.Children;
            foreach (var child in container.Children)
            {
                // Bottom-up: descendants are rebuilt first, and update receives the rebuilt
                // compound, so it already sees its updated children.
                var element = child;
                if (child is Compound compound && (traverseIntoCanvases || !(compound is Canvas)))
                    element = UpdateDescendentsBottomUp<Compound, TElement>(compound, update, traverseIntoCanvases);

                // The TElement test is made on the rebuilt element; elements of other types keep
                // the rebuilt version, which becomes the result.
                var result = element is TElement ? update((TElement)element) : (object)element;
                if (result is Element e)
                {
                    if (e.Green != child.Green)
                        newChildren = newChildren.Replace(child.Green, e.Green);
                }
                else
                {
                    newChildren = UpdateInternalList(newChildren, child, result);
                }
            }
            return container.WithGreen(container.Green.WithChildren(newChildren));
        }

        public static TContainer UpdateSelfAndDescendents<TContainer, TElement>(this TContainer element, Func<Element, object> update, bool traverseIntoCanvases)
            where TContainer : Compound
            where TElement : Element
        {
            // update gets the container itself first.
            var result = update(element);
            // A result that is not a TContainer is not descended into and is cast directly, so
            // null comes back as null and any other type throws InvalidCastException.
            return result is TContainer c ? c.UpdateDescendents(update, traverseIntoCanvases) : (TContainer)result;
        }

        public static TContainer UpdateSelfAndDescendentsBottomUp<TContainer>(this TContainer element, Func<Element, Element> update, bool traverseIntoCanvases)
            where TContainer : Compound
        {
            // Descendants are updated first, then update runs on the rebuilt container; the cast
            // throws if update returns an element that is not a TContainer.
            var updatedDescendent = element.UpdateDescendentsBottomUp(update, traverseIntoCanvases);
            var result = update(updatedDescendent);
            return (TContainer)result;
        }

        static ImmutableArray<Model.Internal.Element> UpdateInternalList(ImmutableArray<Model.Internal.Element> newChildren, Element child, object result)
        {
            // Remove, then AddRange: a replacement sequence lands at the end of the children list,
            // while an empty sequence or a non-sequence result simply drops the child.
            newChildren = newChildren.Remove(child.Green);
            if (result is IEnumerable<Element> elements)
                newChildren = newChildren.AddRange(elements.Select(e => e.Green));
            return newChildren;
        }

        public static Document UpdateAffectedDocuments(this Document changedDocument, Func<Document, Document> update)
        {
            // Runs update on every document of the solution that IsInScope of changedDocument and
            // leaves the others alone. It then maps changedDocument into the updated solution, so
            // the caller gets its new version.
            return changedDocument.Solution.UpdateChildren<Solution, Document>(doc => doc.IsInScope(changedDocument) ? update(doc) : doc)
                                           .GetNewElement(changedDocument);
        }

        /// <summary>
        /// Adds the given element to the container if not already existing. If the element is part of another solution a deep clone is being made.
        /// </summary>
        public static TContainer AddChild<TContainer>(this TContainer container, Element value) where TContainer : Compound
            => container.AddChild(value.Green);

        /// <summary>
        /// Only the greens are passed on, so the elements' current parents are left untouched.
        /// </summary>
        public static TContainer AddChildren<TContainer>(this TContainer container, IEnumerable<Element> values) where TContainer : Compound
            => container.AddChildren(values.Select(v => v.Green));

        public static TContainer RemoveChild<TContainer>(this TContainer container, Element child)
            where TContainer : Compound
        {
            var newChild = container.GetChild(child); // The element could have been replaced in the mean time (e.g. an IOBox or Network)
            // When there is nothing to remove, the same container instance comes back.
            return newChild == null ? container : (TContainer)container._RemoveChild(newChild);
        }

        public static TContainer RemoveChildIf<TContainer>(this TContainer container, Element child, bool condition)
            where TContainer : Compound
        {
            return condition ? container.RemoveChild(child) : container;
        }

        public static TContainer RemoveChildren<TContainer>(this TContainer container, IEnumerable<Element> children)
            where TContainer : Compound
        {
            // Each removal runs on the result of the previous one, and children that are already
            // gone are skipped by RemoveChild's lookup.
            foreach (var child in children)
                container = container.RemoveChild(child);
            return container;
        }

        public static TContainer RemoveDescendentIf<TContainer>(this TContainer container, Element descendent, bool condition)
            where TContainer : Compound
        {
            return condition ? container.RemoveDescendent(descendent) : container;
        }

        public static TContainer RemoveDescendentEager<TContainer>(this TContainer container, Element descendent)
            where TContainer : Compound
        {
            return container.RemoveDescendentsEager(new[] { descendent });
        }

        /// <summary>
        /// Removes the given descendents and eager removes symbols in the elements that are part of the given id's (e.g. Patches removing Nodes with that Patch as their LocalPatch, or LocalPin remove LocalPins that have the given pin as the MasterPin, etc).
        /// Elements outside the scope of the given container are not affected
        /// </summary>
        public static TContainer RemoveDescendentsEager<TContainer>(this TContainer container, IEnumerable<Element> descendents)
            where TContainer : Compound
        {
            // The deletion selection pulls in links, proxies, slots and other dependents. Each one
            // is removed from the common ancestor of their parents, and CleanInvalidElements then
            // drops whatever the removals left without valid references.
            var selectionForDeletion = descendents.GetSelectionForDeletion();
            // Null for an empty selection, in which case the container is returned unchanged.
            var common = selectionForDeletion.GetCommonAncestor();
            // The result is mapped back to the container's new version; if that mapping gives
            // null, the container is also returned unchanged.
            var res = common == null ? null : common.RemoveDescendents(selectionForDeletion).CleanInvalidElements().GetNewElement<TContainer>(container);
            return res ?? container;
        }

        /// <summary>
        /// Removes the slot from its parent if the pad was the last reference
        /// </summary>
        public static Pad RemoveSlotIfPadWasLastAccessor(this Pad pad)
        {
            // Only the Slot part of the deletion selection is kept, so the pad itself stays.
            // GetSelectionForDeletion adds the slot only when every accessor pad is in the given
            // set, which here means this pad is its slot's only accessor.
            var chunk = new Element[] { pad }.GetSelectionForDeletion().Where(e => e is Slot).ToArray();

            // When the pad has no definition or document patch, the chain is null and the pad
            // comes back unchanged.
            var res = pad.SelfOrDefinitionOrDocumentPatch?.RemoveDescendents(chunk).CleanInvalidElements().GetNewElement<Pad>(pad);
            return res ?? pad;
        }

        /// <summary>
        /// Removes the given descendent if it has an ancestor in the channels of the given container and makes a new clone of the channels if necessary.
        /// </summary>
        public static TContainer RemoveDescendent<TContainer>(this TContainer container, Element descendent)
            where TContainer : Compound
        {
            var element = container.GetNewElement(descendent);
            // The descendent is located in the container first, then removed from its own parent
            // there, and the container's new version is returned; if it is not found, the
            // container comes back unchanged.
            return element == null ? container : RemoveChild(element.Parent, descendent).GetNewElement<TContainer>(container);
        }

        public static TContainer RemoveDescendent<TContainer>(this TContainer container, ElementId descendent)
            where TContainer : Compound
        {
            // Resolves the id among the container's descendants before removing it.
            return container.RemoveDescendent(container.GetDescendent(descendent));
        }

        public static TContainer RemoveDescendents<TContainer>(this TContainer container, IEnumerable<Element> descendents)
            where TContainer : Compound
        {
            // Reduce drops every element whose ancestor is also listed, so removing a node does
            // not also try to remove its pins one by one.
            foreach (var desc in descendents.Reduce())
                container = container.RemoveDescendent(desc);

            return container;
        }

        public static TContainer WithChildren<TContainer>(this TContainer container, IEnumerable<Element> children)
            where TContainer : Compound
        {
            // Replaces the whole child list with the given elements' greens, in their enumeration
            // order.
            return container.WithGreen(container.Green.WithChildren(children.Select(c => c.Green)));
        }

        /// <summary>
        /// The links of a control point that are reference links.
        /// </summary>
        static IEnumerable<Link> FindReferenceLinksToDelete(ControlPoint cp) => cp.Links.Where(l => l.IsReference);

        /// <summary>
        /// Control points without alignment that carry exactly one link.
        /// </summary>
        static IEnumerable<DataHub> FindControlPointsToDelete(Link l) => l.DataHubs.OfType<ControlPoint>()
                                                                               .Where(cp => cp.Alignment == Alignment.None 
                                                                                         && cp.Links.Count() == 1);
        /// <summary>
        /// The link's pins that carry no other link.
        /// </summary>
        static IEnumerable<DataHub> FindPinsToDelete(Link l)          => l.DataHubs.OfType<Pin>()
                                                                               .Where(pin => pin.Links.Count() == 1);
        #region Changers in channels

        /// <summary>
        /// Replaces the biggest deepest parent of the given element on the way up to the given container in both solutions. 
        /// If no replacement is possible the container will be returned unchanged.
        /// </summary>
        public static TContainer ReplaceDescendent<TContainer>(this TContainer container, Element value) where TContainer : Compound
        {
            // The path from value up to the container is computed first and handed by ref,
            // together with value's green, to the container's own ReplaceDescendent.
            var spine = value.GetSpineToAncestor(container);
            return (TContainer)container.ReplaceDescendent(ref spine, value.Green);
        }

        internal static TContainer ReplaceDescendent<TContainer>(this TContainer container, Model.Internal.Element value) where TContainer : Compound
        {
            // The green-level replacement is wrapped back into a red of the same container.
            return container.WithGreen(container.Green.ReplaceDescendent(value));
        }

        public static TContainer ReplaceDescendents<TContainer>(this TContainer container, IEnumerable<Element> values) where TContainer : Compound
        {
            var result = container;
            // Values are applied one by one on the previous result, so later values see the
            // earlier replacements.
            foreach (var c in values)
                result = result.ReplaceDescendent(c);

            return result;
        }

        #endregion

        #region Clean Invalid Elements

        /// <summary>
        /// Cleans up invalid elements (e.g. Links, Pins, ControlPoints, TypeArguments, with null references).
        /// </summary>
        public static TContainer CleanInvalidElements<TContainer>(this TContainer container) 
            where TContainer : Compound
        {
            // Two bottom-up batched passes, both entering canvases, start at the definition or
            // document patch around the container, or at the container when there is none. The
            // first drops null hubs from links, invalid links and control points from patches,
            // slots without accessor pads in application patches, invalid canvas control points,
            // invalid process fragments, and dangling slot ids on pads. The second runs on that
            // output, removing invalid pins and control points from patches and null participating
            // elements. The result is mapped back to the container.
            return ((Compound)container.SelfOrDefinitionOrDocumentPatch ?? container)
                .UpdateSelfAndDescendentsBottomUpBatched(e => e.TypeSwitch
                (
                    (Link l)            => l.WithDataHubs(l.DataHubs.Where(h => h != null)),
                    (Patch p)           => p.RemoveChildren(p.Links.Where(l => !l.IsValid))
                                            .Self(p_ => p_.RemoveChildren(p_.ControlPoints.Where(cp => !cp.IsValid)))
                                            .Self(p_ => p_.ParentNode.IsAnyApplication
                                                      ? p_.RemoveChildren(p_.Slots.Where(s => s.AccessorPads.None()))
                                                      : p_),
                    (Canvas c)          => c.RemoveChildren(c.Children.OfType<ControlPoint>().Where(cp => !cp.IsValid)),
                    (ProcessDefinition p) => p.WithFragments(p.Fragments.Where(l => l.IsValid)),
                    (Pad p)             => p.Green.SlotId != default && p.Slot == null ? p.WithSlot(null) : p,
                    _                   => e
                ), 
                traverseIntoCanvases: true)
                .UpdateSelfAndDescendentsBottomUpBatched(e => e.TypeSwitch(
                    (Patch p) => p.RemoveChildren(p.Pins        .Where(pin => !pin.IsValid).Cast<DataHub>()
                                            .Concat(p.ControlPoints.Where(cp => !cp.IsValid))
                                 ).Self(p_ => p_.WithParticipatingElements(p_.ParticipatingElements.Values.Where(v => v != null))),
                    (Canvas c)  => c.RemoveChildren(c.Children.OfType<ControlPoint>().Where(cp => !cp.IsValid)),
                    _           => e
                ), traverseIntoCanvases: true)
                .GetNewElement(container);
        }

        #endregion

        public static Patch GetDefinitionPatch(this Element element)
        {
            // Prefers the single patch of the enclosing definition, then the element itself when
            // it is a Patch, then its parent patch.
            return element.ParentDefinition?.SinglePatch ?? element as Patch ?? element.ParentPatch;
        }

        public static Compound GetCommonAncestor(this IEnumerable<Element> elements)
        {
            // Works on the parents, so the common ancestor of two sibling nodes is their patch
            // rather than one of the nodes. The explicit cast throws if that top element is not a
            // Compound.
            return (Compound)elements.Select(e => e.Parent).GetTopElement();
        }

        public static Canvas GetCanvas(this IEnumerable<Element> elements)
        {
            var element = elements.GetTopElement();
            // The top element itself when it is a canvas, otherwise its nearest parent canvas.
            return (element as Canvas) ?? element.ParentCanvas;
        }

        public static Compound GetUndoContext(this Canvas canvas)
        {
            Compound undoContext = canvas;
            // A canvas nested in another canvas is its own undo context. Any other canvas uses its
            // parent definition when it has one, and otherwise stays its own context.
            if (!(canvas.Parent is Canvas) && canvas.ParentDefinition != null)
                undoContext = canvas.ParentDefinition;
            return undoContext;
        }

        /// <summary>
        /// Links are replaced by their sink hub and everything else passes through; the sequence is
        /// evaluated lazily.
        /// </summary>
        public static IEnumerable<Element> GetDataSinks(this IEnumerable<Element> elements)
        {
            foreach (var elem in elements)
            {
                if (elem is Link link)
                    yield return link.Sink;
                else
                    yield return elem;
            }
        }

        /// <summary>
        /// Links are replaced by their source hub and everything else passes through; the sequence
        /// is evaluated lazily.
        /// </summary>
        public static IEnumerable<Element> GetDataSources(this IEnumerable<Element> elements)
        {
            foreach (var elem in elements)
            {
                if (elem is Link link)
                    yield return link.Source;
                else
                    yield return elem;
            }
        }

        /// <summary>
        /// Returns the first element that is direct or indirect parent of all input elements.
        /// Returns null if no such element exists or if the input is empty.
        /// </summary>
        public static Element GetTopElement(this IEnumerable<Element> elements)
        {
            // The pooled list is released right after the search, so only the found element
            // escapes.
            var elemSet = elements.ToPooledList();
            var top = elemSet.Value.GetTopElement();
            elemSet.Free();
            return top;
        }

        public static Element GetTopElement(this List<Element> elements)
        {
            if (elements.Count == 0)
                return null;

            // Starts with the first element and, for each further element, climbs first's parent
            // chain until it equals that element, is one of its ancestors, or has no parent. For
            // example, with /A/B/C and /A/B/D: C is neither D nor an ancestor of D, so first
            // becomes B, which is D's ancestor, and the result is B.
            var first = elements[0];
            for (int i = 1; i < elements.Count; ++i)
            {
                var SecondParent = elements[i];
                // first only ever moves upward, so once it covers an element it keeps covering the
                // elements checked before.
                while (first.Parent != null && first != SecondParent && !SecondParent.HasAncestor(first))
                {
                    first = first.Parent;
                }
            }

            return first;
        }

        ///<summary>
        /// Removes all elements that are subelements of other elements with the same toplevel
        ///</summary>
        public static HashSet<Element> Reduce(this IEnumerable<Element> elements)
        {
            //Remove all childen from the elements where there parent is already in the set
            var pool = VL.Core.Utils.Pooled.GetList<Element>();

            foreach (var x in elements)
            {
                // Null entries are dropped before the top element is computed.
                if (x is not null)
                    pool.Value.Add(x);
            }

            // The top element bounds the ancestor walks below. For empty input it is null, but the
            // walk then never runs, so it is never dereferenced.
            var topElem = GetTopElement(pool.Value);

            var res = Reduce(pool.Value, topElem);
            pool.Free();
            return res;
        }

        private static HashSet<Element> Reduce(this List<Element> elements, Element top)
        {
            // Identity comparison, so different red wrappers of the same element count as one.
            var set = elements.ToHashSet<Element>(Comparers.ByIdentity);
            foreach (var element in elements)
            {
                foreach (var ancestor in element.Ancestors)
                {
                    if (set.Contains(ancestor))
                    {
                        // remove element itself if it has ancestor which is also part of the set
                        //   example - Scene:Techniques with Technique:DrawCube: Dont duplicate/cut/delete the child separately
                        set.Remove(element);
                        break;
                    }
                    // Every element of the set lies at or below the top element, so no ancestor
                    // above it can be in the set; the walk stops there after checking it.
                    if (ancestor.Identity == top.Identity)
                        break;
                }
            }

            return set;
        }

        public static HashSet<Element> Expand(this IEnumerable<Element> elements, IEqualityComparer<Element> comparer)
            => elements.Expand(null, comparer, null);

        public static HashSet<Element> Expand(this IEnumerable<Element> elements,
                                              Func<Element, bool>        digFurther = null,
                                              IEqualityComparer<Element> comparer   = null, 
                                              HashSet<Element>           roots      = null)
        {
            // expanded keeps every input element; reduced only picks the compounds to dig into, so
            // nested compounds are not expanded twice.
            var expanded = new HashSet<Element>(elements, comparer);
            var reduced = elements.Reduce();
            var hasRoot = roots != null;

            // Find all elements that are propably new..
            var newElements = reduced.OfType<Compound>();
            // When a roots set is given, it receives the reduced compounds, that is, the outermost
            // compounds of the input.
            if (hasRoot)
                roots.AddRange(newElements);
            
            // .. and dig into them further
            foreach (var element in newElements)
            {
                // A null digFurther digs into every compound. Otherwise it gates the root and is
                // also passed down to filter the descendant walk.
                if (digFurther?.Invoke(element) ?? true)
                    foreach (var child in element.GetDescendents(digFurther, digFurther))
                        expanded.Add(child);
            }

            return expanded;
        }

        /// <summary>
        /// Recurses on all given elements looking for sub-elements that should also be chosen when deleting. Does not traverse through Canvases.
        /// Returns a new HashSet with all elements, from links, pins, nodes, etc...
        /// </summary>
        public static HashSet<Element> GetSelectionForDeletion(this IEnumerable<Element> elements)
        {
            // Uses default equality here, unlike the identity comparer used for duplication.
            var result = new HashSet<Element>();
            foreach (var elem in elements)
            {
                switch (elem)
                {
                    // The when clauses make each patch, slot, link or node expand only the first
                    // time it is added. A repeat falls through to the later cases and ends in
                    // default, which adds nothing new.
                    case Patch patch when result.Add(patch):
                    {
                        // The patch's pins go through the Pin overload of IncludeInDeletion.
                        foreach (var p in patch.Pins)
                            IncludeInDeletion(result, p);
                        break;
                    }
                    case Slot slot when result.Add(slot):
                    {
                        // Pads that access the slot are deleted with it.
                        foreach (var p in slot.AccessorPads)
                            IncludeInDeletion(result, p);
                        break;
                    }
                    case Link link when result.Add(link):
                    {
                        IncludeInDeletion(result, link);
                        break;
                    }
                    case Node node when result.Add(node):
                    {
                        // Links that touch the node's hubs as sink or source.
                        foreach (var l in node.GetLinks(LinkFilter.Surrounding))
                            IncludeInDeletion(result, l);
                        break;
                    }
                    case DataHub hub:
                    {
                        //<BorderPoint> the proxies of a BorderPoint if BorderPoint -> ProxyA and BorderPoint -> ProxyB and we want to delete ProxyA and ProxyB => also delete BorderPoint
                        if (hub is ControlPoint bcp)
                        {
                            // Only control points that reference another hub, that is proxies,
                            // take this path; the check below reads the caller's elements, not
                            // result.
                            if (bcp.ReferencedHub != null)
                            {
                                //if all proxies that reference this point are also selected then remove this BorderPoint
                                if (bcp.ReferencedHub.Proxies.All(p => elements.Contains(p)))
                                {
                                    IncludeInDeletion(result, bcp.ReferencedHub);
                                }
                            }

                            //Accumulator
                            if (bcp.HasFeedbackLink)
                            {
                                // The accumulator's feedback link supplies both its ends, which
                                // are deleted together with this control point.
                                var splicerLink = bcp.Links.FirstOrDefault(l => l.IsFeedback);

                                IncludeInDeletion(result, splicerLink.Source); 
                                IncludeInDeletion(result, splicerLink.Sink);
                            }
                        }

                        if (hub is Pad pad)
                        {
                            // Remove Slot if all accessing pads will be removed
                            if (pad.Slot is not null && pad.Slot.AccessorPads.All(p => elements.Contains(p)))
                                result.Add(pad.Slot);
                        }

                        // Finally, the hub itself and every link that starts or ends on it.
                        IncludeInDeletion(result, hub);
                        break;
                    }
                    default:
                    {
                        // Other element kinds are added without any dependents.
                        result.Add(elem);
                        break;
                    }
                }
            }

            return result;
        }

        private static void IncludeInDeletion(HashSet<Element> result, Pin pin)
        {
            // Nothing happens for a pin already in the set, which stops cycles through proxies.
            if (result.Add(pin))
            {
                //Includes the ControlPoints that are proxies for that pin
                foreach (var proxy in pin.Proxies)
                {
                    // Each control point acting as a proxy for the pin is added together with its
                    // own links.
                    IncludeInDeletion(result, proxy); 
                }
                IncludeInDeletion(result, pin);
            }
        }
        private static void IncludeInDeletion(HashSet<Element> result, DataHub dataHub)
        {
            //Include the links that connect the given pin / control point
            if (result.Add(dataHub))
            {
                // Only links that start or end on this hub count; a link that merely passes
                // through it as an interior point is not pulled in here.
                foreach (var l in dataHub.Links.Where(l => l.SourceId == dataHub.Identity || l.SinkId == dataHub.Identity))
                    IncludeInDeletion(result, l);
            }
        }
        private static void IncludeInDeletion(HashSet<Element> result, Link link)
        {
            //Include the control points of the link; unless the link is a reference its first and last hubs are left out
            if (result.Add(link))
            {
                // The skip count is 0 for reference links and 1 otherwise. For example, a normal
                // link over [pinA, cp1, cp2, pinB] adds cp1 and cp2, while a reference link over
                // [cpA, cpB] adds both.
                var includeIsIOBox = link.IsReference ? 0 : 1;
                foreach (var chp in link.DataHubs.Skip(includeIsIOBox).SkipLast(includeIsIOBox))
                {
                    // Only control points are followed, so pins at either end of a reference link
                    // are left out.
                    if (chp is ControlPoint)
                        IncludeInDeletion(result, chp);
                }
            }
        }

        public static HashSet<Element> GetSelectionForDuplication(this IEnumerable<Element> elements, bool includeIncomingLinksOfNodes, out HashSet<Element> markedElements)
        {
            // markedElements collects, by identity, elements added to the result that the expanded
            // selection did not contain; PackIntoContainer later gives these merge ids.
            markedElements = new HashSet<Element>(Comparers.ByIdentity);

            // Filter e.g. Links that are not part of the selection but connect selected pins and contorl points
            var expandedSet = elements.Expand(e => !(e is Canvas) && !e.HasCanvas());
            // Adds the links whose hubs all lie inside the selection.
            expandedSet.AddRange(elements.GetLinks(LinkFilter.Between));

            var result = new HashSet<Element>(Comparers.ByIdentity);
            // Local helper: adds each incoming link that has a source, along with its interior
            // control points and its source. The source is marked in t when it was not selected.
            void CollectIncomingLinks(DataHub input, HashSet<Element> t)
            {
                foreach (var incomingLink in input.IncomingLinks)
                {
                    if (incomingLink.Source != null)
                    {
                        result.Add(incomingLink);
                        foreach (var dh in incomingLink.DataHubs)
                        {
                            if (dh != incomingLink.Source && dh != incomingLink.Sink)
                                result.Add(dh);
                        }
                        result.Add(MarkAndReturn(incomingLink.Source, expandedSet, t));
                    }
                }
            }

            // expandedSet is only read in this loop and result grows separately, so no collection
            // is modified while it is being iterated.
            foreach (var selectedElement in expandedSet)
            {
                result.Add(selectedElement);

                // A link needs nothing else.
                if (selectedElement is Link)
                    continue;

                if (selectedElement is Pad pad)
                {
                    // A selected pad brings its slot, marked unless the slot was selected; its
                    // incoming links come along only on request.
                    if (pad.Slot is not null)
                        result.Add(MarkAndReturn(pad.Slot, expandedSet, markedElements));

                    if (includeIncomingLinksOfNodes)
                        CollectIncomingLinks(pad, markedElements);
                    continue;
                }

                if (selectedElement is ControlPoint cp)
                {
                    // if BorderPoint -> ProxyA and BorderPoint -> ProxyB and we only want to duplicate ProxyA and ProxyB => also connect them to a new BorderPoint
                    if (cp.ReferencedHub is not null)
                    {
                        result.Add(MarkAndReturn(cp.ReferencedHub, expandedSet, markedElements));
                        // Single throws unless exactly one of the control point's links contains
                        // the referenced hub.
                        result.Add(cp.Links.Single(l => l.DataHubs.Contains(cp.ReferencedHub)));
                    }

                    // if ProcPatchD -> Splicer.Feedback && Splicer.Feedback -> ProcPatchD.ProcIn then also duplicate the Accumulator
                    if (cp.HasFeedbackLink)
                    {
                        // The feedback link and all of its hubs are added, none of them marked.
                        var feedbackLink = cp.Links.FirstOrDefault(l => l.IsFeedback);
                        result.Add(feedbackLink);
                        foreach (var dh in feedbackLink.DataHubs)
                        {
                            result.Add(dh);
                        }
                    }
                    continue;
                }

                if (selectedElement is Node n)
                {
                    // collects the incoming pins, when the node is selected
                    if (includeIncomingLinksOfNodes)
                    {
                        // On request, the incoming links of the node's input pins and input
                        // control points are collected.
                        foreach (var dataHub in Enumerable.Concat<DataHub>(n.Inputs, n.InputControlPoints))
                            CollectIncomingLinks(dataHub, markedElements);
                    }
                    continue;
                }
            }

            // Add internal patches (that contain Slots / Pads of the given elements selection)
            foreach (var child in result.ToList())
            {
                // The loop iterates a snapshot because result grows inside it. A sub-patch of a
                // child's parent patch is added when it lists that child among its participating
                // elements.
                var childParent = child.ParentPatch;
                if (childParent != null)
                {
                    foreach (var patch in childParent.SubPatches)
                    {
                        if (patch.ParticipatingElements.ContainsKey(child.Identity))
                            result.Add(MarkAndReturn(patch, expandedSet, markedElements));
                    }
                }
            }

            return result;
        }

        private static Element MarkAndReturn(Element element, HashSet<Element> selectedElements, HashSet<Element> markedElements)
        {
            // A null selection marks every element. The element is returned so that the call can
            // sit inside result.Add.
            if (selectedElements == null || !selectedElements.Contains(element))
                markedElements.Add(element);

            return element;
        }

        public static Compound PackIntoContainer(this IEnumerable<Element> selection, bool includeDependencies, HashSet<Element> markedElements)
        {
            // The outermost selected elements, plus the links running between them, form the
            // roots.
            var roots = selection.Reduce();

            roots.AddRange(roots.GetLinks(LinkFilter.Between));

            // A common ancestor exists only when every root has a parent; otherwise the roots'
            // greens are wrapped in a new canvas without a parent.
            var commonAncestor = roots.All(e => e.Parent != null) ? roots.GetCommonAncestor() : null;
            if (commonAncestor == null)
            {
                // Create a new anonymous Canvas
                commonAncestor = Model.Internal.Canvas.Create(roots.Select(r => r.Green).ToImmutableArray()).CreateRed(null) as Compound;
            }

            if (commonAncestor != null)
            {
                // Bottom-up over the whole ancestor. Elements inside a root are kept, with a merge
                // id if marked. Ancestors of a root are kept too, and compounds among them get
                // their own identity as merge id and are marked. Anything else returns null and is
                // thereby removed, so only the roots and the chain of containers above them
                // remain.
                var result = commonAncestor.BatchUpdate(a => a.UpdateDescendentsBottomUp<Compound, Element>(e =>
                {
                    if (roots.Any(r => e.IsDescendantOfOrEqualTo(r, Comparers.ByIdentity))) //Replace with new merge id if context is new
                        return e.AddOptionalMergeIdAndReturn(selection, markedElements);
                    if (roots.Any(r => e.IsAncestorOf(r, Comparers.ByIdentity))) //Replace with new merge id if context is new
                    {
                        if (e is Compound eCompound)
                            return MarkAndReturn(eCompound.WithMergeId((uint)eCompound.Identity), null, markedElements);
                        return e.AddOptionalMergeIdAndReturn(selection, markedElements);
                    }
                    return null;
                }));

                // Dependencies are collected only when the packed result belongs to a document.
                if (includeDependencies && result.Document != null)
                {
                    var symbolSources = new HashSet<ISymbolSource>();
                    foreach (var root in roots)
                    {
                        foreach (var node in root.GetSelfAndDescendents().OfType<Node>())
                        {
                            // For each patched node under a root whose symbol resolved, the symbol
                            // source it was found through is recorded.
                            if (node.GetSymbol() is PatchedNodeSymbol symbol)
                            {
                                if (symbol.ResolveResult.Success)
                                {
                                    symbolSources.Add(symbol.ResolveResult.FoundVia.Dependency);
                                }
                            }
                        }
                    }

                    var newDeps = new HashSet<Dependency>();
                    foreach (var dep in result.Document.Dependencies.Where(d => !(d is DocumentDependency)))
                    {
                        // Document dependencies are skipped; any other dependency is kept when its
                        // symbol references one of the recorded sources.
                        if (dep.GetSymbol() is IDependencySymbol dependencySymbol && dependencySymbol.References.Any(r => symbolSources.Contains(r)))
                            newDeps.Add(dep);
                    }

                    result = result.AddChildren(newDeps);
                }

                // The packed container also gets its own identity as merge id.
                return result.WithMergeId((uint)result.Identity);
            }

            return default;
        }

        public static TElement DetachFromParent<TElement>(this TElement element) where TElement : Element
        {
            // A new red over the same green with no parent; the original element is not changed.
            return element.Green.CreateRed(null) as TElement;
        }

        private static Element AddOptionalMergeIdAndReturn(this Element element, IEnumerable<Element> selectedElements, HashSet<Element> markedElements)
        {
            // Unmarked elements pass through unchanged.
            if (markedElements.Contains(element))
            {
                element = element.WithMergeId((uint)element.Identity);
                if (element is Patch patch)
                {
                    // A marked patch keeps only the pins that were selected or marked.
                    element = patch.RemoveChildren(patch.Pins.Where(p => !selectedElements.Contains(p) && !markedElements.Contains(p)));
                }
            }
            return element;
        }

        /// <summary>
        /// Returns all links that reference the given element as the sink or source
        /// </summary>
        public static HashSet<Link> GetLinks(this Element element, LinkFilter filter)
            => GetLinks(new[] { element }, filter);

        /// <summary>
        /// Returns all links that are in the scope for expansion and connect at least one selected element
        /// </summary>
        public static HashSet<Link> GetLinks(this IEnumerable<Element> elements, LinkFilter filter)
        {
            var result = new HashSet<Link>();

            // Expansion skips canvas contents, so links inside nested canvases are not seen.
            var expandedSet = elements.Expand(_ => !(_ is Canvas));

            // A link is looked at once for each expanded hub it touches, and the set removes the
            // repeats. For a link from selected pin A to unselected pin B, Any, Outgoing and
            // Surrounding include it, while Between and Incoming do not.
            foreach (var element in expandedSet.OfType<DataHub>())
            {
                foreach (var link in element.Links)
                    // Determines whether to choose the links that are completely/partially in the selection and/or whether or not incoming or outgoing
                    switch (filter)
                    {
                        case LinkFilter.Any:
                            if (link.DataHubs.Any(lp => expandedSet.Contains(lp)))
                                result.Add(link);
                            break;
                        case LinkFilter.Between:
                            if (link.DataHubs.All(lp => expandedSet.Contains(lp)))
                                result.Add(link);
                            break;
                        case LinkFilter.Incoming:
                            if (expandedSet.Contains(link.Sink))
                                result.Add(link);
                            break;
                        case LinkFilter.Outgoing:
                            if (expandedSet.Contains(link.Source))
                                result.Add(link);
                            break;
                        case LinkFilter.Surrounding:
                            if (expandedSet.Contains(link.Sink) || expandedSet.Contains(link.Source))
                                result.Add(link);
                            break;
                        default:
                            // Any other filter value throws.
                            throw new NotImplementedException();
                    }
            }

            return result;
        }

        /// <summary>
        /// Returns true if "ancestor" ist in the ancestor chain of "element"
        /// </summary>
        public static bool IsAncestorOf(this Element ancestor, Element element, IEqualityComparer<Element> comparer)
        {
            return element.HasAncestor(ancestor, comparer);
        }

        public static bool IsAncestorOfOrEqualTo(this Element ancestor, Element element)
        {
            // Uses default equality here; the comparer overload lets callers compare by identity
            // instead.
            return ancestor.IsAncestorOfOrEqualTo(element, EqualityComparer<Element>.Default);
        }

        public static bool IsAncestorOfOrEqualTo(this Element ancestor, Element element, IEqualityComparer<Element> comparer)
        {
            // Equality is tested first, then the ancestor chain.
            return comparer.Equals(element, ancestor) || ancestor.IsAncestorOf(element, comparer);
        }

        public static bool IsDescendantOf(this Element element, Element ancestor, IEqualityComparer<Element> comparer = null)
        {
            return ancestor.IsAncestorOf(element, comparer);
        }

        public static bool IsDescendantOfOrEqualTo(this Element element, Element ancestor)
        {
            return element.IsDescendantOfOrEqualTo(ancestor, EqualityComparer<Element>.Default);
        }

        public static bool IsDescendantOfOrEqualTo(this Element element, Element ancestor, IEqualityComparer<Element> comparer)
        {
            return ancestor.IsAncestorOfOrEqualTo(element, comparer);
        }

        /// <summary>
        /// Returns true if "ancestor" ist in the ancestor chain of "element", but does not leave the current definition
        /// </summary>
        public static bool IsAncestorOfInsideDefinition(this Element ancestor, Element element, IEqualityComparer<Element> comparer = null)
        {
            // The walk ends at the enclosing definition, so an ancestor beyond it gives false. A
            // null comparer makes Contains use default equality.
            return element.GetAncestorsUpToDefinition().Contains(ancestor, comparer);
        }

        public static bool IsAncestorOfOrEqualToInsideDefinition(this Element ancestor, Element element, IEqualityComparer<Element> comparer)
        {
            return comparer.Equals(element, ancestor) || ancestor.IsAncestorOfInsideDefinition(element, comparer);
        }

        public static bool HasVisualRepresentationIn(this Element element, Canvas canvas)
        {
            var comp = Comparers.ByIdentity;

            // Inside the canvas, the element is shown there only when its nearest parent canvas is
            // this one and not a nested canvas; all comparisons go by identity.
            if (canvas.IsAncestorOf(element, comp))
                return comp.Equals(element.ParentCanvas, canvas);

            // Outside the canvas, the element still counts when it lies under the patch that
            // directly holds the canvas, unless it is a ProcessDefinition.
            return (canvas.Parent is Patch p && p.IsAncestorOf(element, comp) && !(element is ProcessDefinition));
        }

        /// <summary>
        /// Lazy: yields the element first, then its descendents when it is a Compound.
        /// </summary>
        public static IEnumerable<Element> GetSelfAndDescendents(this Element element)
        {
            yield return element;
            if (element is Compound c)
            {
                foreach (var descendent in c.GetDescendents())
                    yield return descendent;
            }
        }

        #region Merge

        public static Compound Merge(this Compound compoundA, Compound compoundB, bool keepTopology)
        {
            // For each merged element of compoundB, map records the id it takes in the result, or
            // default when it was absorbed. MergeInternal fills it, and every later step reads it.
            var map = new Dictionary<ElementId, ElementId>();
            // dynamic selects the MergeInternal overload from the runtime types of both arguments;
            // for example, a Patch merged into a Canvas picks the Canvas/Patch overload.
            var compound = (Compound)MergeInternal((dynamic)compoundA, (dynamic)compoundB, map, keepTopology);

            // Links are added to the patch of the merged result, not to the compound itself.
            var patch = compound.SelfOrDefinitionOrDocumentPatch;

            // Append links from the selection that connect (which would reference unnexisting elements b/c of the copy/paste) 
            var additionalLinksToMerge = new List<Link>();
            foreach (var link in compoundB.Children.OfType<Link>())
            {
                // compoundB's links are kept out of MergeChildren. Their ends are remapped here
                // only to check whether a link with the same source and sink already exists.
                var sourceId = (DataHubId)map.ValueOrDefault(link.SourceId, link.SourceId);
                var sinkId   = (DataHubId)map.ValueOrDefault(link.SinkId, link.SinkId);

                //Check if a link connects the same link points already
                if (!patch.Links.Any(l => l.SourceId == sourceId && l.SinkId == sinkId))
                    additionalLinksToMerge.Add(link);
            }
            // The links are added with their original hub ids; the pass below rewrites those ids
            // for every link that came from compoundB.
            patch = patch.AddChildren(additionalLinksToMerge);

            // When compoundB encloses compoundA, the patch is mapped onto compoundB's patch.
            if (compoundB.IsAncestorOf(compoundA, Comparers.ByIdentity))
            {
                patch = patch.GetNewElement(compoundB.SelfOrDefinitionOrDocumentPatch);
            }

            // The identities of all compoundB descendants mark which elements of the result came
            // from it, and only those are remapped.
            var newIds = compoundB.GetDescendents().Select(e => e.Identity).ToHashSet();
            // Pads get their slot id remapped, links their hub ids, and patches their
            // participating element ids, with absorbed (default) entries dropped. Invalid
            // leftovers are then cleaned, the process definition is synced, and the result is
            // mapped back to the merged compound.
            return patch.UpdateDescendentsBatched<Patch, Element>(e => e.TypeSwitch(
                (Pad       p) => newIds.Contains(p) && map.TryGetValue(p.Green.SlotId, out var id) ? p.WithGreen(p.Green.WithSlotId((SlotId)id)) : p,
                (Link      l) => newIds.Contains(l) ? l.WithDataHubIds(l.DataHubIds.Select(id => (DataHubId)map.ValueOrDefault(id, id))) : l,
                (Patch patch) => newIds.Contains(patch) ? patch.WithParticipatingElements(patch.ParticipatingElements.Keys.Select(id => map.ValueOrDefault(id, id)).Where(id => id != default)) : patch,
                _          => e), traverseIntoCanvases: true)
                .CleanInvalidElements()
                .FixProcessDefinitions()
                .GetNewElement(compound);
        }

        public static bool IsProcessAndHidden(this Element element) => element is ProcessDefinition p && !p.IsPublic;

        public static Compound FixProcessDefinitions(this Compound compound)
        {
            // For a patch with a process definition, that definition is synced and its parent
            // patch returned; otherwise, or when that chain yields null, the compound itself is
            // returned.
            if (compound is Patch patch)
            {
                return patch.ProcessDefinition?.Sync().ParentPatch ?? compound;
            }
            return compound;
        }

        /// <summary>
        /// Fallback for compound pairs without a more specific overload: plain child matching.
        /// </summary>
        static Compound MergeInternal(this Compound compoundA, Compound compoundB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            return compoundA.MergeChildren(compoundB, elementMap, keepTopology);
        }

        static Patch MergeInternal(this Patch patchA, Patch patchB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            // The target patch's topology decides where patchB's content goes.
            switch (patchA.PatchTopo)
            {
                // Each Patch child of patchB is replaced by its own children, appended at the end,
                // so nested patches arrive flattened by one level.
                case PatchTopology.Independent:
                    {
                        Patch patchBChildren = patchB.UpdateChildren<Patch, Patch>(p => p.Children); //Avoid strange behaviour with MergeChildren<Patch> when converting Patch to Interface
                        return patchA.MergeChildren(patchBChildren, elementMap, keepTopology);
                    }
                case PatchTopology.Master:
                    {
                        // Move all Pins to default root
                        var patchBChildren = patchB.Children.ToBuilder();
                        // Pins are set aside, and only the remaining children are merged into the
                        // master patch itself.
                        var patchBPins = patchB.Children.Where(e => e is Pin).ToList();
                        patchBChildren.RemoveAll(e => e is Pin);

                        var result = patchA.MergeChildren(patchBChildren, elementMap, keepTopology);

                        // The pins go into a sub-patch named like patchB, created if missing, and
                        // the result is mapped back to the master patch.
                        if (patchBPins.Any())
                        {
                            // Keep clipboard pins in the current root
                            result = result.GetOrAddSubPatch(patchB.Name)
                                           .MergeChildren(patchBPins, elementMap, keepTopology)
                                           .GetNewElement(result);
                        }

                        return result;
                    }
                case PatchTopology.Sub:
                default:
                   // Sub and any other topology merge directly, then also take over patchB's
                   // participating elements.
                   return patchA.MergeChildren(patchB, elementMap, keepTopology).AddParticipatingElements(patchB.ParticipatingElements.Keys);
            }
        }

        static Canvas MergeInternal(this Canvas canvasA, Patch patchB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            var canvasElements = new List<Element>();

            // Only canvases, pads, control points and nodes of patchB belong on the canvas, and
            // they are merged there first.
            foreach (var child in patchB.Children)
            {
                child.TypeSwitch
                (
                    (Canvas  c) => canvasElements.Add(c),
                    (Pad     e) => canvasElements.Add(e),
                    (ControlPoint e) => canvasElements.Add(e),
                    (Node    e) => canvasElements.Add(e)
                );
            }

            var canvasAResult = canvasA.MergeChildren(canvasElements, elementMap, keepTopology);

            var canvasAResultsPatch = canvasAResult.ParentPatch;
            // The rest of patchB, such as its links and pins, goes into the canvas's parent patch;
            // without a parent patch it is not merged.
            if (canvasAResultsPatch is not null)
            {
                patchB = patchB.RemoveChildren(canvasElements);
                canvasAResult = canvasAResultsPatch.MergeInternal(patchB, elementMap, keepTopology).GetNewElement(canvasAResult);
            }

            return canvasAResult;
        }

        static Node MergeInternal(this Node nodeA, Patch patchB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            // Without keepTopology, shallow compounds are first flattened into their children.
            // Border control points then go onto the node and everything else into its first
            // internal patch.
            if (!keepTopology)
            {
                var newPatchB = patchB.UpdateDescendentsBottomUpBatched<Patch, Compound>(c => c.IsShallowCompound ? c.Children : c, traverseIntoCanvases: true);
                var bordersToPaste = newPatchB.Children.Where(e => e is ControlPoint cp && cp.IsBorderControlPoint);

                var result = nodeA.MergeChildren(bordersToPaste.ToList(), elementMap, keepTopology);

                // Without an internal patch, only the border points are merged.
                var pasteInRegion = result.InternalPatches.FirstOrDefault();
                if (pasteInRegion != null)
                {
                    newPatchB = newPatchB.RemoveChildren(bordersToPaste);
                    result = pasteInRegion.MergeInternal(newPatchB, elementMap, keepTopology).GetNewElement(result);
                }

                return result;
            }

            return nodeA.MergeChildren(patchB, elementMap, keepTopology);
        }

        static Patch MergeInternal(this Patch patchA, Node nodeB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            // Pins go wherever the target's topology allows; the node's other children land in the
            // patch itself.
            var mergedPins = patchA.MergePins(nodeB, elementMap, keepTopology);
            var children = new List<Element>(nodeB.Children.Where(e => !(e is Pin)));
            return mergedPins.MergeChildren(children, elementMap, keepTopology);
        }

        static Canvas MergeInternal(this Canvas canvasA, Node nodeB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            // Pins go into the canvas's parent patch and the rest onto the canvas.
            var mergedPins = canvasA.ParentPatch.MergePins(nodeB, elementMap, keepTopology).GetNewElement(canvasA);
            var children = new List<Element>(nodeB.Children.Where(e => !(e is Pin)));
            return mergedPins.MergeChildren(children, elementMap, keepTopology);
        }

        static Node MergeInternal(this Node nodeA, Canvas canvasB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            // Uses the node's single patch, else its default patch; a node with neither comes back
            // unchanged.
            var patchA = nodeA.SinglePatch ?? nodeA.DefaultPatch;
            if (patchA is not null)
                return patchA.MergeInternal(canvasB, elementMap, keepTopology).GetNewAncestor(nodeA);

            return nodeA;
        }

        static Patch MergePins(this Patch patchA, Node nodeB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology)
        {
            // A copy, so that MergeChildren can remove the pins it matches.
            var unmergedPins = new List<Element>(nodeB.Pins);
            switch (patchA.PatchTopo)
            {
                case PatchTopology.Independent:
                    return patchA.MergeChildren(unmergedPins, elementMap, keepTopology);
                case PatchTopology.Master:
                    // The first sub-patch not named Create, else the first sub-patch at all.
                    var subPatch = patchA.SubPatches.FirstOrDefault(p => p.Name.NamePart != "Create") ?? patchA.SubPatches.FirstOrDefault(); //Use default root if no sub root found
                    if (subPatch != null)
                    {
                        return subPatch.MergeChildren(unmergedPins, elementMap, keepTopology).GetNewElement(patchA); 
                    }
                    // A master patch without sub-patches is returned without the pins.
                    return patchA;
            }
            // Sub topology, like any topology other than Independent and Master, throws.
            throw new NotImplementedException();
        }

        static TCompound MergeChildren<TCompound>(this TCompound compoundA, Compound compoundB, Dictionary<ElementId, ElementId> elementMap, bool keepTopology) where TCompound : Compound
        {
            // A builder copy, because matching removes entries from the list.
            var children = compoundB.Children.ToBuilder();
            return compoundA.MergeChildren(children, elementMap, keepTopology);
        }

        static TCompound MergeChildren<TCompound>(this TCompound compoundA, IList<Element> unmergedElements, Dictionary<ElementId, ElementId> elementMap, bool keepTopology) where TCompound : Compound
        {
            // Each existing child of compoundA is matched against the unmerged elements. A match
            // is removed from the list and its id is mapped onto the existing child, so it is not
            // added again. Dictionary.Add throws if an id is mapped twice.
            var result = compoundA.UpdateChildren<TCompound, Element>(e =>
                e.TypeSwitch(
                        (Patch a) =>
                        {
                            //Search for similar element that haven't been merged (with, and depending on keepTopology, without MergeId set)
                            Patch unmergedPatch = unmergedElements.OfType<Patch>().FirstOrDefault(p => p.Name == a.Name || (keepTopology && p.MergeId == a.Identity));
                            // Patches match by name, or with keepTopology also by merge id, and
                            // the match is merged recursively.
                            if (unmergedPatch != null)
                            {
                                unmergedElements.Remove(unmergedPatch);
                                return a.MergeInternal(unmergedPatch, elementMap, keepTopology);
                            }
                            
                            return a;
                        },
                        (Slot a) =>
                        {
                            // Slots match by name only. The existing slot stays, and pads are
                            // later pointed at it through the map.
                            Slot unmergedSlot = unmergedElements.OfType<Slot>().FirstOrDefault(c => c.Name == a.Name);
                            if (unmergedSlot != null)
                            {
                                unmergedElements.Remove(unmergedSlot);
                                elementMap.Add(unmergedSlot.Identity, a.Identity);
                                return a;
                            }
                            return a;
                        },
                        (Pin a) =>
                        {
                            // Pins must agree on both direction and name: an input "Value" merges
                            // onto an existing input "Value", but not onto an output with that
                            // name.
                            Pin unmappedPin = unmergedElements.OfType<Pin>().FirstOrDefault(c => c.IsInput == a.IsInput && c.Name == a.Name);
                            if (unmappedPin != null)
                            {
                                unmergedElements.Remove(unmappedPin);
                                elementMap.Add(unmappedPin.Identity, a.Identity);
                                return a;
                            }
                            return a;
                        },
                        (ControlPoint cp) =>
                        {
                            // Control points match only with keepTopology, and then by merge id.
                            ControlPoint unmergedCp = unmergedElements.OfType<ControlPoint>().FirstOrDefault(c => keepTopology && c.MergeId == cp.Identity);
                            if (unmergedCp != null)
                            {
                                unmergedElements.Remove(unmergedCp);
                                elementMap.Add(unmergedCp.Identity, cp.Identity);
                            }

                            return cp;
                        },
                        (Compound a) =>
                        {
                            // Other compounds likewise need keepTopology and a matching merge id.
                            // The map entry is added before the recursive merge, so nested
                            // elements can already resolve through it.
                            Compound unmergedChild = unmergedElements.OfType<Compound>().FirstOrDefault(c => keepTopology && c.MergeId == a.Identity);
                            if (unmergedChild != null)
                            {
                                unmergedElements.Remove(unmergedChild);
                                elementMap.Add(unmergedChild.Identity, a.Identity);

                                // update maps before merging!
                                return (object)MergeInternal((dynamic)a, (dynamic)unmergedChild, elementMap, keepTopology);
                            }

                            return a;
                        },
                        (Element a) =>
                        {
                            // Any remaining element matches by merge id, with or without
                            // keepTopology.
                            Element unmergedElem = unmergedElements.FirstOrDefault(c => c.MergeId == a.Identity);
                            if (unmergedElem != null)
                            {
                                // Refresh identity to avoid reloading the same element
                                unmergedElements.Remove(unmergedElem);
                                elementMap.Add(unmergedElem.Identity, a.Identity);
                            }

                            return a;
                        }));

            //Links are children of patch but they are added in an extra step
            for (int i = unmergedElements.Count - 1; i >= 0; i--)
            {
                // Iterating backward keeps the indices valid while removing; links are added later
                // by Merge instead.
                if (unmergedElements[i] is Link)
                    unmergedElements.RemoveAt(i);
            }

            // Without keepTopology, each leftover with a merge id is dropped, folded into the
            // result, or cloned with fresh ids. Leftovers without a merge id are added as they
            // are.
            if (!keepTopology)
            {
                //Remove id in nodes
                for (int i = unmergedElements.Count - 1; i >= 0; i--)
                {
                    var oldChild = unmergedElements[i];
                    if (oldChild.MergeId > 0)
                    {
                        // Elements that are directly mapped or those that are known to be errorneous (ids are 0) are thrown away.
                        if (elementMap.ContainsKey(oldChild))
                            unmergedElements.RemoveAt(i);
                        else if (oldChild.IsShallowCompound)
                        {
                            // Can currently only be an IO box at this point
                            result = MergeInternal((dynamic)result, (dynamic)unmergedElements[i], elementMap, keepTopology);
                            // A shallow compound is merged into the result itself and mapped to
                            // default, which Merge later filters out of participating elements.
                            unmergedElements.RemoveAt(i);
                            elementMap.Add(oldChild.Identity, default);
                        }
                        else if (oldChild is ControlPoint cp)
                        {
                            // These need an existing links and are handled differently.
                            unmergedElements.RemoveAt(i);
                        }
                        else
                        {
                            // Remove merge id and recreate red/green tree so that new element ids are assigned
                            var oldElement = unmergedElements[i] = oldChild.WithMergeId(0).Clone();

                            // The self-and-descendent lists of original and clone are paired by
                            // position, so the map relies on both walks returning the same order.
                            // For example, a node with two pins maps three old ids onto three new
                            // ones.
                            var descendents = oldChild.GetSelfAndDescendents().ToArray();
                            var newDescendents = oldElement.GetSelfAndDescendents().ToArray();
                            for (var j = 0; j < descendents.Length; j++)
                            {
                                elementMap.Add(descendents[j].Identity, newDescendents[j].Identity);
                            }
                        }
                    }
                }
            }
            // Whatever is left, original or cloned, becomes new children of the result.
            return result.AddChildren(unmergedElements);
        }

        /// <summary>
        /// Checks whether all links that are either source or sink in the given selection and sink or source are in the set are "valid" in the given element
        /// e.g: is the link source contained in element or an ancestor of element?
        /// eg: is the link sink child or filed of the given element
        /// </summary>
        public static IEnumerable<Link> GetInvalidLinksInPatch(this IEnumerable<Element> elements, Compound compound)
        {
            var allLinksInSelection = elements.GetLinks(LinkFilter.Outgoing); //Get all links that are outgoing for anything in elements; this implies incoming links including ios
            // A link is invalid when its sink is among the elements but its source cannot be a
            // source in the compound, or when its source is among the elements but its sink cannot
            // be a sink there.
            return allLinksInSelection.Where(l => (elements.Contains(l.Sink)   && !l.Source.IsValidSourceInPatch(compound))
                                               || (elements.Contains(l.Source) && !l.Sink.IsValidSinkInPatch(compound)));
        }

        /// <summary>
        /// Returns true if the given element (that is reachable from the root) can be the source of a link in the given element (ie. if it is the element itself or a child of the given element or an element further up in the scope)
        /// </summary>
        /// <param name="source">The link source</param>
        /// <param name="patch">The potential source of the link</param>
        public static bool IsValidSourceInPatch(this Element source, Compound patch)
        {
            // Valid sources are the compound's actual children or children of any of its
            // ancestors, so a link may reach out into enclosing scopes but not into the contents
            // of sibling elements.
            return patch.ActualChildren.Contains(source) || patch.Ancestors.Any(p => p.Children.Contains(source));
        }

        /// <summary>
        /// Returns true if the given element (that is reachable from the root) can be the sink of a link in the given element (ie. if it is the element itself or a child of the given element)
        /// </summary>
        /// <param name="sink">The link sink</param>
        /// <param name="patch">The potential parent of the sink</param>
        public static bool IsValidSinkInPatch(this Element sink, Compound patch)
            => patch != null && patch.GetDescendents().Contains(sink);

        // Insert

        /// <summary>
        /// Inserts an element or a clone thereof into the destination.
        /// </summary>
        public static Compound Insert(this Compound destination, Element element)
        {
            return destination.Insert(element.YieldReturn());
        }

        /// <summary>
        /// Inserts a set of elements or clone thereof into the destination.
        /// </summary>
        public static Compound Insert(this Compound destination, IEnumerable<Element> elements)
        {
            // The duplication selection adds links and context elements, and markedElements
            // records the context ones.
            var currentElements = elements.GetSelectionForDuplication(includeIncomingLinksOfNodes: false, out var markedElements);
            var commonAncestor = currentElements.GetCommonAncestor();

            if (commonAncestor is not null)
            {
                var currentSolution = commonAncestor?.Solution;

                // Elements from another solution cannot be inserted here.
                if (destination.Solution != currentSolution)
                    throw new ModelSyncException();

                // Inserting a selection into itself or into one of its descendants leaves
                // everything unchanged.
                if (currentElements.Any(e => e.IsAncestorOfOrEqualTo(destination, Comparers.ByIdentity)))
                    // cycle in paste
                    return destination;

                // Packing keeps ids. The unmarked descendants of the copy are the selected
                // elements themselves, and they are removed from the common ancestor, while marked
                // context elements stay where they are.
                var copy = currentElements.PackIntoContainer(includeDependencies: false, markedElements);
                var copyOut = copy.GetDescendents()
                                  .Where(e => !markedElements.Contains(e));

                commonAncestor = commonAncestor.RemoveDescendents(copyOut);

                // destination has to be re-read from the changed ancestor before merging.
                destination = commonAncestor.GetNewElement(destination);

                // With keepTopology false, unmatched copied elements carrying a merge id are
                // cloned with fresh ids.
                return Merge(destination, copy, keepTopology: false)
                      .UpdateDescendentsBottomUp<Compound, Patch>(patch =>
                      {
                          // Clean up links to hidden pins (e.g. bpm in audiofile)
                          var allPins = patch.Pins;
                          var connectedPins = patch.Pins.Where(pin => pin.Links.Any());
                          // Pins of the resulting patches that have no link are dropped; canvases
                          // are not entered.
                          if (connectedPins.Count() != allPins.Count())
                              return patch.WithPins(connectedPins);

                          return patch;
                      },
                      traverseIntoCanvases: false);
            }

            return destination;
        }

        #endregion

        #region Editing

        public static Compound MoveBy(this IEnumerable<Element> elements, Point2 delta, Canvas canvas)
        {
            // Without a canvas, the common ancestor of the parents is used, falling back to the
            // top element when that is a compound. With a canvas, the canvas as seen from the
            // first element's tree is used.
            Compound root;

            if (canvas is null)
            {
                // Try compound - e.g. Patch / Node as commonAncestor
                root = elements.GetCommonAncestor() ?? (elements.GetTopElement() as Compound);
            }
            else
            {
                root = elements.First().GetNewElement(canvas);
            }

            var selectedElements = elements.ToHashSet();
            // Candidates are the selection and its descendants outside canvases that have a
            // position; pins count only when IsPinInPatch.
            var elementSet = new HashSet<Element>(                                  // Create set of all potentially moved elements
                elements.Expand(e => !(e is Canvas)).Where(e => e is IPositionAndSizeable && ((e as Pin)?.IsPinInPatch ?? true)),
                Comparers.ByIdentity);

            // Signature hubs are split by alignment: the true group holds top-aligned hubs, the
            // false group bottom-aligned ones.
            var signaturePins = elementSet.Where(IsSignatureHub).ToLookup(IsTopAlignedHub);

            // The parent nodes of selected signature hubs. Their top or bottom border control
            // points and patch pins follow the move, but only vertically.
            var topAlignedSigElementGroup = signaturePins[true].Select(e => e.ParentNode).ToHashSet();
            var bottomAlignedSigElementGroup = signaturePins[false].Select(e => e.ParentNode).ToHashSet();

            var allAffectedBorderElements = topAlignedSigElementGroup.SelectMany(r => r.BorderControlPoints.Concat<Element>(r.Patches.SelectMany(p => p.Pins)))
                                            .Where(IsTopAlignedHub)
                                            .Concat(bottomAlignedSigElementGroup.SelectMany(r => r.BorderControlPoints.Concat<Element>(r.Patches.SelectMany(p => p.Pins)))
                                            .Where(x => !IsTopAlignedHub(x)))
                                            .Select(c => c.Identity)
                                            .ToHashSet();

            // The vertical part of delta only, used for those border elements. For example, delta
            // (15, 40) moves a selected node by (15, 40) and the affected border points by (0,
            // 40).
            var deltaY = new Point2(0, delta.Y);
            var movedElements = new HashSet<Element>();
            // Records every moved element, so the containers around them can be found afterwards.
            Func<Element, Element> addAndReturn = e => { movedElements.Add(e); return e; };

            // Canvases below the root are not entered (false), so elements on nested canvases move
            // only together with their canvas.
            var updated = root.BatchUpdate(r => r.UpdateSelfAndDescendentsBottomUp(element =>
            {
                if (elementSet.Contains(element))
                {
                    return element.TypeSwitch(
                    (Node    n) =>
                    {
                        // A node at exactly (0, 0) without explicit bounds stays where it is.
                        if (!n.ExplicitBounds.HasValue && n.Position.X == 0 && n.Position.Y == 0)
                            return n;
                        return addAndReturn(n.WithPosition(n.Position + delta));
                    },
                    (Overlay o) => addAndReturn(o.WithPosition(o.Position + delta)),
                    (ControlPoint p) => addAndReturn(p.WithPosition(p.Position + delta, true)),
                    (Pad     p) => addAndReturn(p.WithPosition(p.Position + delta)),
                    (Canvas  c) => addAndReturn(c.WithPosition(c.Position + delta)),
                    _           => element);
                }
                else if (allAffectedBorderElements.Contains(element.Identity))
                {
                    // Added before the switch, so affected pins count as moved even though only
                    // control points change position.
                    movedElements.Add(element);
                    return element.TypeSwitch(
                    (ControlPoint p) => addAndReturn(p.WithPosition(p.Position + deltaY, true)),
                    (Element e)      => e);
                }
                else
                {
                    return element;
                }
            }, false));

            // Reset container bounds
            var containersWithoutExplicitBounds = movedElements.Where(e => e.ParentNode != null).Select(e => e.ParentNode.Identity).ToHashSet();
            // Parent nodes of moved elements, minus the nodes that were themselves selected and
            // therefore moved as a whole.
            containersWithoutExplicitBounds.ExceptWith(selectedElements.OfType<Node>().Select(e => e.Identity));

            return updated.BatchUpdate(r => r.UpdateSelfAndDescendentsBottomUp(element =>
            {
                // Only elements on some canvas are considered, and when a canvas is given, only
                // those directly on it.
                if (element.ParentCanvas is null || (canvas != null && element.ParentCanvas.Identity != canvas.Identity))
                    return element;

                if (!(element is Node n))
                    return element;

                // Such a container loses its explicit bounds and gets non-explicit bounds derived
                // from the old ones and the minimum region size.
                if (n.ExplicitBounds.HasValue && containersWithoutExplicitBounds.Contains(n.Identity))
                    return n.WithoutExplicitBounds().WithBounds(n.ExplicitBounds.Value.WithCenterResize(VL.Core.Viewer.Constants.MinimumRegionSize), @explicit: false);

                return element;
            }, false));
        }

        /// <summary>
        /// Changes the location of the given elements to the desired locations.
        /// </summary>
        public static Compound MoveTo(this IEnumerable<Element> elements, IEnumerable<Point2> positions)
        {
            // The canvas of the top element is what gets rebuilt; elements are deduplicated by
            // identity.
            var canvas = elements.GetCanvas();
            var elementSet = new HashSet<Element>(elements, Comparers.ByIdentity);

            var targetPosition = new Dictionary<ElementId, Point2>();
            // Elements and positions are paired in the set's enumeration order. If positions is
            // shorter, some elements get no entry, and looking those up below throws.
            foreach (var (element, newPosition) in elementSet.Zip(positions, (e, p) => (e, p)))
                targetPosition.Add(element.Identity, newPosition);

            return canvas.BatchUpdate(r => r.UpdateSelfAndDescendentsBottomUp(e =>
            {
                if (elementSet.Contains(e))
                {
                    // Pins move here as well, unlike in MoveBy's first pass.
                    return e.TypeSwitch(
                        (Node    n) => n.WithPosition(targetPosition[e.Identity]),
                        (Canvas  c) => c.WithPosition(targetPosition[e.Identity]),
                        (ControlPoint p) => p.WithPosition(targetPosition[e.Identity], true),
                        (Pad     p) => p.WithPosition(targetPosition[e.Identity]),
                        (Pin     p) => p.WithPosition(targetPosition[e.Identity], true),
                        _           => e);
                }
                else
                    return e;
            }, false));
        }

        public static Compound MoveTo(this IEnumerable<Element> elements, Point2 position)
        {
            // Builds the position sequence from the single point and the element count given by
            // Count().
            return elements.MoveTo(position.YieldReturnMany(elements.Count()));
        }

        public static Point2? GetTopLeft(this IEnumerable<Element> elements)
        {
            // Only elements with a position count. The result pairs the smallest X with the
            // smallest Y, which may come from different elements; for example, (50, 10) and (20,
            // 80) give (20, 10). Null when no element has a position.
            var movedElements = elements.OfType<IPositionAndSizeable>().ToImmutableArray();
            if (movedElements.Any())
            {
                var top = movedElements.Select(l => l.Position.X).Min();
                var left = movedElements.Select(l => l.Position.Y).Min();
                return new Point2(top, left);
            }

            return null;
        }
        #endregion

        public static Node AddDelegate(this Patch parentPatch, Point2 location, IConcreteTypeSymbol funcType, Canvas parentCanvas)
        {
            // The delegate region is placed 80 above the requested point.
            location += new Point2(0, -80);

            // Add Func Node
            ChoiceBasedNodeReference regionRef = ChoiceBasedNodeReference.DelegateRegionRef;
            // The region node is created from the delegate region reference on the given canvas.
            var funcNode = parentPatch.AddNode((PointF)location, regionRef, canvas: parentCanvas);

            var invokeOperation = funcType.GetInvokeOperation();

            // Add Pins (and DataHubs so that it is in the Views API)
            var patch = funcNode.Patches.FirstOrDefault();

            if (patch != null)
            {
                // Adds one pin with a proxy per non-state input and output of the delegate's
                // invoke operation, 60 apart; state parameters are skipped without advancing the
                // spacing. For example, location (300, 200) becomes (300, 120), with inputs at x
                // 300 and 360 on y 120 and outputs on y 200.
                int counter = 0;
                foreach (var input in invokeOperation.Inputs)
                {
                    if (!input.IsState)
                        patch = patch.AddPinAndProxy(input.Name, true, new Point2(location.X + counter++ * 60, location.Y)).ParentPatch;
                }
                counter = 0;
                foreach (var output in invokeOperation.Outputs)
                {
                    if (!output.IsState)
                        patch = patch.AddPinAndProxy(output.Name, false, new Point2(location.X + counter++ * 60, location.Y + 80)).ParentPatch;
                }
                // Each added pin yields a new patch, and the node is recovered from the last one.
                return patch.GetNewAncestor(funcNode);
            }

            // Without a patch, the plain region node is returned.
            return funcNode;
        }

        public static bool HasMasterPatchWithCanvas(this Node node)
        {
            // HasFlag with the combined value requires both flags to be set.
            return node.Kind.HasFlag(ElementKind.DefinitionFlag | ElementKind.HasMasterPatchFlag);
        }

        public static Canvas MasterPatchCanvas(this Node node)
        {
            return node.Patches.Where(p => p.PatchTopo == PatchTopology.Master).SelectMany(p => p.Canvases).SingleOrDefaultIfNoneOrMany();
        }

        /// <summary>
        /// Gets the Canvas where the node is defined
        /// </summary>
        public static Canvas GetDefiningCanvas(this Node node)
        {
            // A null node gives null.
            if (node is not null)
            {
                if (node.IsAnyTypeDefinition)
                {
                    // Type definitions own an inner canvas, operations are defined on their parent
                    // canvas, and processes defer to their parent definition.
                    return node.InnerCanvas;
                }
                else if (node.IsOperationDefinition)
                {
                    return node.ParentCanvas;
                }
                else if (node.IsProcessDefinition)
                {
                    return GetDefiningCanvas(node.ParentDefinition);
                }
                else if (node.GetSymbol() is INodeSymbol nodeSymbol && nodeSymbol.NodeDefinition?.SymbolSource.FilePath is string filepath)
                {
                    // Otherwise, the definition is looked up in the solution's document for the
                    // symbol's source file, found there by the defining node's identity, and
                    // resolved recursively.
                    var nodeDefinition = nodeSymbol.NodeDefinition;
                    var document = node.Solution.DocumentMap.ValueOrDefault(filepath, null);

                    if (document is not null && nodeDefinition.GetDefiningNode() is INode definingNode)
                    {
                        if (document.GetDescendent(definingNode.Identity) is Node definingNodeInDocument)
                        {
                            return GetDefiningCanvas(definingNodeInDocument);
                        }
                    }
                }
            }

            return null;
        }

        public static Canvas GetOrAddCanvasForCategory(
            this Canvas root, 
            Category category, 
            Dictionary<Category, Canvas> oldCanvases)
        {
            // Recursion ends at the root category, which maps to root itself. Deeper categories
            // resolve their parent first, so "A.B" gets or creates A's canvas, then B inside it.
            if (category.IsRoot)
            {
                return root;
            }

            var parent = root.GetOrAddCanvasForCategory(category.ParentCategory, oldCanvases);

            var name = category.Name;

            // A match is either a canvas of a same-named type definition's single patch or a
            // same-named child canvas.
            var result = parent.Nodes.Where(n => n.IsAnyTypeDefinition && n.Name == name).SelectMany(n => n.SinglePatch.Canvases).Concat(
                         parent.Canvases.Where(c => c.Name == name)).FirstOrDefault();
            if (result is null)
            {
                // Find free space
                var position = FindSpaceInPatchForRect(parent, CanvasDummySize, DefLeftTopExtraPixels);

                // A canvas kept from earlier for this category is re-added at the free position;
                // otherwise a new named canvas is created in the parent's patch.
                if (oldCanvases is not null && oldCanvases.TryGetValue(category, out var oldCanvas))
                {
                    result = parent
                        .AddChild(oldCanvas.WithPosition(position))
                        .GetChild(oldCanvas.Identity) as Canvas;
                }
                else
                {
                    result = parent.ParentPatch.AddCanvas(
                        position: position,
                        name: name,
                        parent,
                        category: default,
                        canvasType: default);
                }
            }

            return result;
        }

        private static Rectangle2 GetCorrectedBounds(INode n)
        {
            var bounds = n.Bounds;
            // Empty sizes are replaced by CanvasDummySize, but only a definition uses the
            // corrected rectangle, with the margin taken off its left and top; any other node
            // returns its raw bounds.
            bounds = bounds.Size.Width > 0 && bounds.Size.Height > 0 ? bounds : bounds.WithSize(CanvasDummySize);
            if (NodeKindHelper.IsAnyDefinition(n.Kind))
            {
                return bounds.WithResize(-DefLeftTopExtraPixels.Width, -DefLeftTopExtraPixels.Height,
                    ResizeHorizontal.Left, ResizeVertical.Top);
            }
            else
                return n.Bounds;
        }

        public static Point2 FindSpaceInPatchForRect(this ICanvas canvas, Size2 size, Size2 extraLeftTop)
        {
            // Scans a grid from (200, 100): each row has four columns 210 apart, rows are 100
            // apart, and there are at most 100 rows.
            var position = new Point2(200, 100);
            var clientSize = CanvasDummySize;
            var width = size.Width;
            var height = size.Height;
            // A zero dimension falls back to CanvasDummySize, then the margin is added. For
            // example, size (200, 60) with margin (10, 30) gives 210 by 90.
            if (width == 0)
                width = clientSize.Width;
            if (height == 0)
                height = clientSize.Height;
            width += extraLeftTop.Width;
            height += extraLeftTop.Height;

            // Nodes occupy their corrected bounds; child canvases occupy CanvasDummySize, starting
            // 30 above their position.
            var existingNodes = canvas.Children.OfType<INode>().Select(n => GetCorrectedBounds(n)).Concat(
                               (canvas.Children.OfType<ICanvas>()).Select(c => new Rectangle2(new Point2(c.Position.X, c.Position.Y - DefLeftTopExtraPixels.Height), CanvasDummySize))
                               ).Select(r => (Rectangle)r).ToArray();

            var result = position;
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    result = new Point2(position.X + j * 210, position.Y + i * 100);
                    // The test rectangle is the candidate minus the margin, grown by 10 on each
                    // side. For example, candidate (200, 100) with the sizes above tests (180, 60)
                    // to (410, 170).
                    var test = new Rectangle(result.X - extraLeftTop.Width - 10, result.Y - extraLeftTop.Height - 10, width + 20, height + 20);
                    if (existingNodes.None(r => r.IntersectsWith(test)))
                        return result;
                }
            }

            // When all 400 cells are taken, the last row's Y is 100 + 99 * 100 = 10000, which
            // gives (276, 10276).
            return new Point2(276, result.Y + 276);
        }

        public static INode GetDefiningNode(this INodeDefinitionSymbol nodeDefinition)
        {
            // Falls back to the node of the containing type when the definition has no node of its
            // own.
            return nodeDefinition.Node ?? (nodeDefinition.ContainingType as IDefinitionSymbol)?.Node;
        }

        /// <summary>
        /// Removes all pins with a PinGroupName
        /// </summary>
        public static Node ClearDynamicPins(this Node node)
        {
            // Removes every pin whose group name isn't blank, such as the variadic pins added by
            // TryIncreasePinGroupPins.
            return node.RemoveChildren(node.Pins.Where(p => !string.IsNullOrWhiteSpace(p.PinGroupName)));
        }

        public static Node TryIncreasePinGroupPins(this Node node, int pinGroupIndex)
        {
            var prevNode = node;
            var nodeDef = node.NodeDefinitionSymbol;
            // The group index works as in GetPinGroup, where negative values count from the end.
            var pinDef = nodeDef.GetPinGroup(pinGroupIndex);
            if (pinDef is not null)
            {
                var pinGroupName = pinDef.GetPinGroupName();
                // The new pin is named after the group. Only variadic parameter pins also get the
                // group name stored, which is what lets ClearDynamicPins find them.
                var pin = node.AddPin(pinGroupName, pinDef.IsInput);
                if (pinDef.PinGroupKind == PinGroupKind.VariadicParameter)
                {
                    pin = pin.WithPinGroupName(pinGroupName);
                }
                node = pin.ParentNode;
            }
            // Special case for the Project Input Node
            else if (pinGroupIndex == 0 && Liftings.HasLifting<InputGroupNodeLifting>(nodeDef))
            {
                // The second declared input defines the group here.
                pinDef = nodeDef.Inputs[1];
                var pinGroupName = pinDef.GetPinGroupName();
                // The lifting takes the group's pins numbered on ("Input", "Input 2", then "Input 3").
                var count = node.Pins.Count(p => p.IsInput == pinDef.IsInput && PatchAndDataflowHelpers.GetPinGroupName(p) == pinGroupName);
                node = node.AddPin($"{pinGroupName} {count + 1}", pinDef.IsInput).ParentNode;
            }

            // A changed input list means a pin was added; the last apply pin is then given the
            // last index so that it stays at the end.
            if (node.Inputs != prevNode.Inputs)
            {              
                var lastApplyPin = node.Inputs.LastOrDefault(p => p.IsApplyPin);
                if (lastApplyPin != null)
                {
                    lastApplyPin = lastApplyPin.WithIndex(node.Inputs.Length - 1);
                    node = lastApplyPin.ParentNode;
                }
            }
            return node;
        }

        public static Node TryDecreasePinGroupPins(this Node node, int pinGroupIndex)
        {
            var nodeDef = node.NodeDefinitionSymbol;
            var pinDef = nodeDef.GetPinGroup(pinGroupIndex);
            if (pinDef is not null)
            {
                var groupName = pinDef.GetPinGroupName();
                // The last pin of the group on the same side is removed; nothing happens when
                // there is none.
                var lastPin = node.Pins.Where(p => p.IsInput == pinDef.IsInput && PatchAndDataflowHelpers.GetPinGroupName(p) == groupName).LastOrDefault();
                if (lastPin is not null)
                {
                    node = node.RemoveChild(lastPin);
                }
            }
            // Special case for the Project Input Node
            else if (pinGroupIndex == 0 && Liftings.HasLifting<InputGroupNodeLifting>(nodeDef))
            {
                pinDef = nodeDef.Inputs[1];
                var groupName = pinDef.GetPinGroupName();
                var lastPins = node.Pins.Where(p => p.IsInput == pinDef.IsInput && PatchAndDataflowHelpers.GetPinGroupName(p) == groupName);
                var lastPin = lastPins.LastOrDefault();
                // The base pin, named like the definition's input, is never removed, and at least
                // one group pin always remains.
                if (lastPin is not null && lastPin.Name != pinDef.Name && lastPins.Count() > 1)
                {
                    node = node.RemoveChild(lastPin);
                }
            }
            // Cleans up links that pointed at the removed pin.
            return node.CleanInvalidElements();
        }

        public static List<IPinDefinitionSymbol> GetPinGroups(this IEnumerable<IPinDefinitionSymbol> nodePins) =>
            nodePins.Where(p => p.PinGroupKind != PinGroupKind.None).ToList();

        public static IPinDefinitionSymbol GetPinGroup(this INodeDefinitionSymbol node, int index)
        {
            // Group order follows GetPins. An index still out of range after the adjustment gives
            // null; for example, -4 with three groups becomes -1.
            var pinGroups = node.GetPins().Where(p => p.PinGroupKind != PinGroupKind.None).ToList();
            // A negative index counts from the end (-1: the last group, the outputs' as they follow the inputs).
            if (index < 0)
                index += pinGroups.Count;
            if (index >= 0 && index < pinGroups.Count)
                return pinGroups[index];

            return null;
        }

        public static Node AddNode<TNodeOrPatch>(this TNodeOrPatch nodeOrPatch, PointF position, ChoiceBasedNodeReference nodeReference, INodeDefinitionSymbol nodeDef = null, Canvas canvas = null, NameAndVersion name = default, Category category = null, INameProvider nameProvider = null, bool assignToLayer = false)
            where TNodeOrPatch : NodeOrPatch
        {
            var nodeHeight = 19;
            // The point is shifted toward the node's corner. Integer 19 / 2 is 9, so (100, 100)
            // becomes (97.5, 91).
            position = position.Minus(new PointF(2.5f, nodeHeight / 2));

            // A node target adds into its default patch; without a patch, the result is null.
            var parentPatch = nodeOrPatch as Patch ?? (nodeOrPatch as Node)?.DefaultPatch;

            if (parentPatch is not null)
            {
                if (nodeDef is null)
                {
                    var resolver = nodeOrPatch.GetResolver();
                    // Without a definition, the reference is resolved in the target's scope. A
                    // failed resolve leaves nodeDef null and the reference as it was.
                    nodeDef = TypeReferenceHelpers.Resolve(nodeReference, resolver).ResolvedSymbol;
                }

                if (nodeDef is not null)
                    NodeRefHelpers.NormalizeNodeReferenceOnCreation(nodeReference, nodeDef);

                var node = parentPatch._AddNode(position, nodeReference, nodeDef, canvas, name, category, nameProvider, assignToLayer);

                // The node is re-read from its solution inside the WithSubsequentCompilation
                // scope, which is disposed on return.
                using (node.Solution.WithSubsequentCompilation())
                    return node.Solution.GetNewElement(node);
            }

            return null;
        }

        public static ControlPoint ConnectProxyToNewHub(this ControlPoint proxy, DataHub newHub)
        {
            var oldHub = proxy.ReferencedHub;
            // If the new hub has the same identity as the old one, there is nothing to do.
            if (oldHub.Identity == newHub.Identity)
                return proxy;

            // The link joining the proxy to its old hub, at either end.
            var link = proxy.Links.FirstOrDefault(l => l.SourceId == oldHub.Identity || l.SinkId == oldHub.Identity);

            // The old link goes out, a new link from newHub to the proxy comes in, and the old hub
            // is removed when that link was its only one, checked on the snapshot before removal.
            // The proxy's new version is returned.
            return newHub.SelfOrDefinitionOrDocumentPatch
                         .RemoveChild(link)
                         .GetOrAddLink(new DataHub[] { newHub, proxy })
                         .ParentPatch
                         .RemoveDescendentIf(oldHub, oldHub.Links.Length <= 1)
                         .GetNewElement(proxy);
        }

        /// <summary>
        /// Combines the document's and the element's serialized ids with the numeric identity.
        /// </summary>
        public static Core.UniqueId GetUniqueId(this Element element)
            => new Core.UniqueId(element.Document.SerializedId, element.SerializedId, (uint)element.Identity);

        public static bool HasCanvas(this Element element)
        {
            // Definitions other than operation definitions.
            if (element is Node node && node.IsAnyDefinition && !node.IsAnyOperationDefinition)
                return true;

            return false;
        }

        public static bool HasSymbolErrors(this Element element)
        {
            // Counts severity Error or higher, so warnings don't count.
            return element.GetSymbolMessages().Any(m => m.Severity >= MessageSeverity.Error);
        }

        public static bool HasRuntimeErrors(this Element element)
        {
            return element.GetRuntimeMessages().Any(m => m.Severity >= MessageSeverity.Error);
        }

        /// <summary>
        /// The solution the elements are part of (null for none).
        /// </summary>
        public static Solution GetSolution(this IEnumerable<Element> elements) => elements.FirstOrDefault()?.Solution;

        /// <summary>
        /// Renames any element that has a name (a fragment renames its operation).
        /// </summary>
        public static Element WithName(this Element element, string name) => element switch
        {
            IRenameable<Element> renameable => renameable.WithName(name),
            Overlay overlay => overlay.WithName(name),
            _ => throw new InvalidOperationException($"{element} has no name to change"),
        };

        public static bool HasErrors(this Element element)
        {
            return element.HasSymbolErrors() || element.HasRuntimeErrors();
        }

        public static bool HasWarnings(this Element element)
        {
            // Exactly Warning, so errors alone don't make HasWarnings true.
            return element.GetAllMessages().Any(m => m.Severity == MessageSeverity.Warning);
        }

        public static MessageSeverity MaxSeverity(this Element element)
        {
            // Starts at Hidden, so an element without messages yields Hidden.
            return element.GetAllMessages().Aggregate(MessageSeverity.Hidden, (acc, m) => MessageHelpers.MaxSeverity(acc, m.Severity));
        }

        public static IEnumerable<Message> GetAllMessages(this Element element)
            => element.GetSymbolMessages().Concat(element.GetRuntimeMessages());

        public static IEnumerable<Message> GetSymbolMessages(this Element element)
        {
            // Without a symbol, there are no symbol messages.
            if (element.GetSymbol() is not ISymbol symbol)
                return Enumerable.Empty<Message>();

            var compilation = element.Solution.Compilation;
            return compilation.GetMessages(symbol);
        }

        public static IEnumerable<Message> GetRuntimeMessages(this Element element)
        {
            // Lazy: the latest runtime messages are read when the result is enumerated, not when
            // the method is called. A message matches when its location is one of the element's
            // error-reporting ids.
            var ids = element.GetErrorReportingIds().ToHashSet();
            foreach (var m in RuntimeUtils.LatestMessages)
                if (ids.Contains(m.Location))
                    yield return m;
        }

        #region Admin

        public static TDataHub DisconnectFrom<TDataHub>(this TDataHub hub, DataHub otherHub) where TDataHub : DataHub
        {
            // Removes every link of the hub that contains otherHub anywhere, compared by identity,
            // including links where it is only an interior point.
            var patch = hub.SelfOrDefinitionOrDocumentPatch;
            var links = hub.Links.Where(l => l.DataHubs.Contains(otherHub, Comparers.ByIdentity));

            return patch.RemoveChildren(links).GetNewElement(hub);
        }

        /// <summary>
        /// Gets a unique (and PascalCase) name for a new definition based on the given name
        /// </summary>
        public static UniqueNameProvider GetNameProviderForDefinitions(this Patch patch)
        {
            // The names of actual nodes that are definitions count as taken.
            var takenNames = patch.ActualNodes.Where(n => n.IsAnyDefinition).Select(n => n.Name.ToString());
            return new UniqueNameProvider("", takenNames);
        }

        /// <summary>
        /// Gets a unique (and PascalCase) name for a new patch based on the given name
        /// </summary>
        public static UniqueNameProvider GetNameProviderForPatches(this NodeOrPatch nodeOrPatch)
        {
            var takenName = nodeOrPatch.InternalPatches.Select(s => s.Name.ToString());
            return new UniqueNameProvider("", takenName);
        }

        /// <summary>
        /// Gets a unique (and PascalCase) name for a new slot based on the given name
        /// </summary>
        public static UniqueNameProvider GetNameProviderForSlots(this Patch patch)
        {
            var takenNames = patch.Slots.Select(s => s.Name);
            return new UniqueNameProvider(" ", takenNames);
        }

        /// <summary>
        /// Gets a unique (and PascalCase) name for a new Pin on this Patch based on the given name
        /// </summary>
        public static UniqueNameProvider GetNameProviderForPins(this Patch patch, bool isInput)
        {
            var takenNames = new HashSet<string>();
            // Only pins of the same direction block a name, so an input and an output may share
            // one.
            foreach (var p in patch.Pins.Where(p => p.IsInput == isInput))
                takenNames.Add(p.Name);

            return new UniqueNameProvider(" ", takenNames);
        }

        /// <summary>
        /// Gets a unique (and PascalCase) name for a new Pin on this Node based on the given name
        /// </summary>
        public static UniqueNameProvider GetNameProviderForPins(this Node node, bool isInput)
        {
            var takenNames = new HashSet<string>();
            foreach (var p in node.Pins.Where(p => p.IsInput == isInput))
                takenNames.Add(p.Name);

            return new UniqueNameProvider(" ", takenNames);
        }

        /// <summary>
        /// Gets a unique name for a new border control point with the given alignment on this Node
        /// </summary>
        public static UniqueNameProvider GetNameProviderForBorderControlPoints(this Node node, Alignment alignment)
        {
            // Only border control points on the same side count.
            return new UniqueNameProvider(" ", node.BorderControlPoints.Where(cp => cp.Alignment == alignment).Select(cp => cp.Name));
        }

        public static NameAndVersion GetUniquePatchName(this NodeOrPatch nodeOrPatch, NameAndVersion preferedName)
            => nodeOrPatch.GetNameProviderForPatches().GetUniqueName(preferedName);

        public static NameAndVersion GetUniqueDefinitionName(this Patch patch, NameAndVersion preferedName)
            => patch.GetNameProviderForDefinitions().GetUniqueName(preferedName);

        /// <summary>
        /// Unlisted structures map to None. Real and Integer32 map to flag values, the others to
        /// type values.
        /// </summary>
        public static ElementKind ToElementKind(this KnownTypeStructure knownTypeStructure)
        {
            switch (knownTypeStructure)
            {
                case KnownTypeStructure.Real:       return ElementKind.RealTypeFlag;
                case KnownTypeStructure.String:     return ElementKind.StringType;
                case KnownTypeStructure.Boolean:    return ElementKind.BooleanType;
                case KnownTypeStructure.Color:      return ElementKind.ColorRGBAType;
                case KnownTypeStructure.Integer32:  return ElementKind.IntegerTypeFlag;
                case KnownTypeStructure.Vector2:    return ElementKind.Vector2Type;
                case KnownTypeStructure.Vector3:    return ElementKind.Vector3Type;
                case KnownTypeStructure.Vector4:    return ElementKind.Vector4Type;
                default:                            return ElementKind.None;
            }
        }

        #endregion
    }
}
