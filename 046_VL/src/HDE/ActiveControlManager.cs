/*
 * Routes pointer and keyboard notifications from two observable streams to a set of interactive
 * rectangles, and tracks which one is pressed, hovered and focused. Callers first supply the
 * top-level areas and the streams. Each pointer event hit-tests the enabled, visible areas and
 * forwards the event to the first one that contains the point. Key presses and key-downs go only
 * to the focused area, and arrow keys first move focus to the nearest enabled area in that
 * direction. Every handler ends by calling the invalidate action passed to the constructor, so the
 * host redraws after each event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using FENROLIO.Utils.IO;
using VL.Core.Properties;
using VL.Lib.Graphics.Drawing;
using System.Drawing;
using System.Windows.Forms;

namespace VL.HDE
{
    public class ActiveControlManager : IDisposable
    {
        //mmh alle interactive controls .. respond to events like mousedown ..
        //keypressed ob der besitzer des keyinput ist .. 
        public IInteractionRect mouseDownArea;
        public IInteractionRect mouseOverArea;
        public IInteractionRect focusedArea;

        PointF MousePos = new PointF();

        IDisposable s_kpress, s_kdown, s_mdown, s_mup, s_mmove;
        Action InvalidateAction;

        /// <summary>
        /// Top-level areas. The setter replaces null with an empty sequence, so the derived queries
        /// below never enumerate null.
        /// </summary>
        IEnumerable<IInteractionRect> FInteractionAreas = Enumerable.Empty<IInteractionRect>();

        public ActiveControlManager(Action invalidateAction)
        {
            this.InvalidateAction = invalidateAction;
        }

        public void Dispose()
        {
            // Setting the properties to null disposes the subscriptions made in the setters.
            MouseNotifications = null;
            KeyNotifications = null;
        }

        public IEnumerable<IInteractionRect> InteractionAreas
        {
            get { return FInteractionAreas; }
            // After the areas are swapped, the current focus is checked again. A focused area that
            // is no longer visible hands focus to the nearest enabled area.
            set
            {
                value = value ?? Enumerable.Empty<IInteractionRect>();
                FInteractionAreas = value;
                SwitchToNextVisible(this.focusedArea);
            }
        }

        public virtual IEnumerable<IInteractionRect> AllInteractionAreas
        {
            // Flattens one level: each top-level area contributes its own InteractionAreas list,
            // so a top-level area is hit-tested only if it lists itself there. Enumeration order
            // decides which area wins when several contain the pointer.
            get { return InteractionAreas.SelectMany(i => i.InteractionAreas); }
        }

        //you would not want to call this a lot of times as it is recursive and collects each time new
        public virtual IEnumerable<IInteractionRect> AllEnabledAreas
        {
            get { return AllInteractionAreas.Where(i => i.Enabled && i.Visible); }
        }

        public IEnumerable<IInteractionRect> AllVisibleInteractionAreas
        {
            get { return AllInteractionAreas.Where(i => i.Visible); }
        }

        IObservable<MouseNotification> FMouseNotifications;

        public IObservable<MouseNotification> MouseNotifications
        {
            get { return FMouseNotifications; }
            set
            {
                // Assigning the same stream does nothing. Otherwise the old subscriptions are
                // disposed before the new ones are made, so no handler fires twice. Assigning null
                // only unsubscribes, which is how Dispose detaches.
                if (value != FMouseNotifications)
                {
                    if (FMouseNotifications != null)
                    {
                        s_mdown.Dispose();
                        s_mup.Dispose();
                        s_mmove.Dispose();
                    }

                    FMouseNotifications = value;

                    if (FMouseNotifications != null)
                    {
                        s_mdown = FMouseNotifications.OfType<MouseDownNotification>().Subscribe(OnMouseDown);
                        s_mup = FMouseNotifications.OfType<MouseUpNotification>().Subscribe(OnMouseUp);
                        s_mmove = FMouseNotifications.OfType<MouseMoveNotification>().Subscribe(OnMouseMove);
                    }
                }
            }
        }

        IObservable<KeyNotification> FKeyNotifications;

        public IObservable<KeyNotification> KeyNotifications
        {
            get { return FKeyNotifications; }
            set
            {
                if (value != FKeyNotifications)
                {
                    if (FKeyNotifications != null)
                    {
                        s_kpress.Dispose();
                        s_kdown.Dispose();
                    }

                    FKeyNotifications = value;

                    if (FKeyNotifications != null)
                    {
                        s_kpress = FKeyNotifications.OfType<KeyPressNotification>().Subscribe(OnKeyPress);
                        s_kdown = FKeyNotifications.OfType<KeyDownNotification>().Subscribe(OnKeyDown);
                    }
                }
            }
        }

        /// <summary>
        /// If r exists but is no longer visible, focus moves to the enabled area whose center is
        /// closest to r's center, or to nothing if none is enabled. If r is still visible it stays
        /// focused. If r is null, the first visible area is focused.
        /// </summary>
        private void SwitchToNextVisible(IInteractionRect r)
        {
            var ar = AllVisibleInteractionAreas.ToList();

            if (r != null && AllVisibleInteractionAreas.Contains(r) == false)
            {
                //take closest
                Focus(FindNearest(r.InteractionRect.Center()));
            }
            else
            {
                //focus next, if null take first                  
                Focus(r ?? ar.FirstOrDefault());
            }
        }

        private IInteractionRect FindNearest(PointF pos)
        {
            float mini = float.PositiveInfinity;
            IInteractionRect newFocus = null;

            foreach (var a in AllEnabledAreas)
            {
                var d = a.InteractionRect.Center().Minus(pos);
                // Manhattan distance between centers, e.g. d = (3, -4) gives l = 7. The strict
                // comparison below means that on a tie the area enumerated first is kept.
                var l = Math.Abs(d.X) + Math.Abs(d.Y);

                if (l < mini)
                {
                    newFocus = a;
                    mini = l;
                }
            }
            return newFocus;
        }

        protected void OnKeyPress(KeyPressNotification e)
        {
            if (focusedArea != null)
                focusedArea.TextInput(e);

            InvalidateAction();
        }

        protected void OnKeyDown(KeyDownNotification e)
        {
            if (focusedArea != null)
            {
                // Example: with the focused center at (10,10), an area centered at (10,4) has d =
                // (0,-6) and l = 6, and one at (30,10) has d = (20,0) and l = 20. Up picks the
                // first and Right the second. The focused area itself has d = (0,0) and never
                // passes the strict direction test.
                if (e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Right || e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    //step into a direction

                    float mini = float.PositiveInfinity;
                    IInteractionRect newFocus = null;

                    var p = focusedArea.InteractionRect.Center();

                    foreach (var a in AllEnabledAreas)
                    {
                        var d = a.InteractionRect.Center().Minus(p);
                        var l = Math.Abs(d.X) + Math.Abs(d.Y);

                        if (l < mini)
                        {
                            // Only candidates lying strictly in the pressed direction qualify: Up
                            // needs d.Y < 0 (screen Y grows downward), Down needs d.Y > 0, Left
                            // needs d.X < 0 and Right needs d.X > 0.
                            if
                                (
                                    (((e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
                                    ? (e.KeyCode == System.Windows.Forms.Keys.Up) ? d.Y < 0 : d.Y > 0
                                    : (e.KeyCode == System.Windows.Forms.Keys.Left) ? d.X < 0 : d.X > 0))
                                )
                            {
                                newFocus = a;
                                mini = l;
                            }
                        }
                    }

                    // With no candidate in that direction focus stays put, but the key is still
                    // marked handled.
                    if (newFocus != null)
                        Focus(newFocus);

                    e.Handled = true;
                }

                // Runs after the navigation above, so when an arrow key moved focus, the newly
                // focused area receives this key-down.
                focusedArea.KeyDown(7, e);
            }
            InvalidateAction();
        }

        public void Focus(IInteractionRect area)
        {
            // The old area gets UnFocus before the field changes, and the new one gets Focus after
            // it. Re-focusing the current area calls neither.
            if (area != focusedArea)
            {
                if (focusedArea != null)
                {
                    focusedArea.UnFocus();
                }

                focusedArea = area;

                if (focusedArea != null)
                {
                    area.Focus();
                }
            }
        }

        public void MouseOver(IInteractionRect area, PointF p)
        {
            // Leave fires on the previous area before Enter fires on the new one. Both receive the
            // same point. Moving within one area triggers neither.
            if (area != mouseOverArea)
            {
                if (mouseOverArea != null)
                    mouseOverArea.MouseLeave(p);

                mouseOverArea = area;

                if (mouseOverArea != null)
                    mouseOverArea.MouseEnter(p);
            }
        }

        protected void OnMouseDown(MouseDownNotification e)
        {
            // The position is converted with DIP() before hit-testing, so interaction rectangles
            // are compared in that converted space.
            var p = e.Position.DIP();

            var na = AllEnabledAreas.Where(a => a.InteractionRect.Contains(p)).FirstOrDefault();

            // Assigned even when nothing was hit, so a press on empty space clears the pending
            // click target.
            mouseDownArea = na;

            if (na != null)
            {
                na.MouseDown(p);

                if (na.CanBeFocused)
                {
                    Focus(na);
                }
            }
            InvalidateAction();
        }

        protected void OnMouseUp(MouseUpNotification e)
        {
            var p = e.Position.DIP();

            var na = AllEnabledAreas.Where(a => a.InteractionRect.Contains(p)).FirstOrDefault();

            if (na != null)
            {
                na.MouseUp(p);
                // A click fires only when the release lands on the same area that received the
                // most recent press. Pressing on one area and releasing on another gives MouseUp
                // but no click.
                if (mouseDownArea == na)
                {
                    na.MouseClick(7, (PointF)p);
                }
            }

            InvalidateAction();
        }

        protected void OnMouseMove(MouseMoveNotification e)
        {
            var p = e.Position.DIP();

            MousePos = p;

            var na = AllEnabledAreas.Where(a => a.InteractionRect.Contains(p)).FirstOrDefault();

            // Hover state is updated before MouseMove, so an area always sees MouseEnter before
            // its first MouseMove.
            MouseOver(na, p);

            if (mouseOverArea != null)
            {
                mouseOverArea.MouseMove(p);
            }

            InvalidateAction();
        }

        /// <summary>
        /// Re-runs the visibility check on the current focus, for when areas change visibility
        /// without InteractionAreas being reassigned.
        /// </summary>
        public void UpdateFocusedArea()
        {
            SwitchToNextVisible(focusedArea);
        }
    }

    public delegate void ButtonClickDelegate(Button sender, object state);
}
