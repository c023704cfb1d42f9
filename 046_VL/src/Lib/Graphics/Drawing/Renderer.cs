/*
 * Implements a tool-window form that clears itself to `BackColor` and paints one `IDrawing` with
 * high-quality smoothing. `Update` stores the drawing and color, then requests a repaint. Repaint
 * requests are coalesced by a flag that `Invalidate` sets and `OnPaint` clears. Mouse and keyboard
 * input are offered as reactive notification streams, built on first access from the form's
 * WinForms events.
 */
using System;
using System.Drawing;
using System.Reactive.Linq;
using System.Windows.Forms;

using System.Diagnostics;

namespace VL.Lib.Graphics.Drawing
{
    public class Renderer : System.Windows.Forms.Form
    {
        public IDrawing Drawing;
        /// <summary>
        /// True from a repaint request until the next `OnPaint` starts.
        /// </summary>
        bool FInvalidated = false;

        public Renderer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Double buffering, `UserPaint` and `AllPaintingInWmPaint` keep all drawing inside
        /// `OnPaint`; `Visible` = true shows the form as soon as it is constructed.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new System.Drawing.Size(529, 490);
            Name = "Renderer";
            DoubleBuffered = true;
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            Text = "VL";
            ControlBox = false;
            Visible = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// Repeated calls before a paint issue only one `base.Invalidate`; calling the base method
        /// directly bypasses this flag.
        /// </summary>
        public void Invalidate()
        {
            if (!FInvalidated)
            {
                FInvalidated = true;
                base.Invalidate();
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Cleared before rendering, so an `Invalidate` raised while the drawing renders
            // schedules another paint.
            FInvalidated = false;

            var sw = new Stopwatch();
            sw.Start();

            // Any exception thrown while clearing or rendering is caught and discarded, so
            // `base.OnPaint` still runs.
            try
            {
                e.Graphics.Clear(BackColor);
                
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                if (Drawing != null)
                {
              	    Drawing.Render(e.Graphics);
                }
            }
            catch (Exception)
            {
            }

            base.OnPaint(e);
        }


        
        private FENROLIO.Utils.IO.Mouse FMouse;
        public FENROLIO.Utils.IO.Mouse Mouse
        {
            get
            {
                // Built once and cached: down, move, up and wheel events are each converted to
                // mouse notifications and merged into one stream.
                if (FMouse == null)
                {
                    IObservable<FENROLIO.Utils.IO.MouseNotification> mouseDown = Observable.FromEventPattern<MouseEventArgs>(this, "MouseDown").Select(p => p.EventArgs.ToMouseDownNotification(this, null));
                    IObservable<FENROLIO.Utils.IO.MouseNotification> mouseMove = Observable.FromEventPattern<MouseEventArgs>(this, "MouseMove").Select(p => p.EventArgs.ToMouseMoveNotification(this, null));
                    IObservable<FENROLIO.Utils.IO.MouseNotification> mouseUp = Observable.FromEventPattern<MouseEventArgs>(this, "MouseUp").Select(p => p.EventArgs.ToMouseUpNotification(this, null));
                    IObservable<FENROLIO.Utils.IO.MouseNotification> mouseWheel = Observable.FromEventPattern<MouseEventArgs>(this, "MouseWheel").Select(p => p.EventArgs.ToMouseWheelNotification(this, null));

                    FMouse = new FENROLIO.Utils.IO.Mouse(mouseDown.Merge(mouseMove).Merge(mouseUp).Merge(mouseWheel), true, true);
                }
                
                return FMouse;
            }
        }

        private FENROLIO.Utils.IO.Keyboard FKeyboard;
        public FENROLIO.Utils.IO.Keyboard Keyboard
        {
            get
            {
                // Built once and cached like `Mouse`: key down, key up and key press events are
                // merged into one stream of key notifications.
                if (FKeyboard == null)
                {
                    IObservable<FENROLIO.Utils.IO.KeyNotification> keyDown = Observable.FromEventPattern<KeyEventArgs>(this, "KeyDown").Select(p => p.EventArgs.ToKeyDownNotification(this));
                    IObservable<FENROLIO.Utils.IO.KeyNotification> keyUp = Observable.FromEventPattern<KeyEventArgs>(this, "KeyUp").Select(p => p.EventArgs.ToKeyUpNotification(this));
                    IObservable<FENROLIO.Utils.IO.KeyNotification> keyPress = Observable.FromEventPattern<KeyPressEventArgs>(this, "KeyPress").Select(p => p.EventArgs.ToKeyPressNotification(this));

                    FKeyboard = new FENROLIO.Utils.IO.Keyboard(keyDown.Merge(keyUp).Merge(keyPress), false);
                }
                
                return FKeyboard;
            }
        }
        
        /// <summary>
        /// Setting `BackColor` may trigger its own repaint; the `Invalidate` call afterwards is
        /// coalesced by `FInvalidated`.
        /// </summary>
        public void Update(IDrawing drawing, Color backgroundColor)
        {
            Drawing = drawing;
            this.BackColor = backgroundColor;
            Invalidate();
        }
    }
}
