using System;
using System.IO;
using System.Text;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;

namespace VL.Lang.Roslyn.Export
{
    /// <summary>
    /// What 049's ProjectBuilder lacks with the current compiler: its generated code held the entry point (the app host's
    /// Program.Main), the current one's does not, so the app's Program.cs is written here; and the host assembly is found
    /// by name or beside VL.Lang.
    /// </summary>
    partial class ProjectBuilder
    {
        /// <summary>
        /// The published executable (ExeOutputPath is the publish directory, relative to the project's directory).
        /// </summary>
        public string ExeOutputPathFull => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ProjectOutputPath), ExeOutputPath, Name + ".exe"));

        AssemblySymbolSource GetAppHostSymbolSource(string hostAssemblyName)
        {
            var symbolSourceProvider = ProjectSymbol.Compilation.SymbolSourceProvider;
            return symbolSourceProvider.GetAssemblySymbolSource(hostAssemblyName)
                ?? symbolSourceProvider.GetSymbolSource(Path.Combine(Path.GetDirectoryName(typeof(ProjectBuilder).Assembly.Location), hostAssemblyName + ".dll")) as AssemblySymbolSource;
        }

        /// <summary>
        /// The app's entry point: hosts the entry point process in the app host (as the exported apps' Program.cs do),
        /// which creates it once and updates it each frame until it exits.
        /// </summary>
        void GenerateProgram(string programFile, ProjectNameSyntaxGenerator nameGenerator, string hostAssemblyName)
        {
            var document = ProjectSymbol.Compilation.GetDocSymbols(Exporter.DocumentPath);
            // The type's full name (the generator's type expressions use the usings of the file it writes).
            var appType = "global::" + nameGenerator.GetGenerator(document, isExport: true).GetGenerator().GetFullMetadataName(EntryPoint.StateType);
            var hostType = hostAssemblyName == "VL.App.Console" ? "ConsoleAppHost" : "WindowsFormsAppHost";

            using var writer = new StreamWriter(programFile, false, Encoding.UTF8);
            writer.WriteLine($@"using System;
using {hostAssemblyName};

sealed class Program
{{
    [STAThread]
    public static void Main()
    {{
        using (var app = new {hostType}<{appType}>(c => {appType}.Create(c), s => s.Update()))
        {{
            app.Run();
        }}
    }}
}}");
        }
    }
}
