/*
 * Declares a disposable mouse handler whose down, move, up and wheel methods each return an
 * IMouseEventHandler.
 */
using System;

namespace VL.Core.Viewer
{
    public interface IMouseEventHandler: IDisposable
    {
        IMouseEventHandler MouseDown(VMouseEventArgs arg);
        IMouseEventHandler MouseMove(VMouseEventArgs arg);
        IMouseEventHandler MouseUp(VMouseEventArgs arg);
        IMouseEventHandler MouseWheel(VMouseEventArgs arg);
    }
}
