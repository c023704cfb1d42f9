/*
 * Opens a temporary value editor on top of a pin when the pin is clicked or dragged, then forwards
 * later mouse events to the editor's own input handler until that handler ends. Depending on the
 * value type, the triggering event is rewritten as a left double click, or turned into an
 * immediate press and release, before it reaches the editor. Committed value changes are written
 * into the pin and made current patch-only without saving; transient changes update the document
 * only. Discarding restores the pin value captured at construction. Cancel unsubscribes and
 * disposes the editor and marks the handler so that it launches no new editor.
 */
using System;
using System.Collections.Immutable;
using VL.Core;
using System.Windows.Forms;
using VL.Lib.IO;
using VL.Model;
using System.Runtime.CompilerServices;
using System.Drawing;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lang.PublicAPI;
using static VL.Model.ElementExtensions;
using static VL.Model.ModelExtensions;
using static VL.Core.Viewer.Styles;
using WeifenLuo.WinFormsUI.Docking;
using Path = VL.Lib.IO.Path;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        class PinEditorMouseHandler : MouseHandlerBase<CanvasView>
        {
            PinView FPinView;
            IValueEditor FPinEditor;
            readonly Type FPinType;
            IMouseEventHandler FEditorHandler;
            CompileTimeValue FInitialPinValue;
            bool FCancelled;

            public PinEditorMouseHandler(CanvasView view, PinView pinView, VMouseEventArgs initial, IPinSymbol pinSymbol) : base(view, initial, true)
            {
                FPinView = pinView;
                // Null when the pin has no constant type; MouseDown then declines to handle the
                // press.
                FPinType = FPinView.LiveElement.Info.ConstantType?.ToClrType();

                // Kept so HandlePinEditorValueDiscarded can put the original value back.
                FInitialPinValue = (FPinView.Pin as DataHub).Value;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // Before an editor is open, the press is only accepted when an editor exists for
                // the type and the handler is not cancelled; returning this lets the following
                // click or drag reach this handler.
                if (FEditorHandler is null)
                {
                    if (FPinType is not null && EditorFactory.HasEditor(FPinType, false) && !FCancelled)
                        return this;
                    return null;
                }

                // A sub-view of the editor under the pointer gets the press first, and control
                // comes back to this handler when that sub-handler finishes.
                var editorHandler = (FPinEditor as View)?.GetHandlerForPosition(arg);
                if (editorHandler != null)
                    return editorHandler.MouseDown(arg).ContinueWith(this);

                // When the editor's handler ends, Cancel closes the editor.
                FEditorHandler = FEditorHandler.MouseDown(arg).EndWith(_ => Cancel());
                
                if (FEditorHandler != null)
                    return this;
                else
                    return null;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                if (FEditorHandler is null)
                    return base.MouseUp(arg);

                // Once the editor's handler returns null, this handler ends as well.
                FEditorHandler = FEditorHandler.MouseUp(arg);
                if (FEditorHandler != null)
                    return this;
                else
                    return null;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                if (FEditorHandler is null)
                    return base.MouseMove(arg);

                FEditorHandler = FEditorHandler.MouseMove(arg);
                if (FEditorHandler != null)
                    return this;
                else
                    return null;
            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // After Cancel no new editor is launched by dragging.
                if (FCancelled)
                    return null;

                // A new editor is created on each drag call that reaches this point.
                LaunchPinEditor(false);
                if (FPinEditor is null)
                {
                    FEditorHandler = null;
                    return null;
                }                

                var type = FPinEditor.InnerType;
                // For text-like types the drag event is rewritten as a left double click before
                // the input handler is requested.
                if (type == typeof(string) || type == typeof(char) || type == typeof(Path))
                {
                    arg.Button = VL.Lib.IO.MouseButtons.Left;
                    arg.Clicks = 2;
                }

                var handler = FPinEditor?.GetInputHandler(arg);
                if (handler is null)
                    return null;

                // Enum types get a single press and release straight away.
                if (IsEnumType(type))
                {
                    arg.Clicks = 1;
                    handler = handler.MouseDown(arg).MouseUp(arg);
                }
                else if (IsMultiComponentEditor)
				{
                    // Multi-component editors receive the press at the editor body's location,
                    // converted to view space, instead of at the pointer.
                    var globalPosition = FPinEditor.Body.GlobalBounds.Location;
                    var position = Instance.ToViewSpace(globalPosition);
                    var args = new VMouseEventArgs(arg.Button, arg.Clicks, position.X, position.Y, globalPosition.X, globalPosition.Y, arg.AltKey, arg.ShiftKey, arg.CtrlKey, arg.WheelDelta, arg.Handled, arg.UserID);
                    handler = handler.MouseDown(args);
                }
                else if (type != typeof(string) && type != typeof(char) && type != typeof(Path))
                {
                    handler = handler.MouseDown(arg);
                }

                // Whatever handler results, the editor is closed when it finishes.
                FEditorHandler = handler.EndWith(_ => Cancel());
                if (FEditorHandler != null)
                    return this;
                else
                    return null;
            }

            public override IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
                (FPinEditor as View)?.OnMouseWheel(arg);
                // The wheel goes to both the editor view and its current handler, and this handler
                // always stays active.
                FEditorHandler?.MouseWheel(arg);
                return this;
            }

            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                // Returning this keeps the handler, and with it the editor, active after the drag
                // ends.
                return this;
            }

            protected override IMouseEventHandler MouseClick(VMouseEventArgs arg)
            {
                LaunchPinEditor(true);
                if (FPinEditor is null)
                {
                    FEditorHandler = null;
                    return null;
                }

                var type = FPinEditor.InnerType;
                // For these types the click is rewritten as a left double click before the input
                // handler is requested.
                if (type.IsReal() || type.IsInteger() || type == typeof(string) || type == typeof(char) || type == typeof(Stride.Core.Mathematics.Color4))
                {
                    arg.Button = VL.Lib.IO.MouseButtons.Left;
                    arg.Clicks = 2;
                }

                var handler = FPinEditor.GetInputHandler(arg);
                // Enums, bools and paths get an immediate press and release, the same as a
                // completed click.
                if (IsEnumType(type) || type == typeof(bool) || type == typeof(Path))
                    handler = handler.MouseDown(arg).MouseUp(arg);

                FEditorHandler = handler;

                if (FEditorHandler != null)
                    return this;
                else
                    return null;
            }

            static bool IsEnumType(Type type)
            {
                // Covers CLR enums and any type that implements IDynamicEnum.
                return type.IsEnum || typeof(Lib.Collections.IDynamicEnum).IsAssignableFrom(type);
            }

            void LaunchPinEditor(bool visible)
            {
                // Does nothing when there is no editor for the type; callers detect this because
                // FPinEditor stays null.
                if (EditorFactory.HasEditor(FPinType, false))
                {
                    var value = FPinView.Pin.GetClrValue_Unsafe(FPinType);
                    FPinEditor = EditorFactory.GetEditor(Instance, FPinView, value, FPinType, false);
                    // String editors get a fixed width of 200, single-line text, and no minimum
                    // size taken from the label; every other editor keeps its label as the minimum
                    // size.
                    if (FPinEditor is StringEditor)
                    {
                        FPinEditor.LabelDefinesMinimumSize = false;
                        FPinEditor.ManualSize = new SizeF(200, 0);
                        (FPinEditor as StringEditor).TextMode = TextMode.SingleLine;
                    }
                    else
                        FPinEditor.LabelDefinesMinimumSize = true;
                    // Both subscriptions are removed again in Cancel.
                    FPinEditor.ValueChanged += HandlePinEditorValueChanged;
                    FPinEditor.ValueDiscarded += HandlePinEditorValueDiscarded;
                    FPinEditor.Style = Styles.Instance.Catalog(".node.iobox");
                    FPinEditor.Body.Shadow = new Shadow { Offset = new PointF(2, 2), Sigma = new PointF(2, 2), Color = Styles.Instance.Catalog(".shadow").Fill.Color };
                    FPinEditor.FontStyle = Styles.Instance.Catalog(".font.iobox-font");
                    FPinEditor.ShowMore = true;
                    // The editor body is added to the canvas root at the pin's global position,
                    // and the pin view is linked to it so it can draw accordingly.
                    Instance.CanvasEditor.SolidRoot.Add(FPinEditor.Body);
                    FPinEditor.Position = FPinView.Body.GlobalPosition;
                    FPinView.Editor = FPinEditor;
                    FPinView.Invalidate();
                    Instance.RequestUpdateSceneAndDraw();
                }
            }

            void HandlePinEditorValueChanged(object sender, ValueChangedEventArgs args)
            {
                // WithClrValue yields a data hub in a new solution, which is made current below.
                var dataHub = FPinView.Pin.WithClrValue(args.Value);
                FPinView.Invalidate();

                if (args.AddToHistory)
                {
                    // A committed change closes single-component editors; multi-component editors
                    // stay open for their other components. After Cancel, FPinEditor is null, so
                    // ShowMore is only set on an editor that is still open.
                    if (!IsMultiComponentEditor)
                        Cancel();
                    if (FPinEditor != null)
                        FPinEditor.ShowMore = true;

                    // Touch is applied before the patch-only update for committed changes;
                    // transient changes take the document-only update instead.
                    dataHub.Solution.Touch().MakeCurrent(SolutionUpdateKind.PatchOnly & ~SolutionUpdateKind.Save);
                }
                else
                {
                    dataHub.Solution.MakeCurrent(SolutionUpdateKind.DocumentOnly & ~SolutionUpdateKind.Save);
                }

                Instance.RequestUpdateSceneAndDraw();
            }

            bool IsMultiComponentEditor => FPinEditor.IsMultiComponentEditor;

            void HandlePinEditorValueDiscarded(object sender, EventArgs args)
            {
                // Reverts to the value captured in the constructor rather than the editor's last
                // value.
                var solution = FPinView.Pin.WithValue(FInitialPinValue).Solution;
                solution.MakeCurrent(SolutionUpdateKind.PatchOnly & ~SolutionUpdateKind.Save);
                Cancel();
            }

            public void Cancel()
            {
                // Repeated calls do nothing once the handler is cancelled.
                if (FCancelled)
                    return;

                if (FPinEditor != null)
                {
                    FPinEditor.ValueChanged -= HandlePinEditorValueChanged;
                    FPinEditor.ValueDiscarded -= HandlePinEditorValueDiscarded;
                    FPinEditor.Dispose();
                    FPinEditor = null;
                    FPinView.Editor = null;
                }

                FPinView = null;
                // This flag stops MouseDown and MouseDrag from opening another editor.
                FCancelled = true;
            }
        }
    }
}
