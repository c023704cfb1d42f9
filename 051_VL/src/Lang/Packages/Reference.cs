/*
 * Three record kinds of dependency reference, each exposing a shared Location string.
 */
namespace VL.Lang.Packages
{
    abstract record Reference(string Location);

    /// <summary>
    /// Location holds only the package id; the version stays in Id.
    /// </summary>
    record PackageReference(NuGet.Packaging.Core.PackageIdentity Id) : Reference(Id.Id);

    record AssemblyReference(string NameOrPath) : Reference(NameOrPath);

    record ProjectReference(string Path) : Reference(Path);
}
