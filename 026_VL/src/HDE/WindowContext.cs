/*
 * Tracks one window's persisted state as an immutable WindowDescription record that each setter
 * replaces through a with-expression, raising PropertyChanged for each field that differs. The
 * window is created lazily by asking WindowManager for the factory whose name matches the
 * description. When the window is a WinForms Form, Link feeds form moves, resizes and disposal
 * back into the description, and feeds description bounds back into the form. Close disposes the
 * window and raises Closed, and Activate creates a missing window before raising Activated.
 */
using Stride.Core.Mathematics;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using VL.Core;
using VL.Lib.Reactive;
using VL.UI.Core;
using VL.UI.Forms;
using VL.HDE.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Rectangle = System.Drawing.Rectangle;

namespace VL.HDE
{
    /// <summary>
    /// The state of a window glued to a node instance.
    /// </summary>
    public sealed class WindowContext : INotifyPropertyChanged
    {
        private WindowDescription windowDescription;
        private IWindow window;
        /// <summary>
        /// Cache of the deserialized model, filled on first read of WindowModel and overwritten by
        /// its setter.
        /// </summary>
        private object model;

        internal WindowContext(WindowManager windowManager, WindowDescription windowDescription)
        {
            WindowManager = windowManager;
            this.windowDescription = windowDescription;
        }
        
        public WindowManager WindowManager { get; }

        public RectangleF? WindowBounds
        {
            get => windowDescription.Bounds;
            set => WindowDescription = WindowDescription with { Bounds = value };
        }

        public bool IsFullscreen
        {
            get => windowDescription.IsFullscreen;
            set => WindowDescription = WindowDescription with { IsFullscreen = value };
        }

        public object WindowModel
        {
            // Deserializes the description's text only while the cache is null, so a model that
            // deserializes to null is read again on every access.
            get => model ??= WindowModelReader();
            set
            {
                model = value;
                // Keeps cache and description in step: the serialized text goes into Model, and
                // the WindowDescription setter then raises PropertyChanged for WindowModel when
                // that text differs.
                WindowDescription = WindowDescription with { Model = Serialization.Serialize(NodeContext.CurrentRoot, value, lazyParse: true)?.ToString() };
            }
        }

        public T GetWindowModel<T>()
        {
            // Returns default(T) when no model is stored or the stored model is of another type.
            if (WindowModel is T m)
                return m;
            return default;
        }

