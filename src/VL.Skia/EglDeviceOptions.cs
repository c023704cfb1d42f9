namespace VL.Core.Skia.Egl
{
    /// <summary>
    /// Options of the GPU (ANGLE/EGL) device, bound from the configuration section "EglDeviceOptions" (the editor's
    /// settings write UseWarpDevice there). This CPU-raster VL.Skia has no EGL device; the options are carried only.
    /// </summary>
    public sealed class EglDeviceOptions
    {
        public bool UseWarpDevice { get; set; }
    }
}
