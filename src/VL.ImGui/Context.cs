using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using ImGuiNET;
using SkiaSharp;

namespace VL.ImGui
{
    /// <summary>
    /// One ImGui context (ImGui.NET's native context, its font atlas and IO). The widget nodes draw into the
    /// current one: while a frame of it runs (NewFrame .. Render) it is Current; a node's Context input may
    /// be null and then means the current context. Holds the draw list the primitives draw into (SetDrawList).
    /// The nodes take and give sizes, positions and lengths in the unit of the patches, 100 DIP (item width 1 is
    /// 100 DIP wide, font size 0.16 is 16 DIP); ImGui works in device pixels: UnitScale converts.
    /// </summary>
    public sealed class Context : IDisposable
    {
        [ThreadStatic]
        static Context current;

        static int nextWidgetId;

        readonly IntPtr handle;
        FontConfig[] fonts = new FontConfig[0];
        float fontsUnitScale = 100f;
        readonly List<GCHandle> glyphRanges = new List<GCHandle>();

        public Context()
        {
            var previous = ImGuiNET.ImGui.GetCurrentContext();
            handle = ImGuiNET.ImGui.CreateContext();
            ImGuiNET.ImGui.SetCurrentContext(handle);
            var io = ImGuiNET.ImGui.GetIO();
            io.Fonts.AddFontDefault();
            io.Fonts.GetTexDataAsRGBA32(out IntPtr pixels, out int width, out int height, out int bytesPerPixel);
            FontAtlas = new FontAtlasData(pixels, width, height);
            io.Fonts.SetTexID(new IntPtr(1));
            ImGuiNET.ImGui.SetCurrentContext(previous);
        }

        /// <summary>The context whose frame runs on this thread, or null.</summary>
        public static Context Current => current;

        /// <summary>The given context, or the current one where a node got none.</summary>
        public static Context Of(Context context) => context ?? current;

        internal IntPtr Handle => handle;

        internal FontAtlasData FontAtlas { get; private set; }

        /// <summary>Device pixels per unit of the patches (100 DIP): 100 times the device pixels per DIP of the frame.</summary>
        internal float UnitScale { get; private set; } = 100f;

        /// <summary>Where the primitives draw (SetDrawList).</summary>
        internal DrawList DrawList { get; set; } = DrawList.Window;

        /// <summary>The Skia layers the widgets of this frame placed (LayerWidget), drawn over ImGui's draw lists.</summary>
        internal System.Collections.Generic.List<(SkiaSharp.SKRect Bounds, VL.Skia.ILayer Layer, VL.Skia.CommonSpace Space)> SkiaLayers { get; } = new System.Collections.Generic.List<(SkiaSharp.SKRect, VL.Skia.ILayer, VL.Skia.CommonSpace)>();

        /// <summary>A new id that keeps the ImGui ids of two widget nodes with the same label apart.</summary>
        internal static int NewWidgetId() => System.Threading.Interlocked.Increment(ref nextWidgetId);

        /// <summary>
        /// Starts a frame of this context (makes it current): the display size, the time since the last frame,
        /// the device pixels per DIP and, where known, the mouse.
        /// </summary>
        internal Frame NewFrame(Vector2 displaySize, float deltaTime, float contentScale = 1f)
        {
            UnitScale = 100f * contentScale;
            var frame = new Frame(this);
            var io = ImGuiNET.ImGui.GetIO();
            io.DisplaySize = displaySize;
            io.DisplayFramebufferScale = Vector2.One;
            io.DeltaTime = deltaTime > 0 ? deltaTime : 1f / 60f;
            ImGuiNET.ImGui.NewFrame();
            DrawList = DrawList.Window;
            SkiaLayers.Clear();
            return frame;
        }

        /// <summary>The draw list the primitives use and the origin their positions are relative to.</summary>
        internal ImDrawListPtr GetDrawList(out Vector2 origin)
        {
            switch (DrawList)
            {
                case DrawList.Foreground:
                    origin = Vector2.Zero;
                    return ImGuiNET.ImGui.GetForegroundDrawList();
                case DrawList.Background:
                    origin = Vector2.Zero;
                    return ImGuiNET.ImGui.GetBackgroundDrawList();
                case DrawList.AtCursor:
                    origin = ImGuiNET.ImGui.GetCursorScreenPos();
                    return ImGuiNET.ImGui.GetWindowDrawList();
                default:
                    origin = ImGuiNET.ImGui.GetWindowPos();
                    return ImGuiNET.ImGui.GetWindowDrawList();
            }
        }

        /// <summary>
        /// The fonts of the layer (Fonts pin), each at its size in units of 100 DIP: builds the font atlas anew when
        /// they or the scale change (between frames); the first is the default font. Without fonts: ImGui's own.
        /// </summary>
        internal void SetFonts(IEnumerable<FontConfig> configs, float contentScale)
        {
            var unitScale = 100f * contentScale;
            var list = configs?.Where(c => c != null).ToArray() ?? new FontConfig[0];
            if (unitScale == fontsUnitScale && list.SequenceEqual(fonts))
                return;
            fonts = list;
            fontsUnitScale = unitScale;
            var previous = ImGuiNET.ImGui.GetCurrentContext();
            ImGuiNET.ImGui.SetCurrentContext(handle);
            try
            {
                var atlas = ImGuiNET.ImGui.GetIO().Fonts;
                atlas.Clear();
                FreeGlyphRanges();
                foreach (var font in fonts)
                    AddFont(atlas, font, font.Size * unitScale);
                if (atlas.Fonts.Size == 0)
                    atlas.AddFontDefault();
                atlas.GetTexDataAsRGBA32(out IntPtr pixels, out int width, out int height, out int bytesPerPixel);
                FontAtlas = new FontAtlasData(pixels, width, height);
                atlas.SetTexID(new IntPtr(1));
            }
            finally
            {
                ImGuiNET.ImGui.SetCurrentContext(previous);
            }
        }

