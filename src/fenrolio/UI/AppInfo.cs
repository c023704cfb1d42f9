using VL.Core;

namespace FENROLIO.Utils.Application
{
    /// <summary>
    /// The console's banner lines (063's ConsoleForm): product, copyright and company as 063's ThisAssembly gives them,
    /// the editor's assembly name and the current version (VersionUtils).
    /// </summary>
    static class AppInfo
    {
        public const string AssemblyProduct = "VL";
        public const string AssemblyCopyright = "Copyright ©  by Sample Studio. All rights reserved.";
        public const string AssemblyCompany = "Sample Studio";
        public static string AssemblyDescription => typeof(AppInfo).Assembly.GetName().Name;
        public static string AssemblyVersion => VersionUtils.Current.ToString();
    }
}
