/*
 * Base implementation of IInteractionRect that stores a rectangle in DIP plus focus, visibility,
 * enabled and hover flags. Subclasses override the input hooks. Here most hooks are empty, and
 * only MouseEnter/MouseLeave and Focus/UnFocus change state, which Render implementations read on
 * the next draw.
 */
using System.Collections.Generic;
using System.Drawing;
using VL.Lib.Graphics;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;
using FENROLIO.Utils.IO;

namespace VL.HDE
{
    public class DefaultInteractionRect : IInteractionRect
    {
        /// <summary>
        /// Shared instance; every user of Default sees the same mutable flags and rect.
        /// </summary>
        public static DefaultInteractionRect Default = new DefaultInteractionRect();
        public virtual RectangleF InteractionRect { get; set; }
        /// <summary>
        /// Virtual so TextEditor can also report focus from an extra source.
        /// </summary>
        public virtual bool Focused { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public bool MouseIsOver;
        /// <summary>
        /// RoundButton overrides this to false.
        /// </summary>
        public virtual bool CanBeFocused => true;

        public DefaultInteractionRect()
        {
            Enabled = true;
            Visible = true;
        }

        public virtual void Focus()
        {
            Focused = true;
        }

        public virtual void MouseDown(PointF p)
        {
        }

        public virtual void MouseUp(PointF p)
        {
        }

        public virtual void MouseClick<TState>(TState state, PointF p)
        {
        }
        public virtual void MouseMove(PointF p)
        {
        }

        public virtual void MouseEnter(PointF p)
        {
            MouseIsOver = true;
        }

        public virtual void MouseLeave(PointF p)
        {
            MouseIsOver = false;
        }

        public virtual void UnFocus()
        {
            Focused = false;
        }

        public virtual void KeyDown<TState>(TState state, KeyDownNotification e)
        {
        }

        public virtual void TextInput(KeyPressNotification e)
        {
        }

        public virtual void Render(Graphics drawingSession)
        {
            // Plum outline as a visible default for subclasses that do not override Render.
            drawingSession.DrawRectangleDIP(Pens.Plum, this.InteractionRect.X, this.InteractionRect.Y, this.InteractionRect.Width, this.InteractionRect.Height);
        }

        public object Tag;

        /// <summary>
        /// A plain rect is its own single hit area.
        /// </summary>
        public virtual IEnumerable<IInteractionRect> InteractionAreas { get { yield return this; } }
    }
}
