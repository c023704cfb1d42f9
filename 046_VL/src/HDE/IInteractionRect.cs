/*
 * Contract between the control manager and each interactive element. It exposes the hit rectangle
 * and the flags used to filter hit-tests and focus, callbacks for pointer, focus and key events,
 * and the child areas that the manager flattens into its hit-test list.
 */
using System.Collections;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using FENROLIO.Utils.IO;
using VL.Core.Properties;
using VL.Core;
using VL.Core.Viewer;
using VL.Lib.Graphics.Drawing;
using VL.Lib.Graphics;

namespace VL.HDE
{
    public delegate void NotifyDelegate(object sender);

    public delegate void TextChangedDelegate(string text, TextEditor sender);

    public interface IInteractionRect : IDrawing
    {
        RectangleF InteractionRect { get; }
        bool Focused { get; set; }
        bool Visible { get; }
        bool Enabled { get; }
        void Focus();
        void MouseDown(PointF p);
        void MouseUp(PointF p);
        void MouseClick<TState>(TState state, PointF p);
        void MouseMove(PointF p);
        void MouseEnter(PointF p);
        void MouseLeave(PointF p);
        void UnFocus();
        void KeyDown<TState>(TState state, KeyDownNotification e);
        void TextInput(KeyPressNotification e);
        bool CanBeFocused { get; }
        /// <summary>
        /// The manager expands this list once per top-level area, so an element that should be hit
        /// itself must include itself here.
        /// </summary>
        IEnumerable<IInteractionRect> InteractionAreas { get; }
    }
}