        public void Close()
        {
            try
            {
                // Dispose runs only on a live window; the finally block clears the reference and
                // raises Closed even if Dispose throws, so WindowManager still drops this context.
                if (window != null && !window.IsDisposed)
                {
                    window.Dispose();
                }
            }
            finally
            {
                window = null;
                Closed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Activate()
        {
            // The window must exist before the event fires, because the Activated handler that
            // brings a form to front is only added when Link runs.
            TryCreateWindow(show: true);
            Activated?.Invoke(this, EventArgs.Empty);
        }

        public IChannel<T> GetWindowModelChannel<T>()
        {
            // The casts throw InvalidCastException when the stored model is not a T. Values pushed
            // into the channel are written back through the WindowModel setter. Any
            // PropertyChanged, not only one for the model, reloads the channel from WindowModel.
            var channel = Channel.Create<T>((T)WindowModel);
            channel.Subscribe(v =>
            {
                WindowModel = v;
            });
            void propertyChanged(object s, PropertyChangedEventArgs e)
            {
                channel.Object = (T)WindowModel;
            }
            PropertyChanged += propertyChanged;
            return channel;
        }

        /// <summary>
        /// Fires when the window becomes active.
        /// </summary>
        public event EventHandler Activated;

        /// <summary>
        /// Fires whenever Close is called.
        /// </summary>
        public event EventHandler Closed;

        public event PropertyChangedEventHandler PropertyChanged;

        public IObservable<PropertyChangedEventArgs> WhenAnyPropertyChanged()
        {
            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    x => PropertyChanged += x,
                    x => PropertyChanged -= x)
                .Select(x => x.EventArgs);
        }

        public IObservable<T> WhenPropertyChanged<T>(Expression<Func<WindowContext, T>> expr)
        {
            var selector = expr.Compile();
            // The expression body must be a member access such as x => x.WindowBounds, whose
            // member name then filters the events; any other body throws InvalidCastException.
            var propertyName = ((MemberExpression)expr.Body).Member.Name;
            return WhenAnyPropertyChanged()
                .Where(e => e.PropertyName == propertyName)
                .Select(p => selector(this));
        }


        public WindowDescription WindowDescription 
        { 
            get => windowDescription; 
            set
            {
                // Record equality compares every field, Id included, so assigning an equal
                // description raises nothing.
                if (value != windowDescription)
                {
                    var oldInfo = Interlocked.Exchange(ref windowDescription, value);

                    // property changed events
                    if (value.Bounds != oldInfo.Bounds)
                        OnPropertyChanged(nameof(WindowBounds));
                    // A fullscreen change raises PropertyChanged with an empty name, which
                    // INotifyPropertyChanged listeners take as a change to all properties.
                    if (value.IsFullscreen != oldInfo.IsFullscreen)
                        OnPropertyChanged("");
                    if (!object.Equals(value.Model, oldInfo.Model))
                        OnPropertyChanged(nameof(WindowModel));
                }
            }
        }

        /// <summary>
        /// Might be null if there is no window registered for the window description name.
        /// Use probably only internal.
        /// </summary>
        internal IWindow Window => window;

        internal void TryCreateWindow(bool show)
        {
            // Does nothing while a live window exists. When no factory is registered under the
            // description's name, the window stays null and nothing is reported.
            if (window != null && !window.IsDisposed)
                return;

            var factory = WindowManager.FindWindowFactory(windowDescription.Name);
            if (factory == null)
            {
                return;
            }

            window = factory.Create(this);
            // Only Form windows are linked; other IWindow implementations get no bounds syncing,
            // close-on-dispose or activation handling.
            if (window is Form form)
            {
                Link(form, show);
            }
        }

        private object WindowModelReader()
        {
            if (string.IsNullOrEmpty(windowDescription.Model))
                return null;
            return Serialization.Deserialize<object>(NodeContext.CurrentRoot, XElement.Parse(windowDescription.Model));
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Runs once for each newly created Form. It sets the initial window state, shows dock
        /// content when asked, and syncs bounds in both directions.
        /// </summary>
        private void Link(Form form, bool show)
        {
            // Get notified when the form gets destroyed
            form.Disposed += (s, e) => Close();

            // Update bounds
            form.LocationChanged += (s, e) => SaveSize();
            form.SizeChanged += (s, e) => SaveSize();

            // Bring the window to front when activated
            Activated += (s, e) =>
            {
                if (form is DockContent content)
                {
                    // Bring DockState from auto hide into foreground for animation
                    if (DockHelper.IsDockStateAutoHide(content.DockState))
                    {
                        content.DockPanel.ActiveAutoHideContent = content;
                    }
                    content.Activate();
                }
                else
                {
                    form.Activate();
                }
            };

            // Initial 
            form.WindowState = IsFullscreen ? FormWindowState.Maximized : FormWindowState.Normal;

            if (show && form is DockContent docHost)
            {
                // Content whose ShowHint is Hidden stays unshown even when show is true. Floating
                // content uses the HDEForm placement hint for exact bounds when one exists, and
                // all other content is shown in the editor's dock panel.
                if (docHost.ShowHint != DockState.Hidden)
                {
                    MainForm panel = WindowManager.MainForm;
                    if (docHost.ShowHint == DockState.Float)
                    {
                        var placementHint = (form as HDEForm)?.PlacementHint;
                        if (placementHint != null)
                        {
                            // Position the window precisely
                            System.Drawing.Rectangle bounds = placementHint.GetBounds(panel, form);
                            docHost.Show(panel.EditorControl.DockPanel, bounds);
                        }
                        else
                        {
                            docHost.Show(panel.EditorControl.DockPanel);
                        }
                    }
                    else
                    {
                        // Lets the current active document stay in front
                        docHost.Show(panel.EditorControl.DockPanel);
                    }
                }
            }

            // Update state
            this.WhenPropertyChanged(x => x.WindowBounds).Subscribe(bounds =>
            {
                // Update window position 
                if (bounds is { } v)
                {
                    // Stored bounds are in device-independent units and are converted to pixels,
                    // then truncated toward zero by the int casts, so 100.7 becomes 100.
                    RectangleF dipBounds = v.DIPToPixel();
                    form.Bounds = new System.Drawing.Rectangle((int) dipBounds.X, (int) dipBounds.Y, (int)dipBounds.Width, (int)dipBounds.Height);
                }
            });

            void SaveSize()
            {
                var r = form.Bounds;
                // Bounds are saved only in the Normal state, so maximizing keeps the last restored
                // size. IsFullscreen mirrors whether the form is Maximized, so a minimized form
                // clears it.
                if (form.WindowState == FormWindowState.Normal)
                {
                    WindowBounds = new RectangleF(r.X, r.Y, r.Width, r.Height).DIP();
                }
                IsFullscreen = form.WindowState == FormWindowState.Maximized;
            }
        }
    }
}
