namespace VL.Core.Properties
{
    /// <summary>
    /// Device independent pixels (1/96 inch) to device pixels. Mono's WinForms draws at 96 dpi,
    /// so one DIP is one pixel here.
    /// </summary>
    public static class Settings
    {
        public static float DIPFactor() => 1f;

        public static float DIPToPixel(float dip) => dip * DIPFactor();

        public static int DIPToPixel(int dip) => (int)System.Math.Round(dip * DIPFactor());
    }
}
