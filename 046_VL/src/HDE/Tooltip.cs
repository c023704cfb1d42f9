/*
 * Shows one shared borderless tooltip window at a screen point. The static Show replaces the
 * shared form when the owner changes or the form was disposed, stores position, text, alignment,
 * border and width, then positions and reveals it. When the CustomViewers command-line flag is
 * off, only a text label is shown. When it is on, a Skia control is also hosted and can render a
 * layer instead of text. Setting Text or Layer while the window is visible re-runs layout without
 * restyling, and the window is kept within the left, right and top edges of its screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reactive.Disposables;
using VL.Core.Properties;
using VL.Core;
using VL.Core.Viewer;
using VL.Lib.Graphics.Drawing;
using VL.Lib.Graphics;
using VL.Lang;

namespace VL.HDE
{
    public class Tooltip : Form
    {
        private string text;
        private Point screenPoint;
        private ContentAlignment alignment;
        private bool showBorder;
        private int maxWidth;

        /// <summary>
        /// The shared window used by the static Show. Show replaces it when it belongs to another
        /// owner.
        /// </summary>
        public static Tooltip Instance = new Tooltip();

        /// <summary>
        /// Each new value disposes the previously assigned subscription. Assigning null only
        /// disposes the current one.
        /// </summary>
        public IDisposable Subscription { set => FSubscription.Disposable = value; }
        SerialDisposable FSubscription = new SerialDisposable();

        Control control;
        object layer;
        object spaceLayer;

        public Tooltip()
        {
            InitializeComponent();

            if (CommandLineArguments.Instance.CustomViewers)
            {
                SetupSkiaControl();
            }
        }

        /// <summary>
        /// Keeps the VL.Skia types out of the constructor's compiled body, so they are loaded only
        /// when this method actually runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void SetupSkiaControl()
        {
            control = new VL.Skia.SkiaControl()
            {
                Dock = DockStyle.Fill
            };

            var skiaControl = control as VL.Skia.SkiaControl;
            skiaControl.OnRender += FControl_OnRender;

            Controls.Add(control);

            control.MouseEnter += Label_MouseEnter;

            // Receives the current layer in Layer's setter and is rendered on every paint of the
            // Skia control.
            spaceLayer = new VL.Skia.SetSpaceUpstream2();
        }

        void FControl_OnRender(VL.Skia.CallerInfo obj)
        {
            (spaceLayer as VL.Skia.ILayer).Render(obj);
        }

        /// <summary>
        /// Wired only to the Skia control, so the pointer entering the rendered layer hides the
        /// tooltip.
        /// </summary>
        private void Label_MouseEnter(object sender, EventArgs e)
        {
            this.Hide();
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                // Passing false skips restyling, and passing Owner keeps the current owner.
                if (Visible)
                    ShowTooltip(Owner, false);
            }
        }

        public object Layer
        {
            get
            {
                return layer;
            }
            set
            {
                // A non-null layer clears the text, so ShowTooltip takes its layer branch and
                // sizes the window to a fixed 200 × 100 DIP.
                if (value != null)
                    text = null;

                layer = value;

                if (spaceLayer != null)
                    (spaceLayer as VL.Skia.SetSpaceUpstream2).Update(value as VL.Skia.ILayer, out _, VL.Skia.CommonSpace.DIPTopLeft);

                if (Visible)
                    ShowTooltip(Owner, false);
            }
        }

        /// <summary>
        /// Lets the tooltip appear without taking activation from the window the user is working
        /// in.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// Text-only path. Font and colors come from the style catalog only on the first show. If
        /// the text is empty, nothing is shown and the size is restored to its backup.
        /// </summary>
        private void ShowTooltipOldSchool(bool firstShow = true)
        {
            //backup size
            var sz = this.Size;

            //set text and get size
            if (!string.IsNullOrEmpty(text))
            {
                this.SuspendLayout();

                if (firstShow)
                {
                    //font
                    var tf = Styles.Catalog(".tooltip-font").Font;
                    var sz2 = Settings.DIPToPixel(tf.Size);
                    this.Label.Font = DrawingResourceManager.GetFont(tf.FontFamily.Name, sz2, tf.Style);
                    this.BackColor = Styles.Catalog(".patch").Fill.Color;
                    this.ForeColor = Styles.Catalog(".tooltip-font").Stroke.Color;
                    this.Label.BorderStyle = showBorder ? BorderStyle.FixedSingle : BorderStyle.None;
                }

                var mw = Settings.DIPToPixel(this.maxWidth);
                this.Label.MaximumSize = new Size(mw, 300);
                this.Label.Text = text;
                // The label is auto-sized, so after Text is set its size, capped by MaximumSize,
                // is the window size. A width of 0 leaves the width unlimited, and the height is
                // capped at 300 pixels.
                this.Size = this.Label.Size;

                sz = this.Label.Size;

                var p = GetTopleft(this.screenPoint, this.alignment, this.Width, this.Height);

                var sc = Screen.FromPoint(this.screenPoint);

                if (sc != null)
                {
                    //keep in screen bounds
                    var sb = sc.Bounds;

                    if (p.X < sb.Left)
                    {
                        p.X = Math.Max(p.X, sb.Left);
                    }

                    // Example: with the screen's right edge at 1920, p.X = 1850 and width 200, the
                    // right side 2050 overflows, so p.X becomes min(2050, 1920) − 200 = 1720.
                    if (p.X + this.Width > sb.Right)
                    {
                        p.X = Math.Min(p.X + this.Width, sb.Right) - this.Width;
                    }

                    if (p.Y < sb.Top)
                    {
                        p.Y = Math.Max(p.Y, sb.Top);
                    }
                }

                this.Location = p;

                this.Refresh();

                this.ResumeLayout(true);

                this.Visible = true;
            }

            this.Size = sz;
        }

        /// <summary>
        /// Custom-viewer path. Text sizes the window to the label. Without text, the label is
        /// hidden and the window takes a fixed 200 × 100 DIP, converted to pixels, for the layer.
        /// Placement and clamping match the text-only path.
        /// </summary>
        private void ShowTooltip(Form owner, bool firstShow = true)
        {
            if (owner != null)
                Owner = owner;

            if (!CommandLineArguments.Instance.CustomViewers)
            {
                ShowTooltipOldSchool(firstShow);
                return;
            }

            this.SuspendLayout();

            // Set text and get size
            if (!string.IsNullOrEmpty(text))
            {
                Label.Visible = true;

                if (firstShow)
                {
                    // Font
                    var tf = Styles.Catalog(".tooltip-font").Font;
                    var sz2 = Settings.DIPToPixel(tf.Size);
                    this.Label.Font = DrawingResourceManager.GetFont(tf.FontFamily.Name, sz2, tf.Style);
                    this.BackColor = Styles.Catalog(".patch").Fill.Color;
                    this.ForeColor = Styles.Catalog(".tooltip-font").Stroke.Color;
                    this.Label.BorderStyle = showBorder ? BorderStyle.FixedSingle : BorderStyle.None;
                }

                var mw = Settings.DIPToPixel(this.maxWidth);

                this.Label.MaximumSize = new Size(mw, 300);
                this.Label.Text = text;
                this.Size = this.Label.ClientSize;
            }
            else
            {
                Label.Visible = false;
                Size = new Size(Settings.DIPToPixel(200), Settings.DIPToPixel(100));
            }

            var p = GetTopleft(this.screenPoint, this.alignment, this.Width, this.Height);

            var sc = Screen.FromPoint(this.screenPoint);

            if (sc != null)
            {
                //keep in screen bounds
                var sb = sc.Bounds;

                if (p.X < sb.Left)
                {
                    p.X = Math.Max(p.X, sb.Left);
                }

                if (p.X + this.Width > sb.Right)
                {
                    p.X = Math.Min(p.X + this.Width, sb.Right) - this.Width;
                }

                if (p.Y < sb.Top)
                {
                    p.Y = Math.Max(p.Y, sb.Top);
                }
            }

            this.Location = p;

            this.Refresh();

            this.ResumeLayout(true);

            this.Visible = true;
        }

        public static void Show(Form owner, Point screenPoint, string text, ContentAlignment alignment = ContentAlignment.TopLeft, bool showBorder = false, int maxWidth = 0)
        {  
            // A tooltip shown for another owner is disposed and rebuilt, so the window always
            // belongs to the form currently asking for it.
            if(Instance != null && Instance.Owner != owner)
            {
                Instance.Dispose();
                Instance = null;
            }

            if(Instance == null || Instance.IsDisposed)
                Instance = new Tooltip();

            Instance.screenPoint = screenPoint;
            Instance.text = text;
            Instance.alignment = alignment;
            Instance.showBorder = showBorder;
            Instance.maxWidth = maxWidth;

            Instance.ShowTooltip(owner, true);
        }

        /// <summary>
        /// Alignment names the tooltip point that lands on screenPoint. Example: at (500,300) with
        /// size 100 × 40, TopCenter gives (450,300) and BottomRight gives (400,260). TopLeft and
        /// any other value leave the point unchanged.
        /// </summary>
        static Point GetTopleft(Point screenPoint, ContentAlignment alignment, int width, int height)
        {
            var p = screenPoint;

            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    p.X -= width / 2;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    p.X -= width;
                    break;

                default:
                    break;
            }


            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.MiddleCenter:
                    p.Y -= height / 2;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    p.Y -= height;
                    break;

                default:
                    break;
            }

            return p;
        }

        /// <summary>
        /// Replaces the shared static instance, not necessarily this object.
        /// </summary>
        public void Recreate()
        {
            Instance.Dispose();
            Instance = new Tooltip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes whatever subscription is currently held.
                Subscription = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Label
            // 
            this.Label.AutoSize = true;
            this.Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Label.Dock = System.Windows.Forms.DockStyle.Left;
            this.Label.Location = new System.Drawing.Point(0, 0);
            this.Label.Name = "Label";
            this.Label.Padding = new System.Windows.Forms.Padding(1);
            this.Label.Size = new System.Drawing.Size(37, 17);
            this.Label.TabIndex = 0;
            this.Label.Text = "Label";
            this.Label.UseMnemonic = false;
            // 
            // Tooltip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(345, 17);
            this.ControlBox = false;
            this.Controls.Add(this.Label);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Tooltip";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        System.ComponentModel.IContainer components;
        /// <summary>
        /// Auto-sized and docked left. Its size after the text is assigned determines the window
        /// size.
        /// </summary>
        private System.Windows.Forms.Label Label;

        #endregion
    }
}
