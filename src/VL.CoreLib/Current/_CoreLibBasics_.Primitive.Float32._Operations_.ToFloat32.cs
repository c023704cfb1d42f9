namespace _CoreLibBasics_.Primitive.Float32
{
    // Current-generation Float32 conversion (identity on a Float32) that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        public static void ToFloat32(float Input, out float Output) => Output = Input;
    }
}
