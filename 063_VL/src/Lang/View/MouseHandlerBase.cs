/*
 * Turns raw mouse events into clicks, drags and marquee selections for a view. A press records a
 * click area centred on the press location, sized by the drag start area setting. Leaving that
 * area while the button is down switches the handler into a drag for the rest of the gesture. A
 * rectangle from the press point to the pointer that no longer fits inside the area reports a
 * selection. Subclasses override the protected hooks, and each event method returns a hook's
 * result whenever it differs from this.
 */
using System;
using System.Drawing;
using VL.Core.Viewer;

namespace VL.Lang.View
{
    public abstract class MouseHandlerBase<TView> : IMouseEventHandler where TView : View
    {
        readonly protected TView Instance;
        private RectangleF clickArea;
        protected VMouseEventArgs initial;
        protected PointF initialWorldLocation;
        private VMouseEventArgs last;
        protected PointF lastWorldLocation;
        bool isDown;
        bool dragged;

        /// <summary>
        /// With isDown false, move and up events are ignored until a MouseDown arrives.
        /// </summary>
        public MouseHandlerBase(TView view, VMouseEventArgs initial, bool isDown = true)
        {
            Instance = view;
            this.isDown = isDown;
            Reset(initial);
        }

        void Reset(VMouseEventArgs initial)
        {
            clickArea = initial.Location.GetRectangleForCenterAndSize(Core.Properties.Settings.GetDragStartAreaDIP());
            this.initial = initial;
            last = initial;
            initialWorldLocation = initial.WorldLocation;
            lastWorldLocation = initialWorldLocation;
            dragged = false;
        }

        public virtual IMouseEventHandler MouseDown(VMouseEventArgs arg)
        {
            Reset(arg);
            isDown = true;
            return this;
        }

        public virtual IMouseEventHandler MouseMove(VMouseEventArgs arg)
        {
            if (isDown)
            {
                //mouse move foresees drag and selection events in one
                var worldLocation = arg.WorldLocation;
                IMouseEventHandler result = this;

                // Once dragged is set it stays set until Reset, so moving back inside the click
                // area keeps dragging. For example, after a press at (100, 100), a move to (140,
                // 100) outside the area gives delta (40, 0), since last still holds the press; a
                // following move to (150, 100) gives (10, 0).
                if (dragged || !clickArea.Contains(arg.Location))
                {
                    dragged = true;
                    var delta = UpdateAndReturnDelta(arg);
                    var worldDelta = UpdateAndReturnWorldDelta(worldLocation);
                    result = MouseDrag(arg, delta, worldDelta);
                }

                if (result != this)
                    return result;

                // This check runs after a drag hook that returned this, so a single move can
                // report both a drag and a selection; the selection marquee is passed in world
                // coordinates.
                var marquee = GetMarquee(arg.Location, initial.Location);
                if (!clickArea.Contains(marquee))
                    result = MouseSelection(arg, GetMarquee(worldLocation, initialWorldLocation));

                if (result != this)
                    return result;
            }
            return this;
        }

        public virtual IMouseEventHandler MouseUp(VMouseEventArgs arg)
        {
            if (isDown)
            {
                isDown = false;
                // A release of a different button ends the gesture with null, and no hook is
                // called.
                if (arg.Button == initial.Button)
                {
                    IMouseEventHandler result = this;

                    if (dragged)
                    {
                        result = EndMouseDrag(arg);
                        if (result != this)
                            return result;
                    }

                    var marquee = GetMarquee(arg.Location, initial.Location);
                    if (!clickArea.Contains(marquee))
                        result = EndMouseSelection(arg);

                    if (result != this)
                        return result;

                    // A click needs no drag and a release still inside the click area; otherwise
                    // the method falls through to null.
                    if (!dragged && clickArea.Contains(arg.Location))
                        return MouseClick(arg);
                }
                return null;
            }

            // Releases that arrive while the button is not down keep this handler.
            return this;
        }

        public virtual IMouseEventHandler MouseWheel(VMouseEventArgs arg)
        {
            return this;
        }

