/*
 * Wraps a RoslynPad code editor in a WPF user control so a host can load and read C# text. The
 * constructor registers assembly resolution, then builds a Roslyn host with empty references and a
 * Consolas editor. Callers set an optional working directory, then a virtual document path, then
 * text, in that order: the path is joined with the directory only if it is already set, and
 * SetText throws without a path. Loading is fire-and-forget, while GetText reads whatever the
 * current document holds.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using RoslynPad.Editor;
using RoslynPad.Editor.Windows;
using RoslynPad.Roslyn;
using RoslynPad.Roslyn.Diagnostics;
using RoslynPad.Roslyn.SyntaxHighlighting;
using WpfControl = System.Windows.Controls.UserControl;
using WpfHorizontalAlignment = System.Windows.HorizontalAlignment;
using WpfVerticalAlignment = System.Windows.VerticalAlignment;

namespace MyCodeEditor.HDEUtils;

public sealed class RoslynPadEditorView : WpfControl, IDisposable
{
    private readonly RemoteHostProcessManager _manager;
    private readonly RoslynHost _roslynHost;
    private readonly RoslynCodeEditor _editor;
    private string _miniDocumentName;
    private string _workingDirectory;

    public RoslynPadEditorView()
    {
        // Resolution hooks are registered before the Roslyn host is created, so assemblies
        // requested while it starts can be found in the reference directory.
        RoslynAssemblyRedirect.EnsureInitialized();

        _manager = new RemoteHostProcessManager();
        _roslynHost = new RoslynHost(RoslynHostReferences.Empty, manager: _manager);

        _editor = new RoslynCodeEditor
        {
            WordWrap = false,
            FontFamily = new System.Windows.Media.FontFamily("Consolas"),
            FontSize = 12.0,
        };

        Content = _editor;
        HorizontalAlignment = WpfHorizontalAlignment.Stretch;
        VerticalAlignment = WpfVerticalAlignment.Stretch;
    }

    public void SetWorkingDirectory(string workingDirectory)
    {
        _workingDirectory = SanitizeDirectoryPath(workingDirectory);
    }

    public void SetVirtualDocumentPath(string documentFilePath)
    {
        // convenience: if the host gives "Miniapp.cs",
        // we virtually place it in the working directory.
        if (!Path.IsPathFullyQualified(documentFilePath)
            && !string.IsNullOrWhiteSpace(_workingDirectory))
        {
            _miniDocumentName = Path.Combine(_workingDirectory, documentFilePath);
            return;
        }

        _miniDocumentName = documentFilePath;
    }

    public void SetText(string text)
    {
        if (string.IsNullOrWhiteSpace(_miniDocumentName))
            throw new InvalidOperationException("Please call SetVirtualDocumentPath(...) before loading text.");

        // The task is discarded, so SetText returns before the document is opened, and no
        // exception from the async work surfaces here.
        _ = SetTextCoreAsync(text);
    }

    private async System.Threading.Tasks.Task SetTextCoreAsync(string text)
    {
        // Each load opens a new document over a fresh text container, with no associated
        // documents, as regular rather than script source.
        var doc = new DocumentCreationArgs(
            SourceTextContainer: new SourceTextContainer(),
            WorkingDirectory: _workingDirectory,
            OpenAssociatedDocuments: false,
            AssociatedKind: SourceCodeKind.Regular);

        // The buffer is replaced only after the open completes, so the text lands in the newly
        // opened document.
        var openedDocument = await _editor.OpenDocumentAsync(
            documentFilePath: _miniDocumentName,
            documentCreationArgs: doc);

        // Replace full buffer text
        _editor.SetText(text);
    }

    /// <summary>
    /// Returns an empty string until a document has been opened.
    /// </summary>
    public string GetText()
    {
        // RoslynCodeEditor exposes the current editor text via CurrentDocument.
        return _editor.CurrentDocument?.CurrentText.ToString() ?? "";
    }

    public void ApplyHostColors(System.Drawing.Color backColor, System.Drawing.Color foreColor)
    {
        Background = FromDrawingColor(backColor);
        Foreground = FromDrawingColor(foreColor);
    }

    public void Dispose()
    {
        _editor.Dispose();
        _roslynHost.Dispose();
    }

    private static System.Windows.Media.SolidColorBrush FromDrawingColor(System.Drawing.Color color)
    {
        // Channels are copied one to one; for example, ARGB (255, 30, 30, 30) gives an opaque dark
        // gray brush.
        return new System.Windows.Media.SolidColorBrush(
            System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
    }

    /// <summary>
    /// Null, blank or non-existent paths, and any exception from the existence check, all yield
    /// null, which leaves relative document names unchanged.
    /// </summary>
    private static string? SanitizeDirectoryPath(string? workingDirectory)
    {
        if (string.IsNullOrWhiteSpace(workingDirectory))
            return null;

        try
        {
            return Directory.Exists(workingDirectory) ? workingDirectory : null;
        }
        catch
        {
            return null;
        }
    }
}
