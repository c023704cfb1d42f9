namespace VL.Lang.Model
{
    /// <summary>
    /// Event handler for creating events that reference a pin
    /// </summary>
    public delegate void PinEventHandler(VLPin pin);

}
