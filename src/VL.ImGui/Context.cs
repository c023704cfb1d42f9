using System;
using System.Numerics;
using ImGuiNET;

namespace VL.ImGui
{
    /// <summary>
    /// One ImGui context (ImGui.NET's native context, its font atlas and IO). The widget nodes draw into the
    /// current one: while a frame of it runs (NewFrame .. Render) it is Current; a node's Context input may
    /// be null and then means the current context. Holds the draw list the primitives draw into (SetDrawList).
    /// </summary>
    public sealed class Context : IDisposable
    {
        [ThreadStatic]
        static Context current;

        static int nextWidgetId;

        readonly IntPtr handle;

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

        internal FontAtlasData FontAtlas { get; }

        /// <summary>Where the primitives draw (SetDrawList).</summary>
        internal DrawList DrawList { get; set; } = DrawList.Window;

        /// <summary>The Skia layers the widgets of this frame placed (LayerWidget), drawn over ImGui's draw lists.</summary>
        internal System.Collections.Generic.List<(SkiaSharp.SKRect Bounds, VL.Skia.ILayer Layer, VL.Skia.CommonSpace Space)> SkiaLayers { get; } = new System.Collections.Generic.List<(SkiaSharp.SKRect, VL.Skia.ILayer, VL.Skia.CommonSpace)>();

        /// <summary>A new id that keeps the ImGui ids of two widget nodes with the same label apart.</summary>
        internal static int NewWidgetId() => System.Threading.Interlocked.Increment(ref nextWidgetId);

        /// <summary>
        /// Starts a frame of this context (makes it current): the display size, the time since the last frame
        /// and, where known, the mouse.
        /// </summary>
        internal Frame NewFrame(Vector2 displaySize, float deltaTime)
        {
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

        public void Dispose()
        {
            if (current == this)
                current = null;
            ImGuiNET.ImGui.DestroyContext(handle);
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
