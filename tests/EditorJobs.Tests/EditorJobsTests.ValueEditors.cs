/*
 * Both tests drive the patch editor's value editors with simulated mouse events on the canvas view
 * and poll the values the editors report. The shared RightDragUp helper presses the right button
 * on an editor, moves up in 4-pixel steps and releases. Each test counts the canvas's pads (the
 * first also the document's dependencies) before it starts. It then clicks Undo from the canvas's
 * Edit menu, at most six times, until the counts are back, so later jobs find the same patch.
 * Editors are looked up by pad identity on every poll, as the view may replace a pad's editor.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Vector2 = Stride.Core.Mathematics.Vector2;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Menu;
using VL.Lang.View;
using VL.Model;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        /// <summary>
        /// The decimal and vector value editors (063's RealEditor and Vector2Editor): a right drag upwards raises a float IOBox made
        /// from the Single "+" node's "Input 2" (the running patch's Sum follows it) and the X component of a Vector2 IOBox.
        /// </summary>
        [Fact]
        public void FloatAndVector2IOBoxEditorsChangeTheirValueByRightDrag()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var pads = view.Canvas.Pads.Count();
                var dependencies = view.Canvas.Document.Dependencies.Count();
                // Ordering by X and taking the last pin picks the rightmost "Input 2".
                var input2 = AllViews(view).OfType<PinView>().Where(p => p.Pin.Name == "Input 2").OrderBy(p => p.Bounds.X).Last(); // of the Single "+" at 300,150
                Click(view, CenterOf(input2.Bounds));
                Mouse(view, "MouseMove", new PointF(420, 60), MouseButtons.None, 0);
                // A middle click on empty canvas ends the link the pin click started, which
                // creates the IOBox.
                Mouse(view, "MouseDown", new PointF(420, 60), MouseButtons.Middle);
                Mouse(view, "MouseUp", new PointF(420, 60), MouseButtons.Middle);
                Assert.True(await Until(() => view.Canvas.Pads.Count() == pads + 1), "no float IOBox");
                // Single throws unless the new pad is the only pad showing a value box.
                var floatBox = view.Canvas.Pads.Single(p => p.ShowValueBox);
                Click(view, new PointF(400, 400));
                IValueEditor Editor(Pad pad) => view.ModelToViewMap.Values.OfType<PadView>().FirstOrDefault(p => p.Pad.Identity == pad.Identity)?.Editor;
                // The new IOBox starts with the pin's value, 4.5.
                Assert.True(await Until(() => Editor(floatBox) is FloatEditor && Editor(floatBox).Value is 4.5f), "no float editor: " + Editor(floatBox));

                await RightDragUp(view, Editor(floatBox).GlobalBounds);
                var runtime = e.Session.UserRuntime;
                float value = 0, sum = 0;
                // Sum must equal 2.5 plus the IOBox's value. For example, a value of 5.5 needs a
                // Sum of 8.
                Assert.True(await Until(() => Editor(floatBox)?.Value is float v && (value = v) > 4.5f
                    && (sum = (float)runtime.ImplicitEntryPointInstances.Single().App.ReadProperty("Sum")) == 2.5f + v), $"Sum {sum}, the IOBox holds {value}");

                // A Vector2 IOBox (its type from the vector library, a dependency the document gains): its X component's editor.
                var solution = view.Canvas.Document.GetOrAddPlatformDependency("Stride.Core.Mathematics").Solution;
                // The pad goes onto the canvas as it exists in the solution that carries the new
                // dependency. That canvas is found by the view canvas's unique id.
                var canvas = (Canvas)solution.GetDescendent(view.Canvas.GetUniqueId());
                var vectorBox = canvas.ParentPatch.AddPad(new Point2(150, 300), canvas, TypeReferenceHelpers.FromClosedTypeString("Vector2 [Stride.Core.Mathematics]") as VL.Model.TypeReference,
                    new CompileTimeValue("0, 0"), showValueBox: true);
                vectorBox.Solution.MakeCurrent();
                // The test waits until the view shows a Vector2Editor with exactly two component
                // editors.
                Assert.True(await Until(() => Editor(vectorBox) is Vector2Editor v && v.Editors.Count() == 2), "no Vector2 editor: " + Editor(vectorBox));
                // Only the first component editor is dragged, so the assertion below wants X
                // raised and Y still 0.
                await RightDragUp(view, ((Vector2Editor)Editor(vectorBox)).Editors.First().GlobalBounds);
                Assert.True(await Until(() => Editor(vectorBox)?.Value is Vector2 v && v.X > 0 && v.Y == 0), "the Vector2 IOBox holds " + Editor(vectorBox)?.Value);

                // Leaves the patch as it was for the other jobs.
                for (var i = 0; i < 6 && (view.Canvas.Pads.Count() > pads || view.Canvas.Document.Dependencies.Count() > dependencies); i++)
                {
                    ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                    await Until(() => view.Canvas.Pads.Count() == pads && view.Canvas.Document.Dependencies.Count() == dependencies, 5);
                }
                Assert.Equal(pads, view.Canvas.Pads.Count());
            });
        }

        /// <summary>
        /// A double IOBox (063's RealEditor) right-dragged upwards: its value goes up in steps of 0.01 and stays on them, as a
        /// double. The IOBox is taken out again at the end.
        /// </summary>
        [Fact]
        public void DoubleIOBoxRightDraggedUpwardsKeepsToItsSteps()
        {
            editor.Run(async e =>
            {
                var view = e.TheCanvasView();
                var pads = view.Canvas.Pads.Count();
                var canvas = view.Canvas;
                // The Double type reference is built from its name, the System category and the
                // immutable flag, with 1234.56 as its start value.
                var doubleBox = canvas.ParentPatch.AddPad(new Point2(150, 350), canvas, new VL.Model.TypeReference(new NameAndVersion("Double"), new FullNameCategoryReference("System"), ElementKind.ImmutableTypeFlag), new CompileTimeValue("1234.56"), showValueBox: true);
                doubleBox.Solution.MakeCurrent();
                IValueEditor Editor() => view.ModelToViewMap.Values.OfType<PadView>().FirstOrDefault(p => p.Pad.Identity == doubleBox.Identity)?.Editor;
                Assert.True(await Until(() => Editor() is DoubleEditor && Editor().Value is 1234.56), "no double editor: " + Editor());

                await RightDragUp(view, Editor().GlobalBounds);
                double value = 0;
                // Steps of 0.01 are checked by scaling by 100 and comparing with the nearest
                // integer. 1234.61 gives 123461 and passes; 1234.615 gives 123461.5 and fails.
                Assert.True(await Until(() => Editor()?.Value is double v && (value = v) > 1234.56 && Math.Abs(v * 100 - Math.Round(v * 100)) < 1e-6),
                    "the IOBox holds " + value.ToString("R"));

                for (var i = 0; i < 6 && view.Canvas.Pads.Count() > pads; i++)
                {
                    ((MenuEntry)Entry(view.CanvasWindow.MenuFactory.GetEditMenu(view.Canvas).ToList(), "Undo")).Click();
                    await Until(() => view.Canvas.Pads.Count() == pads, 5);
                }
                Assert.Equal(pads, view.Canvas.Pads.Count());
            });
        }

        /// <summary>Right drag 20 pixels upwards on the editor (one step per 4 pixels, one move per frame).</summary>
        static async Task RightDragUp(CanvasView view, RectangleF bounds)
        {
            var at = CenterOf(bounds);
            Mouse(view, "MouseMove", at, MouseButtons.None, 0);
            Mouse(view, "MouseDown", at, MouseButtons.Right);
            // Five moves, at 4, 8, 12, 16 and 20 pixels, make five steps. The 50 ms delay lets the
            // canvas take each move in its own frame.
            for (var dy = 4; dy <= 20; dy += 4)
            {
                await Task.Delay(50);
                Mouse(view, "MouseMove", new PointF(at.X, at.Y - dy), MouseButtons.Right, 0);
            }
            Mouse(view, "MouseUp", new PointF(at.X, at.Y - 20), MouseButtons.Right);
            // The pointer is parked at the screen's bottom-right corner so no real pointer events
            // reach the canvas during later jobs.
            Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
        }
    }
}
