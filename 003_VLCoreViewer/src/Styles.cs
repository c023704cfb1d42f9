/*
 * Keeps one style catalog per thread, built from a CSS file chosen through the application
 * settings and extended with built-in font rules, a transparent rule and derived "-stroke" rules.
 * Loading runs at construction, when the stylesheet setting changes, and when a file watcher
 * reports a change to a .css file with the current stylesheet's name in its folder. Each load
 * replaces the parsed stylesheet, clears the cache of built styles and raises OnStyleChanged.
 * Lookups split a selector into its classes, gather the declarations of all matching rules in
 * stylesheet order, build a Style from them and cache it under the full selector; after a failed
 * load every lookup returns the dummy style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO;
using VL.Lib.Reactive;
using VL.UI.Core;
using VL.Core.Utils;
using ExCSS;

namespace VL.Core.Viewer
{
    public class Styles
    {
		#region fields & pins

		[ThreadStatic]
	    private static Styles FInstancePerThread;
	    /// <summary>
	    /// A thread-static field gives each thread its own lazily created instance with its own
	    /// catalog.
	    /// </summary>
	    public static Styles Instance => FInstancePerThread ?? (FInstancePerThread = new Styles());
	    /// <summary>
	    /// Static rather than per thread: the first instance that finds it unset captures the
	    /// current context and attaches the watcher handlers.
	    /// </summary>
	    private static SynchronizationContext synccontext;

        private readonly Dictionary<string, IStyle> FCatalog = new Dictionary<string, IStyle>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> FReservedFonts = new List<string>();

        private Stylesheet FStylesheet;
		private FileSystemWatcher FWatcher;

		#endregion fields & pins

		#region private constructor

		private Styles()
		{
			// Set before loading so that any access to Instance on this thread during the rest of
			// construction returns this object instead of creating a second one.
			FInstancePerThread = this;

            LoadDefault();

			FWatcher = new FileSystemWatcher();
			FWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
			FWatcher.Filter = "*.css";
			if (synccontext == null)
			{
				synccontext = SynchronizationContext.Current;
				// Send runs each handler synchronously on the captured context, so catalog updates
				// happen on that context's thread and the watcher's thread waits until they
				// finish.
				FWatcher.Created += (s, a) => synccontext.Send(_ => FWatcher_Created(s, a), null);
				FWatcher.Changed += (s, a) => synccontext.Send(_ => FWatcher_Changed(s, a), null);
				FWatcher.Renamed += (s, a) => synccontext.Send(_ => FWatcher_Renamed(s, a), null);
			}
			// Setting the watcher path throws for a directory that does not exist; in that case no
			// change events are raised.
			try
			{
				if (StylesPath != null)
				{
					FWatcher.Path = StylesPath;
					FWatcher.EnableRaisingEvents = true;
				}
			}
			catch 
			{ }

			// Any change of the stylesheet setting reloads from the newly resolved file.
			VL.UI.Core.SettingsManager.Settings.Stylesheet.Subscribe(_ => LoadCSS(StylesheetFile));

			if (StylesheetFile != null) 
				LoadCSS(StylesheetFile);
		}

        #endregion private constructor

        #region load stylesheet & file watcher

        private void FWatcher_Renamed(object sender, RenamedEventArgs e)
        {
			ReloadCSS(e.Name);
		}

		private void FWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			ReloadCSS(e.Name);
		}

		private void FWatcher_Created(object sender, FileSystemEventArgs e)
		{
			ReloadCSS(e.Name);
		}

		/// <summary>
		/// Watcher events for every .css file in the folder arrive here; only a name equal to the
		/// current stylesheet's file name (case-sensitive) triggers a reload, after cutting
		/// everything from the first '~', so "dark.css~RF1.TMP" counts as "dark.css".
		/// </summary>
		private void ReloadCSS(string fileName)
		{
			// Visual Studio is saving files with ~<number> at the end. Strip this of.
			var tildeidx = fileName.IndexOf('~');
			if (tildeidx >= 0)
				fileName = fileName.Substring(0, tildeidx);
			if (fileName == Path.GetFileName(StylesheetFile))
				LoadCSS(StylesheetFile);
		}

        public string StylesPath
        {
            get
            {
                // Cached directory of the stylesheet; LoadCSS resets the cache so a changed
                // setting yields a new folder.
                if (FStylesPath == null && StylesheetFile != null)
                    FStylesPath = Path.GetDirectoryName(StylesheetFile);
                return FStylesPath;
            }
        }

        public string DefaultStylesPath
        {
            get
            {
                if (FDefaultStylesPath == null)
                {
                    // Resolves to a "Stylesheets" folder next to the assembly that defines this
                    // class.
                    var core = Path.GetDirectoryName(typeof(Styles).Assembly.Location);
                    FDefaultStylesPath = Path.Combine(core, "Stylesheets");
                }

                return FDefaultStylesPath;
            }

        }

        /// <summary>
        /// A rooted setting is used if it exists; an empty setting or a missing file falls back to
        /// the default stylesheet; a relative name such as "dark.css" is looked up inside the
        /// default Stylesheets folder.
        /// </summary>
        public string StylesheetFile
        {
            get
            {
                var stylesheetSetting = SettingsManager.Settings.Stylesheet.Value;

                var defaultStylesheet = Path.Combine(DefaultStylesPath, SettingsManager.DefaultSettings.Stylesheet.Value);
                if (Path.IsPathRooted(stylesheetSetting))
                {
                    return Path.Exists(stylesheetSetting) ? stylesheetSetting : defaultStylesheet;
                }

                if (string.IsNullOrWhiteSpace (stylesheetSetting))
                    return defaultStylesheet;

                var fullpath = Path.Combine(DefaultStylesPath, stylesheetSetting);
                return Path.Exists(fullpath) ? fullpath : defaultStylesheet;
            }
        }

        private void LoadDefault()
        {
            // Guarded because LoadCSS calls this after clearing the catalog, and the "default"
            // entry must exist for Catalog's fallback lookup.
            if (!FCatalog.ContainsKey("default"))
            {
                FCatalog.Add("default", new Style("default"));
            }
        }

        public int OperationsCount { get => FOperationsCount; }

        /// <summary>
        /// Expects a CSS selector. Essentially should be '.'+classname.
        /// Returns the dummy style <see cref="Style.DummyStyle"/> if no CSS file is provided.
        /// Returns null if a CSS file is provided but no element has been found.
        /// Otherwise returns the style built from the matching rules.
        /// </summary>
        public IStyle Catalog_DummyIfNoStyleSheet_NullIfNotFoundInStyleSheet(string styleSelector)
        {
            // no stylesheet available
            if (FStylesheet == null)
                return Style.DummyStyle;

            // exact match by css class
            if (FCatalog.ContainsKey(styleSelector))
            {
                // Keys compare case-insensitively, so ".Node" and ".node" share one cached style.
                return FCatalog[styleSelector];
            }

            // fuzzy compare css classes as they are divided by '.'
            var classes = styleSelector.Split('.').Where(c => !string.IsNullOrEmpty(c)).ToArray();
            var styleRules = new List<IStyleRule>();
            foreach (var klass in classes)
            {
                // Rules are added class by class, so for properties where the last declaration
                // wins, a later class in the selector overrides an earlier one.
                styleRules.AddRange(
                    FStylesheet.StyleRules
                    .OfType<IStyleRule>()
                    .Where(rs => ("." + klass).Equals(rs.SelectorText, StringComparison.OrdinalIgnoreCase))
                    );
            }

            if (styleRules.Any())
            {
                var properties = new List<IProperty>();

                foreach (var styleRule in styleRules)
                {
                    properties.AddRange(styleRule.Style.Declarations);
                }
                // A prefix test, so ".font" also marks ".font.bold" as reserved.
                var reservedFont = FReservedFonts.Any(f => styleSelector.StartsWith(f));

                var s = new Style(styleSelector, properties, reservedFont);
                // Only found styles are cached; selectors without a match rescan the stylesheet on
                // every call.
                FCatalog.Add(styleSelector, s);
                return s;
            }
            return null;
        }


        /// <summary>
        /// Never returns null: missing selectors get the "default" entry, which copies the dummy
        /// style.
        /// </summary>
        public IStyle Catalog(string styleSelector)
        {
            return Catalog_DummyIfNoStyleSheet_NullIfNotFoundInStyleSheet(styleSelector) ?? FCatalog["default"];
        }

        public bool IsDarkTheme => DarkTitleBarClass.Enabled.Value;

        public int FramesCount
		{
			get
			{
				if (this.FStylesheet == null)
					return 0;
				// match css class frame with ending digits
				var regex = new Regex(@"\.(frame)\d");
				// The regex is not anchored, so any rule whose selector contains ".frame" followed
				// by a digit counts, e.g. both ".frame1" and ".frame1:hover".
				return this.FStylesheet.StyleRules.OfType<IStyleRule>().Count(rs => regex.Match(rs.SelectorText).Success);
			}
		}

        private void LoadCSS(string filename)
		{
			FStylesPath = null;

			try
			{
				// Repoints the watcher to the possibly new folder; an invalid path leaves it where
				// it was.
				FWatcher.Path = StylesPath;
			}
			catch
			{ }

            try
            {
                var parser = new StylesheetParser();
                var content = File.ReadAllText(filename);
                var stylesheet = parser.Parse(content);

                // reserve default font rules
                FReservedFonts.Clear();
                // Each rule is inserted at index 0, so these end up ahead of everything from the
                // file, in reverse order of definition; the fixed rules inserted next land in
                // front of them.
                foreach (var rule in GetDefaultFontRules(parser))
                {
                    FReservedFonts.Add(rule.SelectorText);
                    stylesheet.InsertChild(0, rule);
                }

                // prepend some dummies
                foreach (var rule in GetFixedRules(parser))
                    stylesheet.InsertChild(0, rule);

                // append fill/stroke css class
                foreach (var rule in ExpandColorRules(parser, stylesheet))
                    stylesheet.AppendChild(rule);

                FStylesheet = stylesheet;
                // The catalog is cleared here so the title-bar lookup below is built from the new
                // stylesheet rather than a stale cached style.
                FCatalog.Clear();
                LoadDefault();

                // Update DarkBackgrounds
                DarkTitleBarClass.Enabled.Value = Catalog(".window-title-bar")?.Fill?.Color == SkiaSharp.SKColors.Black;
            }
            catch 
			{ 
                // A missing or unparsable file leaves no stylesheet, which makes lookups return
                // the dummy style.
                FStylesheet = null;
            }             

            // reset entire catalog
            FCatalog.Clear();
            LoadDefault();

            // force others to refresh
            VL.UI.Core.Viewer.CommonStyles.Refresh();
            // Raised with null sender and arguments; subscribers can only learn that something
            // changed.
            OnStyleChanged?.Invoke(null, null);
        }

        private IEnumerable<IStyleRule> ExpandColorRules(StylesheetParser parser, Stylesheet stylesheet)
        {
            var rules = stylesheet.StyleRules.OfType<IStyleRule>();
            // Counted at the first enumeration step, before the caller appends any expanded rule.
            var operations = rules.Where(sr => sr.SelectorText.StartsWith(".operation"));
            FOperationsCount = operations.Count();
            var nodesToExpand = operations
                .Concat(rules.Where(sr => sr.SelectorText.StartsWith(".create")))
                .Concat(rules.Where(sr => sr.SelectorText.StartsWith(".update")))
                .Concat(rules.Where(sr => sr.SelectorText.StartsWith(".dispose")))
                .Concat(rules.Where(sr => sr.SelectorText.StartsWith(".datahub")));

            // ToList takes a snapshot, so appending the new rules while this iterator runs neither
            // changes the sequence being read nor re-expands the generated "-stroke" rules, which
            // also start with ".operation" and the other prefixes.
            foreach (var origRule in nodesToExpand.ToList())
            {
                var fill = origRule.Style.Declarations.FirstOrDefault(a => a.Name == "fill");
                var strk = origRule.Style.Declarations.FirstOrDefault(a => a.Name == "stroke");
                var strkProps = origRule.Style.Declarations.Where(a => a.Name.StartsWith("stroke") && a.Name != "stroke");

                var newClassRule = new StyleRule(parser) { SelectorText = origRule.SelectorText + "-stroke" };
                // The new rule strokes with the original's fill colour, falling back to its
                // stroke: ".operation3 { fill: rgb(1,2,3); stroke-width: 2px }" yields
                // ".operation3-stroke { stroke: rgb(1,2,3); stroke-width: 2px }".
                newClassRule.Style.Stroke = fill?.Value ?? strk?.Value;
                foreach (var p in strkProps)
                    newClassRule.Style.SetProperty(p.Name, p.Value);

                yield return newClassRule;
            }
        }

        private IEnumerable<IStyleRule> GetFixedRules(StylesheetParser parser)
        {
            // setting transparent style 
            yield return new StyleRule(parser)
            {
                SelectorText = ".transparent",
                Style = { FillOpacity = "0", StrokeOpacity = "0" }
            };
        }

        private IEnumerable<IStyleRule> GetDefaultFontRules(StylesheetParser parser)
        {
            yield return DefineFont(parser, ".font", "Lucida Sans Unicode", "7px", "rgb(0, 0, 0)");
            yield return DefineFont(parser, ".large-font", "Lucida Sans Unicode", "9px", "rgb(0, 0, 0)");
            yield return DefineFont(parser, ".largest-font", "Lucida Sans Unicode", "12px", "rgb(0, 0, 0)");
            yield return DefineFont(parser, ".type-font", "Lucida Sans Unicode", "5.5px", "rgb(0, 0, 0)");
            yield return DefineFont(parser, ".tooltip-font", "Lucida Sans Unicode", "8px", "rgb(0, 0, 0)");

            yield return DefineFont(parser, ".frame-font", "Segoe UI SemiLight", "16px", "rgb(85, 85, 85)");

            yield return DefineFont(parser, ".control-font", "Segoe UI", "9px", "rgb(0, 0, 0)");
            yield return DefineFont(parser, ".control-font-light", "Segoe UI", "9px", "rgb(132, 132, 132)");
        }

        /// <summary>
        /// Built-in font rules also carry a fill colour and opacity, which a Style constructed from
        /// them uses for its brush.
        /// </summary>
        private StyleRule DefineFont(StylesheetParser parser, string selector, string family, string size, string color, float opacity = 1)
        {
            return new StyleRule(parser)
            {
                SelectorText = selector,
                Style =
                {
                    FontFamily = family,
                    FontSize = size.ToString(),
                    Fill = color,
                    FillOpacity = opacity.ToString()
                }
            };
        }

        private string FStylesPath;
        private string FDefaultStylesPath;
        /// <summary>
        /// Number of rules whose selector starts with ".operation" in the last loaded stylesheet,
        /// excluding the generated "-stroke" rules.
        /// </summary>
        private int FOperationsCount = 0;
        public event EventHandler OnStyleChanged;
        #endregion
    }
}
