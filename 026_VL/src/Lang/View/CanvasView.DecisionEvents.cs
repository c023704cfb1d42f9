/*
 * Routes canvas mouse events through one outer handler that snaps the pointer and then hands the
 * event to whichever child handler is current. Down, move and up events first run Snap, which
 * shifts X onto a nearby connectable or node edge through SnapX and rounds Y to a 10-unit grid.
 * The snapped point is written back into the event args and into the view's LastMouseLocation and
 * FutureCursorLocation. A new child handler is chosen only while the current one is idle, or on
 * mouse down while a collection editor handler is active. On move, picked views are diffed against
 * the previous move to raise enter and leave events, and any exception from a child resets it to
 * IdleHandler before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.View;
using VL.Model;
using VL.ExplorerTree;
using VL.Lang;
using VL.Lang.View;
using VL.Lib.IO;
using VL.UI.Core;
using VL.UI.Forms;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;

#nullable enable

namespace VL.Lang.View
{
    internal partial class CanvasView
    {
        private partial class CanvasDecisionMouseHandler : MouseEnterLeaveHandler
        {
            /// <summary>
            /// Buffers reused by every SnapX call: candidates holds every snap target found, and
            /// abovehits and belowhits hold those above and below. All three are cleared at the
            /// start of each pass, so no state carries over between events.
            /// </summary>
            List<SnapCandidate> candidates = new();
            List<SnapCandidate> abovehits = new();
            List<SnapCandidate> belowhits = new();

            /// <summary>
            /// IdleHandler pairs the tooltip handler with the resize cursor handler; it is the
            /// state every event method falls back to after an exception and the one
            /// StopHandlerGoIdle restores.
            /// </summary>
            public CanvasDecisionMouseHandler(CanvasView canvasView, ToolTipMouseHandler toolTipHandler, DefaultKeyEventHandler keyEventHandler)
            {
                Instance = canvasView;
                ToolTipHandler = toolTipHandler;
                ResizeCursorHandler = new CursorMouseHandler(canvasView);
                KeyEventHandler = keyEventHandler;
                IdleHandler = new IdleMouseHandler(ToolTipHandler, ResizeCursorHandler);
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // Snapping runs before any child handler sees the event, so children receive the
                // snapped WorldLocationSnapped.
                Snap(arg);
                try
                {
                    // An ongoing gesture keeps its handler; a fresh one is selected only from idle
                    // or from a collection editor handler.
                    if (ReferenceEquals(MouseHandler, IdleHandler) || MouseHandler.IsHandlerOfType<CollectionEditorMouseHandler>())
                        MouseHandler = SelectDownMouseHandler(arg);
                    // SelectDownMouseHandler returns null when the event was already handled, so
                    // delegation is skipped in that case.
                    if (MouseHandler is not null)
                        MouseHandler = MouseHandler.MouseDown(arg);
                    // Returning this keeps the decision handler as the outer handler; the gesture
                    // state lives only in MouseHandler.
                    return this;
                }
                catch
                {
                    // Dropping the child handler before rethrowing makes the next event start from
                    // idle instead of a half-finished gesture.
                    MouseHandler = IdleHandler;
                    throw;
                }
            }
            
            // Used to finish a ViewHandler up (in our) world, so no new ViewHandler gets created.
            public void StopHandlerGoIdle()
            {
                MouseHandler = IdleHandler;
            }

            private void AddConnectableCandidate(IConnectable h, SnapToBeAligned tba, PointF tbap)
            {
                // dY is signed: negative when the guiding center has a smaller Y than the aligned
                // point. For a center at Y 100 and an aligned point at Y 130, dY is -30, and SnapX
                // files it as an above hit.
                candidates.Add(new SnapCandidate()
                {
                    ToBeAlignedElement = tba,
                    ToBeAlignedPosition = tbap,
                    GuidingElement = h, GuidingPosition = h.Center,
                    dY = h.Center.Y - tbap.Y
                });
            }

            // Adds a candidate for vertical position matching we return exact X/Y matches, because
            // the positioning information (a model property) might not
            // have been updated already leading to "shifted" cursor position.
            private void AddPositionableCandidateIfWithin(RectangleF magnetRectangle, IPositionAndSizeable h, SnapToBeAligned tba, PointF tbap)
            {
                // The guide point sits at the node's vertical middle, on its left or right edge to
                // match the alignment. With Position (40,20) and Size (60,16), y is 28, giving
                // (40,28) for Left and (100,28) for Right.
                var y = h.Position.Y + h.Size.Height / 2;
                var v = tba.HorizontalAlignment == HorizontalAlignment.Left
                    ? new PointF(h.Position.X, y) 
                    : new PointF(h.Position.X + h.Size.Width, y);
                // The point is checked against the world-space magnet because the pick only found
                // the node near the magnet, not this exact edge point.
                if (magnetRectangle.Contains(v))
                {
                    candidates.Add(new SnapCandidate()
                    {
                        ToBeAlignedElement = tba, ToBeAlignedPosition = tbap, 
                        GuidingElement = h, GuidingPosition = new PointF(v.X, v.Y),
                        dY = v.Y - tbap.Y
                    });
                }
            }

            /// <summary>
            /// Stores each candidate's absolute X/Y distance and keeps the winner with the smallest
            /// X distance. A later candidate must beat the current winner by more than
            /// preferFirstByPixel units, unless it is in SnapToThose, where the bias drops to 0.
            /// With the winner at dist.X 8 and a bias of 5, a candidate at 4 loses (4+5 is not
            /// below 8) but one at 2 wins. An equal Y distance with a strictly smaller X distance
            /// also wins. The stored Distance is read again by SnapX to compare top and bottom.
            /// </summary>
            void pickNearestXFromList(IEnumerable<SnapCandidate> candidates, ref SnapCandidate winner, int preferFirstByPixel)
            {
                foreach (SnapCandidate candidate in candidates)
                {
                    var tbap = candidate.ToBeAlignedPosition;
                    var v = candidate.GuidingPosition;
                    candidate.Distance = new PointF(MathF.Abs(v.X - tbap.X), MathF.Abs(v.Y - tbap.Y));
                    var dist = candidate.Distance;
                    var prefer = preferFirstByPixel;

                    if (Instance.SnapToThose.Contains(candidate.GuidingElement))
                    {
                        prefer = 0;
                    }

                    if (winner == null 
                        || (dist.X + prefer < winner.Distance.X)
                        || (dist.Y == winner.Distance.Y && dist.X < winner.Distance.X))
                    {
                        winner = candidate;
                    }
                }
            }

            /// <summary>
            /// Returns mouseP with only X shifted so that the winner's guiding X meets the aligned
            /// point; Y is left for Snap's grid step. The magnet is 10 by 500 screen units
            /// converted to world units, so at zoom 2 it spans 5 by 250. Half of that size is used
            /// as an offset to centre the rectangle on each aligned point.
            /// </summary>
            PointF SnapX(IEnumerable<SnapToBeAligned> toBeAligned, PointF mouseP, bool showGuide, out SnapCandidate? winner)
            {
                // The magnet size in view space
                var magnetSize = new SizeF(10, 500) / Instance.CanvasEditor.ZoomFactor;

                // We want the target in screen space to be aligned nicely and not the mouse tip
                var magnetOffset = new PointF(magnetSize.Width* 0.5f, magnetSize.Height * 0.5f);


                winner = null;
                var p = mouseP;

                {
                    candidates.Clear();
                    foreach (var tba in toBeAligned)
                    {
                        // tbap is where this element's anchor will be for the current mouse
                        // position.
                        var tbap = tba.OffsetToMouse.Plus(mouseP);

                        // Get the picks around the "to be adjusted element" view
                        var magnetRectangle = new RectangleF(tbap.Minus(magnetOffset), magnetSize);
                        // Picking uses the view-space rectangle, while the containment tests for
                        // candidates use the world-space one.
                        var magnetRectangleInViewSpace = Instance.ToViewSpace(magnetRectangle);


                        // We might want to only take specific connectables into account
                        if (tba.HorizontalAlignment == HorizontalAlignment.Center)
                        {
                            // SnapToThoseOnly, when it has entries, replaces the picked
                            // connectables, those within the magnet. Otherwise SnapToThose is added
                            // to the picks, so those can be candidates even outside the magnet.
                            foreach (var c in Instance.SnapToThoseOnly.Any() 
                                ? Instance.SnapToThoseOnly.Where(c => magnetRectangle.Contains(c.Center)) : Instance.GetPickPath<IConnectable>(magnetRectangleInViewSpace, PickyReason.Alignment).Concat(Instance.SnapToThose.Where(_ => true)))
                            {
                                // Elements whose identity is listed in dontSnapTowards never
                                // become candidates.
                                if (!Instance.dontSnapTowards.Contains(c.DataHub.Identity))
                                {
                                    if (c is not ControlPointView cp || !cp.ControlPoint.IsTempLinkEndPoint)
                                    {
                                        AddConnectableCandidate(c, tba, tbap);
                                    }
                                }
                            }
                            // Center-aligned entries snap only to connectables; node edges are
                            // collected only for left or right alignment.
                            continue;
                        }

                        // Get candidates based on picks by mouse position alone
                        foreach (ElementView ev in Instance.GetPickPath<ElementView>(magnetRectangleInViewSpace, PickyReason.Alignment))
                        {
                            // Only Node models qualify, and their edge point is rechecked against
                            // the magnet before being added.
                            if (ev.Model is IPositionAndSizeable ps && !Instance.dontSnapTowards.Contains(ev.Model.Identity))
                                if (ev.Model is VL.Model.Node)
                                {
                                    {
                                        AddPositionableCandidateIfWithin(magnetRectangle, ev.Model as IPositionAndSizeable, tba, tbap);
                                    }
                                }
                        }
                    }

                    // Filter out candidates which would lead to "impossible" connections
                    abovehits.Clear();
                    belowhits.Clear();
                    // Ascending dY order puts the above hits from farthest to nearest, which is
                    // why they are reversed later. Non-connectables, such as nodes, count as both
                    // source and sink through the null fallback. A candidate with dY exactly 0
                    // lands in neither list.
                    foreach (var c in candidates.OrderBy(x => x.dY))
                    {
                        // Connectables can decide their own
                        if ((c.GuidingElement as IConnectable)?.IsSource ?? true)
                        {
                            // Keep candidates that have a negative dY (above)
                            // as the closest (first) will be used for vertical alignment
                            if (c.dY < 0)
                                abovehits.Add(c);
                        }

                        if ((c.GuidingElement as IConnectable)?.IsSink ??true)
                        {
                            // Keep candidates that have a positive dY (below)
                            // as the closest (first) will be used for vertical alignment
                            if (c.dY > 0)
                                belowhits.Add(c);
                        }
                    }

                    // With no hits, the crosshair is hidden and p keeps the unsnapped X.
                    if (abovehits.Any() || belowhits.Any())
                    {
                        // Get the closest candidates and choose the closest one    
                        SnapCandidate? top = null;
                        SnapCandidate? bottom = null;
                        // Remember sort was ascending by dY
                        // Reverse above hits so we have the previous node first.

                        abovehits.Reverse();

                        // After the reversal, both lists start with the vertically nearest hit.
                        // The bias of 5 keeps that hit as the winner unless another one is more
                        // than 5 units closer in X.
                        pickNearestXFromList(abovehits, ref top, 5);
                        pickNearestXFromList(belowhits, ref bottom, 5);

                        if (top != null && bottom != null)
                        {
                            // When both sides have a winner, the vertically closer one is used; a
                            // tie goes to bottom.
                            winner = top.Distance.Y < bottom.Distance.Y ? top : bottom;
                        }
                        else
                        {
                            winner = top ?? bottom;
                        }

                        // Only X moves. A guiding X of 120 against an aligned X of 117 adds 3 to
                        // p.X.
                        p.X += winner.GuidingPosition.X - winner.ToBeAlignedPosition.X;

                        // guideStart lets the guide line reach down or up to the aligned element
                        // itself.
                        var guideStart = new PointF(winner.GuidingPosition.X, winner.ToBeAlignedPosition.Y);


                        // Draw a cross hair line which says "vertical alignment at X!"
                        var showCrossHairLine = showGuide 
                                                && SettingsManager.Settings.ShowSnappingGuide.Value 
                                                && (this.MouseHandler.IsHandlerOfType<ConnectionMouseHandler>() ||
                                                    this.MouseHandler.IsHandlerOfType<MoveSelectedMouseHandler>() ||
                                                    this.MouseHandler.IsHandlerOfType<ResizeSelectedMouseHandler>());

                        // Minimum and maximum Y value of all current candidates used for the guide and the "mouseP"
                        float minY = float.PositiveInfinity, maxY = float.NegativeInfinity;
                        // The guide spans every hit whose X is within 0.5 of the winner's X.
                        // guideStart shares that exact X, so minY and maxY always become finite.
                        float winnerX = winner.GuidingPosition.X;
                        foreach (var c in abovehits.Concat(belowhits).Select(x => x.GuidingPosition).Append(guideStart))
                        {
                            if (MathF.Abs(c.X - winnerX) < 0.5f) // Take all same X into account
                            {
                                if (c.Y < minY)
                                    minY = c.Y;
                                if (c.Y > maxY)
                                    maxY = c.Y;
                            }
                        }

                        // The guide shows only when showGuide is true, the setting is on, and a
                        // connection, move or resize handler is active. Only MouseMove passes
                        // showGuide as true.
                        Instance.FCrossHair.Visible = showCrossHairLine;
                        ((IGraphElement)Instance.FCrossHair).Position = PointF.Empty;
                        Instance.FCrossHair.AssignCommands(new IPolyLineCommand[] {
                            new PolyLineMoveToCommand(new(winner.GuidingPosition.X, minY)),
                            new PolyLineLineToCommand(new(winner.GuidingPosition.X, maxY))
                        });
                    }
                    else
                    {
                        Instance.FCrossHair.Visible = false;
                    }
                }

                return p;
            }

            /// <summary>
            /// XOR lets Space invert the snapping setting, and FDisableSnapping overrides both.
            /// When no elements are registered for alignment, a single centered point at the mouse
            /// with vertical alignment is used instead.
            /// </summary>
            private void Snap(VMouseEventArgs arg, bool showGuide = false)
            {
                // Pressing space while dragging toggles snapping
                var worldLocation = arg.WorldLocationSnapped;
                if (!Instance.FDisableSnapping
                    && SettingsManager.Settings.Snapping.Value ^ KeyEventHandler.IsPressed(Keys.Space))
                {
                    var toBeAligned = Instance.toBeAligned.Any()
                        ? Instance.toBeAligned
                        : new List<SnapToBeAligned>(1)
                        {
                          new SnapToBeAligned()
                          {
                              OffsetToMouse = PointF.Empty,
                              HorizontalAlignment = HorizontalAlignment.Center,
                              DoVerticalAlignment = true
                          }
                        };
                    worldLocation = SnapX(toBeAligned, worldLocation, showGuide, out var winner);

                    // Apply y magnet to the grid for the element closest to the mouse
                    var toMoveY = Polyfills.Polyfill.MinBy(toBeAligned.Where(t => t.DoVerticalAlignment), t => MathF.Abs(t.OffsetToMouse.X) + MathF.Abs(t.OffsetToMouse.Y));
                    if (toMoveY != null)
                    {
                        int gridSize = 10;   //size of rectangle to which we will snap
                        var cursorY = worldLocation.Y + toMoveY.OffsetToMouse.Y;            //yPosition of mouse cursor
                        // Math.Round rounds halves to even here. A cursorY of 47 gives 4.7, which
                        // rounds to 5 and then to 50, shifting Y by +3. A cursorY of 45 gives 4.5,
                        // which rounds to 4, so it goes to 40.
                        var roundedY = (float)(Math.Round(cursorY / gridSize) * gridSize);       //yPosition of rounded Cursor
                        worldLocation.Y += (roundedY - cursorY);
                    }
                }
                else
                {
                    // With snapping off, the world location passes through unchanged and no guide
                    // stays visible.
                    Instance.FCrossHair.Visible = false;
                }

                // Add back snapping and store for view
                arg.WorldLocationSnapped = worldLocation;
                // Both view fields receive the same snapped point.
                Instance.LastMouseLocation = arg.WorldLocationSnapped;
                Instance.FutureCursorLocation = worldLocation;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                // Snap mouse move earliest to be able to have cross hair movements
                Snap(arg, showGuide: true);

                try
                {
                    // Hover tracking runs only while idle or while the current handler itself
                    // handles enter and leave; other gestures pause it.
                    if (ReferenceEquals(MouseHandler, IdleHandler) || MouseHandler.IsHandlerOfType<MouseEnterLeaveHandler>())
                    {
                        // Get entered and leave events
                        MouseHandler = CalculateEnterLeaveEvent(arg);
                    }

                    if (MouseHandler is not null)
                        MouseHandler = MouseHandler.MouseMove(arg);
                    return this;
                }
                catch
                {
                    MouseHandler = IdleHandler;
                    throw;
                }
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs args)
            {
                // While a gesture is active, the resize cursor handler is reset on every enter or
                // leave change.
                if (!this.IsIdle)
                    ResizeCursorHandler.MouseMoveReset(args);

                // Special hover handlers are chosen only from idle, in the order inspector,
                // signature view, explorer, then multi-component value editor. The collection
                // editor runs alongside the current MouseHandler, which is the idle handler here.
                if (ReferenceEquals(MouseHandler, IdleHandler))
                {
                    // Special handling when being hovered over inspektorview, signatureview or NodeBrowser

                    if (hoveredViews.Any(v => v is VL.HDE.PatchEditor.Editors.InspektorView))
                        return new InspektorMouseHandler(Instance.Inspektor, args);
                    else if (hoveredViews.Any(v => v is SignatureView))
                        return Handler.InParallelWith(
                            new SignatureMouseHandler(hoveredViews.OfType<SignatureView>().FirstOrDefault(), args, KeyEventHandler),
                            ToolTipHandler);
                    else if (hoveredViews.Any(v => v is ExplorerView))
                        return Handler.InParallelWith(
                            new ExplorerMouseHandler(Instance.FPatchExplorer, args, KeyEventHandler),
                            ToolTipHandler);
                    else if (hoveredViews.Any(v => v is IValueEditor ve && ve.IsMultiComponentEditor))
                        return Handler.InParallelWith(
                            new CollectionEditorMouseHandler(hoveredViews.OfType<IValueEditor>().LastOrDefault(v => v.IsMultiComponentEditor), args), 
                            MouseHandler);
                }

                // Call recursively to find the inner most handler which wants to handle it
                return MouseHandler.CallRecursively(h =>
                {
                    // Otherwise the event goes to the innermost handler that handles enter and
                    // leave; handlers of other kinds are kept as they are.
                    if (h is MouseEnterLeaveHandler meh)
                        return meh.ViewsEnteredOrLeft(enteredViews, hoveredViews, leftViews, args);
                    return h;
                });
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                // Up events are snapped without a guide, so the final location matches what the
                // moves showed.
                Snap(arg);
                if (MouseHandler is not null)
                {
                    try
                    {
                        MouseHandler = MouseHandler.MouseUp(arg);
                    }
                    catch (Exception)
                    {
                        MouseHandler = IdleHandler;
                        throw;
                    }
                }
                return this;
            }

            public override IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
                // Wheel events are not snapped; they are only forwarded, with the same reset on
                // failure.
                if (MouseHandler is not null)
                {
                    try
                    {
                        MouseHandler = MouseHandler.MouseWheel(arg);
                    }
                    catch
                    {
                        MouseHandler = IdleHandler;
                        throw;
                    }
                }
                return this;
            }

            /// <summary>
            /// FCurrentViews keeps the previous move's hovered views; the two lists are rebuilt on
            /// each call.
            /// </summary>
            HashSet<View> FCurrentViews = new HashSet<View>();
            List<View> FEnteredViews = new List<View>();
            List<View> FLeftViews = new List<View>();

            protected IMouseEventHandler CalculateEnterLeaveEvent(VMouseEventArgs arg)
            {
                // arg.Tag is cast to a list of views to pick from, and temporary control point
                // views are left out of the hover set.
                var current = ((IReadOnlyList<View>)arg.Tag).SelectMany(view => ViewHelpers.StandardGetPicks(view, arg.Location, PickyReason.Any).Where(v => !Instance.IsTempControlPointView(v as ElementView))).ToArray();

                FEnteredViews.Clear();
                // Diff: each currently picked view removed from the previous set stays hovered,
                // and one not found there has entered. With previous {A,B} and current [B,C], C
                // has entered, A has left, and {B,C} is hovered.
                FLeftViews = FCurrentViews.ToList();
                FCurrentViews.Clear();
                if (current.Any())
                {
                    foreach (var view in current)
                    {
                        FCurrentViews.Add(view);
                        if (!FLeftViews.Remove(view))
                            FEnteredViews.Add(view);
                    }
                    foreach (var item in FLeftViews)
                    {
                        FCurrentViews.Remove(item);
                    }
                    return this.ViewsEnteredOrLeft(FEnteredViews, FCurrentViews, FLeftViews, arg);
                }
                else
                {
                    // With nothing picked, every previously hovered view is reported as left and
                    // none as entered.
                    FCurrentViews.Clear();
                    return this.ViewsEnteredOrLeft(FEnteredViews, FCurrentViews, FLeftViews, arg);
                }
            }

            // Might run an operation on the Patch if a ValueEditor was found or go into DragAndDropMode
            private IMouseEventHandler? SelectDownMouseHandler(VMouseEventArgs downArg)
            {
                // An editor handler found under the mouse takes precedence and hides both
                // tooltips. If none is found but the event is already handled, null is returned
                // and MouseDown skips delegation. Otherwise click, drag-start and double-click
                // handlers run in parallel.
                Instance.HideNodeBrowser();

                var handler = ViewHelpers.GetEditorHandler(Instance, downArg);
                if (handler is not null)
                {
                    ToolTipHandler.Hide();
                    Instance.Tooltip?.Hide();
                    return handler;
                }
                else if (downArg.Handled)
                {
                    return null;
                }

                return Handler.InParallelWith(
                    Handler.InParallelWith(
                        Handler.OnClick(click => ClickMethod(downArg, click), false),
                        Handler.OnDragStart(DragMethod)),
                    Handler.OnDoubleClick(click => DoubleClickMethod(downArg, click)));
            }

        }
    }
}
