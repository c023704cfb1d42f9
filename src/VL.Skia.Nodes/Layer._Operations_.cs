/*
 * One shared layer with an empty Render serves as the default, so no layer is allocated per use.
 */
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layer
{
    public static partial class _Operations_
    {
        /// <summary>The default layer: draws nothing.</summary>
        public static ILayer CreateDefault() => EmptyLayer.Instance;

        sealed class EmptyLayer : ILayer
        {
            public static readonly EmptyLayer Instance = new EmptyLayer();

            public void Render(CallerInfo caller)
            {
            }
        }
    }
}
