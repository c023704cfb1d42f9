/*
 * Holds the names of the properties an export reads, as string constants. Each value equals its
 * identifier, so a name and its value can never drift apart.
 */
using System.Runtime.CompilerServices;
using VL.Core.CompilerServices;
using VL.Model;

namespace VL.Lang.Export
{
    public static class WellKnownProperties
    {
        /// <summary>
        /// nameof yields the identifier itself, so this constant's value is "VLAssetBehavior".
        /// </summary>
        public const string VLAssetBehavior = nameof(VLAssetBehavior);
        public const string VLCleanBuildDirectory = nameof(VLCleanBuildDirectory);
        public const string VLExportPath = nameof(VLExportPath);
        public const string VLTargetOS = nameof(VLTargetOS);
        public const string VLIgnoreCompileErrors = nameof(VLIgnoreCompileErrors);
        public const string VLIgnoreUnhandledExceptions = nameof(VLIgnoreUnhandledExceptions);
        /// <summary>
        /// These five use literals instead of nameof, and each one still spells its own name.
        /// </summary>
        public const string ApplicationIcon = "ApplicationIcon";
        public const string OutputType = "OutputType";
        public const string PlatformTarget = "PlatformTarget";
        public const string TargetFramework = "TargetFramework";
        public const string RuntimeIdentifier = "RuntimeIdentifier";
    }
}
