/// <summary>
/// Constants describing this assembly's identity, version strings and build configuration, usable
/// at compile time without reflection.
/// </summary>
internal sealed class ThisAssembly
{
    /// <summary>AssemblyVersion.</summary>
    internal const System.String AssemblyVersion = "0.94.0.0";
    /// <summary>AssemblyFileVersion.</summary>
    internal const System.String AssemblyFileVersion = "0.94.50.25589";
    /// <summary>AssemblyInformationalVersion.</summary>
    internal const System.String AssemblyInformationalVersion = "0.94.50+gf563f1b382";
    /// <summary>AssemblyName.</summary>
    internal const System.String AssemblyName = "VL.Forms";
    /// <summary>AssemblyProduct.</summary>
    internal const System.String AssemblyProduct = "VL";
    /// <summary>AssemblyCopyright.</summary>
    internal const System.String AssemblyCopyright = "Copyright ©  by Sample Studio. All rights reserved.";
    /// <summary>AssemblyCompany.</summary>
    internal const System.String AssemblyCompany = "Sample Studio";
    /// <summary>AssemblyConfiguration.</summary>
    internal const System.String AssemblyConfiguration = "Release";
    /// <summary>RootNamespace.</summary>
    internal const System.String RootNamespace = "VL.Lang.View";

    /// <summary>
    /// Private constructor so the type is only a holder for constants and is never instantiated.
    /// </summary>
    private ThisAssembly()
    {
    }
}
