using NuGet.Versioning;

namespace VL.Model.Internal
{
    public static class Versions
    {
        /// <summary>
        /// Four-part versions, parsed once when the class is initialized.
        /// </summary>
        public static readonly NuGetVersion Version61 = NuGetVersion.Parse("0.61.0.0");

        public static readonly NuGetVersion Version63 = NuGetVersion.Parse("0.63.0.0");
    }
}
