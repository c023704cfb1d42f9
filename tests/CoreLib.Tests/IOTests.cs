/*
 * Tests for the keyboard and mouse state nodes, fed by Rx subjects that the test pushes
 * notifications into, and for the process executor run through /bin/sh. Each device test first
 * calls Update once so the node subscribes. It then pushes notifications and reads the outputs on
 * the next Update. KeyMatch takes the pressed keys that KeyboardState hands out. The executor is
 * given its arguments on every update and starts a run when its flag is true.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using _CoreLibBasics_.IO.Keyboard;
using _CoreLibBasics_.IO.Mouse;
using VL.Core;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using Xenko.Core.Mathematics;
using Xunit;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace CoreLib.Tests
{
    public class IOTests
    {
        static NodeContext Context(uint id) => NodeContext.Default.CreateSubContext(id);

        [Fact]
        public void KeyboardState_AndKeyMatch_FollowKeyDownAndUp()
        {
            var notifications = new Subject<KeyNotification>();
            var keyboard = new Keyboard(notifications);
            var state = KeyboardState_SviFlITr1s2OCewyeeGcuS.Create(Context(20));
            var match = KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ.Create(Context(21));

            state = state.Update(keyboard, out _); // subscribes
            notifications.OnNext(new KeyDownNotification(Keys.R));
            notifications.OnNext(new KeyDownNotification(Keys.ShiftKey));
            // Both key downs pushed since the last update show up in this update's pressed keys.
            state = state.Update(keyboard, out var pressed);
            // KeyMatch compares the pressed keys with a key given by its name.
            match = match.Update(pressed, "R", out var rDown);
            match = match.Update(pressed, "ShiftKey", out var shiftDown);

            notifications.OnNext(new KeyUpNotification(Keys.R));
            state = state.Update(keyboard, out var afterUp);
            // After R's key up, "r" no longer matches.
            match = match.Update(afterUp, "r", out var rAfterUp);

            // Losing the keyboard clears every pressed key, so the result is empty even though
            // ShiftKey was never released.
            notifications.OnNext(new KeyboardLostNotification());
            state = state.Update(keyboard, out var afterLost);

            Assert.True(rDown);
            Assert.True(shiftDown);
            Assert.False(rAfterUp);
            Assert.Contains(Keys.ShiftKey, afterUp);
            Assert.Empty(afterLost);
        }

        [Fact]
        public void KeyMatch_UnknownKeyNameNeverMatches()
        {
            var match = KeyMatch_S3DNPY0BHLMPwGqMsNq2IZ.Create(Context(22));
            // A name that names no key gives false, even while a key is pressed.
            match.Update(new[] { Keys.A }, "NoSuchKey", out var pressed);
            Assert.False(pressed);
        }

        [Fact]
        public void MouseState_TracksPositionButtonsAndWheelSteps()
        {
            var notifications = new Subject<MouseNotification>();
            var mouse = new Mouse(notifications);
            var state = MouseState_H8nQUStSPY0PHLzPVNFw47.Create(Context(23));
            var area = new Vector2(200, 100);

            // The first update subscribes the node to the mouse notifications.
            state = state.Update(mouse, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _);
            notifications.OnNext(new MouseMoveNotification(new Vector2(50, 25), area));
            notifications.OnNext(new MouseDownNotification(new Vector2(60, 30), area, MouseButtons.Left));
            notifications.OnNext(new MouseWheelNotification(new Vector2(60, 30), area, 300));
            // Position follows the last notification, (60, 30), and not the move to (50, 25).
            state = state.Update(mouse, out _, out _, out var position, out var left, out _, out var right, out var normalized, out var wheel, out _, out _);

            notifications.OnNext(new MouseUpNotification(new Vector2(60, 30), area, MouseButtons.Left));
            state = state.Update(mouse, out _, out _, out _, out var leftAfterUp, out _, out _, out _, out _, out _, out _);

            Assert.Equal(new Vector2(60, 30), position);
            Assert.True(left);
            Assert.False(right);
            // The position is scaled to -1..1 with y pointing up: x = 60 / 200 * 2 - 1 = -0.4 and
            // y = 1 - 30 / 100 * 2 = 0.4.
            Assert.Equal(new Vector2(-0.4f, 0.4f), normalized);
            Assert.Equal(2, wheel); // 300 / 120, partial notches are kept back
            Assert.False(leftAfterUp);
        }

        [Fact]
        public void Executor_RunsTheProgramAndReportsItsOutputAndExitCode()
        {
            var executor = _CoreLibBasics_.System.Executor_RtZZ4FyuI4GMMxV2NAEzhf.Create(Context(24));
            var lines = new List<string>();
            var exited = new ManualResetEventSlim();
            int exitCode = -1;
            // An update with the run flag false starts nothing. It hands out the output and exit
            // observables and reports ready, so the test can subscribe before any output is
            // written.
            executor = executor.Update("/bin/sh", "-c \"echo hello; exit 3\"", "/tmp", false, 5, out var stdout, out _, out var exit, out _, out var readyBefore, out _);
            // The callbacks may come from other threads, so the lines list is locked and the exit
            // is signalled through an event.
            using (stdout.Subscribe(l => { lock (lines) lines.Add(l); }))
            using (exit.Subscribe(c => { exitCode = c; exited.Set(); }))
            {
                // The run flag true starts the shell, which prints hello and exits with code 3.
                executor = executor.Update("/bin/sh", "-c \"echo hello; exit 3\"", "/tmp", true, 5, out _, out _, out _, out var id, out _, out _);
                // The test waits up to 10 seconds for the exit code.
                Assert.True(exited.Wait(TimeSpan.FromSeconds(10)));
                Assert.True(id > 0);
            }
            // After the process has exited, an update with the run flag false reports ready again.
            executor.Update("/bin/sh", "", "/tmp", false, 5, out _, out _, out _, out _, out var readyAfter, out _);
            executor.Dispose();
            Assert.True(readyBefore);
            Assert.Equal(3, exitCode);
            Assert.Equal(new[] { "hello" }, lines);
            Assert.True(readyAfter);
        }

        [Fact]
        public void Executor_ReportsTheNewRunAfterThePreviousRunExited()
        {
            using (var executor = new _CoreLibBasics_.System.Executor())
            {
                // The first run exits at once, and the one-second sleep gives it time to finish.
                executor.Update("/bin/sh", "-c \"exit 0\"", "/tmp", 0, true, out _, out _, out _, out _, out _);
                Thread.Sleep(1000);
                // The second run has to be reported as running with a new process id, not as the
                // run that already exited.
                executor.Update("/bin/sh", "-c \"sleep 5\"", "/tmp", 0, true, out _, out _, out var id, out _, out var running);
                // The five-second sleep is killed so the process does not outlive the test.
                executor.Process.Kill();
                Assert.True(running);
                Assert.True(id > 0);
            }
        }
    }
}
