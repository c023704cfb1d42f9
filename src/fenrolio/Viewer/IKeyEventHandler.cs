using System;
using System.Collections.Generic;
using VL.Lib.IO;

namespace VL.Core.Viewer
{
    /// <summary>
    /// Keyboard counterpart of IMouseEventHandler: receives key events, tells which keys are held and
    /// forwards each event to subscribers (see DefaultKeyEventHandler).
    /// </summary>
    public interface IKeyEventHandler : IDisposable
    {
        event EventHandler<VKeyEventArgs> KeyDownEvent;
        event EventHandler<VKeyEventArgs> KeyUpEvent;
        event EventHandler<VKeyPressEventArgs> KeyPressEvent;
        string UserID { get; }
        IKeyEventHandler KeyDown(object sender, VKeyEventArgs arg);
        IKeyEventHandler KeyPress(object sender, VKeyPressEventArgs arg);
        IKeyEventHandler KeyUp(object sender, VKeyEventArgs arg);
        void Reset();
        bool IsPressed(Keys keyCode);
    }
}
