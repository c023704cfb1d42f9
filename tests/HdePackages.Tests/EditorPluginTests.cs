using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Forms;
using VL.UI.Forms;
using VL.Lang.Tests;
using Xunit;
using Keys = VL.Lib.IO.Keys;

namespace HdePackages.Tests
{
    /// <summary>
    /// The editor started with the audio plug-in's package (`fenrolio doc.vl --package-repositories &lt;packages&gt;`) runs the
    /// plug-in: its application adds the editor commands "VL.Audio Configuration" (Alt+C) and "VL.Audio Visualizer" (Alt+V),
    /// and the configuration command opens its window.
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class EditorPluginTests
    {
        const string Configuration = "VL.Audio Configuration";
        const string Visualizer = "VL.Audio Visualizer";

        [Fact]
        public void TheStartedEditorHasTheAudioCommandsAndAltCOpensTheConfigurationWindow()
        {
            var folder = Path.Combine(Path.GetTempPath(), "HdePackages.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // No version check online; everything the start writes goes to the folder.
            File.WriteAllText(Path.Combine(folder, "settings.xml"), "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            var document = Path.Combine(folder, "AddAndCount.vl");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(EditorPluginTests).Assembly.Location), "AddAndCount.vl"), document);
            var args = new[] { "--settings", Path.Combine(folder, "settings.xml"), "--layout", Path.Combine(folder, "layout.xml"),
                "--user-packages-folder", Path.Combine(folder, "Packages"), "--allowmultiple", document,
                "--package-repositories", HdePackagesTests.AudioPackageRepository.Value };

            Exception failure = null;
            bool initialized = false, windowShown = false;
            int windowColors = 0;
            (bool IsAssigned, Keys Shortcut) configuration = default, visualizer = default;
            // As Program.Main: the editor on an STA thread, until its main window closes (here: once the checks are done).
            var thread = new Thread(() =>
            {
                try
                {
                    Application.EnableVisualStyles();
                    using var sessionManager = new SessionManager(args);
                    sessionManager.OnInitialized += async (s, e) =>
                    {
                        try
                        {
                            initialized = true;
                            var c = sessionManager.Commands.FindByName(Configuration);
                            var v = sessionManager.Commands.FindByName(Visualizer);
                            configuration = (c.IsAssigned, c.Shortcut);
                            visualizer = (v.IsAssigned, v.Shortcut);
                            // Alt+C as the editor's key handling passes it on; the plug-in brings its window up in the runtime's next frames.
                            Assert.True(sessionManager.EditorControl.NavigationMenu.PerformShortCut(new KeyEventArgs(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C)));
                            await e.session.EditorRuntime.CompletedFrames.Take(5);
                            var window = sessionManager.WindowManager.Windows.OfType<Form>().FirstOrDefault(f => f.Text == Configuration && f.Visible);
                            windowShown = window != null;
                            // Its control draws the configuration panel (labels, boxes), not a few flat areas.
                            var control = window.Controls.OfType<VL.Skia.SkiaControl>().Single();
                            using var bitmap = new System.Drawing.Bitmap(control.Width, control.Height);
                            for (int i = 0; i < 2; i++)
                                control.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, control.Width, control.Height));
                            windowColors = Enumerable.Range(0, bitmap.Width * bitmap.Height).Select(p => bitmap.GetPixel(p % bitmap.Width, p / bitmap.Width)).Distinct().Count();
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }
                        finally
                        {
                            sessionManager.ExitThread();
                        }
                    };
                    sessionManager.Run();
                }
                catch (Exception ex)
                {
                    failure ??= ex;
                }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), $"the editor did not end (initialized: {initialized})");
            Assert.Null(failure);
            Assert.Equal((true, Keys.Alt | Keys.C), configuration);
            Assert.Equal((true, Keys.Alt | Keys.V), visualizer);
            Assert.True(windowShown);
            Assert.True(windowColors > 50, $"the window's control drew {windowColors} colours");
        }
    }
}
