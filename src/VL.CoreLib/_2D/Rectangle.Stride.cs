namespace _CoreLibBasics_._2D.Rectangle
{
    // Current-generation rectangle operations (Stride math) that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        public static void TopLeft(global::Stride.Core.Mathematics.RectangleF Input, out global::Stride.Core.Mathematics.Vector2 Output) => Output = new global::Stride.Core.Mathematics.Vector2(Input.Left, Input.Top);

        public static void BottomRight(global::Stride.Core.Mathematics.RectangleF Input, out global::Stride.Core.Mathematics.Vector2 Output) => Output = new global::Stride.Core.Mathematics.Vector2(Input.Right, Input.Bottom);

        /// <summary>The smallest rectangle holding both.</summary>
        public static void Union(global::Stride.Core.Mathematics.RectangleF Input, global::Stride.Core.Mathematics.RectangleF Input_2, out global::Stride.Core.Mathematics.RectangleF Output) => Output = global::Stride.Core.Mathematics.RectangleF.Union(Input, Input_2);

        /// <summary>Grows the rectangle by the amount on every side (shrinks it for a negative amount).</summary>
        public static void Inflate_Uniform(global::Stride.Core.Mathematics.RectangleF Input, float Amount, out global::Stride.Core.Mathematics.RectangleF Output)
        {
            Output = new global::Stride.Core.Mathematics.RectangleF(Input.X - Amount, Input.Y - Amount, Input.Width + 2 * Amount, Input.Height + 2 * Amount);
        }
    }
}
