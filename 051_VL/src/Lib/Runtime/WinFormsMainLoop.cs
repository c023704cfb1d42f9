/*
 * Runs a Windows Forms message loop that calls an update callback on each timer tick until a form
 * is closed. Run passes the same state object to every call, while RunImmutable replaces the state
 * with whatever the updater returns.
 */
using System;
using System.Windows.Forms;

namespace VL.Lib.Runtime
{
    public static class WinFormsMainLoop
    {
        public static void Run<T>(Func<T> creator, Action<T> updater)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var state = creator();

            // Counted after creator runs, so forms it opens are included; closing any one of them
            // drops below this count and ends the loop.
            var initialFormCount = Application.OpenForms.Count;

            // A Windows Forms timer raises Tick through the message loop, so updater runs on the
            // UI thread alongside the forms.
            var timer = new System.Windows.Forms.Timer() { Interval = 15 };
            timer.Tick += (s, e) =>
            {
                // invoke update function
                updater(state);

                if (Application.OpenForms.Count < initialFormCount)
                {
                    Application.Exit();
                }
            };
            timer.Start();

            // Run without a form keeps pumping messages until Application.Exit is called from the
            // tick handler.
            Application.Run();
        }

        public static void RunImmutable<T>(Func<T> creator, Func<T, T> updater)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var state = creator();

            var initialFormCount = Application.OpenForms.Count;

            var timer = new System.Windows.Forms.Timer() { Interval = 15 };
            // The lambda captures the local state, so each tick hands the previous result to the
            // next updater call.
            timer.Tick += (s, e) =>
            {
                // invoke update function
                state = updater(state);

                if (Application.OpenForms.Count < initialFormCount)
                {
                    Application.Exit();
                }
            };
            timer.Start();

            Application.Run();
        }
    }
}
