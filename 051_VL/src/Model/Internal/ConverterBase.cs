/*
 * Base for document converters. It stores the version and type map a converter is created with,
 * and its Convert returns the document untouched, so derived converters fall back to it when they
 * have nothing to change.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Immutable;
using NuGet.Versioning;
using VL.Core;

namespace VL.Model.Internal
{
    internal class ConverterBase
    {
        public readonly NuGetVersion Version;
        public readonly ImmutableDictionary<string, Type> TypeMap;

        public ConverterBase(Version version, ImmutableDictionary<string, Type> typeMap)
            : this(new NuGetVersion(version.Major, version.Minor, version.Build, version.Revision.ToReleaseLabel()), typeMap)
        {
            
        }

        public ConverterBase(NuGetVersion version, ImmutableDictionary<string, Type> typeMap)
        {
            this.Version = version;
            this.TypeMap = typeMap;
        }

        internal virtual Document Convert(Document doc)
        {
            return doc;
        }
    }
}
