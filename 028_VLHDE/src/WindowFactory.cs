/*
 * Registers under a name with the window manager and keeps one handler per window the manager asks
 * it to create. Each handler owns per-window state produced by the create and update delegates.
 * Update re-registers when the name changes, drops handlers whose windows were disposed, and runs
 * the remaining handlers. A handler's next run is delayed when its recent average run time exceeds
 * its share of a 60 Hz frame among all managed windows. Create adds a handler and runs it once so
 * the window exists at once. Dispose unregisters and disposes each handler's state, logging
 * failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Stride.Core.Mathematics;

using VL.Core;
using VL.Core.Import;
using VL.Model;

using WeifenLuo.WinFormsUI.Docking;

namespace VL.HDE
{
    /// <summary>
    /// Called for a window whose handler holds no state yet, to build the state object that
    /// UpdateHandler then receives.
    /// </summary>
    public delegate void CreateHandler(WindowContext windowContext, out object stateOutput);

    /// <summary>
    /// Takes the previous state and returns the next state together with the window to show. The
    /// returned state replaces the old one in the handler.
    /// </summary>
    public delegate void UpdateHandler(object stateInput, out object stateOutput, out IWindow window);

    /// <summary>
    /// Creates windows of arbitrary kind any time the related process node is active.
    /// </summary>
    [ProcessNode(FragmentSelection = FragmentSelection.Exactly1, HasStateOutput = true)]
    public sealed class WindowFactory : IWindowFactory, IDisposable
    {
        private readonly WindowManager windowManager;
        private readonly TypeRegistry typeRegistry;
        private readonly ILogger logger;

        private string name;
        private CreateHandler create;
        private UpdateHandler update;
        private readonly List<WindowHandler> handlers = new List<WindowHandler>();
        readonly SerialDisposable subscription = new SerialDisposable();
        /// <summary>
        /// Timing per handler, keyed by the handler instance; an entry is added on the handler's
        /// first run in Update.
        /// </summary>
        Dictionary<object, ScheduledWindow> scheduledWindows = new Dictionary<object, ScheduledWindow>();

        /// <summary>
        /// Throttle record for one window: the earliest time of its next run, up to ten recent run
        /// durations in seconds, and a penalty derived from them.
        /// </summary>
        class ScheduledWindow
        {
            public int penalty { get; set; }
            public DateTime scheduledTime { get; set; }
            public Queue<double> durations = new Queue<double>();
        }

        /// <summary>
        /// Creates a new window factory.
        /// </summary>
        [Fragment]
        public WindowFactory([Pin(Visibility = PinVisibility.Hidden)] NodeContext nodeContext)
        {
            this.windowManager = nodeContext.AppHost.Services.GetRequiredService<WindowManager>();
            this.typeRegistry = nodeContext.AppHost.TypeRegistry;
            this.logger = nodeContext.GetLogger();
        }

        /// <summary>
        /// Disposing the subscription unregisters from the window manager first. Each handler is
        /// disposed in its own try, so one failure does not stop the rest.
        /// </summary>
        public void Dispose()
        {
            subscription.Dispose();
            foreach (var h in handlers)
            {
                try
                {
                    h.Dispose();
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Unexpected exception while disposing {handler}", h);
                }
            }
            handlers.Clear();
        }

        [Fragment]
        public void Update(string name, CreateHandler create, UpdateHandler update, out int activeWindowCount)
        {
            this.create = create;
            this.update = update;

            // Registration follows the name. A new non-empty name replaces the previous
            // registration through the SerialDisposable, and an empty or null name leaves the
            // factory unregistered.
            if (name != this.name)
            {
                this.name = name;
                if (!string.IsNullOrEmpty(name))
                    subscription.Disposable = windowManager.RegisterWindowFactory(this);
                else
                    subscription.Disposable = null;
            }

            // Process handlers
            for (int i = handlers.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so RemoveAt shifts only entries that were already
                // visited.
                var handler = handlers[i];
                try
                {
                    // A handler whose window is still null is kept, since a later update may
                    // produce the window.
                    if (handler.Window != null && handler.Window.IsDisposed)
                    {
                        handler.Dispose();
                        handlers.RemoveAt(i);
                    }
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Unexpected exception while disposing {handler}", handler);
                }
            }

            // Run windows, but throttle them if their durations cross a certain threshold
            {
                // Each window's budget is one 60 Hz frame split evenly over the manager's windows.
                // For example, 4 windows give 1/60 / 4 ≈ 0.00417 s each.
                var frametime = 1f / 60;
                var targetAllottedTimeForAllWindows = frametime / windowManager.Windows.Count();
                foreach (var handler in handlers) 
                {
                    try
                    {
                        var now = DateTime.Now;
                        // A handler with no record is scheduled for now, so it runs on its first
                        // pass.
                        if (!scheduledWindows.TryGetValue(handler, out var schedule))
                            schedule = new ScheduledWindow { scheduledTime = now, penalty = 0 };

                        if (now >= schedule.scheduledTime)
                        {
                            try
                            {
                                handler.Update();
                            }
                            finally
                            {
                                // Timing is recorded in finally, so it is kept even when Update
                                // throws; the exception still reaches the outer catch and is
                                // logged.
                                var end = DateTime.Now;
                                var dur = (end - now).TotalSeconds;
                                schedule.durations.Enqueue(dur);
                                // Only with more than ten samples is the average of the last ten
                                // used; until then dur is 0 and the handler runs on every call.
                                // Example: an average of 0.01 s against a budget of 0.00417 s
                                // gives penalty (int)(2.4 − 1) = 1 and a next run 0.015 s after
                                // end. The delay is capped at 1 s and the penalty at 100.
                                if (schedule.durations.Count > 10)
                                {
                                    schedule.durations.Dequeue();
                                    dur = schedule.durations.Average();
                                }
                                else
                                {
                                    dur = 0;
                                }
                                var penaltyTheoretical = dur / targetAllottedTimeForAllWindows;
                                penaltyTheoretical -= 1;
                                schedule.penalty = (int)Math.Min(penaltyTheoretical, 100);
                                schedule.scheduledTime = end + TimeSpan.FromSeconds(Math.Min(dur * 1.5, 1));
                            }
                        }
                        else
                            schedule.penalty--;
                        // The record is stored on every call; a handler that is not yet due only
                        // has its penalty lowered by one.
                        scheduledWindows[handler] = schedule;
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, "Failed to run handler of " + this.name);
                    }
                }
            }

            // Counts the handlers left after pruning, including those whose window is still null.
            activeWindowCount = this.handlers.Count;
        }

        /// <summary>
        /// Both EnsureWindow and CreateWindow do nothing until the factory has a non-empty name,
        /// the only name it is registered under.
        /// </summary>
        public void EnsureWindow()
        {
            if (!string.IsNullOrEmpty(name))
                windowManager.EnsureWindow(name);
        }

        public void CreateWindow()
        {
            if (!string.IsNullOrEmpty(name))
                windowManager.CreateWindow(name);
        }

        string IWindowFactory.Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// The handler is added before its first update, so it stays tracked even if that update
        /// throws. The result may be null, in which case a warning is logged.
        /// </summary>
        IWindow IWindowFactory.Create(WindowContext context)
        {
            var handler = new WindowHandler(this, context);
            handlers.Add(handler);

            // Initialize window
            try
            {
                handler.Update();
            }
            catch (Exception e)
            {
                logger.LogError(e, "Failed to run handler of " + this.name);
            }

            if (handler.Window == null)
                logger.LogWarning("Handler of " + this.name + " did not return a window");

            return handler.Window;
        }

        /// <summary>
        /// Ties one window context to its state and window; the state is created on the handler's
        /// first run.
        /// </summary>
        private sealed class WindowHandler
        {
            private readonly WindowFactory windowFactory;
            private readonly WindowContext windowContext;

            private IWindow window;
            private object state;

            public WindowHandler(WindowFactory windowFactory, WindowContext windowContext)
            {
                this.windowFactory = windowFactory;
                this.windowContext = windowContext;
            }

            public IWindow Window
            {
                get { return window; }
            }

            public void Update()
            {
                // Skips hidden forms and auto-hide panes that are not slid out, so those windows
                // are not updated. On the first run the window is null and both checks are false.
                if (IsHiddenForm(window) || IsInAutoHideState(window))
                    return;

                // Create runs again on later updates for as long as the state stays null.
                if (state == null)
                    windowFactory.create(windowContext, out state);

                windowFactory.update(state, out state, out window);
            }

            /// <summary>
            /// Only state that implements IDisposable is disposed; the window itself is left alone
            /// here.
            /// </summary>
            public void Dispose()
            {
                if (state is IDisposable d)
                    d.Dispose();
            }

            public override string ToString()
            {
                return "Window handler of " + windowFactory.name;
            }

            private static bool IsHiddenForm(IWindow window)
                => window is Form form && !form.Visible;

            private static bool IsInAutoHideState(IWindow window)
            {
                if (window is DockContent content
                    && (content.DockHandler.DockState == DockState.DockTopAutoHide
                        || content.DockHandler.DockState == DockState.DockBottomAutoHide
                        || content.DockHandler.DockState == DockState.DockLeftAutoHide
                        || content.DockHandler.DockState == DockState.DockRightAutoHide))
                {
                    var panel = content.DockHandler.DockPanel;
                    // An auto-hidden pane counts as hidden unless it is the panel's currently
                    // active auto-hide content.
                    return !ReferenceEquals(panel.ActiveAutoHideContent, content);
                }
                return false;
            }
        }
    }
}
