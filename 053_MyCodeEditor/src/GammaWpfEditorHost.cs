/*
 * Shows a placeholder WPF window on its own STA thread with its own dispatcher loop, and on later
 * calls hides or re-shows that window. A new thread is started only when none is alive. The
 * window's Closed handler clears the shared field and shuts the dispatcher down, which ends the
 * thread, so the next Toggle builds a fresh window.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MyCodeEditor
{
    public static class GammaWpfEditorHost
    {
        private static Thread? _uiThread;
        private static Window? _window;

        public static void Toggle()
        {
            if (_uiThread is null || !_uiThread.IsAlive)
            {
                _uiThread = new Thread(() =>
                {
                    var w = new Window
                    {
                        Title = "Gamma Editor Host (WPF test)",
                        Width = 900,
                        Height = 600,
                        Content = new TextBlock
                        {
                            Text = "WPF host OK. Next step: RoslynPad editor control.",
                            Margin = new Thickness(20),
                            TextWrapping = TextWrapping.Wrap
                        }
                    };

                    _window = w;
                    _window.Closed += (_, __) =>
                    {
                        _window = null;
                        Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                    };

                    _window.Show();
                    // Blocks this thread, pumping messages until the Closed handler's shutdown
                    // request is processed.
                    Dispatcher.Run();
                });

                // WPF needs an STA thread, and the apartment must be set before Start. As a
                // background thread it cannot keep the process alive.
                _uiThread.IsBackground = true;
                _uiThread.SetApartmentState(ApartmentState.STA);
                _uiThread.Start();
            }
            else
            {
                // Runs on the window's own thread; the null check is repeated inside because
                // Closed may clear the field before the delegate runs.
                _window?.Dispatcher.Invoke(() =>
                {
                    if (_window is null) return;
                    if (_window.IsVisible) _window.Hide();
                    else { _window.Show(); _window.Activate(); }
                });
            }
        }
    }
}
