/*
 * Runs the TICMStepper node in a WindowsFormsAppHost against a fake ticcmd: a shell script in a
 * fresh temporary folder whose echo output shows how the node calls the tool. The script is run by
 * /bin/sh and made executable with chmod, so these tests need a Unix-like system. Each run ends
 * the host after at most 150 frames, so a node that never answers cannot hang a test.
 */
using System.IO;
using VL.App.WindowsForms;
using Xunit;
using TICMStepper = _VL_Devices_TICMStepper_.Main.TICMStepper_HTX7UB5gy4COJvGRVTQNzj;

namespace Apps.Tests
{
    public class TicStepperTests
    {
        static string FakeTicCmd(string script)
        {
            var dir = Path.Combine(Path.GetTempPath(), "apps-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "ticcmd");
            File.WriteAllText(file, "#!/bin/sh\n" + script + "\n");
            // WaitForExit makes sure the execute bit is set before the script's path is handed to
            // the node.
            System.Diagnostics.Process.Start("chmod", "+x " + file).WaitForExit();
            return file;
        }

        static (string Output, string Error) RunStepper(string ticcmd)
        {
            string output = null, error = null;
            var frames = 0;
            WindowsFormsAppHost host = null;
            host = new WindowsFormsAppHost(
                c => TICMStepper.Create(c).Path(new VL.Lib.IO.Path(ticcmd)),
                s =>
                {
                    var stepper = ((TICMStepper)s).Update(0.1f, false, out var o, out var e, out var running, out var queue);
                    output = o;
                    error = e;
                    // Exits on the first frame with non-blank output or error. output and error
                    // keep the values from the last frame that ran.
                    if (!string.IsNullOrWhiteSpace(o) || !string.IsNullOrWhiteSpace(e) || ++frames > 150)
                        host.Exit();
                    return stepper;
                });
            using (host)
                host.Run();
            return (output, error);
        }

        [Fact]
        public void PollsTheControllersStatusThroughTicCmd()
        {
            // The script echoes 'status:' followed by its arguments, so any call the node makes
            // while polling shows up in output.
            var (output, error) = RunStepper(FakeTicCmd("echo \"status: $@\""));
            Assert.Contains("status:", output);
        }

        [Fact]
        public void VelocitySendsTicCmdsVelocityOption()
        {
            // The file already exists and is empty, so reading it in the first update works before
            // the script has written anything.
            var log = Path.GetTempFileName();
            var ticcmd = FakeTicCmd("echo \"$@\" >> " + log);
            var frames = 0;
            WindowsFormsAppHost host = null;
            host = new WindowsFormsAppHost(
                c => TICMStepper.Create(c).Path(new VL.Lib.IO.Path(ticcmd)),
                s =>
                {
                    // frames is 0 only during the first update, so the first argument is true
                    // exactly once.
                    var stepper = ((TICMStepper)s).Velocity(frames == 0, 3);
                    if (File.ReadAllText(log).Contains("velocity") || ++frames > 150)
                        host.Exit();
                    return stepper;
                });
            using (host)
                host.Run();
            // The assert needs a line that is exactly '--velocity 3', and echo "$@" puts all
            // arguments on one line, so that call must pass ticcmd only this option.
            Assert.Contains("--velocity 3", File.ReadAllLines(log));
        }

        [Fact]
        public void ReportsWhatTicCmdWritesToStandardError()
        {
            var (output, error) = RunStepper(FakeTicCmd("echo \"no device\" >&2; exit 1"));
            Assert.Contains("no device", error);
        }
    }
}
