/*
 * Builds a multi-line text summary of a package's metadata, with one line per field that is
 * present.
 */
using NuGet.Packaging;
using System;
using System.Linq;
using System.Text;
using VL.Lang.PublicAPI;

namespace VL.Lang.Packages
{
    public static class PackageHelpers
    {
        public static string GetInfoString(this PackageDescription package)
        {
            StringBuilder b = new StringBuilder();
            b.AppendLineIfNotNull(package.Id);
            b.AppendLineIfNotNull(package.Description);
            b.AppendLineIfNotNull(string.Join(", ", new[] { package.Authors }));
            b.AppendLineIfNotNull(package.Version);
            b.AppendLineIfNotNull(package.LicenseUrl?.ToString());
            b.AppendLineIfNotNull(package.Copyright);
            return b.ToString();
        }

        /// <summary>
        /// A null package yields placeholder text instead of throwing.
        /// </summary>
        public static string GetInfoString(this PackageInfo package)
        {
            if (package is null)
            {
                return "made up package";
            }
            return GetInfoString(package.Description);
        }

        /// <summary>
        /// Skips both null and empty strings, so a missing license URL adds nothing.
        /// </summary>
        private static void AppendLineIfNotNull(this StringBuilder b, string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                b.AppendLine(s);
            }
        }
    }
}
