/*
 * Base for editors that show one value as a text label and edit it as text in an overlay popup.
 * The constructor creates the label and fills its caption from the value. Each layout pass
 * refreshes the caption, hides the label while a popup is open, and places it by alignment and
 * padding. GoIntoEditMode opens an OverlayEditor over the label, whose callbacks lead back to
 * TakeValue, TakeIntermediateValue and Discard, where subclasses parse the text. The editor counts
 * as busy for as long as the popup exists, and changes to Position move the popup along with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VL.Core;
using VL.Lang;
using VL.Core.Viewer;
using VL.Core.Properties;
using VL.Lang.View;
using VL.Core.Viewer.GraphicalEditor;
using FENROLIO.Utils;

namespace VL.HDE.PatchEditor.Editors
{
    public abstract class SingleValueEditor<TInternal> : ValueEditor<TInternal>
    {
        protected IText FValueLabel;

        #region Properties
        [Property(Default = true)]
        public virtual bool ShowValue { get; set; }

        /// <summary>
        /// The padding is added on both sides in UnwrappedSize and MinimumSize, but only once when
        /// the label is sized.
        /// </summary>
        [Property]
        public int HorizontalValuePadding;
        [Property]
        public int VerticalValuePadding;

        [Property]
        public VerticalAlignment VerticalValueAlignment;
        [Property]
        public HorizontalAlignment HorizontalValueAlignment;

        /// <summary>
        /// The setter stores the DIP-scaled size, so the getter returns the scaled value rather
        /// than the number that was assigned.
        /// </summary>
        [Property(Default = 7)]
        public int FontSize
        {
            get
            {
                return FFontSize;
            }

            set
            {
                if (value != FFontSize)
                {
                    FFontSize = Settings.DIP(value);
                    ApplyFontSize();
                }
            }
        }

        public override IStyle FontStyle
        {
            get
            {
                return FValueLabel.Style;
            }
            set
            {
                if (value != FontStyle)
                {
                    // When no size has been set yet, the size is taken from the new style's font.
                    if (FFontSize == 0)
                        FFontSize = (int)value.Font.Size;
                    FValueLabel.Style = value;
                    ApplyFontSize();
                }
            }
        }

        void ApplyFontSize()
        {
            var f = FValueLabel.Font;
            // Rebuilds the font with the same family and style. Math.Max keeps the size at 1 or
            // more when FFontSize is still 0. The size is then recomputed and style and shape
            // invalidated so the new font is laid out.
            FValueLabel.Font = DrawingResourceManager.GetFont(f.FontFamily.Name, Math.Max(1, FFontSize), f.Style);

            ComputeSize();
            InvalidateStyle();
            InvalidateShape();
        }

        public override PointF Position
        {
            get => base.Position;
            set
            {
                // The popup is a separate control in view space, so it is moved by hand whenever
                // the editor moves.
                base.Position = value;

                UpdatePopupPosition();
            }
        }

        private int FFontSize;
        #endregion

        protected bool FAllowEmpty;
        private bool FPopupHasDynamicSize;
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

        /// <summary>
        /// Used by ScrollingValueEditor as the drag threshold and, plus one, as the pixels per
        /// step.
        /// </summary>
        protected int CScrollStepSize = 4;

        /// <summary>
        /// Called with an empty string once, when the popup opens, to fill its item list.
        /// </summary>
        public Func<string, IEnumerable<string>> FetchPopupItems;
        protected OverlayEditor FPopup;

        protected SingleValueEditor(CanvasView canvasView, View parentView, Type type, object value, UserInputPurpose purpose, bool allowEmpty = false, bool popoupHasDynamicSize = true)
            : base(canvasView, parentView, type, value, purpose)
        {
            FPopupHasDynamicSize = popoupHasDynamicSize;
            // Label
            FValueLabel = CanvasEditor.CreateText("");// value is set during updateValue();
            SetInternalValue(value);
            ValueUpdated();
            Body.Add(FValueLabel);

            ShowValue = true;
            // Set after ValueUpdated, and read only when a popup is created.
            this.FAllowEmpty = allowEmpty;
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                FValueLabel.Visible = value;
            }
        }

        public override bool IsBusy
        {
            // The editor is busy exactly while a popup exists.
            get { return FPopup != null; }
        }

        protected virtual string GetCaption()
        {
            return ValueAsString();
        }

        protected override void ValueUpdated()
        {
            FValueLabel.Caption = GetCaption();
            base.ValueUpdated();
        }

        protected override void DoUpdateStyle()
        {
            FValueLabel.Style = FontStyle;
        }

        public SizeF UnwrappedSize
        {
            // The width and height of the label text without wrapping, plus padding on both sides.
            get { return new SizeF(FValueLabel.UnwrappedSize.Width + 2 * HorizontalValuePadding, FValueLabel.UnwrappedSize.Height + 2 * VerticalValuePadding); }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            FValueLabel.Caption = GetCaption();
            // The label stays hidden while the popup is open, so the value is not drawn twice.
            FValueLabel.Visible = Visible && ShowValue && FPopup == null;
            // The label is only repositioned when the shape is marked dirty.
            if (IsShapeDirty)
                FValueLabel.Position = ComputeLabelAlignment();

            UpdatePopupPosition();

            FValueLabel.Wordwrap = Wordwrap;
            FValueLabel.Size = new SizeF(Body.Size.Width - HorizontalValuePadding, Body.Size.Height - VerticalValuePadding);
        }

        PointF ComputeLabelAlignment()
        {
            // For right alignment with a width of 60, a label 30 wide and padding 4, x is 60 - 30
            // - 4 = 26. Center ignores the padding.
            float x = 0f;
            switch (HorizontalValueAlignment)
            {
                case HorizontalAlignment.Left:
                    x = HorizontalValuePadding;
                    break;
                case HorizontalAlignment.Center:
                    x = Size.Width / 2 - FValueLabel.Size.Width / 2;
                    break;
                case HorizontalAlignment.Right:
                    x = Size.Width - FValueLabel.Size.Width - HorizontalValuePadding;
                    break;
            }
            float y = 0f;
            float lineHeight = FValueLabel.Font.GetLineSpacingPixels();
            float ascent = FValueLabel.Font.GetAscentPixels();
            float descent = FValueLabel.Font.GetDescentPixels();
            switch (VerticalValueAlignment)
            {
                case VerticalAlignment.Top:
                    // Top and Bottom place the label from the font's line spacing, ascent and
                    // descent. Middle centres the label's box instead.
                    y = -lineHeight + ascent + VerticalValuePadding;
                    break;
                case VerticalAlignment.Middle:
                    y = Size.Height / 2 - FValueLabel.Size.Height / 2;
                    break;
                case VerticalAlignment.Bottom:
                    y = Size.Height - lineHeight - descent - VerticalValuePadding;
                    break;
            }
            return new PointF(x, y);
        }

        /// <summary>
        /// Mirrors ComputeLabelAlignment for the popup. For right alignment x is 0 because the
        /// popup adds its own padding, and the vertical result is nudged down by 1 or 2 pixels.
        /// </summary>
        PointF ComputePopupAlignment()
        {
            float x = 0f;
            switch (HorizontalValueAlignment)
            {
                case HorizontalAlignment.Left:
                    x = HorizontalValuePadding;
                    break;
                case HorizontalAlignment.Center:
                    x = Size.Width / 2 - FValueLabel.Size.Width / 2;
                    break;
                case HorizontalAlignment.Right:
                    x = 0;//Popup adds the right padding
                    break;
            }
            float y = 0f;
            float lineHeight = FValueLabel.Font.GetLineSpacingPixels();
            float ascent = FValueLabel.Font.GetAscentPixels();
            float descent = FValueLabel.Font.GetDescentPixels();
            switch (VerticalValueAlignment)
            {
                case VerticalAlignment.Top:
                    y = -lineHeight + ascent + VerticalValuePadding + 2;
                    break;
                case VerticalAlignment.Middle:
                    y = Size.Height / 2 - FValueLabel.Size.Height / 2 + 1;
                    break;
                case VerticalAlignment.Bottom:
                    y = Size.Height - lineHeight - descent - VerticalValuePadding + 2;
                    break;
            }
            return new PointF(x, y);
        }

        public override SizeF MinimumSize
        {
            get 
            {
                if (FValueLabel != null && FValueLabel.Caption != null)
                {
                    // Line spacing is scaled by the DIP factor here.
                    var lineHeight = FValueLabel.Font.GetLineSpacingPixels() *  Settings.DIPFactor();
                    var pad = 2 * VerticalValuePadding;

                    // With word wrap the minimum is a fixed 20-pixel width and a single line.
                    if (Wordwrap)
                        return new SizeF(20, lineHeight + pad);
                    else
                    {
                        // Lines are counted by '\n'. With two lines, a line height of 10 and
                        // padding 4, the height is 10 * 2 + 8 = 28.
                        var lineCount = FValueLabel.Caption.Split('\n').Length;
                        return new SizeF(FValueLabel.Size.Width + 2 * HorizontalValuePadding, lineHeight * lineCount + pad);
                    }
                }
                else
                    return SizeF.Empty;
            }
        }
        
        protected virtual string ValueAsString()
        {
            // A null value shows as an empty string.
            return Value?.ToString() ?? "";
        }

        /// <summary>
        /// The base only closes the popup, so an override that skips calling it leaves the popup
        /// open.
        /// </summary>
        protected virtual void TakeValue(string x)
        {
            // Subclasses parse the value as string, eventually call OnValueChanged if value is valid.
            // Important: check that the value is different before calling onValueChanged.
            ClearPopup();
        }
        
        protected virtual void TakeIntermediateValue(string x)
        {
            // do nothing
        }

        void Discard()
        {
            // The original value's text is fed back as an intermediate value, which undoes any
            // live preview. The popup is then closed and the discard reported.
            TakeIntermediateValue(FOriginalValue?.ToString() ?? "");
            ClearPopup();
            OnValueDiscarded();
        }

        /// <summary>
        /// Disposes the popup and clears the reference, which ends IsBusy. The invalidate and
        /// redraw always run, so the label is shown again on the next layout.
        /// </summary>
        void ClearPopup()
        {
            if (FPopup != null)
            {
                FPopup.Dispose();
                FPopup = null;
            }

            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        protected void ShowPopupEditor()
        {
            var control = Control.FromHandle(CanvasEditor.ParentHandle);
            // The popup is hosted on the control behind the canvas and takes the editor's fill
            // color, the label font and the current size.
            FPopup = new OverlayEditor(control, Style.Fill.Color, FValueLabel.Font, Size.ToSize(), FInputPurpose, FAllowEmpty, FPopupHasDynamicSize);

            //need this for Escape press
            FOriginalValue = Value;

            // The popup starts with ValueAsString, not GetCaption, so a subclass caption can
            // differ from the text being edited.
            FPopup.Text = ValueAsString();

            UpdatePopupPosition();

            // Editors in view space only scale by the DIP factor, while canvas editors follow the
            // canvas zoom.
            if (IsInViewSpace)
                FPopup.ZoomFactor = Settings.DIPFactor();
            else
                FPopup.ZoomFactor = CanvasEditor.ZoomFactor;

            // The lambdas call the virtual methods, so subclass overrides receive the popup's
            // results.
            FPopup.TakeValue = x => TakeValue(x);
            FPopup.TakeIntermediateValue = x => TakeIntermediateValue(x);
            FPopup.Discard = () => Discard();
            if (FetchPopupItems != null)
                FPopup.Items = FetchPopupItems("").ToArray();

            // The label is hidden at once instead of waiting for the next layout pass.
            FValueLabel.Visible = false;

            // The popup is shown, brought to the front and then focused, so keystrokes go to it.
            FPopup.Show();
            FPopup.BringToFront();
            FPopup.Focus();
        }

        private void UpdatePopupPosition()
        {
            if (FPopup != null)
            {
                labelOffset = ComputePopupAlignment();
                // The popup goes at the editor's global top-left plus the alignment offset,
                // converted to view space.
                FPopup.Location = ToViewSpace(Body.GlobalBounds.Location.Plus(labelOffset)).ToPoint();
            }
        }

        private PointF labelOffset;

        public override bool GoIntoEditMode()
        {
            // The popup only opens when the base agrees, and the base's answer is returned.
            if (base.GoIntoEditMode())
            {
                ShowPopupEditor();
                return true;
            }
            return false;
        }
    }
}
