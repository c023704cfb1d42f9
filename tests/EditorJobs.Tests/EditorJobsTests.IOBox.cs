using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Menu;
using VL.Lang.View;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// A click on the Int32 "+" node's free "Input 2" starts a link, a middle click on the empty canvas ends it in a new IOBox
        /// (a pad with a value box, linked to the pin, holding its value 1) with a number editor; a right drag upwards on the editor
        /// raises the value, and the running patch takes it: its Counter steps by the new value from frame to frame.
        /// </summary>
        [Fact]
        public void MiddleClickFromAPinCreatesAnIOBoxWhoseNumberEditorChangesTheRunningPatch()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var runtime = e.Session.UserRuntime;
                var pads = view.Canvas.Pads.Count();
                var links = view.Canvas.ParentPatch.Links.Count();
                var input2 = AllViews(view).OfType<PinView>().Where(p => p.Pin.Name == "Input 2").OrderBy(p => p.Bounds.X).First(); // of the Int32 "+" at 200,150

                Click(view, CenterOf(input2.Bounds));
                var spot = new PointF(150, 60);
                Mouse(view, "MouseMove", spot, MouseButtons.None, 0);
                Mouse(view, "MouseDown", spot, MouseButtons.Middle);
                Mouse(view, "MouseUp", spot, MouseButtons.Middle);

                Assert.True(await Until(() => view.Canvas.Pads.Count() == pads + 1), "no IOBox");
                var iobox = view.Canvas.Pads.Single(p => p.ShowValueBox);
                Assert.Equal(links + 1, view.Canvas.ParentPatch.Links.Count());
                Assert.True(iobox.IsIOBox);
                // A click on the empty canvas ends the comment edit the new IOBox opens with (an IOBox keeps no name).
                Click(view, new PointF(400, 400));
                // Its view (looked up anew: the view's editor is replaced as the model changes) shows a number editor.
                IValueEditor Editor() => view.ModelToViewMap.Values.OfType<PadView>().FirstOrDefault(p => p.Pad.Identity == iobox.Identity)?.Editor;
                Assert.True(await Until(() => Editor() is IntegerEditor<int> && Editor().Value is 1), "no number editor: " + Editor());

                // Right drag upwards on the number editor (one step per 4 pixels; the canvas takes one move per frame).
                var at = CenterOf(Editor().GlobalBounds);
                Mouse(view, "MouseMove", at, MouseButtons.None, 0);
                Mouse(view, "MouseDown", at, MouseButtons.Right);
                for (var dy = 4; dy <= 20; dy += 4)
                {
                    await Task.Delay(50);
                    Mouse(view, "MouseMove", new PointF(at.X, at.Y - dy), MouseButtons.Right, 0);
                }
                Mouse(view, "MouseUp", new PointF(at.X, at.Y - 20), MouseButtons.Right);
                // The editor puts the (hidden) pointer back where the drag began; it leaves the window again (no real pointer
                // events over the canvas for the other jobs).
                Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);

                // The running patch takes the raised value and keeps it once the edit is in the document: its Counter steps by the
                // IOBox's value from frame to frame (checked again a second later). It is read once a frame is done, and only from
                // an instance that has its app: a restarted instance gets it in its step, which a frame skips when it rethrows a
                // reported exception. A failing frame observer keeps that frame and every later one from stepping.
                var value = 0;
                var counters = new System.Collections.Concurrent.ConcurrentStack<int>();
                bool StepsByTheValue() => Editor()?.Value is int v && (value = v) > 1 && counters.Take(3).ToArray() is var c && c.Length == 3 && c[0] - c[1] == v && c[1] - c[2] == v;
                using (runtime.CompletedFrames.Subscribe(_ =>
                {
                    if (runtime.ImplicitEntryPointInstances.SingleOrDefault()?.App is { } app)
                        counters.Push((int)app.ReadProperty("Counter"));
                }))
                {
                    Assert.True(await Until(StepsByTheValue), "the Counter steps " + string.Join(",", counters.Take(5)) + ", the IOBox holds " + value);
                    await Task.Delay(1000);
                    counters.Clear();
                    Assert.True(await Until(StepsByTheValue, 5), "later the Counter steps " + string.Join(",", counters.Take(5)) + ", the IOBox holds " + value);
                }

                // Leaves the patch as it was for the other jobs (Undo the value, then the IOBox).
                for (var i = 0; i < 3 && view.Canvas.Pads.Count() > pads; i++)
                {
                    ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                    await Until(() => view.Canvas.Pads.Count() == pads, 5);
                }
                Assert.Equal(pads, view.Canvas.Pads.Count());
                Assert.Equal(links, view.Canvas.ParentPatch.Links.Count());
            });
        }
    }
}

