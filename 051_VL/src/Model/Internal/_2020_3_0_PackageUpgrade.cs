/*
 * Rewrites NuGet dependencies among the document's children to new versions or other locations.
 * Most listed packages get a fixed version whatever they had before. VL.IO.OSC is raised only from
 * a set of known prerelease versions and is otherwise moved to an obsolete location, and
 * VL.IO.TUIO is always moved. Children that are not dependencies, and unlisted packages, pass
 * through unchanged.
 */
using System;
using System.Collections.Immutable;
using NuGet.Versioning;

namespace VL.Model.Internal
{
    class _2020_3_0_PackageUpgrade : ConverterBase
    {
        public _2020_3_0_PackageUpgrade(Version version, ImmutableDictionary<string, Type> typeMap) : base(version, typeMap)
        {
        }

        internal override Document Convert(Document doc)
        {
            return doc.UpdateChildren(e =>
            {
                if (e is NugetDependency nu)
                {
                    // These two packages are set to 1.0.0 unconditionally, even from a higher
                    // version.
                    if (nu.PackageId == "VL.IO.Firmata")
                        return nu.WithVersion(NuGetVersion.Parse("1.0.0"));
                    if (nu.PackageId == "VL.IO.Midi")
                        return nu.WithVersion(NuGetVersion.Parse("1.0.0"));
                    if (nu.PackageId == "VL.IO.OSC")
                    {
                        var version = nu.Version;
                        // Only exact matches count. Any other OSC version, older or newer, keeps
                        // its version and only gets the obsolete location.
                        if (version == NuGetVersion.Parse("2020.1.100-alpha") ||
                            version == NuGetVersion.Parse("2020.1.100-alpha") ||
                            version == NuGetVersion.Parse("2020.1.101-alpha") ||
                            version == NuGetVersion.Parse("2020.1.102-alpha") ||
                            version == NuGetVersion.Parse("2020.2.0-alpha") ||
                            version == NuGetVersion.Parse("2020.2.100-alpha") ||
                            version == NuGetVersion.Parse("2020.3.100-alpha"))
                        {
                            return nu.WithVersion(NuGetVersion.Parse("1.0.1"));
                        }
                        return nu.WithLocation("VL.IO.OSC_Obsolete");
                    }
                    if (nu.PackageId == "VL.IO.TUIO")
                        return nu.WithLocation("VL.IO.TUIO_Obsolete");
                    if (nu.PackageId == "VL.QRCode")
                        return nu.WithVersion(NuGetVersion.Parse("0.0.4-alpha"));
                    if (nu.PackageId == "VL.Devices.Leap")
                        return nu.WithVersion(NuGetVersion.Parse("0.0.4-alpha"));
                    if (nu.PackageId == "VL.Devices.TheEyeTribe")
                        return nu.WithVersion(NuGetVersion.Parse("0.0.5-alpha"));
                    // String equality here is ordinal and case-sensitive, so only this exact
                    // casing of the id matches. The new location differs from the old id only in
                    // letter case and comes with a reset version.
                    if (nu.PackageId == "VL.Devices.Spacemouse")
                        return nu.WithLocation("VL.Devices.SpaceMouse").WithVersion(NuGetVersion.Parse("0.0.1-alpha"));
                    if (nu.PackageId == "VL.Devices.Enttec")
                        return nu.WithLocation("VL.Devices.ENTTEC").WithVersion(NuGetVersion.Parse("0.0.1-alpha"));
                }

                return e;
            });
        }
    }
}
