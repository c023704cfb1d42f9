/*
 * Loads a .NET deps.json file from disk into a DependencyContext using the DependencyModel JSON
 * reader.
 */
using System.IO;
using Microsoft.Extensions.DependencyModel;
using Microsoft.Extensions.DependencyModel.Resolution;
using NuGet.Versioning;

namespace VL.Lang.Packages
{
    class DependencyContextUtils
    {
        // https://github.com/dotnet/runtime/blob/ec1f0e03959202ab922e8c3be10c8535efa88cc3/src/libraries/Common/src/Extensions/DependencyModel/DependencyContextExtensions.cs#L170
        public static DependencyContext Create(string depsJsonFile)
        {
            // Both the reader and the file stream are disposed once Read returns or throws. A
            // missing file makes File.OpenRead throw before any parsing happens.
            using (var file = new DependencyContextJsonReader())
            using (var stream = File.OpenRead(depsJsonFile))
                return file.Read(stream);
        }
    }
}
