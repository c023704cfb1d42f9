/*
 * Declares a service that holds the current selection provider and raises events when that
 * provider is replaced or when its selection changes.
 */
namespace VL.Core.Viewer
{
    public interface ISelectionService
    {
        ISelectionProvider SelectionProvider { get; set; }
        event System.EventHandler<SelectionProviderChangedEventArgs> SelectionProviderChanged;
        event SelectionChangedEventHandler CurrentProviderSelectionChanged;
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);
}