        /// <summary>The font file (Font Path) or the installed family's font (Skia's font manager), at the size in pixels.</summary>
        void AddFont(ImFontAtlasPtr atlas, FontConfig font, float sizePixels)
        {
            // ImGui cannot make a font of no size (002 asks for size 0 before its first font size arrives).
            if (!(sizePixels > 0))
                return;
            byte[] data;
            if (!string.IsNullOrEmpty(font.FontPath) && System.IO.File.Exists(font.FontPath))
                data = System.IO.File.ReadAllBytes(font.FontPath);
            else
            {
                var style = font.FontStyle switch
                {
                    VL.Lib.Text.FontStyle.Bold => SKFontStyle.Bold,
                    VL.Lib.Text.FontStyle.Italic => SKFontStyle.Italic,
                    VL.Lib.Text.FontStyle.BoldItalic => SKFontStyle.BoldItalic,
                    _ => SKFontStyle.Normal,
                };
                using var typeface = SKTypeface.FromFamilyName(font.FamilyName?.Value, style);
                using var stream = typeface?.OpenStream();
                if (stream is null)
                    return;
                using var skData = SKData.Create(stream);
                data = skData?.ToArray();
            }
            if (data is null || data.Length == 0)
                return;
            // The atlas owns the font data (frees it with ImGui's allocator).
            var fontData = ImGuiNET.ImGui.MemAlloc((uint)data.Length);
            Marshal.Copy(data, 0, fontData, data.Length);
            atlas.AddFontFromMemoryTTF(fontData, data.Length, sizePixels, new ImFontConfigPtr(IntPtr.Zero), GlyphRanges(atlas, font));
        }

        /// <summary>The custom glyph ranges where given (kept while the atlas holds the font), else ImGui's range of that name.</summary>
        IntPtr GlyphRanges(ImFontAtlasPtr atlas, FontConfig font)
        {
            if (font.CustomGlyphRange != null && font.CustomGlyphRange.Count > 0)
            {
                var ranges = font.CustomGlyphRange.SelectMany(r => new[] { (ushort)r.From, (ushort)r.To }).Append((ushort)0).ToArray();
                var pinned = GCHandle.Alloc(ranges, GCHandleType.Pinned);
                glyphRanges.Add(pinned);
                return pinned.AddrOfPinnedObject();
            }
            switch (font.GlyphRange)
            {
                case GlyphRange.Cyrillic: return atlas.GetGlyphRangesCyrillic();
                case GlyphRange.Greek: return atlas.GetGlyphRangesGreek();
                case GlyphRange.Japanese: return atlas.GetGlyphRangesJapanese();
                case GlyphRange.Korean: return atlas.GetGlyphRangesKorean();
                case GlyphRange.Thai: return atlas.GetGlyphRangesThai();
                case GlyphRange.Vietnamese: return atlas.GetGlyphRangesVietnamese();
                case GlyphRange.ChineseFull: return atlas.GetGlyphRangesChineseFull();
                case GlyphRange.ChineseSimplifiedCommon: return atlas.GetGlyphRangesChineseSimplifiedCommon();
                default: return atlas.GetGlyphRangesDefault();
            }
        }

        void FreeGlyphRanges()
        {
            foreach (var pinned in glyphRanges)
                pinned.Free();
            glyphRanges.Clear();
        }

        public void Dispose()
        {
            if (current == this)
                current = null;
            ImGuiNET.ImGui.DestroyContext(handle);
            FreeGlyphRanges();
        }

        /// <summary>Makes the context current for one frame; Dispose restores the previous one.</summary>
        internal readonly struct Frame : IDisposable
        {
            readonly Context previous;
            readonly IntPtr previousHandle;

            public Frame(Context context)
            {
                previous = current;
                previousHandle = ImGuiNET.ImGui.GetCurrentContext();
                current = context;
                ImGuiNET.ImGui.SetCurrentContext(context.handle);
            }

            public void Dispose()
            {
                current = previous;
                ImGuiNET.ImGui.SetCurrentContext(previousHandle);
            }
        }

        /// <summary>The font atlas ImGui built (RGBA, 4 bytes a pixel), copied when the context is made.</summary>
        internal sealed class FontAtlasData
        {
            public FontAtlasData(IntPtr pixels, int width, int height)
            {
                Width = width;
                Height = height;
                Pixels = new byte[width * height * 4];
                System.Runtime.InteropServices.Marshal.Copy(pixels, Pixels, 0, Pixels.Length);
            }

            public int Width { get; }
            public int Height { get; }
            public byte[] Pixels { get; }
        }
    }
}
