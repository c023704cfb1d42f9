/*
 * Renders one ImGui frame per Render call. Elapsed time since the last call becomes the frame's
 * delta, fonts are set, and a frame opens at the viewport size. Then the style is set and the
 * region's patch runs, inside a borderless viewport-sized window unless FullscreenWindow is off.
 * ImGui renders, and SkiaRenderer draws the result onto the caller's canvas, followed by the Skia
 * layers queued in the context. Notify feeds mouse and key events into the same context between
 * frames, and Dispose releases the runner, renderer and context together.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using ImGuiNET;
using VL.Core;
using VL.Core.PublicAPI;
using VL.Lib.IO.Notifications;
using VL.Skia;

namespace VL.ImGui.Skia
{
    /// <summary>
    /// The layer of the ImGui node: one ImGui context; each Render is one ImGui frame over the viewport,
    /// drawn on the caller's canvas by the SkiaRenderer.
    /// </summary>
    public sealed class ImGuiLayer : ILayer, INotificationReceiver, IDisposable
    {
        readonly Context context = new Context();
        readonly RegionRunner runner;
        readonly SkiaRenderer renderer = new SkiaRenderer();
        readonly Stopwatch clock = Stopwatch.StartNew();
        double lastTime;

        public ImGuiLayer(NodeContext nodeContext) => runner = new RegionRunner(nodeContext);

        public ICustomRegion Region { get; set; }

        public bool DockingEnabled { get; set; }

        public bool FullscreenWindow { get; set; } = true;

        public IStyle Style { get; set; }

        /// <summary>The fonts (sizes in units of 100 DIP); the first is the default font.</summary>
        public System.Collections.Generic.IEnumerable<FontConfig> Fonts { get; set; }

        public Context Context => context;

        public void Render(CallerInfo caller)
        {
            var bounds = caller.ViewportBounds;
            var now = clock.Elapsed.TotalSeconds;
            // lastTime starts at 0, so the first delta is the time since construction; calls at
            // 1.000 s and 1.016 s give a delta of 0.016.
            var deltaTime = (float)(now - lastTime);
            lastTime = now;

            context.SetFonts(Fonts, caller.ContentScale);
            using (context.NewFrame(new Vector2(bounds.Width, bounds.Height), deltaTime, caller.ContentScale))
            {
                var io = ImGuiNET.ImGui.GetIO();
                // The flag is set or cleared on every frame, so a change of DockingEnabled takes
                // effect on the next Render.
                if (DockingEnabled)
                    io.ConfigFlags |= ImGuiConfigFlags.DockingEnable;
                else
                    io.ConfigFlags &= ~ImGuiConfigFlags.DockingEnable;

                // Style is read once so that Set and Reset act on the same instance even if the
                // property changes meanwhile.
                var style = Style;
                style?.Set(context);
                try
                {
                    if (FullscreenWindow)
                    {
                        ImGuiNET.ImGui.SetNextWindowPos(Vector2.Zero);
                        ImGuiNET.ImGui.SetNextWindowSize(new Vector2(bounds.Width, bounds.Height));
                        // The window has no title bar, scrollbars or resizing, cannot be moved,
                        // and is not raised when clicked, so windows the patch opens stay above
                        // it. NoSavedSettings keeps it out of ImGui's saved settings.
                        ImGuiNET.ImGui.Begin("##FullscreenWindow", ImGuiWindowFlags.NoDecoration | ImGuiWindowFlags.NoMove | ImGuiWindowFlags.NoSavedSettings
                            | ImGuiWindowFlags.NoBringToFrontOnFocus);
                        runner.Run(Region);
                        ImGuiNET.ImGui.End();
                    }
                    else
                    {
                        runner.Run(Region);
                    }
                }
                finally
                {
                    style?.Reset(context);
                    // ImGui.Render runs in finally so the frame is closed even when the patch
                    // throws; GetDrawData below reads its result.
                    ImGuiNET.ImGui.Render();
                }
                var canvas = caller.Canvas;
                canvas.Save();
                // The draw data is in device pixels: a space the caller set (a window's DIP space) is not applied to it.
                canvas.SetMatrix(SkiaSharp.SKMatrix.CreateTranslation(bounds.Left, bounds.Top));
                renderer.Draw(canvas, ImGuiNET.ImGui.GetDrawData(), context.FontAtlas);
                // Each queued layer is clipped to its item rectangle. For a rectangle from
                // (100,50) to (300,150), a DIP-space layer gets its origin at the centre
                // (200,100), any other space at (100,50). UnitScale then sets the layer's units.
                foreach (var (rect, layer, space) in context.SkiaLayers)
                {
                    canvas.Save();
                    canvas.ClipRect(rect);
                    canvas.Translate(space == CommonSpace.DIP ? rect.MidX : rect.Left, space == CommonSpace.DIP ? rect.MidY : rect.Top);
                    canvas.Scale(context.UnitScale);
                    layer?.Render(caller);
                    canvas.Restore();
                }
                canvas.Restore();
            }
        }

        /// <summary>
        /// Queues the mouse (position in device pixels of the viewport, buttons, wheel) and typed characters into ImGui's
        /// input for the next frame; true where ImGui wants the mouse or the text input.
        /// </summary>
        public bool Notify(INotification notification, CallerInfo caller)
        {
            // The IO calls run inside a Context.Frame of this layer's context, disposed when the
            // using block ends.
            using (new Context.Frame(context))
            {
                var io = ImGuiNET.ImGui.GetIO();
                if (notification is MouseNotification mouse)
                {
                    // Positions become relative to the viewport's top-left, the same offset the
                    // draw data is translated by in Render.
                    io.AddMousePosEvent(mouse.Position.X - caller.ViewportBounds.Left, mouse.Position.Y - caller.ViewportBounds.Top);
                    // Left, Right and Middle map to ImGui buttons 0, 1 and 2. A MouseDown
                    // notification reports the buttons as pressed, any other kind as released.
                    if (mouse is MouseButtonNotification b)
                        foreach (var (button, index) in new[] { (VL.Lib.IO.MouseButtons.Left, 0), (VL.Lib.IO.MouseButtons.Right, 1), (VL.Lib.IO.MouseButtons.Middle, 2) })
                            if ((b.Buttons & button) != 0)
                                io.AddMouseButtonEvent(index, mouse.Kind == MouseNotificationKind.MouseDown);
                    // One wheel step of 120 becomes 1.0 in ImGui; a delta of -240 scrolls by -2.
                    if (mouse is MouseWheelNotification wheel)
                        io.AddMouseWheelEvent(0, wheel.WheelDelta / 120f);
                    return io.WantCaptureMouse;
                }
                // On focus loss the mouse is moved to -float.MaxValue on both axes, ImGui's way of
                // marking the mouse as unavailable, so nothing stays hovered.
                if (notification is LostFocusNotification)
                    io.AddMousePosEvent(-float.MaxValue, -float.MaxValue);
                if (notification is KeyPressNotification key)
                {
                    // Each key press adds one character; this is the only place where
                    // WantTextInput is reported.
                    io.AddInputCharacter(key.KeyChar);
                    return io.WantTextInput;
                }
                return false;
            }
        }

        public void Dispose()
        {
            // The region patch is disposed first, then the renderer's atlas image and shader, then
            // the context.
            runner.Dispose();
            renderer.Dispose();
            context.Dispose();
        }
    }
}
