using Color4 = Stride.Core.Mathematics.Color4;

namespace _CoreLibBasics_.Color.RGBA
{
    // Current-generation colour operations (Stride math) that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        /// <summary>Linear blend per channel: 0 gives the first colour, 1 the second.</summary>
        public static void Lerp(Color4 Input, Color4 Input_2, float Scalar, out Color4 Output) => Output = Input + (Input_2 - Input) * Scalar;

        public static void SetAlpha(Color4 Input, float Alpha, out Color4 Output) => Output = new Color4(Input.R, Input.G, Input.B, Alpha);

        public static void OperatorPlus(Color4 Input, Color4 Input_2, out Color4 Output) => Output = Input + Input_2;
    }
}
