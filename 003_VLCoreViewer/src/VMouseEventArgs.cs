/*
 * Mouse event data that keeps a position in screen space and a position in world space, along with
 * button, click count, modifier keys and wheel delta. Handled, Tag and Payload can be set after
 * construction, which lets the code that receives the event attach extra data to it.
 */
using System.Drawing;
using VL.Lib.IO;

namespace VL.Core.Viewer;

public class VMouseEventArgs : VBaseEventArgs
{
    /// <summary>
    /// Read from Location, so X and Y always match it.
    /// </summary>
    public float X
    {
        get { return this.Location.X; }
    }

    public float Y
    {
        get { return this.Location.Y; }
    }

    public MouseButtons Button { get; set; }
    public int Clicks { get; set; }
    
    public bool AltKey { get; set; }
    public bool ShiftKey { get; set; }
    public bool CtrlKey { get; set; }
    
    public int WheelDelta { get; set; }
    public bool Handled { get; set; }
    public object Tag { get; set; }

    public VMouseEventArgs(MouseButtons button, int clicks, float x, float y, float patchX, float patchY, bool altKey, bool shiftKey, bool ctrlKey, int wheelDelta, bool handled, string userID) : base(userID)
    {
        this.Location = new PointF(x, y);
        this.WorldLocation = new PointF(patchX, patchY);
        // The snapped position starts equal to the unsnapped world position until code sets it.
        this.WorldLocationSnapped = this.WorldLocation;
        this.Button = button;
        this.Clicks = clicks;
        this.AltKey = altKey;
        this.ShiftKey = shiftKey;
        this.CtrlKey = ctrlKey;
        this.WheelDelta = wheelDelta;
        this.Handled = handled;
    }

    /// <summary>
    /// Only the constructor can set this, while the world positions stay settable.
    /// </summary>
    public PointF Location { get; private set; }

    /// <summary>
    /// Snapped mouse position in world space coordinates.
    /// </summary>
    public PointF WorldLocationSnapped { get; set; }

    public PointF WorldLocation { get; set; }
    
    public object Payload { get; set; }
}
