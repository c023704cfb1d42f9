using System;
using System.Reflection;
using System.Windows.Forms;
using VL.Core;

namespace VL.App.WindowsForms
{
    /// <summary>
    /// Runs an exported application on a Windows Forms main loop. Run sets up the host (current on
    /// the UI thread, root node context), runs the initializers of the libraries the app builds on,
    /// creates the app once and then, on each tick of the main-loop timer (the frame clock's
    /// DesiredTimeDifference apart), sets the frame time, runs the tasks enqueued to the host,
    /// updates the app (keeping the instance the update returns) and notifies the frame clock
    /// (see MainLoopAppHost). The loop ends when the app's last window closes or Exit is called;
    /// disposing the host disposes the app.
    /// </summary>
    public class WindowsFormsAppHost : MainLoopAppHost
    {
        readonly ApplicationContext applicationContext = new ApplicationContext();
        System.Windows.Forms.Timer timer;
        Form mainForm;

        public WindowsFormsAppHost(Func<NodeContext, object> create, Func<object, object> update)
            : this(create, update, create?.Method.Module.Assembly)
        {
        }

        protected WindowsFormsAppHost(Func<NodeContext, object> create, Func<object, object> update, Assembly appAssembly, string appName = null)
            : base(create, update, appAssembly, appName)
        {
        }

        /// <summary>
        /// Runs the app until its last window closes or Exit is called.
        /// </summary>
        public void Run()
        {
            using (MakeCurrent())
            {
                Start();

                timer = new System.Windows.Forms.Timer() { Interval = Interval };
                timer.Tick += (s, e) => Step();
                timer.Start();
                try
                {
                    Application.Run(applicationContext);
                }
                finally
                {
                    timer.Stop();
                }
            }
        }

        void Step()
        {
            if (ExitRequested)
            {
                applicationContext.ExitThread();
                return;
            }

            Frame();

            timer.Interval = Interval;

            // An app that opens no window of its own gets the host's window, so there is one to close.
            if (Application.OpenForms.Count == 0)
            {
                if (mainForm is null)
                    ShowMainForm();
                else
                    applicationContext.ExitThread();
            }
        }

        void ShowMainForm()
        {
            mainForm = new Form() { Text = AppName ?? Instance?.GetType().Name ?? "App", ClientSize = new System.Drawing.Size(400, 300) };
            mainForm.Show();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                timer?.Dispose();
                mainForm?.Dispose();
                applicationContext.Dispose();
            }
        }
    }
}
