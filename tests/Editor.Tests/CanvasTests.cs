/*
 * Tests for the graph editor: drawing it into a bitmap and checking pixel colours, mapping view
 * points to canvas points under zoom and pan, and exporting the scene as SVG. NewEditor installs a
 * WinForms synchronization context and makes the root visible before anything is added. Filled
 * builds a style from the dummy style with a solid fill brush in the given colour.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SkiaSharp;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.GraphicalEditor.Skia;
using Xunit;
using Bitmap = System.Drawing.Bitmap;
using Path = System.IO.Path;

namespace Editor.Tests
{
    public class CanvasTests
    {
        static IStyle Filled(SKColor color) => Style.DummyStyle.WithFill(DrawingResourceManager.GetBrush(color));

        static GraphEditor NewEditor()
        {
            // The WinForms synchronization context is set on the test thread before the control is
            // created.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var editor = new GraphEditor() { Size = new Size(200, 120), BackColor = Color.White };
            // The root is made visible so the elements added to it show in the drawing.
            editor.SolidRoot.Visible = true;
            return editor;
        }

        static Bitmap Draw(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            // The control paints itself into a bitmap the size of its client area.
            control.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        [Fact]
        public void AddedElementsAreDrawnToABitmap()
        {
            using var editor = NewEditor();
            var rect = editor.CreateRectangle();
            rect.Position = new PointF(10, 10);
            rect.Size = new SizeF(40, 30);
            rect.Style = Filled(SKColors.Red);
            editor.SolidRoot.Add(rect);

            var circle = editor.CreateCircle();
            circle.Radius = 15;
            circle.Position = new PointF(100, 50);
            circle.Style = Filled(SKColors.Blue);
            editor.SolidRoot.Add(circle);

            // The editor's icons are blank placeholders: draw an icon file of the test's own.
            var iconFile = Path.Combine(Path.GetTempPath(), "editor-tests-icon.svg");
            // The icon is a white circle of radius 7 in a 16 by 16 box.
            File.WriteAllText(iconFile, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 16 16\"><circle cx=\"8\" cy=\"8\" r=\"7\" fill=\"white\"/></svg>");
            Icons.LoadSvg(iconFile, "TestIcon");
            var svg = editor.CreateSvg(Icons.GetSvg("TestIcon"));
            svg.Position = new PointF(150, 80);
            svg.Size = new SizeF(32, 32);
            // The icon has no stroke, so only its fill colour shows.
            svg.Style = Filled(SKColors.Lime).WithStroke(null);
            editor.SolidRoot.Add(svg);

            // The pixels checked are (5, 5) outside every shape, (30, 25) inside the 10..50 by
            // 10..40 rectangle, (100, 50) at the circle's centre, and (166, 96) in the middle of
            // the icon's 32 by 32 box at (150, 80).
            using var bitmap = Draw(editor);

            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 25).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
            // The icon is drawn in the fill colour of its style.
            Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(166, 96).ToArgb());
        }

        [Fact]
        public void ZoomKeepsThePointUnderTheCursorAndStaysInRange()
        {
            using var editor = NewEditor();
            var center = new PointF(50, 40);
            var before = editor.PointToCanvas(center);

            // Zooming by a factor of 2 is done about the view point (50, 40).
            editor.ZoomCamera(2, center);

            Assert.Equal(2, editor.ZoomFactor, 3);
            var after = editor.PointToCanvas(center);
            // The canvas point under (50, 40) is the same before and after the zoom.
            Assert.Equal(before.X, after.X, 3);
            Assert.Equal(before.Y, after.Y, 3);

            // A step that would leave the range 0.06..100 is skipped.
            editor.ZoomCamera(100, center);
            // Zooming by 100 from 2 would give 200, which is out of range, so the factor stays at
            // 2.
            Assert.Equal(2, editor.ZoomFactor, 3);

            // Panning moves by canvas units, whatever the zoom.
            editor.PanCamera(new PointF(10, 0));
            // A pan of 10 canvas units moves the point under the cursor by 10 even at zoom 2, not
            // by 20.
            Assert.Equal(after.X - 10, editor.PointToCanvas(center).X, 3);
        }

        [Fact]
        public void ExportsTheSceneAsSvg()
        {
            using var editor = NewEditor();
            var rect = editor.CreateRectangle();
            rect.Position = new PointF(10, 10);
            rect.Size = new SizeF(40, 30);
            rect.Style = Filled(SKColors.Red);
            editor.SolidRoot.Add(rect);
            var file = Path.Combine(Path.GetTempPath(), "editor-tests-export.svg");

            // Only the area from (0, 0) at 200 by 120 is exported.
            editor.PrintToSvg(file, new System.Drawing.Rectangle(0, 0, 200, 120));

            var svg = File.ReadAllText(file);
            Assert.Contains("<svg", svg);
            // The exported rectangle keeps its canvas coordinates, and its fill is written as the
            // colour name red.
            Assert.Contains("<rect fill=\"red\" x=\"10\" y=\"10\" width=\"40\" height=\"30\"/>", svg);
        }
    }
}
