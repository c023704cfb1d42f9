using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using CommandLine;
using VL.Core;

namespace VL.Model
{
    /// <summary>
    /// How a session is started: the command line of the editor, or a session file (*.vlsession.json) that stores the
    /// same options. The input file is either a session file or a document to open. The options are 051's
    /// <see cref="CommandLineArguments"/>; this adds the ones the editor uses and those lack, and reads, writes and
    /// formats them.
    /// </summary>
    public sealed record SessionConfiguration : CommandLineArguments
    {
        public const string SessionFileExtension = ".vlsession.json";

        /// <summary>The input file given without option name (as --open gives it).</summary>
        [Value(0, MetaName = "file", Required = false)]
        [JsonIgnore]
        public string FileArgument { get => InputFile; init => InputFile = value; }

        /// <summary>The session file, when the input file is one.</summary>
        [JsonIgnore]
        public string SessionFile => InputFile != null && InputFile.EndsWith(SessionFileExtension, StringComparison.OrdinalIgnoreCase) ? InputFile : null;

        IReadOnlyList<string> filesToOpen;

        /// <summary>Documents to open; the input file (full path: documents are keyed by it) unless it is a session file.</summary>
        public IReadOnlyList<string> FilesToOpen
        {
            get => filesToOpen ?? (InputFile != null && SessionFile is null ? new[] { Path.GetFullPath(InputFile) } : Array.Empty<string>());
            init => filesToOpen = value;
        }

        [Option("layout", HelpText = "The window layout file to use.")]
        public string WindowLayoutFile { get; init; }

        [Option("user-packages-folder", HelpText = "Folder of the user's packages.")]
        public string UserPackagesFolder { get; init; } = Path.Combine(VLSession.UserDocumentFolder, "Packages");

        [Option("single-threaded", HelpText = "Run the patches on the editor's thread.")]
        public bool SingleThreaded { get; init; }

        [Option("log", HelpText = "Write the log to a file.")]
        public bool Log { get; init; }

        [Option("no-splash", HelpText = "Do not show the splash screen.")]
        public bool NoSplash { get; init; }

        [Option("launch-debugger")]
        public bool LaunchDebugger { get; init; }

        // Boygroup: a server commands the clients that connect to it.
        [Option("server", HelpText = "Start as boygroup server.")]
        public bool IsServer { get; init; }

        [Option("client", HelpText = "Start as boygroup client.")]
        public bool IsClient { get; init; }

        [Option("binding-address", HelpText = "Address (and port) the boygroup server listens on.")]
        public string BindingAddress { get; init; }

        [Option("server-address", HelpText = "Address of the boygroup server to connect to.")]
        public string ServerAddress { get; init; }

        [Option("working-directory", HelpText = "Working directory of the boygroup.")]
        public string WorkingDirectory { get; init; }

        [Option("enable-boygroup-logging")]
        public bool EnableBoygroupLogging { get; init; }

        [Option("launch-debugger-for-client")]
        public bool LaunchDebuggerForClient { get; init; }

        /// <summary>
        /// Parses the command line. Returns null when it cannot be parsed (unknown option, missing value); the
        /// parser writes what went wrong to the console.
        /// </summary>
        public static SessionConfiguration ParseCommandLineArgs(string[] args)
        {
            using var parser = new Parser(s =>
            {
                s.CaseSensitive = false;
                s.HelpWriter = Console.Error;
            });
            return parser.ParseArguments<SessionConfiguration>(args).MapResult(c => c, _ => null);
        }

        /// <summary>
        /// The command line that parses back into this configuration (options left at their defaults are left out).
        /// </summary>
        public string FormatCommandLineArgs()
        {
            var defaults = new SessionConfiguration();
            var sb = new StringBuilder();
            void Append(string s)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(s.Length == 0 || s.Any(char.IsWhiteSpace) || s.Contains('"') ? "\"" + s.Replace("\"", "\\\"") + "\"" : s);
            }

            foreach (var p in typeof(SessionConfiguration).GetProperties())
            {
                var option = (OptionAttribute)Attribute.GetCustomAttribute(p, typeof(OptionAttribute));
                if (option is null)
                    continue;
                var value = p.GetValue(this);
                var defaultValue = p.GetValue(defaults);
                switch (value)
                {
                    case bool b:
                        if (b)
                            Append("--" + option.LongName);
                        break;
                    case string s:
                        if (s != (string)defaultValue)
                        {
                            Append("--" + option.LongName);
                            Append(s);
                        }
                        break;
                    case IEnumerable<string> list:
                        if (list.Any())
                        {
                            Append("--" + option.LongName);
                            Append(string.Join(option.Separator.ToString(), list));
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>
        /// Reads a session file. The input file of the loaded configuration is that file.
        /// </summary>
        public static SessionConfiguration Load(string sessionFile)
        {
            var configuration = JsonSerializer.Deserialize<SessionConfiguration>(File.ReadAllText(sessionFile), jsonOptions) ?? new SessionConfiguration();
            return configuration with { InputFile = sessionFile };
        }

        /// <summary>
        /// Writes this configuration to a session file.
        /// </summary>
        public void Save(string sessionFile)
        {
            var directory = Path.GetDirectoryName(sessionFile);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllText(sessionFile, JsonSerializer.Serialize(this with { InputFile = null }, jsonOptions));
        }
    }
}
