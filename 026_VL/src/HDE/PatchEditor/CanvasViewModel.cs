/*
 * Immutable record pairing a document string with a canvas identifier.
 */
namespace VL.HDE.PatchEditor
{
    public record CanvasViewModel(string Document, string CanvasId);
}
