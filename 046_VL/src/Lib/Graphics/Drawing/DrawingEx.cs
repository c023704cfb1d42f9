/*
 * Supplies a shared `IDrawing` whose `Render` draws nothing, for places that need a drawing value.
 */
namespace VL.Lib.Graphics.Drawing
{
    public static class DrawingEx
    {
        public static readonly IDrawing Empty = new EmptyDrawing();

        class EmptyDrawing : IDrawing
        {
            public void Render(System.Drawing.Graphics drawingSession)
            {
            }
        }
    }
}
