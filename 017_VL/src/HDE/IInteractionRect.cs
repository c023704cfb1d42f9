#nullable enable
using System.Collections.Generic;
using Stride.Core.Mathematics;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;

namespace VL.HDE
{
    /// <summary>
    /// An area that draws itself and takes mouse and keyboard input. Positions are given as
    /// Vector2.
    /// </summary>
    public interface IInteractionRect : IDrawing
    {
        RectangleF InteractionRect { get; }

        /// <summary>
        /// Returns and sets if the object is selected or not.
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Returns true if this object is visible.
        /// </summary>
        bool Visible { get; }

        bool Enabled { get; }

        /// <summary>
        /// Is called when the InteractionRect gets focus.
        /// </summary>
        void Focus();


        void MouseDown(Vector2 p);

        /// <summary>
        /// Called when the left mouse button is released.
        /// </summary>
        void MouseUp(Vector2 p);

        void MouseClick<TState>(TState state, Vector2 p);

        void MouseMove(Vector2 p);

        void MouseEnter(Vector2 p);

        void MouseLeave(Vector2 p);

        /// <summary>
        /// Is called when the InteractionRect loses focus.
        /// </summary>
        void UnFocus();


        void KeyDown<TState>(TState state, KeyDownNotification e);

        void TextInput(KeyPressNotification e);


        bool CanBeFocused { get; }

        /// <summary>
        /// Nested interactive areas, each also an IInteractionRect.
        /// </summary>
        IEnumerable<IInteractionRect> InteractionAreas { get; }
    }
}
