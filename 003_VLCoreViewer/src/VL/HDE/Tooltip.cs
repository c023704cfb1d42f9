/*
 * A borderless, topmost form shows one label as a tooltip next to a screen point without taking
 * focus. Show stores the point, text, alignment, border flag and width limit, then calls
 * ShowTooltip. On the first show, ShowTooltip styles the label from the viewer catalog. It then
 * sizes the form to the wrapped label, places it with GetTopleft and pulls it back inside the
 * screen's left, right and top edges. Setting Text while the form is visible runs layout again
 * without restyling, and the pointer entering the label hides the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reactive.Disposables;
using VL.Core;
using VL.Core.Properties;

namespace VL.HDE
{
    public class Tooltip : Form
    {
        private string text;
        private Point screenPoint;
        private ContentAlignment alignment;
        private bool showBorder;
        private int maxWidth;
        private System.ComponentModel.IContainer components;
        private Label Label;
        /// <summary>
        /// Assigning a new subscription disposes the one assigned before, through the
        /// SerialDisposable.
        /// </summary>
        public IDisposable Subscription { set => FSubscription.Disposable = value; }
        private SerialDisposable FSubscription = new SerialDisposable();

        public Tooltip()
        {
            InitializeComponent();
            // The form is sized to the label, so the form hides as soon as the pointer reaches it.
            Label.MouseEnter += Label_MouseEnter;
        }

        private void Label_MouseEnter(object sender, EventArgs e)
        {
            Hide();
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;

                // When the form is hidden, the text is only stored. Passing false skips the font
                // and color lookups.
                if (Visible)
                    ShowTooltip(false);
            }
        }

        /// <summary>
        /// The form is shown without being activated, so keyboard focus stays in the window that
        /// was active.
        /// </summary>
        protected override bool ShowWithoutActivation { get { return true; } }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x00000008;  // Turn on WS_EX_TOPMOST.
                return createParams;
            }
        }

        private void ShowTooltip(bool firstShow = true)
        {
            // Null or empty text leaves the form as it is; it is neither shown nor hidden.
            if (!string.IsNullOrEmpty(text))
            {
                SuspendLayout();
                if (firstShow)
                {
                    var font = Viewer.Styles.Catalog(".tooltip-font").Font;
                    float fontSize = Settings.DIPToPixel(font.Size);
                    Label.Font = Viewer.DrawingResourceManager.GetFont(font.FontFamily.Name, fontSize, font.Style);
                    BackColor = Viewer.Styles.Catalog(".patch").Fill.Color;
                    ForeColor = Viewer.Styles.Catalog(".tooltip-font").Stroke.Color;

                    Label.BorderStyle = (showBorder ? BorderStyle.FixedSingle : BorderStyle.None);
                }

                // Adapt size of tooltip to maxwidth
                var maxWidthInPixels = Settings.DIPToPixel(maxWidth);
                // The label's height is capped at 300 pixels. A zero width in MaximumSize sets no
                // width limit, so the text does not wrap.
                Label.MaximumSize = new Size(maxWidthInPixels, 300);
                Label.Text = text;
                // AutoSize computed the label's size when its text was set, and the form copies
                // that size.
                Size = Label.Size;

                // Adapt position to screenborder
                Point topleft = GetTopleft(screenPoint, alignment, Width, Height);
                
                var screen = Screen.FromPoint(screenPoint);
                if (screen != null)
                {
                    var bounds = screen.Bounds;
                    // Example: with screen bounds from 0 to 1920 and a width of 200, a left edge
                    // of -10 becomes 0, and 1800 becomes 1920 - 200 = 1720.
                    if (topleft.X < bounds.Left)
                        topleft.X = Math.Max(topleft.X, bounds.Left);
                    if ((topleft.X + Width) > bounds.Right)
                        topleft.X = Math.Min(topleft.X + Width, bounds.Right) - Width;
                    
                    if (topleft.Y < bounds.Top)
                        topleft.Y = Math.Max(topleft.Y, bounds.Top);
                }
                Location = topleft;
                Refresh();
                // Layout resumes before the form is made visible, so it first appears at its final
                // size and place.
                ResumeLayout(true);
                Visible = true;
            }
        }

        // preferences: no maxwidth = size of string (no wrap), no preference for showBorder = false
        public new void Show(Point screenPoint, string text, ContentAlignment alignment = ContentAlignment.TopLeft, bool showBorder = false, int maxWidth = 0)
        {
            this.screenPoint = screenPoint;
            this.text = text;
            this.alignment = alignment;
            this.showBorder = showBorder;
            this.maxWidth = maxWidth;
            ShowTooltip();
        }

        /// <summary>
        /// The screen point is treated as the given corner or midpoint of the tooltip. For example,
        /// MiddleCenter with size 100x20 at (500,300) gives (450,290). Odd sizes are halved with
        /// integer division.
        /// </summary>
        private static Point GetTopleft(Point screenPoint, ContentAlignment alignment, int width, int height)
        {
            Point point = screenPoint;
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    point.X -= width / 2;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    point.X -= width;
                    break;

                default:
                    break;
            }

            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    point.Y -= height / 2;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    point.Y -= height;
                    break;

                default:
                    break;
            }
            return point;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// StartPosition Manual makes the form use the Location set by ShowTooltip. UseMnemonic
        /// false shows ampersands literally.
        /// </summary>
        private void InitializeComponent()
        {
            Label = new Label();
            SuspendLayout();
            // 
            // Label
            // 
            Label.AutoSize = true;
            Label.BorderStyle = BorderStyle.FixedSingle;
            Label.Dock = DockStyle.Left;
            Label.Location = new Point(0, 0);
            Label.Name = "Label";
            Label.Padding = new Padding(1);
            Label.Size = new Size(37, 17);
            Label.TabIndex = 0;
            Label.Text = "Label";
            Label.UseMnemonic = false;
            // 
            // Tooltip
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(345, 17);
            ControlBox = false;
            Controls.Add(Label);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "Tooltip";
            ShowIcon=false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
