using System.Threading;
using System.Windows.Forms;

namespace VL.UI.Forms
{
    /// <summary>
    /// Runs what is posted to it on the thread that made it, through a control of that thread (what .NET's
    /// WindowsFormsSynchronizationContext does). Mono's WindowsFormsSynchronizationContext posts to one control
    /// that the first WinForms thread made (a static), so on a second UI thread (the user runtime's) its callbacks
    /// would run on the editor's thread.
    /// </summary>
    sealed class ControlSynchronizationContext : SynchronizationContext
    {
        readonly Control control = new Control();

        public ControlSynchronizationContext() => control.CreateControl();

        public override void Post(SendOrPostCallback d, object? state) => control.BeginInvoke(d, new[] { state });

        public override void Send(SendOrPostCallback d, object? state) => control.Invoke(d, new[] { state });

        public override SynchronizationContext CreateCopy() => this;
    }
}
