using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layer
{
    /// <summary>The bounds of what a layer draws (a path layer: its path's tight bounds), else the default.</summary>
    public sealed class BoundsOrDefault_P
    {
        public static BoundsOrDefault_P Create(NodeContext Node_Context) => new BoundsOrDefault_P();

        public static BoundsOrDefault_P CreateDefault() => new BoundsOrDefault_P();

        public BoundsOrDefault_P Update(ILayer Input, RectangleF Default, bool Enabled, ref RectangleF Bounds)
        {
            Bounds = Default;
            if (Enabled && Input is Layers.PathLayer_C pathLayer && pathLayer.Path is not null && !pathLayer.Path.IsEmpty)
            {
                var b = pathLayer.Path.TightBounds;
                Bounds = new RectangleF(b.Left, b.Top, b.Width, b.Height);
            }
            return this;
        }
    }
}
