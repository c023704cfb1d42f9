/*
 * Lazily starts a background STA thread that creates a WPF Application and runs its dispatcher
 * loop, then lets callers on any thread show or hide that application's main window by marshalling
 * the work through that dispatcher.
 */
using System.Threading;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace MyCodeEditor
{
    public static class GammaWpfEditorHost
    {
        static System.Windows.Application app;
        static Dispatcher dispatcher;

        static void EnsureAppThread()
        {
            if (dispatcher != null)
                return;

            var ready = new ManualResetEventSlim(false);

            var t = new Thread(() =>
            {
                app = new System.Windows.Application();
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                app.Run(); // resides forever
            });

            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();

            // Blocks until the new thread has published the dispatcher, so Toggle never reaches
            // Invoke while it is still null.
            ready.Wait();
        }

        public static void Toggle()
        {
            EnsureAppThread();
            dispatcher.Invoke(() =>
            {
                // With no main window assigned, the toggle does nothing.
                if (app.MainWindow == null)
                    return;

                if (app.MainWindow.IsVisible)
                    app.MainWindow.Hide();
                else
                    app.MainWindow.Show();
            });
        }
    }
}
