using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Start.Tests
{
    /// <summary>
    /// `fenrolio missing.vl` in its own process (the start under test in StartTests keeps this process's one start):
    /// the file that cannot be opened is reported (in the console window and the log), the editor keeps running.
    /// </summary>
    public class MissingFileTests
    {
        [Fact]
        public void StartingWithAMissingFileReportsIt()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Start.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "settings.xml"), "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            var missing = Path.Combine(folder, "does_not_exist.vl");
            var exe = Path.Combine(Path.GetDirectoryName(typeof(MissingFileTests).Assembly.Location), "fenrolio.exe");
            var info = new ProcessStartInfo("mono", $"\"{exe}\" --no-splash --settings \"{Path.Combine(folder, "settings.xml")}\" --layout \"{Path.Combine(folder, "layout.xml")}\" " +
                $"--user-packages-folder \"{Path.Combine(folder, "Packages")}\" --allowmultiple --noextensions --log \"{missing}\"")
            { UseShellExecute = false };
            // The console window takes over stdout; --log writes <home>/fenrolio/gamma/fenrolio_<time>.log.
            info.EnvironmentVariables["HOME"] = folder;

            using var process = Process.Start(info);
            try
            {
                var log = "";
                for (var end = DateTime.Now.AddMinutes(2); !log.Contains(missing + " could not be opened") && DateTime.Now < end; Thread.Sleep(500))
                    foreach (var file in Directory.GetFiles(folder, "*.log", SearchOption.AllDirectories))
                        using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                            log = reader.ReadToEnd();
                Assert.True(log.Contains(missing + " could not be opened"), "not reported: " + log);
                Assert.Contains("FileNotFoundException", log);
                Assert.False(process.HasExited);
            }
            finally
            {
                // Under Mono the editor does not end on SIGTERM.
                if (!process.HasExited)
                    process.Kill();
            }
        }
    }
}
