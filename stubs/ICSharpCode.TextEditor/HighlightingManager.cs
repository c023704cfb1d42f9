// Stand-in for ICSharpCode.TextEditor's highlighting modes (package not served): .xshd files (SyntaxDefinition name=...,
// KeyWords groups with a color and Key words) found by FileSyntaxModeProvider in a folder.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ICSharpCode.TextEditor.Document
{
    public interface ISyntaxModeFileProvider
    {
        IEnumerable<string> SyntaxModeFiles { get; }
    }

    public class FileSyntaxModeProvider : ISyntaxModeFileProvider
    {
        readonly string directory;

        public FileSyntaxModeProvider(string directory) => this.directory = directory;

        public IEnumerable<string> SyntaxModeFiles => Directory.Exists(directory) ? Directory.GetFiles(directory, "*.xshd") : Enumerable.Empty<string>();
    }

    public class HighlightingManager
    {
        public static HighlightingManager Manager { get; } = new HighlightingManager();

        readonly List<ISyntaxModeFileProvider> providers = new List<ISyntaxModeFileProvider>();

        public void AddSyntaxModeFileProvider(ISyntaxModeFileProvider provider) => providers.Add(provider);

        internal HighlightingMode FindMode(string name)
        {
            foreach (var file in providers.SelectMany(p => p.SyntaxModeFiles))
            {
                var root = XDocument.Load(file).Root;
                if (root != null && (string)root.Attribute("name") == name)
                    return HighlightingMode.Read(root);
            }
            return null;
        }
    }

    sealed class HighlightingMode
    {
        public readonly List<(Regex Pattern, Color Color)> KeywordGroups = new List<(Regex, Color)>();

        public static HighlightingMode Read(XElement root)
        {
            var mode = new HighlightingMode();
            // Only KeyWords groups with their color are read; unlike the library, other .xshd
            // rules such as spans are ignored.
            foreach (var group in root.Descendants("KeyWords"))
            {
                var words = group.Elements("Key").Select(k => (string)k.Attribute("word")).Where(w => !string.IsNullOrEmpty(w)).ToList();
                var color = (string)group.Attribute("color");
                if (words.Count == 0 || string.IsNullOrEmpty(color))
                    continue;
                var pattern = new Regex(@"\b(" + string.Join("|", words.Select(Regex.Escape)) + @")\b", RegexOptions.Compiled);
                mode.KeywordGroups.Add((pattern, ColorTranslator.FromHtml(color)));
            }
            return mode;
        }
    }
}
