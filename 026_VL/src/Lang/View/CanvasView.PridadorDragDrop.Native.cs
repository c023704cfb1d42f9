/*
 * Handles Windows Forms drag and drop onto the canvas by turning the dropped content into canvas
 * XML that is pasted at the drop point. DragEnter chooses the effect: .vl and .dll files are
 * linked, a single other file or folder becomes a path pad, and text becomes either raw canvas XML
 * or a comment pad. While FCode is set, SetDragDropImportsPreview draws one selection-styled
 * rectangle per node and IO box, and DragOver moves them so that their shared top-left corner
 * follows the snapped mouse position. DragDrop pastes FCode, or hands file drops to the editor
 * control when no code was built, and then DragLeave clears the preview, the code and the effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.View;
using VL.Model;

namespace VL.Lang.View
{
    internal partial class CanvasView
    {
        public class DragDropMouseHandler
        {
            /// <summary>
            /// One preview rectangle: its bounds as read from the XML, the rectangle drawn in the
            /// editor, and an extra offset added when it is positioned.
            /// </summary>
            private class PreviewRect
            {
                public RectangleF Original;
                public VL.Core.Viewer.GraphicalEditor.IRectangle Rect;
                public PointF Off;
            }

            CanvasView Instance;
            /// <summary>
            /// Effect recorded for this drag. While it is None, DragOver retries reading text on
            /// every move.
            /// </summary>
            DragDropEffects FDragDropEffects;
            /// <summary>
            /// Canvas XML to paste on drop; null means nothing has been prepared.
            /// </summary>
            string FCode;

            List<PreviewRect> FDragDropImportsPreviewRectangles;
            /// <summary>
            /// Smallest Left and smallest Top over all preview rectangles. It is subtracted when
            /// positioning, so the group's top-left corner sits at the mouse.
            /// </summary>
            PointF FTopLeft;

            public DragDropMouseHandler(CanvasView canvas)
            {
                Instance = canvas;
            }

            // Escape values so they can be written into an XML attribute.
            private static string EscapeXmlAttributeValue(string value)
            {
                // Null or empty input is returned unchanged.
                if (string.IsNullOrEmpty(value))
                    return value;

                // SecurityElement.Escape replaces &, <, >, " and ', and line breaks and tabs are
                // then written as character references so that attribute-value normalization does
                // not turn them into spaces. CRLF is replaced first so it is not split, for
                // example "a\r\nb" becomes "a&#xD;&#xA;b".
                return
                    System.Security.SecurityElement.Escape(value)
                    .Replace("\r\n", "&#xD;&#xA;")
                    .Replace("\n", "&#xA;")
                    .Replace("\r", "&#xD;")
                    .Replace("\t", "&#x9;");
            }

            public void DragEnter(object sender, VMouseEventArgs x)
            {
                var e = (DragEventArgs)x.Payload;
                // The effect starts as None, so a payload is refused unless a later branch sets an
                // effect.
                e.Effect = DragDropEffects.None;
                FDragDropEffects = DragDropEffects.None;

                // get data from the drag event
                var data = e.Data;

                if (data.GetDataPresent(DataFormats.FileDrop))
                {
                    var files = (string[])data.GetData(DataFormats.FileDrop, false);

                    // documents and assemblies get linked
                    if (files.All(file => Path.GetExtension(file) == ".vl" || Path.GetExtension(file) == ".dll"))
                    {
                        e.Effect = DragDropEffects.Link;
                        FDragDropEffects = e.Effect;
                        return;
                    }

                    // a single other file or directory creates a path pad
                    if (files.Length == 1)
                    {
                        e.Effect = DragDropEffects.Copy;
                        FDragDropEffects = e.Effect;

                        var path = files[0];
                        var documentDirectory = Path.GetDirectoryName(Instance.Canvas.Document.FilePath);
                        // GetDirectoryName returns null for a null path or a root, and then the
                        // absolute path is kept. Otherwise, for example, a document at C:\p\doc.vl
                        // and a file C:\p\data\a.txt give data\a.txt.
                        if (documentDirectory != null)
                            path = Path.GetRelativePath(documentDirectory, path);

                        FCode =
@"<?xml version=""1.0"" encoding=""utf-16""?>
<Canvas xmlns:p=""property"" xmlns:r=""reflection"" Id=""CrMloucP7quLfKJevGPJTM"" MergeId=""4"" CanvasType=""Group"">
  <Pad Id=""RbzApofSyxHLQyP92JCx9M"" Bounds=""0,0,194,15"" ShowValueBox=""true"" isIOBox=""true"" Value=""PATH"">
    <p:TypeAnnotation LastCategoryFullName=""IO"" LastDependency=""VL.CoreLib.vl"">
      <Choice Kind=""ImmutableTypeFlag"" Name=""Path"" />
    </p:TypeAnnotation>
    <p:ValueBoxSettings>
      <p:pathtype p:Assembly=""VL.Core"" p:Type=""VL.Core.PathType"">File</p:pathtype>
    </p:ValueBoxSettings>
  </Pad>
</Canvas>";

                        // The path is escaped before it replaces the placeholder, so quotes or
                        // line breaks in it stay inside the Value attribute.
                        FCode = FCode.Replace("PATH", EscapeXmlAttributeValue(path));
                        // A directory switches the pad's path type from File to Directory.
                        if (Directory.Exists(files[0]))
                            FCode = FCode.Replace(">File</p:pathtype>", ">Directory</p:pathtype>");
                        SetDragDropImportsPreview(FCode);
                    }
                    // Every file drop returns here, so several files that are not all .vl or .dll
                    // keep the None effect and no code is built.
                    return;
                }

                // Text payloads are tried next.
                if (TryString(e))
                    return;

                // The effect shows Copy, but FDragDropEffects stays None, so DragOver keeps
                // retrying TryString on later moves.
                e.Effect = DragDropEffects.Copy;
            }
            /// <summary>
            /// Builds FCode from a non-empty text payload and shows its preview. It returns false
            /// when there is no text, so the caller can fall back.
            /// </summary>
            bool TryString(DragEventArgs e)
            {
                var str = GetString(e.Data);
                if (str != null && str.Length > 0)
                {
                    e.Effect = DragDropEffects.Copy;

                    // generate patch which creates a Pad that is basically the same as the text we got
                    if (str.StartsWith("<?xml"))
                    {
                        // Text that already starts with an XML declaration is taken as canvas XML
                        // and pasted as it is.
                        FCode = str;
                    }
                    else
                    {
                        FCode =
@"<?xml version=""1.0"" encoding=""utf-16""?>
<Canvas xmlns:p=""property"" xmlns:r=""reflection"" Id=""AKjjTTcxIMkPYUIvJrtukS"" MergeId=""35310"" CanvasType=""Group"">
  <Pad Id=""LKUSdZTNrfqO73n2xvab5A"" Bounds=""323,398,297,52"" ShowValueBox=""true"" isIOBox=""true"" Value=""COMMENT"">
    <p:TypeAnnotation LastCategoryFullName=""Primitive"" LastDependency=""VL.CoreLib.vl"">
      <Choice Kind=""TypeFlag"" Name=""String"" />
    </p:TypeAnnotation>
    <p:ValueBoxSettings>
      <p:fontsize p:Type=""Int32"">9</p:fontsize>
      <p:stringtype p:Assembly=""VL.Core"" p:Type=""VL.Core.StringType"">Comment</p:stringtype>
    </p:ValueBoxSettings>
  </Pad>
</Canvas>";

                        // Normalize str before writing it to the document.
                        var escaped = EscapeXmlAttributeValue(str);

                        // The escaped text becomes the Value attribute of a comment-style string
                        // pad.
                        FCode = FCode.Replace(@"COMMENT", escaped);
                    }

                    // Text that fails to parse as XML, or has bounds that are not integers, throws
                    // while the preview is built. Only the preview is cleared; FCode and the
                    // effect are still set, so a drop still pastes the code.
                    try
                    {
                        SetDragDropImportsPreview(FCode);
                    }
                    catch (Exception)
                    {
                        ClearDragDropImportsPreview();
                    }
                    FDragDropEffects = e.Effect;

                    return true;
                }
                return false;
            }
            /// <summary>
            /// Tries the .NET string format, then Unicode text, then plain text, and returns the
            /// first non-empty value. Any exception from the data object gives null.
            /// </summary>
            string GetString(IDataObject dataObject)
            {
                try
                {
                    string s = dataObject.GetData("System.String") as string;
                    if (s != null && !string.IsNullOrEmpty(s))
                    {
                        return s;
                    }
                    s = dataObject.GetData(DataFormats.UnicodeText) as string;
                    if (s != null && !string.IsNullOrEmpty(s))
                    {
                        return s;
                    }
                    s = dataObject.GetData(DataFormats.Text) as string;
                    if (s != null && !string.IsNullOrEmpty(s))
                    {
                        return s;
                    }
                }
                catch (Exception) { }
                return null;
            }

            public void DragOver(object sender, VMouseEventArgs x)
            {
                var e = (DragEventArgs)x.Payload;
                if (FDragDropEffects == DragDropEffects.None && !TryString(e))
                    return;

                // show preview of imported nodes in canvas background with their bounding box
                UpdateDragDropPreview(x);
            }

            public void DragLeave(object sender, EventArgs e)
            {
                ClearDragDropImportsPreview();
                FCode = null;
                FDragDropEffects = DragDropEffects.None;
            }

            public void DragDrop(object sender, VMouseEventArgs x)
            {
                var e = (DragEventArgs)x.Payload;
                var data = e.Data;

                // Prepared code takes precedence over file data, and both branches finish with
                // DragLeave to reset the state.
                if (FCode != null)
                {
                    Instance.CanvasWindow.MenuFactory.Paste(FCode, x.WorldLocationSnapped);
                    DragLeave(sender, e);
                }
                else if (data.GetDataPresent(DataFormats.FileDrop))
                {
                    // Reached for .vl and .dll drops, for which DragEnter built no code.
                    Instance.EditorControl.DropFile((DragEventArgs)e, false);
                    DragLeave(sender, e);
                }
            }

            internal void SetDragDropImportsPreview(string data)
            {
                ClearDragDropImportsPreview();
                FDragDropImportsPreviewRectangles = new List<PreviewRect>();

                // Takes the children of the root, and if one of them is a Canvas element, uses
                // that element's children instead.
                var elements = XElement.Parse(data).Elements().OfType<XElement>();

                var canvasElement = elements.FirstOrDefault(x => x.Name == "Canvas");
                if (canvasElement != null)
                    elements = canvasElement.Elements().OfType<XElement>();

                //add a preview rect for each node
                foreach (var node in elements.Where(x => x.Name == "Node"))
                {
                    var boundsAttr = node.Attribute("Bounds");
                    if (boundsAttr != null)
                    {
                        // Bounds are comma-separated integers: "0,0,194,15" gives x 0, y 0, width
                        // 194 and height 15. A value that is not an integer throws
                        // FormatException.
                        var values = boundsAttr.Value.Split(',').Select(int.Parse).ToList();
                        AddDragDropImportsPreview(values);
                    }
                }

                //add a preview rect for each iobox
                foreach (var pad in elements.Where(x => x.Name == "Pad"))
                {
                    var boundsAttr = pad.Attribute("Bounds");
                    if (boundsAttr != null)
                    {
                        var isioboxAttr = pad.Attribute("isIOBox");
                        // A pad counts only when isIOBox is present and is not exactly "false".
                        if (isioboxAttr != null && isioboxAttr.Value != "false")
                        {
                            var values = boundsAttr.Value.Split(',').Select(int.Parse).ToList();
                            AddDragDropImportsPreview(values,
                                VC.PadRadius + VC.LabelOffset, //add iobox label offset
                                -7f); // add half of iobox strip
                        }
                    }
                }

                if (FDragDropImportsPreviewRectangles.Any())
                {
                    // The top-left corner comes from the unshifted bounds: rectangles at (10,20)
                    // and (5,40) give (5,20).
                    FTopLeft =
                        new PointF(
                            FDragDropImportsPreviewRectangles.Min(r => r.Original.Left),
                            FDragDropImportsPreviewRectangles.Min(r => r.Original.Top)
                            );
                }
                else
                {
                    FTopLeft = default(PointF);
                }
            }


            internal void UpdateDragDropPreview(VMouseEventArgs arg)
            {
                if (FDragDropImportsPreviewRectangles != null)
                {
                    foreach (var maybeInImportLocation in FDragDropImportsPreviewRectangles)
                    {
                        maybeInImportLocation.Rect.Size = maybeInImportLocation.Original.Size;
                        // Position is the original position plus the snapped mouse, minus the
                        // group's top-left corner, plus the offset. For example, original (10,20),
                        // top-left (5,20), mouse (100,100) and offset (0,0) give (105,100).
                        maybeInImportLocation.Rect.Position = maybeInImportLocation.Original.Location.Plus(arg.WorldLocationSnapped).Minus(FTopLeft).Plus(maybeInImportLocation.Off);
                    }
                }
            }

            /// <summary>
            /// Removes each drawn rectangle from the editor root and sets the list to null, so
            /// UpdateDragDropPreview does nothing afterwards. A redraw is requested only when a
            /// list existed.
            /// </summary>
            internal void ClearDragDropImportsPreview()
            {
                if (FDragDropImportsPreviewRectangles != null)
                {
                    foreach (var maybeInImportLocation in FDragDropImportsPreviewRectangles)
                    {
                        Instance.CanvasEditor.SolidRoot.Remove(maybeInImportLocation.Rect);
                    }
                    FDragDropImportsPreviewRectangles.Clear();
                    FDragDropImportsPreviewRectangles = null;
                    Instance.RequestDraw();
                }
            }

            void AddDragDropImportsPreview(List<int> values, float offX = 0f, float offY = 0f)
            {
                // [0] X position
                // [1] Y position
                // [2] Width
                // [3] Height
                if (values.Count == 4)
                {
                    var rect = Instance.CanvasEditor.CreateRectangle();
                    rect.Style = Styles.Instance.Catalog(".node.selection");
                    // The rectangle is added to the editor root at once, and UpdateDragDropPreview
                    // sets its position later.
                    Instance.CanvasEditor.SolidRoot.Add(rect);
                    rect.Size = new SizeF(values[2], values[3]);

                    FDragDropImportsPreviewRectangles.Add(new PreviewRect()
                    {
                        Original = new RectangleF(values[0], values[1], values[2], values[3]),
                        Rect = rect,
                        Off = new PointF(offX, offY),
                    });
                }
            }
        }
    }
}
