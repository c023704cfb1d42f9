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

        /// <summary>
        /// The release label of a build revision: four digits, zero-padded (1.2.3.72 -> "1.2.3-0072"); none without a revision.
        /// </summary>
        public static string ToReleaseLabel(this int revision) => revision < 0 ? null : revision.ToString("D4");
    }
}