        //overwritables
        protected virtual IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta) { return this; }
        protected virtual IMouseEventHandler EndMouseDrag(VMouseEventArgs arg) { return this; }
        protected virtual IMouseEventHandler MouseSelection(VMouseEventArgs arg, RectangleF worldMarquee) { return this; }
        protected virtual IMouseEventHandler EndMouseSelection(VMouseEventArgs arg) { return this; }
        /// <summary>
        /// Unlike the other hooks, the default click handler returns null.
        /// </summary>
        protected virtual IMouseEventHandler MouseClick(VMouseEventArgs arg) { return null; }
        public virtual void Dispose() { }

        //helper methods
        PointF UpdateAndReturnDelta(VMouseEventArgs arg)
        {
            var delta = arg.Location.Minus(last.Location);
            last = arg;
            return delta;
        }

        PointF UpdateAndReturnWorldDelta(PointF currentWorldLocation)
        {
            var delta = currentWorldLocation.Minus(lastWorldLocation);
            lastWorldLocation = currentWorldLocation;
            return delta;
        }

        /// <summary>
        /// Normalises two corners into a rectangle with non-negative size. For example, (50, 10)
        /// and (20, 30) give left 20, top 10, width 30 and height 20.
        /// </summary>
        static RectangleF GetMarquee(PointF currentLocation, PointF initialLocation)
        {
            return RectangleF.FromLTRB(
                Math.Min(currentLocation.X, initialLocation.X),
                Math.Min(currentLocation.Y, initialLocation.Y),
                Math.Max(currentLocation.X, initialLocation.X),
                Math.Max(currentLocation.Y, initialLocation.Y));
        }
    }

    public class DefaultKeyEventHandler : IKeyEventHandler
    {
        public DefaultKeyEventHandler(string userID)
        {
            this.UserID = userID;
            this.PressedKeyValues = new System.Collections.Generic.HashSet<int>();
            this.PressedKeyCodes = new System.Collections.Generic.HashSet<System.Windows.Forms.Keys>();
            this.PressedKeyDatas = new System.Collections.Generic.HashSet<System.Windows.Forms.Keys>();
            this.PressedKeyChars = new System.Collections.Generic.HashSet<char>();
        }

        /// <summary>
        /// Setting the events to null releases all subscribers; the pressed-key sets are left
        /// unchanged.
        /// </summary>
        public virtual void Dispose()
        {
            this.KeyDownEvent = null;
            this.KeyUpEvent = null;
            this.KeyPressEvent = null;
        }

        public string UserID { get; private set; }
        public System.Collections.Generic.HashSet<int> PressedKeyValues { get; private set; }
        public System.Collections.Generic.HashSet<System.Windows.Forms.Keys> PressedKeyCodes { get; private set; }
        public System.Collections.Generic.HashSet<System.Windows.Forms.Keys> PressedKeyDatas { get; private set; }
        public System.Collections.Generic.HashSet<char> PressedKeyChars { get; private set; }

        /// <summary>
        /// The sets are HashSets, so a key already held is not added twice, and KeyUp removes the
        /// same three values.
        /// </summary>
        public virtual IKeyEventHandler KeyDown(object sender, VKeyEventArgs arg)
        {
            this.PressedKeyDatas.Add(arg.KeyData);
            this.PressedKeyCodes.Add(arg.KeyCode);
            this.PressedKeyValues.Add(arg.KeyValue);
            KeyDownEvent?.Invoke(sender, arg);
            return this;
        }

        public virtual IKeyEventHandler KeyPress(object sender, VKeyPressEventArgs arg)
        {
            this.PressedKeyChars.Add(arg.KeyChar);
            KeyPressEvent?.Invoke(sender, arg);
            return this;
        }

        public virtual IKeyEventHandler KeyUp(object sender, VKeyEventArgs arg)
        {
            this.PressedKeyDatas.Remove(arg.KeyData);
            this.PressedKeyCodes.Remove(arg.KeyCode);
            this.PressedKeyValues.Remove(arg.KeyValue);
            KeyUpEvent?.Invoke(sender, arg);
            return this;
        }

        /// <summary>
        /// Checks only the KeyCode set, which KeyDown fills and KeyUp empties.
        /// </summary>
        public bool IsPressed(System.Windows.Forms.Keys keyCode)
        {
            return this.PressedKeyCodes.Contains(keyCode);
        }

        public event EventHandler<VKeyEventArgs> KeyDownEvent;
        public event EventHandler<VKeyEventArgs> KeyUpEvent;
        public event EventHandler<VKeyPressEventArgs> KeyPressEvent;
    }
}
