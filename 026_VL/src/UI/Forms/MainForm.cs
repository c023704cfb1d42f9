/*
 * Hosts the editor in a window placed and sized from the primary screen's working area, with a
 * title strip at the top that holds the navigation menu, a new-version button and a thin busy bar,
 * and the editor control below it. LayoutControls derives every position from the caption
 * rectangle returned by win32_titlebar_rect and the caption button rectangles it computes. It
 * reruns on resize, on DPI change and when the menu's document width changes. A 100 ms timer polls
 * the session's compilation flags and feeds IndicatorState, which recolours and shows or hides the
 * bar. Style changes repaint colours, and closing asks the editor first unless Alt is held.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reactive.Disposables;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
using VL.Core;
using VL.Core.Viewer;
using VL.Skia;
using VL.Model;
using VL.UI.Core.Viewer;
using VL.HDE.PatchEditor;
using System.Diagnostics;

namespace VL.UI.Forms
{
    partial class MainForm : Form, HDE.IWindow, ICancelable
    {
        /// <summary>
        /// Share of the primary screen's shorter working-area side that the window takes; e.g. 1000
        /// px gives a 900 px square placed 50 px in from each edge.
        /// </summary>
        private const float factor = 0.9f;
        readonly VLSession session;

        EditorControl editorControl;
        NavigationMenuControl navigationMenuControl;
        Button newVersionButton;
        Label busyIndicator;
        ToolTip toolTip;
        /// <summary>
        /// A WinForms timer ticks on the UI thread, so its handler can touch controls directly; it
        /// is started in the constructor and stopped when the handle is destroyed.
        /// </summary>
        System.Windows.Forms.Timer busyIndicatorTimer = new() { Interval = 100 };

        /// <summary>
        /// Ticks counted since the indicator state last changed; IndicatorState resets it to 0.
        /// </summary>
        int busyAnimationCounter;

        State indicatorState;

        /// <summary>
        /// Owns the tooltip so Dispose releases it with the form.
        /// </summary>
        IContainer components;

        public MainForm(SessionManager sessionManager)
        {
            this.session = sessionManager.Session;

            // Layout stays suspended until all child controls are added and positioned, so
            // intermediate sizes do not trigger layout passes.
            this.SuspendLayout();

            InitializeComponent();

            var space = GetSpace();
            // Same arithmetic as DefaultSize, so the offset centres a default-sized window: (space
            // - innerSpace) / 2 on both axes.
            var innerSpace = (int)(space * factor);
            var diff = (space - innerSpace) / 2;
            this.Location = new System.Drawing.Point(diff, diff);

            BackColor = CommonStyles.Instance.Patch.Fill.Color.ToDrawingColor();

            components = new System.ComponentModel.Container();
            toolTip = new ToolTip(components);

            navigationMenuControl = new NavigationMenuControl();

            busyIndicator = new Label()
            {
                Name = "BusyIndicator",
                Visible = false,
                Size = this.LogicalToDeviceUnits(new Size(VC.QuadHeight, 5)),
                BackColor = Color.LightSlateGray
            };

            busyIndicatorTimer.Tick += FBusyIndicatorTimer_Tick;
            busyIndicatorTimer.Start();

            newVersionButton = new Button()
            {
                BackColor = Color.Transparent,
                BackgroundImageLayout = ImageLayout.Stretch,
                FlatAppearance =
                {
                    BorderSize = 0,
                    MouseDownBackColor = Color.DimGray,
                    MouseOverBackColor = Color.DimGray
                },
                FlatStyle = FlatStyle.Flat,
                Location = new System.Drawing.Point(0, 0),
                Margin = new Padding(5),
                Name = "NewVersionButton",
                UseVisualStyleBackColor = false,
            };
            newVersionButton.Click += NewVersionButton_Click;
            // The image is read from NavigationMenuControl's resources, not this form's, and the
            // button takes the image's own pixel size.
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigationMenuControl));
            newVersionButton.BackgroundImage = (System.Drawing.Image)(resources.GetObject("NewVersionBling"));
            newVersionButton.Size = newVersionButton.BackgroundImage.Size;
            // Shown only while the session reports a non-empty URL; the PropertyChanged handler
            // below keeps this in step afterwards.
            newVersionButton.Visible = !string.IsNullOrEmpty(session.NewVersionUrl);
            toolTip.SetToolTip(newVersionButton, "A new version is available! Click to download.");

            // Editor and menu reference each other; the callback relays out whenever the menu's
            // document part changes width, because the menu's size is capped by the space left of
            // the buttons.
            editorControl = new EditorControl(sessionManager, navigationMenuControl);
            navigationMenuControl.EditorControl = editorControl;
            navigationMenuControl.OnDocumentMenuWidthChanged = () => LayoutControls();

            // Controls added earlier sit higher in the z-order, so the menu, busy bar and button
            // overlap the editor instead of being hidden by it; the editor is added last for that
            // reason.
            this.Controls.Add(navigationMenuControl);
            this.Controls.Add(busyIndicator);
            this.Controls.Add(newVersionButton);

            this.Controls.Add(editorControl);

            this.Resize += MainForm_Resize;

            UpdateColors();

            // LayoutControls reads Handle, which creates the window handle here if it does not
            // exist yet.
            LayoutControls();

            this.ResumeLayout(false);

            VL.Core.Viewer.Styles.Instance.OnStyleChanged += StyleChanged;

            // Only NewVersionUrl changes matter; other session properties are ignored.
            session.PropertyChanged += delegate (object s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(VLSession.NewVersionUrl))
                {
                    newVersionButton.Visible = !string.IsNullOrEmpty(session.NewVersionUrl);
                }
            };
        }

        /// <summary>
        /// A square 90% of the primary screen's shorter working-area side, the same size the
        /// constructor's Location offset assumes.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                var space = (int)(GetSpace() * factor);
                return new(space, space);
            }
        }

        /// <summary>
        /// Stopping here keeps ticks from updating the bar after the window is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            busyIndicatorTimer.Stop();
            base.OnHandleDestroyed(e);
        }

        void MainForm_Resize(object sender, EventArgs e)
        {
            LayoutControls();
            Invalidate();
        }

        // Mono's Form has no OnDpiChanged to override (its windows stay at 96 dpi); the layout follows resizes only.
        protected void OnDpiChanged(EventArgs e)
        {
            LayoutControls();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Holding Alt closes without asking; otherwise the editor's QueryClose decides, and a
            // false result cancels the close.
            if (!ModifierKeys.HasFlag(Keys.Alt) && !EditorControl.QueryClose())
            {
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// One state is chosen per tick, preparation winning over platform compilation when both
        /// flags are set.
        /// </summary>
        void FBusyIndicatorTimer_Tick(object sender, EventArgs e)
        {
            if (session.IsPreparingCompilation)
                this.IndicatorState = State.PreparingCompilation;
            else if (session.IsDoingPlatformCompilation)
                this.IndicatorState = State.IsDoingPlatformCompilation;
            else
                this.IndicatorState = State.InSync;

            if (session.IsPreparingCompilation || session.IsDoingPlatformCompilation)
            {
                // The bar keeps its reset width for the first 11 ticks after a state change (about
                // a second at 100 ms), then grows one scaled unit per tick and drops to 0 whenever
                // the counter is a multiple of VC.QuadHeight.
                if (busyAnimationCounter > 10)
                {
                    busyIndicator.Width = (busyAnimationCounter % VC.QuadHeight) * this.LogicalToDeviceUnits(1);
                }
                busyAnimationCounter++;
            }
        }

        void NewVersionButton_Click(object sender, EventArgs e)
        {
            var url = session.NewVersionUrl;
            if (!string.IsNullOrEmpty(url))
            {
                // UseShellExecute lets the shell open the URL with its registered handler instead
                // of treating it as an executable.
                System.Diagnostics.Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
        }

        void StyleChanged(object sender, EventArgs e)
        {
            // Style events can be raised off the UI thread; the call is marshalled back and
            // re-entered there before any control is touched.
            if (InvokeRequired)
            {
                Invoke(() => StyleChanged(sender, e));
                return;
            }

            UpdateColors();
            Invalidate();
        }

        void UpdateColors()
        {
            this.newVersionButton.BackColor = CommonStyles.Instance.Patch.Fill.Color.ToDrawingColor();
            this.newVersionButton.ForeColor = CommonStyles.Instance.ControlFont.Fill.Color.ToDrawingColor();
            this.newVersionButton.FlatAppearance.MouseDownBackColor = CommonStyles.Instance.ControlHovered.Fill.Color.ToDrawingColor();
            // Hover uses the same colour as pressed.
            this.newVersionButton.FlatAppearance.MouseOverBackColor = newVersionButton.FlatAppearance.MouseDownBackColor;
        }

        void LayoutControls()
        {
            if (navigationMenuControl == null || editorControl == null || busyIndicator == null)
                return;

            // Button rectangles must be refreshed before ButtonArea is read below, since it is
            // built from them.
            var titleBarRect = win32_titlebar_rect((HWND)Handle);
            UpdateTitleBarButtonRects(titleBarRect);

            navigationMenuControl.Location = new System.Drawing.Point(this.LogicalToDeviceUnits(6), this.LogicalToDeviceUnits(4));
            // The menu gets its preferred width but never reaches into the button area at the
            // right; its height equals the caption strip.
            var menuWidth = (int)titleBarRect.Width - ButtonArea.Width;
            navigationMenuControl.Size = new Size(Math.Min(navigationMenuControl.PreferredWidth, menuWidth), titleBarRect.Height);

            newVersionButton.Location = this.ButtonArea.Location;

            // The busy bar sits directly under the caption strip, on top of the editor's upper
            // edge, and BringToFront keeps it visible above the editor.
            busyIndicator.Location = new Point(this.LogicalToDeviceUnits(6), titleBarRect.bottom);
            busyIndicator.Size = this.LogicalToDeviceUnits(new Size(VC.QuadHeight, 5));
            busyIndicator.BringToFront();

            // The editor fills everything below the caption strip.
            editorControl.Location = new Point(0, (int)titleBarRect.Height);
            editorControl.Size = new Size(ClientSize.Width, ClientSize.Height - (int)titleBarRect.Height);
        }

        /// <summary>
        /// Spans from the left edge of the new-version button, which is placed just left of
        /// minimize, across the three caption buttons plus 20 scaled pixels, at caption-button
        /// height.
        /// </summary>
        private Rectangle ButtonArea => new Rectangle(minimizeButtonRect.Left - newVersionButton.Width, minimizeButtonRect.Top, newVersionButton.Width + minimizeButtonRect.Width + maximizeButtonRect.Width + closeButtonRect.Width + this.LogicalToDeviceUnits(20), minimizeButtonRect.Height);

        public State IndicatorState
        {
            get { return indicatorState; }
            set 
            { 
                // Acting only on change matters because the timer assigns a state every tick;
                // without this check the tooltip would be set again and the counter reset every
                // 100 ms, so it would never pass 10 and the bar would never animate.
                if (indicatorState != value)
                {
                    switch (value)
                    {
                        case State.InSync:
                            busyIndicator.Visible = false;
                            break;
                        case State.PreparingCompilation:
                            busyIndicator.BackColor = Color.LightSlateGray;
                            busyIndicator.Visible = true; 
                            toolTip.SetToolTip(busyIndicator, "New compilation in the making.");
                            break;
                        case State.IsDoingPlatformCompilation:
                            busyIndicator.BackColor = Color.Orange;
                            busyIndicator.Visible = true;
                            toolTip.SetToolTip(busyIndicator, "New IL compilation in the making.");
                            break;
                        default:
                            break;
                    }

                    busyAnimationCounter = 0;
                    this.indicatorState = value;
                }

            }
        }

        public EditorControl EditorControl => editorControl;

        /// <summary>
        /// Shorter side of the primary screen's working area, which excludes the taskbar.
        /// </summary>
        static int GetSpace() => Math.Min(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);

        Rectangle closeButtonRect, maximizeButtonRect, minimizeButtonRect;
        bool closeButtonHovered, maximizeButtonHovered, minimizeButtonHovered;

        /// <summary>
        /// Places three caption buttons 47 scaled pixels wide from the right edge leftwards; e.g.
        /// at 96 dpi with right 1000 they cover 953–1000 (close), 906–953 (maximize) and 859–906
        /// (minimize), each starting 1 px below the strip's top.
        /// </summary>
        void UpdateTitleBarButtonRects(RECT titleBarRect)
        {
            var buttonSize = this.LogicalToDeviceUnits(47);

            this.closeButtonRect = new Rectangle(
                titleBarRect.right - buttonSize,
                titleBarRect.top + 1,
                buttonSize,
                titleBarRect.bottom - titleBarRect.top - 1);

            this.maximizeButtonRect = new Rectangle(
                closeButtonRect.Left - buttonSize,
                closeButtonRect.Top,
                buttonSize,
                closeButtonRect.Height);

            this.minimizeButtonRect = new Rectangle(
                maximizeButtonRect.Left - buttonSize,
                maximizeButtonRect.Top,
                buttonSize,
                maximizeButtonRect.Height);
        }

        void PaintTitleBarButtons(Graphics graphics)
        {
            // Glyph size in device pixels, centred in each button.
            var t = this.LogicalToDeviceUnits(10);
            var commonStyles = CommonStyles.Instance;

            using var foreBrush = new SolidBrush(commonStyles.ControlFont.Fill.Color.ToDrawingColor());
            using var foreColor = new Pen(commonStyles.ControlFont.Fill.Color.ToDrawingColor(), 1);

            // Fallback colours cover styles whose Fill is null.
            using var hoverBrush = new SolidBrush(commonStyles.ControlHovered.Fill?.Color.ToDrawingColor() ?? Color.FromArgb(130, 180, 160));

            using var maximizedColor = new SolidBrush(commonStyles.Accent.Fill?.Color.ToDrawingColor() ?? Color.FromArgb(0xCC, 0, 0));
            using var closeHoverForeColor = new Pen(Color.White, 1);

            // Minimize button
            if (minimizeButtonHovered)
            {
                graphics.FillRectangle(hoverBrush, minimizeButtonRect);
            }
            // The minimize glyph is a t-wide, 1-pixel-high bar through the button's vertical
            // centre.
            var buttonRect = new Rectangle(
                minimizeButtonRect.X + (minimizeButtonRect.Width - t) / 2,
                minimizeButtonRect.Y + (minimizeButtonRect.Height - 1) / 2,
                t,
                1);

            graphics.FillRectangle(foreBrush, buttonRect);

            // Maximize button
            if (maximizeButtonHovered)
            {
                graphics.FillRectangle(hoverBrush, maximizeButtonRect);

            }
            buttonRect = new Rectangle(
                maximizeButtonRect.X + (maximizeButtonRect.Width - t) / 2,
                maximizeButtonRect.Y + (maximizeButtonRect.Height - t) / 2,
                t,
                t);

            // When maximized, a second outline offset 2 scaled pixels right and up is drawn first,
            // then the front square is filled with the hover colour so the back outline shows only
            // where it sticks out.
            if (win32_window_is_maximized((HWND)Handle))
            {
                int offset = this.LogicalToDeviceUnits(2);
                graphics.DrawRectangle(foreColor, buttonRect.X + offset, buttonRect.Y - offset, buttonRect.Width, buttonRect.Height);
                graphics.FillRectangle(hoverBrush, buttonRect);
            }
            graphics.DrawRectangle(foreColor, buttonRect);

            // Close button
            if (closeButtonHovered)
            {
                graphics.FillRectangle(hoverBrush, closeButtonRect);
            }
            buttonRect = new Rectangle(
                closeButtonRect.X + (closeButtonRect.Width - t) / 2,
                closeButtonRect.Y + (closeButtonRect.Height - t) / 2,
                t,
                t);
            // Two diagonals across the t×t square form the close glyph.
            graphics.DrawLine(foreColor,
                new Point(buttonRect.Left, buttonRect.Top),
                new Point(buttonRect.Right, buttonRect.Bottom));
            graphics.DrawLine(foreColor,
                new Point(buttonRect.Left, buttonRect.Bottom),
                new Point(buttonRect.Right, buttonRect.Top));
        }

        static unsafe bool win32_window_is_maximized(HWND handle)
        {
            // user32 exists on Windows only; elsewhere the form's own state tells.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return Control.FromHandle((IntPtr)handle) is Form f && f.WindowState == FormWindowState.Maximized;
            WINDOWPLACEMENT windowplacement = new WINDOWPLACEMENT();
            // GetWindowPlacement requires length to hold the struct size; the result is false if
            // the call fails or the window is not shown maximized.
            windowplacement.length = (uint)sizeof(WINDOWPLACEMENT);
            return PInvoke.GetWindowPlacement(handle, &windowplacement) && windowplacement.showCmd == Windows.Win32.UI.WindowsAndMessaging.SHOW_WINDOW_CMD.SW_SHOWMAXIMIZED;
        }

        /// <summary>
        /// Takes the low 16 bits as a signed short so positions left of or above the origin stay
        /// negative; e.g. lParam 0xFFFF0010 yields x 16 and, via GET_Y_PARAM, y -1.
        /// </summary>
        static int GET_X_PARAM(IntPtr lParam) => unchecked((short)(long)lParam);

        static int GET_Y_PARAM(IntPtr lParam) => unchecked((short)((long)lParam >> 16));

        unsafe RECT win32_titlebar_rect(HWND handle)
        {
            // uxtheme exists on Windows only; elsewhere the caption is as high as the navigation menu's strip needs for
            // its quad button (10 px top margin, 22 px, 2 px bottom margin): a lower strip shrinks the button out of reach.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                var client = ClientRectangle;
                return new RECT(client.Left, client.Top, client.Right, client.Top + this.LogicalToDeviceUnits(32) + 2);
            }
            // Part 1, state 1 of the WINDOW theme class is measured at its true size; e.g. a
            // height of 22 at 144 dpi scales to 33, giving a 35-pixel strip.
            using var hTheme = PInvoke.OpenThemeData(handle, @"WINDOW");
            // get the height of the caption bar
            PInvoke.GetThemePartSize(hTheme, new Windows.Win32.Graphics.Gdi.HDC(), 1, 1, null, Windows.Win32.UI.Controls.THEMESIZE.TS_TRUE, out var partSize);
            // Adjust for DPI scaling
            int captionHeight = this.LogicalToDeviceUnits(partSize.cy) + 2;
            RECT rect;
            PInvoke.GetClientRect(handle, &rect);
            // Keeps the client rectangle's left, right and top but cuts it to caption height.
            rect.bottom = rect.top + captionHeight;
            return rect;
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// StartPosition Manual makes the window keep the Location computed in the constructor
        /// instead of a system-chosen one, and Dpi scaling backs the LogicalToDeviceUnits
        /// conversions used throughout.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ControlBox = true;
            this.Icon = (System.Drawing.Icon)(resources.GetObject("MainIcon"));
            this.ShowIcon = true;
            this.ShowInTaskbar = true;
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
        }
    }
}
