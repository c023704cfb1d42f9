using Stride.Core.Mathematics;

namespace _VL_Audio_.Audio.Utils
{
    public static class _Operations_
    {
        /// <summary>
        /// Maps a rectangle from the source range (given by its corners) to the target range: each
        /// corner is mapped linearly per axis, so a rectangle filling the source fills the target.
        /// </summary>
        public static void Map_Rectangle(RectangleF Input_In, Vector2 Source_Minimum_In, Vector2 Source_Maximum_In, Vector2 Target_Minimum_In, Vector2 Target_Maximum_In, out RectangleF Output_Out)
        {
            var topLeft = Map(new Vector2(Input_In.Left, Input_In.Top), Source_Minimum_In, Source_Maximum_In, Target_Minimum_In, Target_Maximum_In);
            var bottomRight = Map(new Vector2(Input_In.Right, Input_In.Bottom), Source_Minimum_In, Source_Maximum_In, Target_Minimum_In, Target_Maximum_In);
            Output_Out = new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        }

        private static Vector2 Map(Vector2 value, Vector2 sourceMin, Vector2 sourceMax, Vector2 targetMin, Vector2 targetMax)
        {
            return new Vector2(
                MapValue(value.X, sourceMin.X, sourceMax.X, targetMin.X, targetMax.X),
                MapValue(value.Y, sourceMin.Y, sourceMax.Y, targetMin.Y, targetMax.Y));
        }

        private static float MapValue(float value, float sourceMin, float sourceMax, float targetMin, float targetMax)
        {
            var range = sourceMax - sourceMin;
            var t = range == 0 ? 0 : (value - sourceMin) / range;
            return targetMin + t * (targetMax - targetMin);
        }
    }
}
