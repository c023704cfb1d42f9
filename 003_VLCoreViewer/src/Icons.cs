/*
 * Serves Unicode glyph strings for viewer UI text, plus a cache of SVG icons and path patterns
 * keyed by handle and loaded from an Icons folder beside the assembly that holds Styles. The
 * static constructor starts a file watcher on that folder, then loads a fixed set of icons and one
 * pattern. When a watched .svg file is written, its full path is looked up in the path-to-handle
 * maps and the file is reloaded under the same handle. Callers read the results through GetSvg and
 * GetPattern, which return null for unknown handles. Load errors are swallowed, so a bad file
 * leaves an empty SKSvg or no pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace VL.Core.Viewer
{
    public static class Icons
    {
        /// <summary>
        /// TypeOpen and TypeClosed use the same characters as CheckBoxUnchecked and
        /// CheckBoxCheckedFull.
        /// </summary>
        public static string Patch = "➔";
        public static string Add = "+";
        public static string Remove = "×";
        public static string PulldownOpen = "▽";
        public static string PulldownCollapsed = "▷";
        public static string CheckBoxChecked = "▣";
        public static string CheckBoxCheckedFull = "■";
        public static string CheckBoxUnchecked = "□";
        public static string TypeOpen = "□";
        public static string TypeClosed = "■";
        public static string Lock = "🔒";
        public static string OpenLock = "🔓";
        public static string Group = "⎕";
        public static string Snapshot = "⎙";
        public static string Record = "⚫";
        public static string Recording = "⚪";

        public static string FullCategory = ":";
        public static string Category = ".";
        public static string Definitions = "≡";
        
        public static string NULL = "NULL";


        static FileSystemWatcher FWatcher;
        public static string FIconsPath;

        /// <summary>
        /// These two maps link a file path to its handle, so a watcher event can find which cache
        /// entry to reload.
        /// </summary>
        static Dictionary<string, string> FIconsToHandles = new Dictionary<string, string>();
        static Dictionary<string, SKSvg> FSVGs = new Dictionary<string, SKSvg>();
        static Dictionary<string, string> FPatternsToHandles = new Dictionary<string, string>();
        static Dictionary<string, SKPath> FPatterns = new Dictionary<string, SKPath>();

        public static string IconsPath
        {
            get
            {
                // The path is computed on first access and then kept; the static constructor is
                // the first reader.
                if (FIconsPath == null)
                {
                    FIconsPath = Path.Combine(Path.GetDirectoryName(typeof(Styles).Assembly.Location), "Icons");
                }
                return FIconsPath;
            }
        }

        public static SKSvg GetSvg(string handle)
        {
            if (FSVGs.ContainsKey(handle))
            {
                return FSVGs[handle];
            }
            return null;
        }

        public static SKPath GetPattern(string handle)
        {
            if (FPatterns.ContainsKey(handle))
            {
                return FPatterns[handle];
            }
            return null;
        }

        static Icons()
        {
            FWatcher = new FileSystemWatcher();
            // Only LastWrite changes on .svg files raise Changed. If the folder is missing,
            // setting Path throws; the empty catch absorbs this, so the loads below still run and
            // fail quietly one by one.
            FWatcher.NotifyFilter = NotifyFilters.LastWrite;
            FWatcher.Filter = "*.svg";
            FWatcher.Changed += FWatcher_Changed;
            try
            {
                FWatcher.Path = IconsPath;
                FWatcher.EnableRaisingEvents = true;
            }
            catch { }

            LoadSvg(Path.Combine(IconsPath, "arrow.svg"), "HasPatch");
            LoadSvg(Path.Combine(IconsPath, "screenshot.svg"), "Screenshot");
            LoadSvg(Path.Combine(IconsPath, "record-1.svg"), "Record1");
            LoadSvg(Path.Combine(IconsPath, "record-2.svg"), "Record2");
            LoadSvg(Path.Combine(IconsPath, "collaps-1.svg"), "Collaps1");
            LoadSvg(Path.Combine(IconsPath, "collaps-2.svg"), "Collaps2");
            LoadSvg(Path.Combine(IconsPath, "check-1.svg"), "Check1");
            LoadSvg(Path.Combine(IconsPath, "check-2.svg"), "Check2");
            LoadSvg(Path.Combine(IconsPath, "lock-1.svg"), "Lock1");
            LoadSvg(Path.Combine(IconsPath, "lock-2.svg"), "Lock2");
            LoadSvg(Path.Combine(IconsPath, "plus.svg"), "Plus");
            LoadSvg(Path.Combine(IconsPath, "open.svg"), "Open");
            LoadSvg(Path.Combine(IconsPath, "palette.svg"), "Palette");

            LoadPatternSvg(Path.Combine(IconsPath, "definitionback.svg"), "DefinitionBG");
        }

        private static void FWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            string handle;
            // Icons are checked before patterns, so a path registered as both only reloads as an
            // icon.
            if (FIconsToHandles.TryGetValue(e.FullPath, out handle))
            {
                VL.Core.Viewer.Icons.LoadSvg(e.FullPath, handle);
                return;
            }

            if (FPatternsToHandles.TryGetValue(e.FullPath, out handle))
            {
                VL.Core.Viewer.Icons.LoadPatternSvg(e.FullPath, handle);
            }
        }

        public static void LoadSvg(string filename, string handle = "")
        {
            // A null, empty or whitespace handle falls back to the filename as the key.
            handle = string.IsNullOrWhiteSpace(handle) ? filename : handle;

            SKSvg svg;
            // On reload the existing SKSvg is loaded again rather than replaced, so a reference
            // returned earlier by GetSvg is the object that gets reloaded.
            if (!FSVGs.ContainsKey(handle))
            {
                svg = new SKSvg();
                FSVGs.Add(handle, svg);
                FIconsToHandles.Add(filename, handle);
            }
            else
            {
                svg = FSVGs[handle];
            }
            try
            {
                svg.Load(filename);
            }
            catch { }
        }

        public static void LoadPatternSvg(string filename, string handle = "")
        {
            try
            {
                var svg = XElement.Load(filename);
                var ns = svg.GetDefaultNamespace();
                // Only the first path element is used. If there is none, patch is null, the next
                // line throws, and the catch leaves the cache unchanged.
                var patch = svg.Descendants(ns + "path").FirstOrDefault();
                ns = patch.GetDefaultNamespace();
                // Attribute.ToString() yields the form d="…", so skipping two characters and
                // trimming quotes leaves the bare data, e.g. d="m0 0l4 4" becomes m0 0l4 4;
                // command case is kept, so relative commands stay relative.
                var pathData = new string(patch.Attribute("d").ToString().Skip(2).ToArray()).Trim('"');

                var pattern = SKPath.ParseSvgPathData(pathData);
                handle = string.IsNullOrWhiteSpace(handle) ? filename : handle;
                // The indexer overwrites any earlier entry, so unlike LoadSvg a reload stores a
                // new SKPath object.
                FPatterns[handle] = pattern;
                FPatternsToHandles[filename] = handle;
            }
            catch { }
        }
    }
}
