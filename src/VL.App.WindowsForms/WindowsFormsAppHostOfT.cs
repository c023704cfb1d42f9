using System;
using VL.Core;

namespace VL.App.WindowsForms
{
    /// <summary>
    /// Runs an exported application of type T on a Windows Forms main loop (see WindowsFormsAppHost).
    /// </summary>
    public class WindowsFormsAppHost<T> : WindowsFormsAppHost
    {
        public WindowsFormsAppHost(Func<NodeContext, T> create, Func<T, T> update)
            : base(c => create(c), s => update((T)s), create?.Method.Module.Assembly, typeof(T).Name)
        {
        }
    }
}
