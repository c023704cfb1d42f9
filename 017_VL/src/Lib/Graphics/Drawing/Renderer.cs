/*
 * A Windows Forms tool window that, on each paint, renders its IDrawing through SkiaSharp straight
 * into a cached GDI+ bitmap and then blits that bitmap to the screen. Repaint requests are merged
 * so that only one is pending at a time. During the first frames the window fades in from fully
 * transparent. Mouse and Keyboard are built lazily the first time they are read, from the form's
 * own input events. Update swaps in the drawing and background color and then requests a repaint.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Reactive.Linq;
using System.Windows.Forms;
using VL.Lib.IO.Notifications;
using VL.Skia;

namespace VL.Lib.Graphics.Drawing
{
    /// <summary>
    /// Implementation similar to the drawing control, the drawing method is triggered in the paint event.
    /// </summary>
    public class Renderer : System.Windows.Forms.Form
    {
        public Renderer()
        {
        }

        /// <summary>
        /// Backing pixels for Skia, reused across paints, rebuilt when the size changes and freed
        /// on dispose.
        /// </summary>
        System.Drawing.Bitmap bitmap;

        /// <summary>
        /// The content of the control
        /// </summary>
        public IDrawing Drawing;

        /// <summary>
        /// DPI divided by 96, refreshed on each paint; DeviceToWorld divides by it.
        /// </summary>
        private float Scaling = 1.0f;

        /// <summary>
        /// FadeInStart is how many frames stay fully transparent; FadeInFrames is how many frames
        /// the opacity then takes to ramp up.
        /// </summary>
        public int FadeInStart = 2;
        public int FadeInFrames = 2;
        /// <summary>
        /// Target opacity, read again on each fade frame; the default is fully opaque.
        /// </summary>
        protected Func<double> GetInitialOpacity = () => 1.0;

        /// <summary>
        /// When a fade is configured, the window starts at opacity 0 and stays hidden until OnPaint
        /// raises it.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(529, 490);
            this.Name = "Renderer";
            this.DoubleBuffered = true;
            this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, true);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Text = "VL";
            this.ControlBox = false;
            if (FadeInFrames > 0)
            {
                this.Opacity = 0;
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// True while a repaint is pending; Invalidate sets it and OnPaint clears it.
        /// </summary>
        bool FInvalidated;

        /// <summary>
        /// Hides the base method instead of overriding it: it only forwards when no paint is
        /// pending, so a burst of Update calls produces one paint. Calls made through a Control
        /// reference skip this check.
        /// </summary>
        public new void Invalidate()
        {
            if (!FInvalidated)
            {
                FInvalidated = true;
                base.Invalidate();
            }
        }

        int frameCount;

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Cleared before rendering so that any Invalidate during this paint, including the
            // fade's own, schedules the next one.
            FInvalidated = false;

            base.OnPaint(e);

            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            var info = CreateBitmap();
            // A zero-sized window (for example, minimized) has no bitmap, so painting stops here.
            if (info.Width == 0 || info.Height == 0)
                return;

            // Locks the bitmap so Skia writes straight into GDI+ memory; the premultiplied
            // platform color type matches the PArgb pixel format.
            var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, this.Width, this.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            using (var s = SKSurface.Create(info, data.Scan0, data.Stride))
            {
                var c = s.Canvas;
                c.Clear();

                try
                {
                    var dpi = this.DeviceDpi;
                    // Example: 144 DPI gives 1.5, so the drawing's logical 96-DPI units are scaled
                    // up by 1.5.
                    Scaling = dpi / 96f;
                    c.Scale(Scaling);
                    // Any exception from the drawing is caught and dropped, which leaves a cleared
                    // frame in place of the failed content.
                    Drawing?.Render(CallerInfo.InRenderer(bitmap.Width, bitmap.Height, c, null));
                }
                catch (Exception)
                {
                }

                // Flushes the pending Skia work into the locked pixels before they are unlocked
                // and drawn by GDI+.
                c.Flush();
            }

            bitmap.UnlockBits(data);
            e.Graphics.DrawImage(bitmap, 0, 0);

            // Fade example with Start 2 and Frames 2, so the stop is 4: frames 1 and 2 get opacity
            // 0, frame 3 gets sqrt(1/2) ≈ 0.71, and frame 4 gets sqrt(2/2) = 1, each times the
            // initial opacity. The square root makes it rise fast, then slowly.
            frameCount++;

            if (frameCount <= FadeInStop)
            {
                if (frameCount <= FadeInStart)
                {
                    Opacity = 0;
                }
                else
                {
                    Opacity = GetInitialOpacity() * Math.Pow((float)(frameCount - FadeInStart) / (float)FadeInFrames, 0.5);
                }

                if (frameCount < FadeInStop)
                {
                    //window not visible yet - repaint now
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The last frame of the fade; earlier frames repaint right away to keep the fade going.
        /// </summary>
        int FadeInStop => FadeInStart + FadeInFrames;

        /// <summary>
        /// Turns device pixels into logical coordinates using the scale from the most recent paint.
        /// </summary>
        public Stride.Core.Mathematics.Vector2 DeviceToWorld(Vector2 p)
        {
            return new Vector2(p.X / Scaling, p.Y / Scaling);
        }


        VL.Lib.IO.Mouse FMouse;
        /// <summary>
        /// Built on first read by merging down, move, up and wheel events into one notification
        /// stream; later reads return the same instance.
        /// </summary>
        public VL.Lib.IO.Mouse Mouse
        {
            get
            {
                if (FMouse == null)
                {
                    var mouseDown = Observable.FromEventPattern<System.Windows.Forms.MouseEventArgs>(this, "MouseDown").Select(p => p.EventArgs.ToMouseDownNotification(this, null));
                    var mouseMove = Observable.FromEventPattern<System.Windows.Forms.MouseEventArgs>(this, "MouseMove").Select(p => p.EventArgs.ToMouseMoveNotification(this, null));
                    var mouseUp = Observable.FromEventPattern<System.Windows.Forms.MouseEventArgs>(this, "MouseUp").Select(p => p.EventArgs.ToMouseUpNotification(this, null));
                    var mouseWheel = Observable.FromEventPattern<System.Windows.Forms.MouseEventArgs>(this, "MouseWheel").Select(p => p.EventArgs.ToMouseWheelNotification(this, null));
                    FMouse = new VL.Lib.IO.Mouse(mouseDown.Merge<MouseNotification>(mouseMove).Merge<MouseNotification>(mouseUp).Merge<MouseNotification>(mouseWheel), true, true);
                }

                return FMouse;
            }
        }

        VL.Lib.IO.Keyboard FKeyboard;
        /// <summary>
        /// Built on first read by merging key down, key up and key press into one stream; later
        /// reads return the same instance.
        /// </summary>
        public VL.Lib.IO.Keyboard Keyboard
        {
            get
            {
                if (FKeyboard == null)
                {
                    var keyDown = Observable.FromEventPattern<System.Windows.Forms.KeyEventArgs>(this, "KeyDown").Select(p => p.EventArgs.ToKeyDownNotification(this));
                    var keyUp = Observable.FromEventPattern<System.Windows.Forms.KeyEventArgs>(this, "KeyUp").Select(p => p.EventArgs.ToKeyUpNotification(this));
                    var keyPress = Observable.FromEventPattern<System.Windows.Forms.KeyPressEventArgs>(this, "KeyPress").Select(p => p.EventArgs.ToKeyPressNotification(this));
                    FKeyboard = new VL.Lib.IO.Keyboard(keyDown.Merge<KeyNotification>(keyUp).Merge<KeyNotification>(keyPress));
                }

                return FKeyboard;
            }
        }


        public void Update(IDrawing drawing, System.Drawing.Color backgroundColor)
        {
            Drawing = drawing;
            BackColor = backgroundColor;
            Invalidate();
        }

        /// <summary>
        /// Reallocates only when the size changes. At zero size the old bitmap is freed and none is
        /// created, and the caller checks the returned info to stop.
        /// </summary>
        SKImageInfo CreateBitmap()
        {
            var info = new SKImageInfo(Width, Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            if (bitmap == null || bitmap.Width != info.Width || bitmap.Height != info.Height)
            {
                FreeBitmap();

                if (info.Width != 0 && info.Height != 0)
                {
                    bitmap = new System.Drawing.Bitmap(
                        info.Width,
                        info.Height,
                        System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                }
            }

            return info;
        }

        void FreeBitmap()
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }

        /// <summary>
        /// Frees the backing bitmap before the form itself is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            FreeBitmap();
            base.Dispose(disposing);
        }
    }
}
