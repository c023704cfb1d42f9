/*
 * Keeps the canvas editor's cursor in step with what is under the pointer. It shows resize arrows
 * over resizable views, a hand over hyperlink pads or while space-to-pan is held, and otherwise
 * the prior or default cursor. MouseMove takes the hovered view from the tooltip handler or the
 * standard picks, takes the first resize pick, and then chooses a cursor. For region and overlay
 * views the cursor is stored in FFutureCursor and only applied by a one-shot 250 ms timer tick,
 * while node and pad resizes set the cursor at once. Cursors in IsOurCursor's set fall back to
 * Default on the next move, so cursors set elsewhere are left as they are.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Model;
using VL.UI.Core;
using Timer = System.Windows.Forms.Timer;

namespace VL.Lang.View
{
    internal partial class CanvasView : CompoundView
    {
        /// <summary>
        /// Implements the mouse handler interface only to give cursor feedback. Its MouseDown,
        /// MouseUp and MouseWheel do nothing and return null.
        /// </summary>
        private class CursorMouseHandler : IMouseEventHandler, IDisposable
        {
            private CanvasView Instance;
            /// <summary>
            /// Delay timer for region and overlay resize cursors. It is started when the resize
            /// pick changes and stops itself after one tick.
            /// </summary>
            private Timer FTimer;
            /// <summary>
            /// Last resize pick. MouseMove compares against it to detect a change, and the timer
            /// reads it before applying the cursor.
            /// </summary>
            private ModelView FResizePick;
            private Cursor FFutureCursor;

            public CursorMouseHandler(CanvasView instance)
            {
                this.Instance = instance;
                this.FTimer = new Timer();
                FTimer.Interval = 250;
                FTimer.Tick += FTimer_Tick;
            }

            /// <summary>
            /// Applies the pending cursor only if the remembered pick is still a region or overlay
            /// view, then stops, so each start causes at most one cursor change.
            /// </summary>
            private void FTimer_Tick(object sender, EventArgs e)
            {
                if (FResizePick != null)
                {
                    if (FResizePick is RegionView || FResizePick is OverlayView)
                    {
                        Cursor = FFutureCursor;
                    }
                }
                FTimer.Stop();
            }

            private Cursor Cursor 
            {
                get { return Instance.CanvasEditor.Cursor; }
                set { Instance.CanvasEditor.Cursor = value; }
            }


            public IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                return null;
            }

            // this method categorises whether the cursor not staying the same would have been affected by other objects setting the cursor
            // e.g. did the cursor we set get changed to something different
            private static bool IsOurCursor(Cursor cursor)
            {
                return cursor == Cursors.SizeWE 
                    || cursor == Cursors.SizeNWSE
                    || cursor == Cursors.SizeAll
                    || cursor == Cursors.SizeNS 
                    || cursor == Cursors.SizeNESW
                    || cursor == Cursors.Hand;
            }



            public IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                // Reset Cursor - if we modified it, otherwise leave it alone.
                var oc = Cursor;
                // A cursor from IsOurCursor's set counts as ours and falls back to Default; any
                // other cursor is kept as the baseline.
                Cursor originalCursor = IsOurCursor(oc) ? Cursors.Default : oc;
                var tagList = arg.Tag;

                // The tooltip's current view takes precedence. Otherwise the first standard pick
                // that is a patch-cast view but not a PatchView is used.
                var hit = Instance.ToolTipHandler.CurrentView as ModelView;
                if (hit == null)
                    hit = ViewHelpers.StandardPicks(arg)
                          .OfType<IPatchCastView>()
                          .Where(ev => !(ev is PatchView))
                          .FirstOrDefault() as ModelView;

                ModelView standardPick = hit;
                ModelView resizePick = ViewHelpers.ResizePicks(arg).FirstOrDefault();

                // Resize handling applies only when nothing else is hit or when the hit view is
                // the resize target itself.
                if (standardPick == null || standardPick == resizePick)
                {
                    // nothing underneath the mouse - just set the needed cursor to the resizeView under the mouse, if any
                    if (resizePick != null)
                    {
                        // The timer is started only when the resize pick changes.
                        if (resizePick != FResizePick)
                        {
                            FTimer.Start();
                        }
                        FResizePick = resizePick;

                        if (FResizePick is RegionView || FResizePick is OverlayView)
                        {

                            ResizeHorizontal horiz;
                            ResizeVertical verti;
                            PointF worldLocation = Instance.ToWorldSpace(arg.Location, FResizePick.IsInViewSpace);
                            PointF pivot;
                            FResizePick.GetBorders(worldLocation, out horiz, out verti, out pivot);

                            // No horizontal resize means a top or bottom border and gives the
                            // vertical arrow, and no vertical resize gives the horizontal arrow.
                            // For corners, top-left and bottom-right get NWSE, and top-right and
                            // bottom-left get NESW.
                            if (horiz == ResizeHorizontal.No)
                            {
                                FFutureCursor = Cursors.SizeNS;
                            }
                            else if (verti == ResizeVertical.No)
                            {
                                FFutureCursor = Cursors.SizeWE;
                            }
                            else if (horiz == ResizeHorizontal.Left)
                            {
                                if (verti == ResizeVertical.Top)
                                {
                                    FFutureCursor = Cursors.SizeNWSE;
                                }
                                else
                                {
                                    FFutureCursor = Cursors.SizeNESW;
                                }
                            }
                            else if (verti == ResizeVertical.Top)
                            {
                                FFutureCursor = Cursors.SizeNESW;
                            }
                            else
                            {
                                FFutureCursor = Cursors.SizeNWSE;
                            }

                            // the cursor gets applied by the timer
                            return null;
                        }
                        else if (FResizePick is NodeView)
                        {
                            // Node resize picks get the horizontal arrow and pad resize picks the
                            // diagonal one, and both are applied without the timer delay.
                            originalCursor = Cursors.SizeWE;
                        }
                        else if (FResizePick is PadView)
                        {
                            originalCursor = Cursors.SizeNWSE;
                        }

                        if (originalCursor != Cursor)
                        {
                            Cursor = originalCursor;
                        }

                        // Short-circuit
                        return null;
                    }
                }

                // We can safely assume that we are not in a resize situation.
                resizePick = standardPick;

                // For general cursor setting
                if (((resizePick as PadView)?.Pad.IsHyperLink ?? false) == true)
                {
                    // Hyperlink pads show a hand; space-to-pan, checked next, can also set it.
                    originalCursor = Cursors.Hand;
                }

                // Check for pan space behavior ( overrides hyperlinks )
                if (SettingsManager.Settings.PressSpaceToPan.Value && Instance.KeyEventHandler.IsPressed(VL.Lib.IO.Keys.Space))
                {
                    originalCursor = Cursors.Hand;
                }
                else
                {
                    if (resizePick == null)
                    {
                        // The resize pick is cleared only when nothing is hit and space-to-pan is
                        // not active, so a later timer tick will not apply a resize cursor for a
                        // view that has been left.
                        FResizePick = null;
                    }
                }

                // The cursor is written only when it actually differs.
                if (originalCursor != Cursor)
                {
                    Cursor = originalCursor;
                }
                return null;
            }

            /// <summary>
            /// Works like the start of MouseMove, but always clears the resize pick, so a pending
            /// timer tick does nothing.
            /// </summary>
            public void MouseMoveReset(VMouseEventArgs arg)
            {
                // Reset Cursor - if we modified it, otherwise leave it alone.
                var oc = Cursor;
                Cursor originalCursor = IsOurCursor(oc) ? Cursors.Default : oc;

                FResizePick = null;
                if (originalCursor != Cursor)
                {
                    Cursor = originalCursor;
                }
            }

            public IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                return null;
            }

            public IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
                return null;
            }

            public void Dispose()
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
