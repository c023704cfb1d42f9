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

        /// <summary>
        /// Stand-in for the online check for a newer release (the download address of one, null when there is none, within
        /// the timeout): the release service it asks is not known here, so no newer release is found.
        /// </summary>
        public static System.Threading.Tasks.Task<string> FetchNewerVersionUrlAsync(System.Threading.CancellationToken cancellationToken, System.TimeSpan timeout)
        {
            return cancellationToken.IsCancellationRequested
                ? System.Threading.Tasks.Task.FromCanceled<string>(cancellationToken)
                : System.Threading.Tasks.Task.FromResult<string>(null);
        }
    }
}
