using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reactive.Linq;
using System.Windows.Forms;
using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// A control that draws with Skia. Each paint renders into a CPU raster surface over a GDI
    /// bitmap which is then drawn onto the control (the GPU/EGL path is a plain stand-in, see
    /// <see cref="RenderContext"/>).
    /// </summary>
    public class SkiaControl : UserControl
    {
        System.Drawing.Bitmap FBitmap;

        public SkiaControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        /// <summary>
        /// Raised after the control's own drawing of each frame.
        /// </summary>
        public event Action<CallerInfo> OnRender;

        public RenderContextProvider RenderContextProvider { get; set; }

        /// <summary>
        /// Composition of the GPU surface through DirectComposition. Has no effect on the CPU path.
        /// </summary>
        public bool DirectCompositionEnabled { get; set; }

        /// <summary>
        /// When set, arrow keys, tab and the like reach the key events instead of moving the focus.
        /// </summary>
        public bool TreatAllKeysAsInputKeys { get; set; }

        /// <summary>
        /// The caller info of the last frame.
        /// </summary>
        public CallerInfo CallerInfo { get; private set; }

        /// <summary>
        /// The dots per inch of the device the control draws on. Mono's WinForms lacks
        /// Control.DeviceDpi and draws at 96 dpi.
        /// </summary>
        public int DeviceDpi => 96;

        VL.Lib.IO.Mouse FMouse;
        /// <summary>
        /// The mouse notifications of this control (down, move, up and wheel), created on first access.
        /// </summary>
        public VL.Lib.IO.Mouse Mouse => FMouse ??= new VL.Lib.IO.Mouse(
            Observable.Merge<VL.Lib.IO.Notifications.MouseNotification>(
                Observable.FromEventPattern<MouseEventArgs>(this, nameof(MouseDown)).Select(p => p.EventArgs.ToMouseDownNotification(this, this)),
                Observable.FromEventPattern<MouseEventArgs>(this, nameof(MouseMove)).Select(p => p.EventArgs.ToMouseMoveNotification(this, this)),
                Observable.FromEventPattern<MouseEventArgs>(this, nameof(MouseUp)).Select(p => p.EventArgs.ToMouseUpNotification(this, this)),
                Observable.FromEventPattern<MouseEventArgs>(this, nameof(MouseWheel)).Select(p => p.EventArgs.ToMouseWheelNotification(this, this))),
            publish: true, refCount: true);

        VL.Lib.IO.Keyboard FKeyboard;
        /// <summary>
        /// The keyboard notifications of this control (key down, up and press), created on first access.
        /// </summary>
        public VL.Lib.IO.Keyboard Keyboard => FKeyboard ??= new VL.Lib.IO.Keyboard(
            Observable.Merge<VL.Lib.IO.Notifications.KeyNotification>(
                Observable.FromEventPattern<KeyEventArgs>(this, nameof(KeyDown)).Select(p => p.EventArgs.ToKeyDownNotification(this)),
                Observable.FromEventPattern<KeyEventArgs>(this, nameof(KeyUp)).Select(p => p.EventArgs.ToKeyUpNotification(this)),
                Observable.FromEventPattern<KeyPressEventArgs>(this, nameof(KeyPress)).Select(p => p.EventArgs.ToKeyPressNotification(this))));

        /// <summary>
        /// Touch input. Mono's WinForms delivers no touch messages (WM_TOUCH): this device sends none.
        /// </summary>
        public VL.Lib.IO.TouchDevice TouchDevice { get; } = new VL.Lib.IO.TouchDevice(Observable.Never<VL.Lib.IO.Notifications.TouchNotification>());

        protected override bool IsInputKey(Keys keyData)
        {
            return TreatAllKeysAsInputKeys || base.IsInputKey(keyData);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The whole client area is drawn by Skia.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var width = ClientSize.Width;
            var height = ClientSize.Height;
            if (width <= 0 || height <= 0)
                return;

            if (FBitmap == null || FBitmap.Width != width || FBitmap.Height != height)
            {
                FBitmap?.Dispose();
                FBitmap = new System.Drawing.Bitmap(width, height, PixelFormat.Format32bppPArgb);
            }

            var info = new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
            var data = FBitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, FBitmap.PixelFormat);
            try
            {
                using (var surface = SKSurface.Create(info, data.Scan0, data.Stride))
                {
                    var grContext = RenderContextProvider?.GetRenderContext().SkiaContext;
                    var callerInfo = CallerInfo.InRenderer(width, height, surface.Canvas, grContext, DeviceDpi / 96f);
                    CallerInfo = callerInfo;
                    OnPaint(callerInfo);
                    surface.Canvas.Flush();
                }
            }
            finally
            {
                FBitmap.UnlockBits(data);
            }
            e.Graphics.DrawImageUnscaled(FBitmap, 0, 0);
        }

        /// <summary>
        /// Draws the frame. The base raises <see cref="OnRender"/>.
        /// </summary>
        protected virtual void OnPaint(CallerInfo callerInfo)
        {
            OnRender?.Invoke(callerInfo);
        }

        protected override void Dispose(bool disposing)
        {
            FBitmap?.Dispose();
            FBitmap = null;
            base.Dispose(disposing);
        }
    }
}
