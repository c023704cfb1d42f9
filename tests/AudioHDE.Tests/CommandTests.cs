using System;
using System.Linq;
using System.Reflection;
using VL.Core;
using VL.Core.Commands;
using VL.HDE;
using Xunit;
using _VL_Audio_HDE_.Audio.HDE;
using Keys = VL.Lib.IO.Keys;

namespace AudioHDE.Tests
{
    /// <summary>
    /// The application node of the audio plug-in adds two editor commands (Alt+C: the audio configuration,
    /// Alt+V: the visualizer) to the editor's command service and registers the two windows with the
    /// editor's window manager; a command brings its window up through the window manager.
    /// </summary>
    public class CommandTests
    {
        sealed class TestHost : AppHost
        {
        }

        const string Configuration = "VL.Audio Configuration";
        const string Visualizer = "VL.Audio Visualizer";

        /// <summary>The editor's own services as its session registers them for the editor runtime (026 SessionManager).</summary>
        static (object commandService, WindowManager windowManager) EditorServices(AppHost host)
        {
            var editor = typeof(WindowManager).Assembly;
            var commandService = Activator.CreateInstance(editor.GetType("VL.HDE.PatchEditor.CommandService", throwOnError: true), nonPublic: true);
            // The session's window manager; the windows here are made as a layout load makes them (not shown).
            var windowManager = (WindowManager)Activator.CreateInstance(typeof(WindowManager), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
            host.Services.RegisterService<ICommandService>((ICommandService)commandService);
            host.Services.RegisterService(windowManager);
            return (commandService, windowManager);
        }

        static object Registration(object commandService, string name) =>
            commandService.GetType().GetMethod("FindByName").Invoke(commandService, new object[] { name });

        static T Get<T>(object registration, string property) => (T)registration.GetType().GetProperty(property).GetValue(registration);

        /// <summary>Renders the layer the window shows (as its Skia control does) into a bitmap: whether anything was drawn.</summary>
        static bool Draws(SkiaWindow window)
        {
            var layer = (VL.Skia.ILayer)typeof(SkiaWindow).GetField("FInput", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            using var bitmap = new SkiaSharp.SKBitmap(600, 400);
            using (var canvas = new SkiaSharp.SKCanvas(bitmap))
            {
                canvas.Clear(SkiaSharp.SKColors.Transparent);
                for (int frame = 0; frame < 3; frame++)
                    layer.Render(VL.Skia.CallerInfo.InRenderer(bitmap.Width, bitmap.Height, canvas, null));
            }
            return bitmap.Pixels.Any(p => p.Alpha != 0);
        }

        [Fact]
        public void TheCommandsAreRegisteredWithAltCAndAltVAndBringUpTheirWindows()
        {
            // Commands run on the synchronization context current when they are registered (the editor's UI
            // thread); here they run on the test's thread.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            using var host = new TestHost();
            using var frame = host.MakeCurrent();
            host.InitializeAssembly(typeof(_VL_Audio_HDE_.RSFE1WvlyuUNvRZSB4UdJSInitializer).Assembly);
            var (commandService, windowManager) = EditorServices(host);

            var app = VL_Audio_HDEApplication_P.Create(NodeContext.Create(host));
            app = app.Update();

            var configuration = Registration(commandService, Configuration);
            var visualizer = Registration(commandService, Visualizer);
            Assert.True(Get<bool>(configuration, "IsAssigned"));
            Assert.True(Get<bool>(visualizer, "IsAssigned"));
            Assert.Equal(Keys.Alt | Keys.C, Get<Keys>(configuration, "Shortcut"));
            Assert.Equal(Keys.Alt | Keys.V, Get<Keys>(visualizer, "Shortcut"));

            // Both windows are known to the window manager under their names and made by the plug-in.
            var configurationWindow = windowManager.CreateWindow(Configuration, show: false);
            var visualizerWindow = windowManager.CreateWindow(Visualizer, show: false);
            Assert.IsType<SkiaWindow>(configurationWindow);
            Assert.IsType<SkiaWindow>(visualizerWindow);
            Assert.Equal(Configuration, ((SkiaWindow)configurationWindow).Text);
            Assert.Equal(Visualizer, ((SkiaWindow)visualizerWindow).Text);

            // Each window draws its content (the settings panel, the visualizer) with ImGui on Skia.
            app = app.Update();
            foreach (var window in new[] { configurationWindow, visualizerWindow })
                Assert.True(Draws((SkiaWindow)window), $"{((SkiaWindow)window).Text} draws nothing");

            // Alt+C: the command makes the plug-in ensure its window, which the window manager brings up.
            var activated = 0;
            windowManager.FindContext(Configuration).Activated += (s, e) => activated++;
            Get<ICommand>(configuration, "Command").Execute();
            app = app.Update();
            Assert.Equal(1, activated);

            ((IDisposable)app).Dispose();
            windowManager.DisposeAll();
        }
    }
}
