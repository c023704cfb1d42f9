/*
 * Base class for canvas mouse gestures that turns raw down, move and up events into drag,
 * marquee-selection and click callbacks. A press records its location and a click area around it.
 * Moves that leave that area switch into dragging and report screen and world deltas to MouseDrag.
 * Marquees that reach past the area go to MouseSelection in world coordinates. On release, the End
 * hooks or MouseClick run. Any hook that returns a handler other than this one replaces it as the
 * active handler.
 */
using System;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Lang.Symbols;
using VL.Model;
using VL.HDE.PatchEditor.Editors;
using VL.Lib.IO;
using VL.UI.Core;

namespace VL.Lang.View
{
    internal abstract class MouseHandlerBase<TView> : IMouseEventHandler where TView : View
    {
        protected readonly TView Instance;
        
        /// <summary>
        /// A rectangle of drag-start size centred on the press in screen coordinates. Release
        /// inside it without a drag counts as a click.
        /// </summary>
        private RectangleF clickArea;
        protected VMouseEventArgs initial;
        protected PointF initialWorldLocation;

        /// <summary>
        /// Previous screen and world positions, used to compute per-move deltas.
        /// </summary>
        VMouseEventArgs last;
        protected PointF lastWorldLocation;
        
        bool isDown;
        /// <summary>
        /// Once set, this stays true until the next Reset, so moving back inside the click area
        /// keeps dragging.
        /// </summary>
        bool dragged;

        /// <summary>
        /// isDown defaults to true because the handler is normally created by a press.
        /// </summary>
        public MouseHandlerBase(TView view, VMouseEventArgs initial, bool isDown = true)
        {
            this.Instance = view;
            this.isDown = isDown;
            Reset(initial);
        }

        private void Reset(VMouseEventArgs initial)
        {                       
            clickArea = initial.Location.GetRectangleForCenterAndSize(ViewUtils.GetDragStartAreaDIP());
            this.initial = initial;
            last = initial;
            // World positions use the snapped location, so world deltas and marquees follow the
            // snapping.
            initialWorldLocation = initial.WorldLocationSnapped;
            lastWorldLocation = initialWorldLocation;
            dragged = false;
        }

        public virtual IMouseEventHandler MouseDown(VMouseEventArgs arg)
        {
            Reset(arg);
            isDown = true;
            return this; // Keep the handler active
        }

        public virtual IMouseEventHandler MouseMove(VMouseEventArgs arg)
        {
            if (isDown)
            {
                var worldLocation = arg.WorldLocationSnapped;

                IMouseEventHandler newHandler = this;

                // Example: press at (100,100), and the first move outside the area to (110,105)
                // passes a delta of (10,5). The next move to (112,105) passes (2,0).
                if (dragged || !clickArea.Contains(arg.Location))
                {
                    dragged = true;
                    var delta = UpdateAndReturnDelta(arg);
                    var worldDelta = UpdateAndReturnWorldDelta(worldLocation);                    
                    newHandler = MouseDrag(arg, delta, worldDelta);
                }

                // A replacement handler from MouseDrag wins, and selection is not evaluated for
                // that move.
                if (newHandler != this)
                    return newHandler;

                // Example: press at (100,100) and move to (130,90) gives the marquee L100 T90 R130
                // B100. Once it exceeds the click area, MouseSelection is also called, even during
                // a drag that returned this.
                var marquee = GetMarquee(arg.Location, this.initial.Location);
                if (!clickArea.Contains(marquee))
                {
                    newHandler = MouseSelection(arg, GetMarquee(worldLocation, this.initialWorldLocation));                    
                }
                
                if (newHandler != this)
                    return newHandler;
            }
            return this;
        }

        public virtual IMouseEventHandler MouseUp(VMouseEventArgs arg)
        {
            if (isDown)
            {
                isDown = false;               
                // A release of a different button skips every hook and still returns null.
                if (arg.Button == initial.Button)
                {   
                    IMouseEventHandler newHandler = this;
                    if (dragged)
                    {                        
                        newHandler = EndMouseDrag(arg);
                        if (newHandler != this)
                            return newHandler;
                    }

                    var marquee = GetMarquee(arg.Location, this.initial.Location);
                    if (!clickArea.Contains(marquee))
                    {
                        newHandler = EndMouseSelection(arg);
                    }

                    if (newHandler != this)
                        return newHandler;

                    // A click needs both no drag and a release inside the original click area.
                    if (!dragged && clickArea.Contains(arg.Location))
                        return MouseClick(arg);
                }

                // Ends the gesture, whereas MouseUp without a preceding press returns this.
                return null;
            }
            return this;
        }

        public virtual IMouseEventHandler MouseWheel(VMouseEventArgs arg)
        {
            return this;
        }

        protected virtual IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
        {
            return this;
        }

        protected virtual IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
        {
            return this;
        }

        protected virtual IMouseEventHandler MouseSelection(VMouseEventArgs arg, RectangleF worldMarquee)
        {
            return this;
        }

        protected virtual IMouseEventHandler EndMouseSelection(VMouseEventArgs arg)
        {
            return this;
        }

        /// <summary>
        /// Unlike the other hooks, the default click result is null rather than this.
        /// </summary>
        protected virtual IMouseEventHandler MouseClick(VMouseEventArgs arg)
        {
            return null;
        }

        private PointF UpdateAndReturnDelta(VMouseEventArgs arg)
        {            
            // Measured from the previous drag move, or from the press on the first one.
            var delta = arg.Location.Minus(last.Location);
            last = arg;
            return delta;
        }

        private PointF UpdateAndReturnWorldDelta(PointF currentWorldLocation)
        {            
            var delta = currentWorldLocation.Minus(lastWorldLocation);
            lastWorldLocation = currentWorldLocation;
            return delta;
        }

        private static RectangleF GetMarquee(PointF currentLocation, PointF initialLocation)
        {
            // Min and max normalise the corners, so the width and height are never negative
            // whatever the drag direction.
            return RectangleF.FromLTRB(Math.Min(currentLocation.X, initialLocation.X), Math.Min(currentLocation.Y, initialLocation.Y), Math.Max(currentLocation.X, initialLocation.X), Math.Max(currentLocation.Y, initialLocation.Y));
        }

        public virtual void Dispose() { }
    }
}
