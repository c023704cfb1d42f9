namespace _CoreLibBasics_.Primitive.Integer32
{
    // Current-generation Integer32 conversion that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        public static void ToFloat32(int Input, out float Output) => Output = Input;
    }
}
