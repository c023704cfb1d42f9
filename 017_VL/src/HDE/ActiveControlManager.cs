/*
 * Routes mouse and key notifications from observable streams to a set of interaction rectangles,
 * and tracks which one is pressed, hovered and focused. Callers assign InteractionAreas to supply
 * the rectangles and assign MouseNotifications and KeyNotifications to subscribe; each setter
 * replaces the earlier subscriptions. Mouse positions are converted to world coordinates through
 * the main control, and hit tests pick the first enabled, visible area containing the point. Focus
 * is kept on a visible area whenever the area set changes, and every input handler ends by calling
 * the invalidate action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using Stride.Core.Mathematics;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO.Notifications;

namespace VL.HDE
{

    public class ActiveControlManager : IDisposable
    {
        /// <summary>
        /// Must be a Renderer: each mouse handler casts it and dereferences the result, so any
        /// other control type fails on the first mouse event.
        /// </summary>
        readonly Control mainControl;

        /// <summary>
        /// Invoked at the end of every key and mouse handler, whether or not any area reacted.
        /// </summary>
        Action InvalidateAction;


        public ActiveControlManager(Action invalidateAction, Control mainControl)
        {
            InvalidateAction = invalidateAction;
            this.mainControl = mainControl;
        }

        public void Dispose()
        {
            // Assigning null goes through the setters, which dispose the live subscriptions.
            MouseNotifications = null;
            KeyNotifications = null;
        }

        /// <summary>
        /// Area under the pointer at the last mouse down, stored even when null; mouse up compares
        /// against it to decide whether a click happened.
        /// </summary>
        public IInteractionRect? mouseDownArea;
        public IInteractionRect? mouseOverArea;

        public IInteractionRect? focusedArea;

        IEnumerable<IInteractionRect> FInteractionAreas = Enumerable.Empty<IInteractionRect>();
        public IEnumerable<IInteractionRect> InteractionAreas
        {
            get { return FInteractionAreas; }
            set
            {
                // A null assignment becomes an empty sequence, so the derived area properties
                // never enumerate null.
                FInteractionAreas = value ?? Enumerable.Empty<IInteractionRect>();
                // Focus is re-checked against the new area set before any further input arrives.
                SwitchToNextVisible(focusedArea);
            }
        }

        /// <summary>
        /// Flattens each top-level entry's nested areas, re-evaluated on each access; this order
        /// decides which of several overlapping areas wins a hit test.
        /// </summary>
        public virtual IEnumerable<IInteractionRect> AllInteractionAreas => InteractionAreas.SelectMany(i => i.InteractionAreas);

        public virtual IEnumerable<IInteractionRect> AllEnabledAreas => AllInteractionAreas.Where(i => i.Enabled && i.Visible);

        public IEnumerable<IInteractionRect> AllVisibleInteractionAreas => AllInteractionAreas.Where(i => i.Visible);

        Vector2 MousePos;


        /// <summary>
        /// Held so the setters can dispose the old subscriptions before subscribing to a new
        /// stream.
        /// </summary>
        IDisposable? s_kpress, s_kdown;
        IDisposable? s_mdown, s_mup, s_mmove;
        IObservable<MouseNotification>? FMouseNotifications;

        public IObservable<MouseNotification>? MouseNotifications
        {
            get { return FMouseNotifications; }
            set
            {
                // Assigning the same stream instance again keeps the existing subscriptions.
                if (!ReferenceEquals(value, FMouseNotifications))
                {
                    // The subscriptions exist whenever the previous stream was non-null, because
                    // they are created together with it.
                    if (FMouseNotifications != null)
                    {
                        s_mdown!.Dispose();
                        s_mup!.Dispose();
                        s_mmove!.Dispose();
                    }
                    FMouseNotifications = value;
                    if (FMouseNotifications != null)
                    {
                        // One stream is split by notification type into separate handlers.
                        s_mdown = value!.OfType<MouseDownNotification>().Subscribe(OnMouseDown);
                        s_mup = value!.OfType<MouseUpNotification>().Subscribe(OnMouseUp);
                        s_mmove = value!.OfType<MouseMoveNotification>().Subscribe(OnMouseMove);
                    }
                }
            }
        }

        IObservable<KeyNotification>? FKeyNotifications;

        public IObservable<KeyNotification>? KeyNotifications
        {
            get { return FKeyNotifications; }
            set
            {
                if (!ReferenceEquals(value, FKeyNotifications))
                {
                    if (FKeyNotifications != null)
                    {
                        s_kpress!.Dispose();
                        s_kdown!.Dispose();
                    }
                    FKeyNotifications = value;
                    if (FKeyNotifications != null)
                    {
                        s_kpress = (value?.OfType<KeyPressNotification>()).Subscribe(OnKeyPress);
                        s_kdown = value!.OfType<KeyDownNotification>().Subscribe(OnKeyDown);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps focus on r while r is visible, even if disabled; if r has become invisible, focus
        /// moves to the enabled area whose center is nearest r's center; if r is null, the first
        /// visible area is focused, or none when nothing is visible.
        /// </summary>
        void SwitchToNextVisible(IInteractionRect? r)
        {
            var allVisibles = AllVisibleInteractionAreas.ToList();

            if (r is not null && !AllVisibleInteractionAreas.Contains(r))
            {
                Focus(FindNearest(r.InteractionRect.Center));
            }
            else
            {
                Focus(r ?? allVisibles.FirstOrDefault());
            }
        }

        /// <summary>
        /// Uses Manhattan distance and keeps the first area on ties; returns null when no area is
        /// enabled. Example: for pos (0,0), centers (3,4) and (5,1) give 7 and 6, so the second is
        /// chosen.
        /// </summary>
        IInteractionRect? FindNearest(Vector2 pos)
        {
            var value = float.PositiveInfinity;
            IInteractionRect? result = default;
            foreach (var area in AllEnabledAreas)
            {
                var delta = area.InteractionRect.Center - pos;
                var dist = Math.Abs(delta.X) + Math.Abs(delta.Y);
                if (dist < value)
                {
                    result = area;
                    value = dist;
                }
            }
            return result;
        }

        protected void OnKeyPress(KeyPressNotification e)
        {
            // Text goes only to the focused area; without focus it is dropped, but a redraw is
            // still requested.
            focusedArea?.TextInput(e);
            InvalidateAction();
        }

        protected void OnKeyDown(KeyDownNotification e)
        {
            if (focusedArea is not null)
            {
                // Handle arrow keys
                if (e.KeyCode == Lib.IO.Keys.Left || e.KeyCode == Lib.IO.Keys.Up || e.KeyCode == Lib.IO.Keys.Right || e.KeyCode == Lib.IO.Keys.Down)
                {
                    // Arrow navigation picks the nearest enabled area by Manhattan distance whose
                    // center lies strictly in the arrow's direction on that axis; the other axis
                    // is not limited. Example: focus center (10,10), Right: (30,50) has delta
                    // (20,40), distance 60, valid; (5,12) has delta.X -5, invalid. The focused
                    // area itself has delta zero and never qualifies.
                    var bestValue = float.PositiveInfinity;
                    IInteractionRect? bestOne = default;
                    var p = focusedArea.InteractionRect.Center;
                    foreach (var area in AllEnabledAreas)
                    {
                        var delta = area.InteractionRect.Center - p;
                        var dist = Math.Abs(delta.X) + Math.Abs(delta.Y);
                        if (dist < bestValue)
                        {
                            var valid = (e.KeyCode == Lib.IO.Keys.Up || e.KeyCode == Lib.IO.Keys.Down)
                                ? (e.KeyCode == Lib.IO.Keys.Up ? delta.Y < 0 : delta.Y > 0)
                                : (e.KeyCode == Lib.IO.Keys.Left ? delta.X < 0 : delta.X > 0);
                            if (valid)
                            {
                                bestOne = area;
                                bestValue = dist;
                            }
                        }
                    }
                    // With no candidate in that direction, focus stays where it was.
                    if (bestOne is not null)
                    {
                        // After this, focusedArea is the newly chosen area, so the key forwarded
                        // below reaches it rather than the previous one.
                        Focus(bestOne);
                    }
                }

                // Always forward the arrow keys so that the tab control 
                // can switch tabs as well
                focusedArea.KeyDown(7, e);
            }
            InvalidateAction();
        }

        /// <summary>
        /// The old area is unfocused before the new one is focused; passing the current area does
        /// nothing, and null clears focus.
        /// </summary>
        public void Focus(IInteractionRect? area)
        {
            if (!ReferenceEquals(area, focusedArea))
            {
                focusedArea?.UnFocus();
                focusedArea = area;
                if (focusedArea is not null)
                {
                    area!.Focus();
                }
            }
        }

        /// <summary>
        /// MouseLeave on the old area runs before MouseEnter on the new one, both with the same
        /// point.
        /// </summary>
        public void MouseOver(IInteractionRect? area, Vector2 p)
        {
            if (!ReferenceEquals(area, mouseOverArea))
            {
                mouseOverArea?.MouseLeave(p);
                mouseOverArea = area;
                mouseOverArea?.MouseEnter(p);
            }
        }

        protected void OnMouseDown(MouseDownNotification e)
        {
            // Device coordinates are converted to world coordinates, the space the interaction
            // rectangles use.
            var p = (mainControl as Renderer)!.DeviceToWorld(e.Position);
            var area = AllEnabledAreas.Where((a) => a.InteractionRect.Contains(p)).FirstOrDefault();
            // Stored even when nothing was hit, so a later release over an area does not count as
            // a click.
            mouseDownArea = area;
            if (area is not null)
            {
                area.MouseDown(p);
                // Areas that cannot take focus receive the press but leave the current focus
                // unchanged.
                if (area.CanBeFocused)
                    Focus(area);
            }
            InvalidateAction();
        }

        protected void OnMouseUp(MouseUpNotification e)
        {
            var p = (mainControl as Renderer)!.DeviceToWorld(e.Position);
            // MouseUp goes to the area under the pointer at release, which can differ from the
            // pressed area.
            var area = AllEnabledAreas.Where((a) => a.InteractionRect.Contains(p)).FirstOrDefault();
            if (area is not null)
            {
                area.MouseUp(p);
                // A click needs both press and release over the same area instance.
                if (ReferenceEquals(mouseDownArea, area))
                    area.MouseClick(7, p);
            }
            InvalidateAction();
        }

        protected void OnMouseMove(MouseMoveNotification e)
        {
            var p = (mainControl as Renderer)!.DeviceToWorld(e.Position);
            MousePos = p;
            var area = AllEnabledAreas.Where((a) => a.InteractionRect.Contains(p)).FirstOrDefault();
            // Enter and leave are raised before the move is delivered to the hovered area.
            MouseOver(area, p);
            mouseOverArea?.MouseMove(p);
            // The focused area also receives moves when the pointer is elsewhere, but not twice
            // when it is the hovered area.
            if (!ReferenceEquals(mouseOverArea, focusedArea))
                focusedArea?.MouseMove(p);
            InvalidateAction();
        }

        /// <summary>
        /// Lets callers re-check focus after visibility changes that do not reassign
        /// InteractionAreas.
        /// </summary>
        public void UpdateFocusedArea()
        {
            SwitchToNextVisible(focusedArea);
        }
    }
}
