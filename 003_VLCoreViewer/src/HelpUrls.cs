/*
 * Static read-only properties each return a fixed documentation link, for a language concept, the
 * forwarding guide, read-only package compilation, NuGet compatibility or exporting.
 */
namespace VL.Core.Viewer
{
    /// <summary>
    /// This is a list of all documentation links supported in VL
    /// </summary>
    public static class HelpUrls
    {
        /// <summary>
        /// These are expression-bodied getters with no setters, so callers cannot change a link at
        /// runtime.
        /// </summary>
        public static string Patch => "https://docs.example/reference/language/patches.html";

        public static string Operation => "https://docs.example/reference/language/operations.html";

        public static string Property => "https://docs.example/reference/language/properties.html";

        /// <summary>
        /// Process, Record and Class share the patches page used by Patch, and each jumps to its
        /// own section anchor.
        /// </summary>
        public static string Process => "https://docs.example/reference/language/patches.html#process";

        public static string Record => "https://docs.example/reference/language/patches.html#record";

        public static string Class => "https://docs.example/reference/language/patches.html#class";

        /// <summary>
        /// Splicer and Accumulator point to different sections of the same loops page.
        /// </summary>
        public static string Splicer => "https://docs.example/reference/language/loops.html#splicer";

        public static string Accumulator => "https://docs.example/reference/language/loops.html#accumulator";

        public static string Forward => "https://docs.example/reference/extending/forwarding.html";

        public static string ReadOnlyPackage => "https://docs.example/reference/language/compilation.html#read-only-packages";

        public static string NuGetCompatibilityChart => "https://docs.example/changelog/nuget-compatibility-chart.html";

        public static string ExporterHelp => "https://docs.example/reference/hde/exporting.html";

        /// <summary>
        /// This is a section anchor on the same exporting page that ExporterHelp opens at the top.
        /// </summary>
        public static string ExporterTroubleshooting => "https://docs.example/reference/hde/exporting.html#troubleshooting";
    }
}
