/*
 * Wraps a Roslyn-backed code editor in a WPF UserControl that callers can drive from any thread.
 * The working directory and virtual document path must be set before the control is first loaded.
 * Loading starts a one-time async initialization that builds a RoslynHost with a fixed reference
 * set and binds the editor to it using those two values. If that fails, the editor falls back to
 * AvalonEdit's built-in C# highlighting, or stays plain text if that also fails. The text and
 * color methods marshal synchronously to the UI thread when called elsewhere, and Dispose releases
 * the host if one was created.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

using ICSharpCode.AvalonEdit.CodeCompletion;

using RoslynPad.Editor;
using RoslynPad.Roslyn;

using MyCodeEditor;

namespace MyCodeEditor.HDEUtils
{
    public sealed class RoslynPadEditorView : UserControl, IDisposable
    {
        private readonly RoslynCodeEditor _editor;
        private RoslynHost? _host;
        private bool _initialized;

        /// <summary>
        /// Defaults used when the setters are never called; both are read only once, during
        /// initialization.
        /// </summary>
        private string _workingDirectory = Directory.GetCurrentDirectory();
        private string _documentFilePath = string.Empty;

        public RoslynPadEditorView()
        {
            _editor = new RoslynCodeEditor();
            _editor.ShowLineNumbers = true;

            Content = _editor;

            // The returned task is discarded, so EnsureInitializedAsync has to handle its own
            // exceptions. Loaded can fire again when the control is re-attached; the flag there
            // keeps initialization to one run.
            Loaded += (_, __) => _ = EnsureInitializedAsync();
        }

        public void SetWorkingDirectory(string workingDirectory)
        {
            // Null, empty or whitespace input falls back to the process's current directory, so
            // initialization never receives a blank directory.
            _workingDirectory = string.IsNullOrWhiteSpace(workingDirectory) ? Directory.GetCurrentDirectory() : workingDirectory;
        }

        public void SetVirtualDocumentPath(string documentFilePath)
        {
            // Null becomes empty; otherwise the value is passed unchanged to InitializeAsync as
            // the document path.
            _documentFilePath = documentFilePath ?? string.Empty;
        }

        public void SetText(string? text)
        {
            // Invoke waits until the UI thread has set the text, so a GetText call made right
            // after this one returns the new value.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => _editor.Text = text ?? string.Empty);
                return;
            }

            _editor.Text = text ?? string.Empty;
        }

        public string GetText()
        {
            // A null editor text is reported as empty, so callers always get a string.
            if (!Dispatcher.CheckAccess())
                return Dispatcher.Invoke<string>(() => _editor.Text ?? string.Empty);

            return _editor.Text ?? string.Empty;
        }

        public void ApplyHostColors(System.Drawing.Color backColor, System.Drawing.Color foreColor)
        {
            // Copies the Windows Forms color channel by channel, alpha included, into a WPF color.
            // For example, ARGB (255, 30, 30, 30) maps to the same four values.
            var bg = System.Windows.Media.Color.FromArgb(backColor.A, backColor.R, backColor.G, backColor.B);
            var fg = System.Windows.Media.Color.FromArgb(foreColor.A, foreColor.R, foreColor.G, foreColor.B);

            var bgBrush = new System.Windows.Media.SolidColorBrush(bg);
            var fgBrush = new System.Windows.Media.SolidColorBrush(fg);
            // Frozen brushes can be used from threads other than the one that created them. That
            // is why they are built before the dispatcher check and then handed into the Invoke
            // delegate.
            bgBrush.Freeze();
            fgBrush.Freeze();

            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    Background = bgBrush;
                    _editor.Background = bgBrush;
                    _editor.Foreground = fgBrush;
                });
                return;
            }

            Background = bgBrush;
            _editor.Background = bgBrush;
            _editor.Foreground = fgBrush;
        }

        private async Task EnsureInitializedAsync()
        {
            // The flag is set before the first await, so a second Loaded during initialization
            // returns at once. It is never reset, so a failed attempt is not retried.
            if (_initialized) return;
            _initialized = true;

            try
            {
                _host = CreateHostWithCommonReferences();

                // Binds the editor to the host with the classification colors, the working
                // directory and the document path. Regular source kind treats the text as an
                // ordinary C# file rather than a script.
                await _editor.InitializeAsync(
                    _host,
                    new ClassificationHighlightColors(),
                    _workingDirectory,
                    _documentFilePath,
                    SourceCodeKind.Regular);
                return;
            }
            catch (Exception)
            {
                // Any exception from building the host or initializing the editor lands here.
                // Clearing the host leaves Dispose nothing to release, and the exception itself is
                // discarded.
                _host = null; // force fallback below
            }

            // Fallback: minimal syntax highlighting when Roslyn initialization failed.
            try
            {
                // Reached only on failure, because the success path returns before this point.
                SetupBasicCSharpHighlighting();
            }
            catch
            {
                // no-op: keep plain text
            }
        }
        
        private void SetupBasicCSharpHighlighting()
        {            
            var manager = ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance;
            
            // Try to get a default C# highlighting
            var csharpHighlighting = manager.GetDefinition("C#");
            // When no definition named "C#" is registered, the editor keeps plain text.
            if (csharpHighlighting != null)
            {
                _editor.SyntaxHighlighting = csharpHighlighting;
            }
        }

        private static string BuildDiagnosticMessage(Exception ex)
        {
            var sb = new StringBuilder();
            sb.AppendLine("// ========================================");
            sb.AppendLine("// RoslynPad Initialization Failed");
            sb.AppendLine("// ========================================");
            sb.AppendLine();
            sb.AppendLine($"// Exception Type: {ex.GetType().FullName}");
            sb.AppendLine($"// Message: {ex.Message}");
            sb.AppendLine();
            sb.AppendLine("// Stack Trace:");
            sb.AppendLine("/*");
            sb.AppendLine(ex.ToString());
            sb.AppendLine("*/");
            sb.AppendLine();

            // Check for inner exceptions
            if (ex.InnerException != null)
            {
                sb.AppendLine("// Inner Exception:");
                sb.AppendLine($"//   Type: {ex.InnerException.GetType().FullName}");
                sb.AppendLine($"//   Message: {ex.InnerException.Message}");
                sb.AppendLine();
                sb.AppendLine("// Inner Exception Stack Trace:");
                sb.AppendLine("/*");
                sb.AppendLine(ex.InnerException.ToString());
                sb.AppendLine("*/");
                sb.AppendLine();
            }
            
            // Special handling for ReflectionTypeLoadException (often wraps the real error)
            if (ex is ReflectionTypeLoadException rtlEx)
            {
                sb.AppendLine("// ReflectionTypeLoadException LoaderExceptions:");
                if (rtlEx.LoaderExceptions != null)
                {
                    for (int i = 0; i < rtlEx.LoaderExceptions.Length; i++)
                    {
                        var loaderEx = rtlEx.LoaderExceptions[i];
                        if (loaderEx != null)
                        {
                            sb.AppendLine($"//   [{i}] {loaderEx.GetType().Name}: {loaderEx.Message}");
                            if (loaderEx.InnerException != null)
                            {
                                sb.AppendLine($"//       Inner: {loaderEx.InnerException.GetType().Name}: {loaderEx.InnerException.Message}");
                            }
                        }
                    }
                }
                sb.AppendLine();
            }
            
            // Add diagnostic info about loaded assemblies
            sb.AppendLine("// ========================================");
            sb.AppendLine("// Loaded Assemblies (Microsoft.CodeAnalysis.*, RoslynPad.*, System.Composition.*)");
            sb.AppendLine("// ========================================");
            sb.AppendLine();
            
            var relevantAssemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => 
                {
                    var name = a.GetName().Name ?? "";
                    return name.StartsWith("Microsoft.CodeAnalysis", StringComparison.OrdinalIgnoreCase) ||
                           name.StartsWith("RoslynPad", StringComparison.OrdinalIgnoreCase) ||
                           name.StartsWith("System.Composition", StringComparison.OrdinalIgnoreCase);
                })
                .OrderBy(a => a.GetName().Name)
                .ToList();
            
            if (relevantAssemblies.Count == 0)
            {
                sb.AppendLine("// No relevant assemblies found in AppDomain.");
            }
            else
            {
                foreach (var asm in relevantAssemblies)
                {
                    var name = asm.GetName();
                    sb.AppendLine($"// {name.Name}");
                    sb.AppendLine($"//   Version: {name.Version}");
                    sb.AppendLine($"//   Location: {asm.Location}");
                    sb.AppendLine($"//   FullName: {name.FullName}");
                    sb.AppendLine();
                }
            }
            
            // Add output directory information
            sb.AppendLine("// ========================================");
            sb.AppendLine("// Output Directory Check");
            sb.AppendLine("// ========================================");
            sb.AppendLine();
            
            var outputDir = Path.GetDirectoryName(typeof(RoslynPadEditorView).Assembly.Location);
            if (!string.IsNullOrEmpty(outputDir))
            {
                sb.AppendLine($"// Output Directory: {outputDir}");
                sb.AppendLine();
                
                // Check for key DLLs in output dir
                var keyDlls = new[]
                {
                    "Microsoft.CodeAnalysis.dll",
                    "Microsoft.CodeAnalysis.CSharp.dll",
                    "RoslynPad.Roslyn.dll", 
                    "RoslynPad.Editor.dll",
                    "System.Composition.dll"
                };
                
                sb.AppendLine("// Expected DLLs:");
                foreach (var dll in keyDlls)
                {
                    var dllPath = Path.Combine(outputDir, dll);
                    var exists = File.Exists(dllPath);
                    sb.AppendLine($"//   {dll}: {(exists ? "✓ Found" : "✗ Missing")}");
                    
                    // Try to get file version info
                    if (exists)
                    {
                        try
                        {
                            var fileInfo = new FileInfo(dllPath);
                            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(dllPath);
                            sb.AppendLine($"//      Size: {fileInfo.Length} bytes");
                            sb.AppendLine($"//      Version: {versionInfo.FileVersion ?? "N/A"}");
                        }
                        catch
                        {
                            // Ignore file version read errors
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// TryLoad yields null for RoslynPad's Windows-specific assemblies when they cannot be
        /// loaded. Those nulls are dropped, and Distinct removes repeats, for example if two of the
        /// listed types live in the same assembly.
        /// </summary>
        private static RoslynHost CreateHostWithCommonReferences()
        {
            // RoslynPad assemblies that provide the editor services
            var extraAssemblies = new[]
            {
                typeof(RoslynHost).Assembly,
                typeof(RoslynCodeEditor).Assembly,
                TryLoad("RoslynPad.Roslyn.Windows"),
                TryLoad("RoslynPad.Editor.Windows"),
            }
            .Where(a => a is not null)
            .Cast<Assembly>()
            .Distinct()
            .ToArray();

            // Extends RoslynPad's default namespace set with references to the core library, Uri,
            // LINQ, Task and Roslyn C# assemblies. The same core types are passed as
            // typeNamespaceImports; their namespaces are System, System.Linq and
            // System.Threading.Tasks.
            var baseRefs = RoslynHostReferences.NamespaceDefault.With(
                assemblyReferences: new[]
                {
                    typeof(object).Assembly,                 // mscorlib/System.Private.CoreLib
                    typeof(System.Uri).Assembly,             // System.Private.Uri
                    typeof(System.Linq.Enumerable).Assembly, // System.Linq
                    typeof(System.Threading.Tasks.Task).Assembly, // System.Threading.Tasks
                    typeof(CSharpCompilation).Assembly,            // Microsoft.CodeAnalysis.CSharp
                },
                typeNamespaceImports: new[]
                {
                    typeof(object),
                    typeof(System.Uri),
                    typeof(System.Linq.Enumerable),
                    typeof(System.Threading.Tasks.Task),
                });

            return new RoslynHost(
                                  additionalAssemblies: extraAssemblies,
                                  references: baseRefs);
        }

        /// <summary>
        /// Any load failure, such as a missing file, yields null, so host creation continues
        /// without that assembly.
        /// </summary>
        private static Assembly? TryLoad(string name)
        {
            try { return Assembly.Load(name); }
            catch { return null; }
        }

        /// <summary>
        /// The host is null before initialization or after a failed one, and the null-conditional
        /// call makes Dispose do nothing in that case.
        /// </summary>
        public void Dispose() => (_host as IDisposable)?.Dispose();
        
    }
}
