namespace VL.Core
{
    /// <summary>
    /// A pin description that can ask for its pin to be hidden (the language hides pins whose IsVisible is false).
    /// </summary>
    public interface IVLPinDescriptionWithVisibility : IVLPinDescription
    {
        bool IsVisible { get; }
    }
}
