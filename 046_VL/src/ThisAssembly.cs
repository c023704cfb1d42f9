/// <summary>
/// Holds compile-time string constants naming the assembly, its product and its build
/// configuration, along with its version strings; the private constructor means the class is used
/// only through these constants.
/// </summary>
internal sealed class ThisAssembly
{
    internal const string AssemblyVersion = "0.94.0.0";
    internal const string AssemblyFileVersion = "0.94.50.25589";
    internal const string AssemblyInformationalVersion = "0.94.50+gf563f1b382";
    internal const string AssemblyName = "VL.PatchEditor.Utils";
    internal const string AssemblyProduct = "VL";
    internal const string AssemblyCopyright = "Copyright ©  by Contoso Studio. All rights reserved.";
    internal const string AssemblyCompany = "Contoso Studio";
    internal const string AssemblyConfiguration = "Release";
    internal const string RootNamespace = "VL.PatchEditor.Utils";

    private ThisAssembly()
    {
    }
}
