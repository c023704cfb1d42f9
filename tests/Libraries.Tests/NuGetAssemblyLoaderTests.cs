/*
 * Tests two package-folder lookups against packages laid out in a fresh temp folder. The first
 * writes an unzipped package with a nuspec and a native DLL under lib-native/<arch>, then adds it
 * to the environment path twice. The test expects the native folder to be appended once. The
 * second builds a real nupkg into a bar/2.1.0 folder and expects a file inside that folder to map
 * to package Bar and a file outside it to map to nothing.
 */
using System;
using System.IO;
using NuGet;
using NuGetAssemblyLoader;
using Xunit;

namespace Libraries.Tests
{
    public class NuGetAssemblyLoaderTests
    {
        [Fact]
        public void NativeFolderOfPackageGoesOnPathOnce()
        {
            // A GUID suffix gives each run its own folder, so earlier runs' files cannot be found.
            var root = Path.Combine(Path.GetTempPath(), "nuget-native-" + Guid.NewGuid().ToString("N"));
            // The architecture folder follows the process bitness, e.g. x64 in a 64-bit process.
            var arch = Environment.Is64BitProcess ? "x64" : "x86";
            var nativeDir = Path.Combine(root, "Foo.1.0.0", "lib-native", arch);
            Directory.CreateDirectory(nativeDir);
            File.WriteAllText(Path.Combine(nativeDir, "native.dll"), "");
            File.WriteAllText(Path.Combine(root, "Foo.1.0.0", "Foo.1.0.0.nuspec"),
                "<?xml version=\"1.0\"?><package><metadata><id>Foo</id><version>1.0.0</version><authors>a</authors><description>d</description></metadata></package>");
            File.WriteAllText(Path.Combine(root, "Foo.1.0.0.nupkg"), "");
            // The repository reads the folder layout written above. Foo.1.0.0 with its nuspec is
            // what lets it find Foo at version 1.0.0.
            var package = new UnzippedPackageRepository(root).FindPackage("Foo", new SemanticVersion("1.0.0"));

            EnvironmentPath.AddPackage(package);
            var path = EnvironmentPath.GetPath;
            EnvironmentPath.AddPackage(package);

            // The native folder is appended at the end of the path, after a path separator.
            Assert.EndsWith(Path.PathSeparator + nativeDir, path);
            // The second AddPackage left the path unchanged, so the folder appears only once.
            Assert.Equal(path, EnvironmentPath.GetPath);
        }

        [Fact]
        public void FileIsFoundInItsPackage()
        {
            var root = Path.Combine(Path.GetTempPath(), "nuget-file-" + Guid.NewGuid().ToString("N"));
            var packageDir = Path.Combine(root, "bar", "2.1.0");
            var file = Path.Combine(packageDir, "lib", "net48", "Bar.vl");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "");
            var builder = new PackageBuilder { Id = "Bar", Version = new SemanticVersion("2.1.0"), Description = "d" };
            builder.Authors.Add("a");
            // The file is packed at the same relative path it has on disk under the package
            // folder.
            builder.Files.Add(new PhysicalPackageFile { SourcePath = file, TargetPath = "lib/net48/Bar.vl" });
            using (var stream = File.Create(Path.Combine(packageDir, "bar.2.1.0.nupkg")))
                builder.Save(stream);

            // A file under root/bar/2.1.0 resolves to the package saved there, whose id is Bar.
            Assert.Equal("Bar", AssemblyLoader.FindPackageWithFile(file).Id);
            // A path beside the package folder, not inside it, yields null.
            Assert.Null(AssemblyLoader.FindPackageWithFile(Path.Combine(root, "elsewhere.vl")));
        }
    }
}
