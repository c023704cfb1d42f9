/*
 * Holds the data needed to create a pad, a comment, an IO box or a pin, with one factory method
 * for each case. PadOrRegionButton is a button with two modes, chosen by the constructor used. A
 * plain pad button shows a small square marker near its bottom. A region button carries a node
 * reference and draws a darker, inset fill. In both modes, clicking runs the given callback and
 * then marks the button as checked.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Stride.Core.Mathematics;
using VL.PatchEditor.Utils;
using VL.Model;
using System.Collections.Immutable;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using VL.Skills;
using VL.Lib.Graphics.Drawing;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE
{
    public class PadCreationEventArgs : EventArgs
    {
        public readonly string Name;
        public readonly Patch Patch;
        public readonly ElementKind Kind;
        public readonly string Comment;
        public readonly TypeReference TypeAnnotation;
        public readonly object Value;
        public readonly bool ShowValueBox;
        public readonly ImmutableDictionary<string, object> ValueBoxSettings;

        /// <summary>
        /// A null valueBoxSettings is stored as the empty dictionary, so ValueBoxSettings is never
        /// null.
        /// </summary>
        public PadCreationEventArgs(string name, Patch patch, ElementKind kind, string comment, TypeReference annotation, object value, bool showValueBox, ImmutableDictionary<string, object> valueBoxSettings = null)
        {
            Name = name;
            Patch = patch;
            Kind = kind;
            Comment = comment;
            TypeAnnotation = annotation;
            Value = value;
            ShowValueBox = showValueBox;
            ValueBoxSettings = valueBoxSettings ?? ImmutableDictionary<string, object>.Empty;
        }

        /// <summary>
        /// A plain pad has no type, value or comment, and no value box.
        /// </summary>
        public static PadCreationEventArgs GetPad(string name, Patch patch) => new PadCreationEventArgs(name, patch, ElementKind.Pad, null, null, null, false);
        /// <summary>
        /// A comment is a String-typed value box whose value is the comment text. Its settings use
        /// the keys "stringtype" (link or string editor) and "fontsize" with the value 9. The key
        /// "fontsize" comes from lower-casing "FontSize".
        /// </summary>
        public static PadCreationEventArgs GetComment(Patch patch, string comment, bool isLink) => new PadCreationEventArgs(null, patch, ElementKind.Pad, null, new TypeReference("String"), comment, true, ImmutableDictionary<string, object>.Empty.Add("stringtype", (isLink ? Core.StringType.Link : Core.StringType.StringEditor)).Add("FontSize".ToLower(), 9));
        /// <summary>
        /// Here the comment goes in Comment, not in Value. The value box is shown.
        /// </summary>
        public static PadCreationEventArgs GetIOBox(Patch patch, string comment, object value, TypeReference reference) => new PadCreationEventArgs(null, patch, ElementKind.Pad, comment, reference, value, true);
        /// <summary>
        /// A pin passes its kind through unchanged instead of using Pad.
        /// </summary>
        public static PadCreationEventArgs GetPin(Patch patch, string name, ElementKind kind) => new PadCreationEventArgs(name, patch, kind, null, null, null, false);
    }

    public class PadOrRegionButton : Button
    {
        public string DefaultPadName;
        public ChoiceBasedNodeReference NodeReference;

        public PadOrRegionButton(string label, string defaultPadName, RectangleF rectangle, NotifyDelegate cb)
        {
            Label = label;
            CenterX = true;
            InteractionRect = rectangle;
            // The callback runs first and then the sender is marked checked. This happens whatever
            // the callback does.
            Clicked += (sender, state) => { cb(sender); sender.Checked = true; };
            DefaultPadName = defaultPadName;
            // The label position is set to the same offset of 7 DIP from the bottom that Render
            // uses to center the square marker.
            CustomLabelPosY = InteractionRect.Height - 7;
        }

        public PadOrRegionButton(string label, RectangleF rectangle, NotifyDelegate cb,ChoiceBasedNodeReference nodeReference)
        {
            FillColor = StyleExt.ToGrey(200);
            Fill = true;
            Label = label;
            CenterX = true;
            Clicked += (sender, state) => { cb(sender); sender.Checked = true; };
            InteractionRect = rectangle;
            NodeReference = nodeReference;
        }

        /// <summary>
        /// A button is a region button only when it came from the second constructor with a
        /// non-null node reference.
        /// </summary>
        bool IsRegionBtn => NodeReference != null;

        /// <summary>
        /// A region button fills with grey 200, inset 4 DIP on every side, so a 60-wide button gets
        /// a 52-wide fill. A pad button fills its whole rectangle with grey 232. The base rendering
        /// is drawn on top, and pad buttons then get a 10×10 square centered 7 DIP above the
        /// bottom.
        /// </summary>
        public override void Render(Graphics drawingSession)
        {
            var bo = IsRegionBtn ? 4 : 0;
            using (var b = new SolidBrush(StyleExt.ToGrey(IsRegionBtn? 200 : 232)))
                drawingSession.FillRectangleDIP(b, InteractionRect.Left + bo, InteractionRect.Top + bo, InteractionRect.Width - bo - bo, InteractionRect.Height - bo - bo);
            base.Render(drawingSession);
            if (!IsRegionBtn)
            {
                var cx = InteractionRect.Center.X;
                var cy = InteractionRect.Bottom - 7;
                using (var Pen = new Pen(FontColor, DIPHelpers.DIPToPixel(1)))
                    drawingSession.DrawRectangleDIP(Pen, cx - 5, cy - 5, 10, 10);
            }
        }
    }
}
