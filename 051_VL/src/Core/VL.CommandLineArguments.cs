/*
 * Builds one set of startup options by parsing an args.txt file from the current directory and
 * then the process command line into the same object. Each source is tokenized and fed through the
 * CommandLine parser, which fills the option-attributed properties below. The process arguments
 * are parsed second, so where both sources give an option, the command line wins. Package
 * repositories are the exception: the lists from both sources are merged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using CommandLine;
using CommandLine.Text;

namespace VL.Core
{
    public record CommandLineArguments
    {
        /// <summary>
        /// Parsed once, when first read: args.txt first, then the process arguments. (Not when the class is first
        /// used: the session configuration derives from this class and parses its own command line.)
        /// </summary>
        public static CommandLineArguments Instance => instance.Value;
        /// <summary>
        /// The default Lazy constructor is thread-safe, so the parse runs once even if several
        /// threads read Instance at the same time.
        /// </summary>
        static readonly Lazy<CommandLineArguments> instance = new Lazy<CommandLineArguments>(ParseCommandLineAndArgs);

        [Option('o', "open", Required = false, HelpText = "File to open on startup")]
        public string InputFile { get; set; }

        [Option("settings", Required = false, HelpText = "The settings file to load")]
        public string SettingsFile { get; set; }

        [Option('m', "allowmultiple", Required = false,
            HelpText = "When set, fenrolio gamma will open a new instance even if another one is already running")]
        public bool AllowMultiple { get; set; }

        [Option("nocache", Required = false,
            HelpText =
                "Do not load assemblies of pre-compiled packages from disk but instead re-compile them from source.")]
        public bool NoCache { get; set; }

        [Option("noextensions",
            Required = false,
            HelpText = "Do not load editor extension packages (*.HDE.pkg)")]
        public bool NoExtensions { get; set; }
        
        [Option("disable-backend", Required = false, HelpText = "Do not generate C# code")]
        public bool DisableBackend { get; set; }

        [Option("debug", Required = false, HelpText = "Always emit debug symbols.")]
        public bool Debug { get; set; }

        [Option("disable-package-compiler", Required = false, HelpText = "Disables the package compiler. All packages will be loaded from source.")]
        public bool DisablePackageCompiler { get; set; }

        /// <summary>
        /// With Separator ';', a value such as "VL.IO.*;VL.Skia" becomes two entries; if the option
        /// is absent, the list is empty rather than null.
        /// </summary>
        [Option("editable-packages", Required = false, HelpText = "A semi-colon separated list of packages which shall be loaded from source. Glob patterns are allowed, for example VL.IO.*",
            Separator = ';', Default = new string[] {})]
        public IEnumerable<string> EditablePackages { get; set; } = Array.Empty<string>();

        [Option("nuget-path", Required = false, HelpText = "Use the specified folder as the primary package repository. The global package folder will be ignored in this case.")]
        public string NugetPath { get; set; }

        [Option("package-repositories", Required = false, HelpText = "A semi-colon separated list of package repositories used by VL to lookup packages.",
            Separator = ';', Default = new string[] { })]
        public IEnumerable<string> PackageRepositories { get; set; } = Array.Empty<string>();

        [Option("export-package-sources", Required = false, HelpText = "A semi-colon separated list of package sources used while exporting.",
            Separator = ';', Default = new string[] { })]
        public IEnumerable<string> ExportPackageSources { get; set; } = Array.Empty<string>();

        [Option("implicit-op-to-subtype", Required = false, HelpText = "Whether or not to translate implicit operators to subtype relationships. This feature is experimental. Do not rely on it!")]
        public bool ImplicitOpToSubtype { get; set; }

        [Option("expose-pins", Required = false, HelpText = "Whether or not you see the expose pin feature on pin configuration.")]
        public bool ExposePins { get; set; }

        [Option("enable-attributes-editor", Required = false, HelpText = "Whether or not to show the highly experimental 'Configure Attributes' context menu entry.")]
        public bool EnableAttributesEditor { get; set; }

        [Option("check-solution", Required = false, HelpText = "Check whether a newly committed solution is valid.")]
        public bool CheckSolutionIsValid { get; set; }

        [Option("stoppedonstartup", Required = false, HelpText = "Don't start the runtime on startup.")]
        public bool StoppedOnStartup { get; set; }

        static void DisplayHelp<T>(ParserResult<T> result)
        {
            // Wraps the generated help text at 80 columns.
            Console.WriteLine(HelpText.AutoBuild(result, 80));
        }

        private static CommandLineArguments ParseCommandLineAndArgs()
        {
            CommandLineArguments commandLineArgs = new CommandLineArguments();
            void ParseArgs(IEnumerable<string> args, string source)
            {
                using (var cmd = new Parser(parserSettings => parserSettings.HelpWriter = Console.Out))
                {
                    // The factory returns the shared commandLineArgs instead of a new object. Both
                    // parse calls therefore write into one instance, and the second call only
                    // overwrites what it sets.
                    var result = cmd.ParseArguments<CommandLineArguments>(() => commandLineArgs, args);
                    // A failed parse only prints help and does not stop startup; the object keeps
                    // whatever values were already set.
                    if(result.Tag == ParserResultType.NotParsed) {
                        DisplayHelp(result);
                    }
                }
            }

            // The file is looked up in the working directory, not next to the executable, so its
            // effect depends on where the process is started.
            string argsTxt = Path.Combine(Environment.CurrentDirectory, "args.txt");
            var argsTxtRepositories = new List<string>();
            // args.txt is optional; without it, only the process arguments are used and
            // argsTxtRepositories stays empty.
            if (File.Exists(argsTxt))
            {
                try
                {
                    using (var reader = new StreamReader(argsTxt))
                    {
                        var argsTxtArgs = FileParsingHelpers.SplitCommandLine(reader.ReadToEnd());
                        ParseArgs(argsTxtArgs, "args.txt");
                        // The repositories from args.txt are copied here because the next parse
                        // can replace PackageRepositories; they are merged back in after that
                        // parse.
                        argsTxtRepositories = commandLineArgs.PackageRepositories.ToList();
                    }
                } catch(Exception e)
                {
                    Console.WriteLine("Could not parse args.txt: " + e.Message);
                }
            }

            // Parsed after args.txt, so scalar options given here override the file's values.
            ParseArgs(Environment.GetCommandLineArgs(), source: "Console command line");
            // Command-line repositories come first, then those from args.txt, and Distinct keeps
            // only the first occurrence of each. For example, command line "a;b" plus args.txt
            // "b;c" gives a, b, c.
            commandLineArgs.PackageRepositories = commandLineArgs.PackageRepositories.Concat(argsTxtRepositories).Distinct().ToList();
            return commandLineArgs;
        }
    }
}
