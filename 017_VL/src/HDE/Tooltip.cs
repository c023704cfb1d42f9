/*
 * Provides one borderless, non-activating tooltip window that shows either a text label or a
 * rendered VL layer. PrepareTooltip binds the shared Instance to an owner and stores the anchor,
 * alignment, border and width limit. Setting Text or calling SetLayerAndSize then fills, sizes and
 * places the window. Text mode sizes the window to a styled, autosized label, while layer mode
 * hides the label and lets a Skia control draw the layer scaled by the tooltip setting. Exceptions
 * from construction, messages and rendering are reported rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reactive.Disposables;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using SkiaSharp;
using VL.Core;
using VL.Core.Viewer;
using VL.Model;
using VL.Skia;
using VL.UI.Core;

namespace VL.HDE
{
    public class Tooltip : Form
    {
        /// <summary>
        /// PrepareTooltip and Recreate may dispose this and assign a new form, so a kept reference
        /// can end up pointing to a disposed window.
        /// </summary>
        public static Tooltip Instance = new Tooltip();

        string text;
        Point screenPoint;
        ContentAlignment alignment;
        bool showBorder;
        int maxWidth;
        Control control;
        ILayer layer;
        SetSpaceUpstream2 spaceLayer;
        TransformUpstream transformLayer;
        /// <summary>
        /// Gates rendering and is true only while a non-null layer is set.
        /// </summary>
        bool hasValidLayer;

        private IContainer components = null;
        private System.Windows.Forms.Label Label;

        public enum DWMWINDOWATTRIBUTE : int
        {
            DWMWA_WINDOW_CORNER_PREFERENCE = 33
        }

        public enum DWM_WINDOW_CORNER_PREFERENCE : int
        {

            DWMWCP_DEFAULT = 0,

            DWMWCP_DONOTROUND = 1,

            DWMWCP_ROUND = 2,

            DWMWCP_ROUNDSMALL = 3

        }

        private bool m_aeroEnabled;

        private const int CS_DROPSHADOW = 131072;

        private const int WM_WINDOWPOSCHANGING = 70;

        /// <summary>
        /// These dwmapi.dll imports exist only on Windows, so the calls in this class check the
        /// platform first.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        public struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }

        /// <summary>
        /// Assigning Subscription disposes the previous disposable, and assigning null just
        /// disposes the current one.
        /// </summary>
        SerialDisposable FSubscription = new SerialDisposable();

        public IDisposable Subscription 
        {
            set => FSubscription.Disposable = value;
        }

        public Tooltip()
        {
            // Failures are reported to the session, so construction still returns a form. Reading
            // Handle forces window creation, which evaluates CreateParams.
            try
            {
                InitializeComponent();
                transformLayer = new TransformUpstream();
                spaceLayer = new SetSpaceUpstream2();

                // turn on the bit for legacy rounded corners on Win 11 - https://github.com/dotnet/winforms/issues/7099
                // (dwmapi only exists on Windows, as CheckAeroEnabled asks too)
                var trueValue = 0x01;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    DwmSetWindowAttribute(Handle,
                                          (int)DWMWINDOWATTRIBUTE.DWMWA_WINDOW_CORNER_PREFERENCE,
                                          ref trueValue, 4);
            }
            catch(Exception e)
            {
                VLSession.Instance.ReportException(ExceptionDispatchInfo.Capture(e));
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                m_aeroEnabled = CheckAeroEnabled();
                CreateParams cp = base.CreateParams;
                // The drop-shadow class style is only added when desktop composition is off.
                if (!m_aeroEnabled)
                    cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        private bool CheckAeroEnabled()
        {
            // Requires Windows with a major OS version of 6 or higher before calling dwmapi.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
            {
                int enabled = 0;
                // The result code is ignored; if enabled stays 0, the method returns false.
                DwmIsCompositionEnabled(ref enabled);
                return (enabled == 1) ? true : false;
            }
            return false;
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                // Exceptions raised while handling a message are reported instead of escaping into
                // the message loop.
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                VLSession.Instance.ReportException(ExceptionDispatchInfo.Capture(e));
            }
        }

        private void FControl_OnRender(CallerInfo obj)
        {
            try 
            { 
                using (RuntimeCommandException.Shield())
                    if (hasValidLayer)
                    {
                        // The CallerInfo is switched to its AsTooltip form and handed to the space
                        // layer, which wraps the scaled layer built in the Layer setter.
                        obj.Canvas.Clear();
                        obj = obj.AsTooltip;
                        spaceLayer.Render(obj);
                    }
            }
            catch(Exception e)
            {
                RuntimeGraph.ReportException(e);
            }
        }

        private void Label_MouseEnter(object sender, EventArgs e)
        {
            // Wired to the Skia control's MouseEnter, so pointing at the tooltip makes it
            // transparent.
            Hide();
        }

        public string Text
        {
            get => text;
            set
            {
                // A null text together with a valid layer marks layer mode, since the Layer setter
                // nulls text. Switching to text clears that layer and its subscription.
                if (text == null && value != null && hasValidLayer)
                {
                    Layer = null;
                    Subscription = null;
                }

                text = value;
                // UpdateText from another thread
                if (InvokeRequired)
                    BeginInvoke(new Action(() => 
                    { 
                        ShowTextTooltip();
                    }));
                else
                    ShowTextTooltip();
            }
        }

        /// <summary>
        /// Null or empty text leaves the window unchanged. Otherwise the label is styled from the
        /// catalog, limited to maxWidth in device pixels and 300 high, and the window is placed and
        /// shown. A maxWidth of 0 sets no width limit.
        /// </summary>
        void ShowTextTooltip()
        {
            var size = ClientSize;
            if (!string.IsNullOrEmpty(text))
            {
                SuspendLayout();
                var tooltipStyle1 = Styles.Instance.Catalog(".tooltip-font");
                var f = tooltipStyle1.Font;
                Label.Font = new Font(f.Typeface.FamilyName, f.Size, (f.Typeface.FontStyle.Slant == SKFontStyleSlant.Italic)  ? 
                                                                        FontStyle.Italic : 
                                                                        FontStyle.Regular);
                BackColor = Styles.Instance.Catalog(".patch").Fill.Color.ToDrawingColor();
                ForeColor = (tooltipStyle1.Stroke is not null ? tooltipStyle1.Stroke.Color : tooltipStyle1.Fill.Color).ToDrawingColor();
                Label.BorderStyle = showBorder ? BorderStyle.FixedSingle : BorderStyle.None;
                var maxw = this.LogicalToDeviceUnits(maxWidth);
                Label.MaximumSize = new Size(maxw, 300);
                Label.Text = text;
                Label.Visible = true;
                // The window's client area takes the label's autosized size before Place, so the screen
                // clamping uses the final size (the window may have a frame around it, as under Mono).
                ClientSize = Label.Size;
               
                size = Label.Size;
                Place();
                Refresh();
                ResumeLayout(performLayout: true);
                Opacity = 1;
                Visible = true;
            }
            ClientSize = size;
        }
        
        public ILayer Layer
        {
            get
            {
                return layer;
            }
            // A non-null layer clears the text and rebuilds the pipeline: the layer is scaled by
            // TooltipScaling percent (150 gives 1.5), then set into device-independent top-left
            // space. Null only stops rendering.
            set
            {
                // Set text to null to indicate it's no longer showing text
                if (value != null)
                {
                    text = null;
                    hasValidLayer = true;
                }
                else 
                {
                    hasValidLayer = false;
                }

                layer = value;
                if (hasValidLayer)
                {
                    var f = SettingsManager.Settings.TooltipScaling.Value / 100f;
                    transformLayer.Update(value, SKMatrix.CreateScale(f, f), out var scaledLayer);
                    spaceLayer.Update(scaledLayer, out _, CommonSpace.DIPTopLeft);

                    hasValidLayer = true;
                }
            }
        }

        public void SetLayerAndSize(ILayer layer, Size? clientSize)
        {
            Layer = layer;
            if (clientSize is not null)
            {
                if (clientSize.Value != ClientSize)
                    ClientSize = clientSize.Value;
            }
                
            // Hiding the label leaves the Skia control to show the layer. A null layer sets
            // Visible to false, unlike Hide, which only makes the window transparent.
            Label.Visible = false;
            
            if (layer != null)
            {
                Place();
                Opacity = 1;
                Visible = true;
                Refresh();
            }
            else
            {
                Opacity = 0;
                Visible = false;
            }
        }

        /// <summary>
        /// Showing the tooltip does not take focus from the owner.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        void Place()
        {
            // The window is clamped to the screen containing the anchor point. The left and top
            // edges are raised to the screen edge, and an overflowing right edge is pulled back:
            // with a right bound of 1920, width 300 and X 1800, X becomes 1620. The bottom edge is
            // not adjusted.
            var location = GetTopleft(screenPoint, alignment, Width, Height);
            var screen = Screen.FromPoint(screenPoint);
            if (screen != null)
            {
                var rect = screen.Bounds;
                if (location.X < rect.Left)
                    location.X = Math.Max(location.X, rect.Left);
                if (location.X + Width > rect.Right)
                    location.X = Math.Min(location.X + Width, rect.Right) - Width;
                if (location.Y < rect.Top)
                    location.Y = Math.Max(location.Y, rect.Top);
            }
            Location = location;
        }

        public static void PrepareTooltip(Form owner, Point screenPoint, ContentAlignment alignment = ContentAlignment.TopLeft, bool showBorder = false, int maxWidth = 0)
        {
            // A tooltip bound to another owner is disposed and replaced. The stored values are
            // read later by Place and ShowTextTooltip, so this must run before Text or
            // SetLayerAndSize.
            if (Instance != null && Instance.Owner != owner)
            {
                Instance.Dispose();
                Instance = null;
            }
                
            if (Instance == null || Instance.IsDisposed)
                Instance = new Tooltip();

            Instance.Owner = owner;
            Instance.screenPoint = screenPoint;
            Instance.alignment = alignment;
            Instance.showBorder = showBorder;
            Instance.maxWidth = maxWidth;
        }

        /// <summary>
        /// Treats screenPoint as the point of the tooltip named by alignment and returns its
        /// top-left corner. For example, BottomCenter with width 200 and height 40 at (500, 300)
        /// gives (400, 260), with halves computed by integer division.
        /// </summary>
        static Point GetTopleft(Point screenPoint, ContentAlignment alignment, int width, int height)
        {
            var result = screenPoint;
            switch (alignment)
            {
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    result.X -= width / 2;
                    break;
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    result.X -= width;
                    break;
            }

            switch (alignment)
            {
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleRight:
                    result.Y -= height / 2;
                    break;
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomRight:
                    result.Y -= height;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopRight:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Disposes the shared instance, which may be this object, and stores a fresh one.
        /// </summary>
        public void Recreate()
        {
            Instance.Dispose();
            Instance = new Tooltip();
        }

        /// <summary>
        /// Keeps the window visible but transparent and disposes any subscription.
        /// </summary>
        public void Hide()
        {
            Opacity = 0;
            Subscription = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Subscription = null;
                hasValidLayer = false;
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label is autosized, docked left and shows '&amp;' literally. The Skia control fills
        /// the form and takes its render context from the current session, if one exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Label
            // 
            this.Label.AutoSize = true;
            this.Label.BorderStyle = BorderStyle.FixedSingle;
            this.Label.Dock = DockStyle.Left;
            this.Label.Location = new Point(0, 0);
            this.Label.Name = "Label";
            this.Label.Padding = new Padding(1);
            this.Label.Size = new Size(37, 17);
            this.Label.TabIndex = 0;
            this.Label.Text = "Label";
            this.Label.UseMnemonic = false;
            // 
            // control
            // 
            var skiaControl = new SkiaControl() { RenderContextProvider = VLSession.Instance?.GetRenderContextProvider() };
            skiaControl.OnRender += FControl_OnRender;
            this.control = skiaControl;
            this.control.Dock = DockStyle.Fill;
            this.control.MouseEnter += Label_MouseEnter;
            this.Controls.Add(this.control);
            // 
            // Tooltip
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(345, 17);
            this.ControlBox = false;
            this.Controls.Add(this.Label);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Tooltip";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
