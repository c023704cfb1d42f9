/*
 * Hosts a Skia render control in a dockable window and draws a VL layer into it. Each Update call
 * stores the layer, background colour and common space, renames the window when the name changes,
 * and asks a visible control to repaint. The control's render callback then draws the layer
 * synchronously through a SetSpaceUpstream2 wrapper. Mouse, keyboard, touch, focus and bounds
 * changes are merged into one notification stream. Each notification goes first to the command
 * list (Ctrl+W, Ctrl+T and the dev session's commands) and otherwise to the layer. Bounds can be
 * given in DIP or pixels and are recentred when they lie off every screen.
 */
using System.Drawing;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Forms;
using SkiaSharp;
using VL.Core;
using VL.Core.Commands;
using VL.Core.Import;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.HDE.Forms;
using VL.Lib.IO.Notifications;
using VL.Model;
using VL.Skia;
using VL.UI.Forms;
using VL.Lang.Symbols;

using Stride.Core.Mathematics;

using WeifenLuo.WinFormsUI.Docking;
using VL.UI.Core;
using System.ComponentModel;
using Message = System.Windows.Forms.Message;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE
{
    [ProcessNode(HasStateOutput = true, FragmentSelection = FragmentSelection.Exactly1)]
    public sealed class SkiaWindow : HDEForm
    {
        /// <summary>
        /// Global app host. Its render context provider feeds the control, and it is made current
        /// around rendering and notification handling when no host is current yet.
        /// </summary>
        readonly AppHost FAppHost;
        readonly SkiaControl FControl;
        // Both were read but never created (rendering and the client-area notifications need them).
        readonly SetSpaceUpstream2 FWithinCommonSpace = new SetSpaceUpstream2();
        /// <summary>
        /// Starts empty and gets the window bounds in DIP on every resize or move. Its size becomes
        /// a client-area notification for the layer, and as a BehaviorSubject it replays the latest
        /// bounds to a new subscriber.
        /// </summary>
        readonly BehaviorSubject<RectangleF> FBoundsStream = new BehaviorSubject<RectangleF>(RectangleF.Empty);

        /// <summary>
        /// Values from the last Update call, read later by the render callback and the notification
        /// handler.
        /// </summary>
        ILayer FInput;
        Color4 FColor;
        CommonSpace FCommonSpace;
        string FName;
        bool FFirstRenderCall;
        IContainer components;

        public ICommandList CommandList { get; set; }

        [Fragment]
        public SkiaWindow(WindowContext windowContext, DockState showHint, WindowPlacement location, Int2 size)
            : base(windowContext, new PlacementHint(showHint, location, size))
        {
            InitializeComponent();

            FAppHost = AppHost.Global;

            FControl = new SkiaControl()
            {
                DirectCompositionEnabled = false,
                TreatAllKeysAsInputKeys = true,
                RenderContextProvider = FAppHost.GetRenderContextProvider(),
            };

            FControl.Dock = DockStyle.Fill;
            FControl.OnRender += FControl_OnRender;

            Controls.Add(FControl);

            // MouseLeave and LostFocus both become a lost-focus notification, so the layer sees
            // the pointer leaving as well as the loss of keyboard focus. Observable.Never only
            // seeds the merge chain with a typed source that emits nothing.
            IObservable<LostFocusNotification> mouseLeaveNotification = Observable.Never<EventPattern<EventArgs>>()
                .Merge(Observable.FromEventPattern<EventArgs>(FControl, nameof(FControl.MouseLeave)))
                .Merge(Observable.FromEventPattern<EventArgs>(FControl, nameof(FControl.LostFocus)))
                .Select(p => ((EventPattern<EventArgs>)p).EventArgs.ToLostFocusNotification(this, this));

            IObservable<GotFocusNotification> mouseEnterNotification = Observable.Never<EventPattern<EventArgs>>()
                .Merge(Observable.FromEventPattern<EventArgs>(FControl, nameof(FControl.MouseEnter)))
                .Merge(Observable.FromEventPattern<EventArgs>(FControl, nameof(FControl.GotFocus)))
                .Select(p => ((EventPattern<EventArgs>)p).EventArgs.ToGotFocusNotification(this, this));

            // Every input source feeds one stream handled by OnNotification, so commands and the
            // layer see notifications in a single sequence.
            Observable.Merge(new IObservable<INotification>[]
            { 
                FControl.Mouse.Notifications,
                FControl.Keyboard.Notifications,
                FControl.TouchDevice.Notifications,
                FBoundsStream.Select(r => new NotificationWithClientArea(r.Size.ToVector2(), ModifierKeys.ToOurs(), this)),
                mouseLeaveNotification,
                mouseEnterNotification
            }).Subscribe(OnNotification);

            // The window's own bindings are combined with the current dev session's commands.
            // Ctrl+W closes the window and Ctrl+T calls ToggleTopMost. The null-conditional yields
            // null when no session exists.
            CommandList = VL.Core.Commands.CommandList.Combine(
                VL.Core.Commands.CommandList.Create(
                    new CommandBinding(VL.Lib.IO.Keys.Control | VL.Lib.IO.Keys.W, VL.Core.Commands.Command.Create(this.Close)),
                    new CommandBinding(VL.Lib.IO.Keys.Control | VL.Lib.IO.Keys.T, VL.Core.Commands.Command.Create(this.ToggleTopMost))
                ),
                IDevSession.Current?.Commands
            );
        }

        [Fragment]
        public void Update(ILayer input, string name, Color4 color = default, CommonSpace space = default)
        {
            FInput = input;
            FColor = color;
            FCommonSpace = space;

            // The title is rewritten only when the name changes, not on every call.
            if (name != FName)
            {
                FName = name;
                UpdateName();
            }

            // Hidden windows request no repaint. FControl.Update paints any region that is already
            // invalid right away, and Invalidate queues a paint that uses the values just stored.
            if (Visible)
            {
                FControl.Update();
                FControl.Invalidate();
            }
        }

        void ToggleTopMost()
        {
            if (!TopMost)
            {
                TopMost = true;
            }
            UpdateName();
        }

        /// <summary>
        /// Prefixes the title with a degree sign while the window is top-most, so that state shows
        /// in the caption.
        /// </summary>
        void UpdateName()
        {
            if (TopMost)
            {
                Text = $"° {FName}";
            }
            else
            {
                Text = FName;
            }
        }

        /// <summary>
        /// Empty rectangles are ignored, so default bounds leave the window where it is. With inDIP
        /// the rectangle is scaled from device-independent units to pixels before it is applied.
        /// </summary>
        public void SetBounds(RectangleF bounds, bool inDIP = true, bool setClientSize = false)
        {
            if (bounds.IsEmpty)
                return;

            var rect = bounds.ToRectangle();
            SetBounds(inDIP ? rect.DIPToPixel() : rect, setClientSize);
        }

        /// <summary>
        /// With setClientSize the location applies to the outer frame and the size to the client
        /// area, so the frame ends up larger by its border and caption. Otherwise the whole frame
        /// bounds are set. Each property is assigned only when it differs, which avoids extra move
        /// and resize events.
        /// </summary>
        void SetBounds(System.Drawing.Rectangle bounds, bool setClientSize)
        {
            // Might be out of any screen (e. g. after copying patch to new computer)
            if (!Screen.AllScreens.Any(s => s.Bounds.IntersectsWith(bounds)))
            {
                bounds = GetCenteredBoundsInPixel(bounds.Width, bounds.Height);
            }

            if (setClientSize)
            {
                var location = bounds.Location;
                var size = bounds.Size;

                if (Location != location)
                    Location = location;

                if (ClientSize != size)
                    ClientSize = size;
            }
            else if (bounds != Bounds)
            {
                Bounds = bounds;
            }
        }

        /// <summary>
        /// Centres a rectangle of the given pixel size in the primary screen's working area. For
        /// example, an area of 0,0–1920,1040 with size 600×400 gives centre (960,520) and location
        /// (660,320). With no primary screen the empty rectangle gives centre (0,0), so the result
        /// is (-300,-200).
        /// </summary>
        static System.Drawing.Rectangle GetCenteredBoundsInPixel(int width = 600, int height = 400)
        {
            var screen = Screen.PrimaryScreen?.WorkingArea ?? System.Drawing.Rectangle.Empty;
            var x = (screen.Right + screen.Left) / 2;
            var y = (screen.Top + screen.Bottom) / 2;
            var center = new Point(x, y);
            return new System.Drawing.Rectangle(center.X - width / 2, center.Y - height / 2, width, height);
        }

        /// <summary>
        /// Exceptions raised while processing a window message go to the dev session so they do not
        /// leave the message loop. Without a session they are rethrown.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                if (IDevSession.Current != null)
                {
                    IDevSession.Current.ReportException(e);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Moves keyboard focus back to the Skia control after a dock-state change, so key
        /// notifications keep reaching the layer.
        /// </summary>
        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);

            if (!FControl.Focused)
                FControl.Focus();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnBoundsChanged();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            OnBoundsChanged();
        }

        /// <summary>
        /// Publishes the window's outer bounds, converted from pixels to DIP, after each resize or
        /// move.
        /// </summary>
        void OnBoundsChanged()
        {
            var rect = Bounds.ToRectangleF();
            rect = rect.DIP();

            FBoundsStream?.OnNext(rect);
        }

        /// <summary>
        /// Makes the app host current for the callback and clears the canvas with FColor before
        /// drawing. Exceptions are reported to the runtime graph instead of escaping the paint
        /// handler.
        /// </summary>
        void FControl_OnRender(CallerInfo callerInfo)
        {
            using var frame = FAppHost?.MakeCurrentIfNone();

            try
            {
                callerInfo.Canvas.Clear(FColor.ToSKColor());

                if (!FFirstRenderCall && Visible)
                {
                    // Never schedule for next app frame. Rather draw here!
                    FWithinCommonSpace.Update(FInput, out var output, FCommonSpace);
                    // The layer updated just above inside the common space is drawn onto the same
                    // canvas in this paint call.
                    output.Render(callerInfo);
                }

                FFirstRenderCall = false;
            }
            catch (Exception e)
            {
                VL.Core.RuntimeGraph.ReportException(e);
            }
        }

        /// <summary>
        /// Does nothing once disposing has started. Commands take precedence: a notification the
        /// command list executes is marked handled and is not forwarded to the layer. Otherwise,
        /// while the window is visible, the layer's return value sets Handled. While hidden,
        /// Handled is left as it was.
        /// </summary>
        void OnNotification(INotification n)
        {
            if (Disposing)
                return;

            using var frame = FAppHost?.MakeCurrentIfNone();

            try
            {
                if (CommandList is not null && CommandList.TryExecute(n))
                {
                    n.Handled = true;
                }
                else if (Visible)
                {
                    n.Handled = FWithinCommonSpace.Notify(n, FControl.CallerInfo);
                }
            }
            catch (Exception e)
            {
                VL.Core.RuntimeGraph.ReportException(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Text = "SkiaWindow";
        }

        #endregion
    }
}
