/*
 * Provides a base for interactive screen areas where every interaction member is virtual and
 * either empty or minimal, so subclasses override only what they need. Mouse enter and leave keep
 * MouseIsOver current, and Focus and UnFocus toggle Selected. The rectangle is either stored
 * directly or recomputed from the Layouter callback on each read. Render draws a plum rectangle
 * only when a Layouter is set.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO.Notifications;
using VL.PatchEditor.Utils;
using VL.Skia;

namespace VL.HDE
{
    /// <summary>
    /// Simple class that implements every method of IInteractionRect allowing to only override those needed
    /// </summary>
    public class DefaultInteractionRect : IInteractionRect
    {
        /// <summary>
        /// Holds the last value that was assigned directly or produced by Layouter.
        /// </summary>
        protected RectangleF FInteractionRect;
        public bool MouseIsOver = false;
        public object Tag;

        private static readonly SKPaint paint = new() { Color = SKColors.Plum };

        /// <summary>
        /// With a Layouter, every read calls it and writes the result through the virtual setter,
        /// so a subclass's setter override runs on each read. Without one, the stored value is
        /// returned unchanged.
        /// </summary>
        public virtual RectangleF InteractionRect
        {
            get
            {
                if (Layouter != null)
                    InteractionRect = Layouter();
                return FInteractionRect;
            }
            set => FInteractionRect = value;
        }

        public virtual bool Selected 
        { 
            get; 
            set; 
        }

        public bool Visible { get; set; } 

        public bool Enabled { get; set; }

        public virtual bool CanBeFocused => true;

        /// <summary>
        /// This static instance is shared, so state set on it, such as Selected or Tag, is seen by
        /// every user of Default.
        /// </summary>
        public static DefaultInteractionRect Default = new DefaultInteractionRect();

        public DefaultInteractionRect()
        {
            Enabled = true;
            Visible = true;
        }

        public virtual void Focus()
        {
            Selected = true;
        }

        public virtual void MouseDown(Vector2 p)
        {
        }

        public virtual void MouseUp(Vector2 p)
        {
        }

        public virtual void MouseClick<TState>(TState state, Vector2 p)
        {
        }

        public virtual void MouseMove(Vector2 p)
        {
        }

        public virtual void MouseEnter(Vector2 p)
        {
            MouseIsOver = true;
        }

        public virtual void MouseLeave(Vector2 p)
        {
            MouseIsOver = false;
        }

        public virtual void UnFocus()
        {
            Selected = false;
        }

        public virtual void KeyDown<TState>(TState state, KeyDownNotification e)
        {
        }

        public virtual void TextInput(KeyPressNotification e)
        {
        }

        public virtual void Render(CallerInfo callerInfo)
        {
            // InteractionRect is read four times here, so with a Layouter the callback runs once
            // per coordinate.
            if (Layouter != null)
                callerInfo.Canvas.DrawRectangle(paint, InteractionRect.X, InteractionRect.Y, InteractionRect.Width, InteractionRect.Height);
        }

        public virtual IEnumerable<IInteractionRect> InteractionAreas
        {
            // Yields only this instance, so the area counts as a single interaction region.
            get { yield return this; }
        }

        /// <summary>
        /// When null, InteractionRect returns whatever was last assigned.
        /// </summary>
        public Func<RectangleF> Layouter { get; set; }
    }
}
