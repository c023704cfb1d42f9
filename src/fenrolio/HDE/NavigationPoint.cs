using VL.Model;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// An entry of the navigation history: a canvas and the element focused in it (null when none). A struct so that
    /// the history can fill in the element of an entry in place.
    /// </summary>
    record struct NavigationPoint(ElementIdentifier CanvasId, ElementIdentifier? NodeId);
}
