/*
 * Editor that shows one value as a text element, with padding, label anchoring and a small corner
 * marker shown when the text is clipped. Events from the text element drive the value: a committed
 * edit goes to TakeValue with any unit suffix removed, each keystroke can go to
 * TakeIntermediateValue, and a cancel discards the edit. Layout is recomputed in
 * DoUpdateShapeAndStructure from the padding, the LabelPosition anchor and the body size. The font
 * size is lazily set to 7, and it is re-applied whenever the style changes so an explicit size
 * survives a new style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VL.Core;
using VL.Lang;
using VL.Lang.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using View = VL.Lang.View.View;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Subclasses override the caption, unit suffix and parsing hooks; the base keeps the text
    /// element and the layout.
    /// </summary>
    abstract class SingleValueEditor<TValue> : ValueEditor<TValue>
    {
        protected IText FValueText = null;
        
        /// <summary>
        /// Pixels of drag movement that make one step in ScrollingValueEditor.
        /// </summary>
        protected int CScrollStepSize = 4;
        public Anchor LabelPosition = Anchor.MiddleLeft;
        
        int FHValuePadding;
        /// <summary>
        /// Changing either padding triggers ComputeSize right away, because padding enters
        /// TextExtents and MinimumSize.
        /// </summary>
        public int HorizontalValuePadding
        { 
            get { return FHValuePadding; } 
            set 
            { 
                FHValuePadding = value;
                ComputeSize();
            }
        }
        
        int FVValuePadding; 
        public int VerticalValuePadding
        { 
            get { return FVValuePadding; }
            set 
            { 
                FVValuePadding = value;
                ComputeSize();
            }
        }
        
        [Property(Default = true, Label = "Show Value")]
        public bool ShowValue { get; set; }

        int FFontSize;
        [Property(Label = "Font Size")]
        public int FontSize
        {
            get
            {
                // A size of 0 means unset; the first read fixes it at 7.
                if (FFontSize == 0)
                {
                    FFontSize = 7;
                }
                return FFontSize;
            }
            set
            {
                // Writes of 0 or of the current size are ignored, so a size cannot be reset to
                // unset.
                if (value != FFontSize && value != 0)
                {
                    FFontSize = value;
                    ApplyFontSize();
                }
            }
        }

        public override IStyle FontStyle
        {
            get { return ((IGraphElement)this.FValueText).Style; }
            set
            {
                if (value != FontStyle)
                {
                    // With no explicit size yet, the size is taken from the new style's font,
                    // truncated to an integer. The size is then re-applied after the style is set,
                    // so the stored size overrides the style's font size.
                    if (FFontSize == 0)
                    {
                        if(value?.Font != null)
                        {
                            FFontSize = (int)value.Font.Size;
                        } 
                    }

                    ((IGraphElement)FValueText).Style = value;
                    ApplyFontSize();
                }
            }
        }

        void ApplyFontSize()
        {
            var currentFont = FValueText.Font;
            // Font sizes below 1 are clamped to 1, and the editor's size, style and shape are then
            // refreshed.
            FValueText.Font = VL.Core.Viewer.DrawingResourceManager.WithSize(currentFont, Math.Max(1, FFontSize));
            ComputeSize();
            InvalidateStyle();
            InvalidateShape();
        }

        public override bool SetValue(TValue value)
        {
            // The XOR is true only when nullness changes, so the slant is updated on a change from
            // null to a value or back, not on every set.
            if (UseItalicFontForNull && (value == null) ^ (Value == null))
            {
                // Toggle italic related to new value
                FValueText.Font = VL.Core.Viewer.DrawingResourceManager.WithSlant(FValueText.Font, value == null ? SkiaSharp.SKFontStyleSlant.Italic : SkiaSharp.SKFontStyleSlant.Upright);
            }

            return base.SetValue(value);
        }

        public bool AllowEmptyStrings
        {
            get
            {
                return FAllowEmpty;
            }
            set
            {
                FAllowEmpty = value;
            }
        }

        public TextMode TextMode
        {
            get { return FValueText.TextMode;  }
            set { FValueText.TextMode = value; }
        }

        public virtual bool UseItalicFontForNull { get; }

        /// <summary>
        /// <para>A function that receives the text currently entered in the value box and returns a collection of suggested string values.</para>
        /// </summary>
        public Func<string, IEnumerable<string>> FetchPopupItems
        {
            set
            {
                if (value != null)
                {
                    // The callback passes only the text before the caret to the supplier. With
                    // "abcdef" and the caret at 3, it receives "abc", and the results are shown
                    // below the text.
                    AutoCompletionCallback = (host, caretPosition) =>
                    {
                        var str = host.GetText(0, caretPosition);
                        var items = value(str);
                        return AutoCompletionResult.FromStrings(items, AutoCompletionPosition.Below);
                    };
                }
                else
                {
                    AutoCompletionCallback = null;
                }
            }
        }

        bool FPopupHasDynamicSize;
        protected bool FAllowEmpty;
        protected SingleValueEditor(CanvasView canvasView, View parentView, Type type, TValue value, UserInputPurpose purpose, bool allowEmpty = false, bool popupHasDynamicSize = true) : base(canvasView, parentView, type, value, purpose)
        {
            FPopupHasDynamicSize = popupHasDynamicSize;
            
            // The text element and its handlers are set up before ValueUpdated at the end of the
            // constructor, because ValueUpdated writes its caption.
            FValueText = CanvasEditor.CreateText("");
            FValueText.OnTextEdited += FValueText_OnTextEdited;
            FValueText.OnTextDiscarded += FValueText_OnTextDiscarded;
            FValueText.OnTextChanged += FValueText_OnTextChanged;

            Body.Add(FValueText);
            
            // Small right-angle triangle, 4 pixels on each side, placed at the bottom-right corner
            // of the bounds during layout. It is unfilled and hidden until the text is clipped.
            FClippingIndicator = CanvasEditor.CreatePolygon();
            FClippingIndicator.AddPoint(new Point(-4, 0));
            FClippingIndicator.AddPoint(new Point(0, 0));
            FClippingIndicator.AddPoint(new Point(0, -4));
            FClippingIndicator.Visible = false;
            FClippingIndicator.Style = Styles.Instance.Catalog(".hint").WithFill(null);
            Body.Add(FClippingIndicator);
            
            ShowValue = true;
            
            FAllowEmpty = allowEmpty;
            ValueUpdated();
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                FValueText.Visible = value;
            }
        }

        public override bool IsBusy
        {
            // Busy exactly while the text element is in edit mode; ScrollingValueEditor adds drags
            // on top of this.
            get { return FValueText.Edit;  }
        }

        protected virtual string GetCaption()
        {
            return ValueAsString();
        }

        public override bool HasClippedCaption
        {
            get
            {
                return FValueText.IsClipped && ShowValue;
            }
        }

        protected virtual int UnitStringLength
        {
            get { return 0; }
        }

        protected override void ValueUpdated()
        {
            // The caption is refreshed before the base reacts to the update.
            FValueText.Caption = GetCaption();
            
            base.ValueUpdated();
        }

        protected override void DoUpdateStyle()
        {
            FValueText.Style = FontStyle;
        }

        public SizeF TextExtents
        {
            get
            {
                // Caption size plus padding on both sides.
                return new SizeF(FValueText.CaptionExtents.Width + 2 * HorizontalValuePadding, FValueText.CaptionExtents.Height + 2 * VerticalValuePadding);
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            FValueText.Caption = GetCaption();
            // The negative index comes from the unit length and matches the suffix that
            // GetStringWithoutUnit removes.
            FValueText.SelectionEndIndex = -UnitStringLength;

            FValueText.Visible = Visible && ShowValue;
            FValueText.Anchor = LabelPosition;
            FValueText.Position = ComputeLabelAlignment();
            FValueText.AutoCompletionXOffset = -HorizontalValuePadding;
            // The text box fills the body minus padding on each side.
            FValueText.Size = new SizeF(Body.Size.Width - HorizontalValuePadding * 2, Body.Size.Height - VerticalValuePadding * 2);

            FClippingIndicator.Position = new PointF(Bounds.Width, Bounds.Height);
            FClippingIndicator.Visible = Visible && !OmitClippingIndicator && FValueText.IsClipped;
        }

        /// <summary>
        /// The horizontal part of the anchor picks the x position and the vertical part picks y,
        /// and baseline anchors count as bottom. MiddleLeft with horizontal padding 2 and height 14
        /// gives x 2 and y 14 / 2.
        /// </summary>
        PointF ComputeLabelAlignment()
        {
            float x = 0;
            switch (LabelPosition)
            {
                case Anchor.TopLeft:
                case Anchor.MiddleLeft:
                case Anchor.BottomLeft:
                case Anchor.BottomBaseline:
                    x = HorizontalValuePadding;
                    break;
                case Anchor.TopCenter:
                case Anchor.MiddleCenter:
                case Anchor.BottomCenter:
                case Anchor.BottomBaselineCenter:
                    x = Size.Width / 2;
                    break;
                case Anchor.TopRight:
                case Anchor.MiddleRight:
                case Anchor.BottomRight:
                case Anchor.BottomBaselineRight:
                    x = Size.Width - HorizontalValuePadding;
                    break;
            }

            float y = 0;
            switch (LabelPosition)
            {
                case Anchor.TopLeft:
                case Anchor.TopCenter:
                case Anchor.TopRight:
                    y = VerticalValuePadding;
                    break;
                case Anchor.MiddleLeft:
                case Anchor.MiddleCenter:
                case Anchor.MiddleRight:
                    y = Height / 2;
                    break;
                case Anchor.BottomLeft:
                case Anchor.BottomCenter:
                case Anchor.BottomRight:
                case Anchor.BottomBaseline:
                case Anchor.BottomBaselineCenter:
                case Anchor.BottomBaselineRight:
                    y = Height - VerticalValuePadding;
                    break;
            }

            return new PointF(x, y);
        }
        
        public override SizeF MinimumSize
        {
            get
            {
                float lineHeight = FValueText.LineHeight;
                
                // When the label defines the size, the width is the caption width plus padding,
                // capped at MaxIOBoxWidth but at least MinLabelWidth, and the height is one line
                // height per caption line plus vertical padding. Otherwise the size is
                // MinEditorWidth by one line.
                if (LabelDefinesMinimumSize && FValueText.Caption != null)
                {
                    int vBorder = 2 * VerticalValuePadding;
                    int numLines = FValueText.CaptionLineCount;

                    float minTextWidth = Math.Min(FValueText.CaptionExtents.Width + 2 * HorizontalValuePadding, VC.MaxIOBoxWidth);
                    
                    return new SizeF(Math.Max(VC.MinLabelWidth, minTextWidth), lineHeight * numLines + vBorder);
                }
                else
                {
                    return new SizeF(VC.MinEditorWidth, lineHeight);
                }
            }
        }

        public AutoCompletionCallback AutoCompletionCallback
        {
            get { return FValueText.AutoCompletionCallback; }
            set { FValueText.AutoCompletionCallback = value; }
        }

        public AutoCompletionSelectionMode AutoCompletionSelectionMode
        {
            get => FValueText.AutoCompletionSelectionMode;
            set => FValueText.AutoCompletionSelectionMode = value;
        }

        /// <summary>
        /// Null values are shown with the NULL icon text, while PopupString gives an empty string
        /// for them.
        /// </summary>
        protected virtual string ValueAsString() { return Value?.ToString() ?? Icons.NULL; }
        protected virtual string PopupString()
        {
            return Value != null ? ValueAsString() : "";
        }

        /// <summary>
        /// Does nothing here; subclasses parse the committed text.
        /// </summary>
        protected virtual void TakeValue(string x) { }
        protected virtual void TakeIntermediateValue(string x)
        {
            // Intermediate text only triggers a redraw; the value itself is not changed.
            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        private void Discard()
        {
            OnValueDiscarded();
        }

        public override bool GoIntoEditMode()
        {
            // Text editing only starts if the base allows edit mode.
            if (base.GoIntoEditMode())
            {
                FValueText.Edit = true;
                return true;
            }
            return false;
        }

        void FValueText_OnTextDiscarded(object sender, EventArgs e)
        {
            Discard();
        }

        void FValueText_OnTextEdited(object sender, EventArgs e)
        {
            TakeValue(GetStringWithoutUnit());
        }

        void FValueText_OnTextChanged(object sender, EventArgs e)
        {
            // Intermediate updates are only forwarded when the input purpose is not its zero
            // value.
            if (FInputPurpose != 0)
                TakeIntermediateValue(GetStringWithoutUnit());
        }

        private string GetStringWithoutUnit()
        {
            string str = FValueText.Caption;
            int strUnitLength = UnitStringLength;

            if (strUnitLength > 0)
            {
                // Removes the unit suffix from the end of the caption. With "10ms" and a unit
                // length of 2 the result is "10"; a caption shorter than the unit clamps to an
                // empty string.
                int end = str.Length - strUnitLength;
                return str.Substring(0, Math.Clamp(end, 0, str.Length));
            }
            else
            {
                return str;
            }
        }

        public bool InteractFor(VMouseEventArgs args)
        {
            // The right button always interacts. The left button also does outside a patch, or
            // when the setting that lets dragging edit values is enabled.
            bool interact = args.Button == MouseButtons.Right;
            if (!InPatch || VL.UI.Core.SettingsManager.Settings.DraggingOnValueEditorEditsValue.Value)
                interact |= args.Button == MouseButtons.Left;
            return interact;
        }
    }
}
