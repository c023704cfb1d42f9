/*
 * Upgrades NuGet dependencies among the document's children. Four packages at or below a given
 * version are raised to a fixed newer version. Every other child, including dependencies on other
 * packages, is returned unchanged.
 */
using System;
using System.Collections.Immutable;
using NuGet.Versioning;

namespace VL.Model.Internal
{
    class _2020_1_4_PackageUpgrade : ConverterBase
    {
        public _2020_1_4_PackageUpgrade(Version version, ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateChildren(e =>
            {
                if (e is NugetDependency nu)
                {
                    // Versions compare by semantic version rules, where a prerelease sorts below
                    // its release. For example, VL.OpenCV 0.2.141-alpha becomes 1.0.0, while
                    // 0.2.142 is kept. Package ids are matched case-sensitively.
                    if (nu.PackageId == "VL.OpenCV" && nu.Version <= SemanticVersion.Parse("0.2.141-alpha"))
                        return nu.WithVersion(NuGetVersion.Parse("1.0.0"));
                    if (nu.PackageId == "VL.Devices.Kinect2" && nu.Version <= SemanticVersion.Parse("0.1.45-alpha"))
                        return nu.WithVersion(NuGetVersion.Parse("0.2.1-alpha"));
                    if (nu.PackageId == "VL.Devices.Realsense" && nu.Version <= SemanticVersion.Parse("0.1.7-alpha"))
                        return nu.WithVersion(NuGetVersion.Parse("0.2.3-alpha"));
                    if (nu.PackageId == "VL.GStreamer" && nu.Version <= SemanticVersion.Parse("1.0.18-gadcd7f95e5"))
                        return nu.WithVersion(NuGetVersion.Parse("1.0.24-gb632227dde"));
                }

                return e;
            });
        }
    }
}
