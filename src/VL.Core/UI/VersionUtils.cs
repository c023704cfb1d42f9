using NuGet.Versioning;

namespace VL.Core
{
    /// <summary>
    /// The version of this release (2025.7, as the parts' ThisAssembly state).
    /// </summary>
    public static class VersionUtils
    {
        public static NuGetVersion Current { get; } = new NuGetVersion(2025, 7, 0);

        public static string FullVersionString => Current.ToFullString();

        public static bool IsPreview => Current.IsPrerelease;

        /// <summary>
        /// The language version a document states (e.g. "2025.7.0" or the older two-part "0.128").
        /// </summary>
        public static NuGetVersion ParseLanguageVersion(string version) => NuGetVersion.Parse(version);
    }
}
