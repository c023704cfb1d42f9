using System;

namespace VL.HDE
{
    /// <summary>
    /// A window the window manager creates, tracks and closes (forms and dock contents).
    /// </summary>
    public interface IWindow : IDisposable
    {
        bool IsDisposed { get; }
    }
}
