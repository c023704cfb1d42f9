using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Start.Tests
{
    /// <summary>
    /// `fenrolio missing.vl` in its own process (the start under test in StartTests keeps this process's one start):
    /// the file that cannot be opened is reported (on stdout, as in the console window), the editor keeps running.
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
                $"--user-packages-folder \"{Path.Combine(folder, "Packages")}\" --allowmultiple --noextensions \"{missing}\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };

            var output = new StringBuilder();
            using var reported = new ManualResetEventSlim();
            using var process = new Process { StartInfo = info };
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); if (e.Data?.Contains(missing + " could not be opened") == true) reported.Set(); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            try
            {
                Assert.True(reported.Wait(TimeSpan.FromMinutes(2)), "not reported: " + output);
                Assert.Contains("FileNotFoundException", output.ToString());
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
