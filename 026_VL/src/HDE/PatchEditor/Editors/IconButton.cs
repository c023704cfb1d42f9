/*
 * Draws a clickable toggle from one SVG icon or two. With a single icon, that icon follows the
 * button's visibility. With two icons, only the one matching Value is shown. Left and right clicks
 * flip Value and then raise Clicked. Both the Visible setter and DoUpdateShapeAndStructure
 * recompute which icon shows, so a change of Value appears once either of them runs.
 */
using System;
using System.Drawing;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;
using SkiaSharp.Extended.Svg;

namespace VL.HDE.PatchEditor.Editors
{
    internal class IconButton : ValueEditor<bool>
    {
        private ISvg FOffIcon;
        /// <summary>
        /// Null when no on icon was given; every member checks for that before touching it.
        /// </summary>
        private ISvg? FOnIcon;

        public IconButton(CanvasView canvasView, View parentView, SKSvg offIcon, SKSvg? onIcon = null)
            : base(canvasView, parentView, typeof(bool), false, UserInputPurpose.Toggle)
        {
            FOffIcon = CanvasEditor.CreateSvg(offIcon);
            FOffIcon.Aspect = Aspect.Stretch;
            Body.Add(FOffIcon);

            if (onIcon != null)
            {
                FOnIcon = CanvasEditor.CreateSvg(onIcon);
                FOnIcon.Aspect = Aspect.Stretch;
                FOnIcon.Visible = false;
                Body.Add(FOnIcon);
            }
        }

        public Aspect Aspect
        {
            set
            {
                FOffIcon.Aspect = value;
                if (FOnIcon is not null)
                {
                    FOnIcon.Aspect = value;
                }
            }
        }

        public Anchor Anchor
        {
            set
            {
                Body.Anchor = value;
                FOffIcon.Anchor = value;
                if (FOnIcon is not null)
                {
                    FOnIcon.Anchor = value;
                }
            }
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                if (FOnIcon is not null)
                {
                    // With two icons, visibility follows Value: a visible button with Value true
                    // shows only the on icon, and a hidden button shows neither.
                    FOffIcon.Visible = value && !Value;
                    FOnIcon.Visible = value && Value;
                }
                else
                {
                    FOffIcon.Visible = value;
                }
            }
        }

        public override IStyle FontStyle
        {
            get
            {
                return FOffIcon.Style;
            }
            set
            {
                // Setting the style the getter already returns (the off icon's style) is skipped.
                if (value != FontStyle)
                {
                    FOffIcon.Style = value;
                    if (FOnIcon is not null)
                    {
                        FOnIcon.Style = value;
                    }
                }
            }
        }

        public override SizeF MinimumSize
        {
            get
            {
                // An empty minimum lets layout shrink the button to any size, and the icons are
                // resized to match in DoUpdateShapeAndStructure.
                return SizeF.Empty;
            }
        }

        public override bool IsBusy
        {
            get
            {
                return false;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();
            // Both icons take the button's full size. Visibility is synced again here because
            // Value may have changed since the Visible setter last ran.
            FOffIcon.Size = Size;
            if (FOnIcon is not null)
            {
                FOnIcon.Size = Size;
                FOffIcon.Visible = Visible && !Value;
                FOnIcon.Visible = Visible && Value;
            }
            else
            {
                FOffIcon.Visible = Visible;
            }
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            if (args.Button == VL.Lib.IO.MouseButtons.Left || args.Button == VL.Lib.IO.MouseButtons.Right)
            {
                // Value is flipped before Clicked fires, so handlers read the new state.
                return Handler.OnClick(click =>
                {
                    Value = !Value;
                    Clicked?.Invoke(this, args);
                    return null;
                }, false);
            }
            return null;
        }

        public event EventHandler<VMouseEventArgs> Clicked;
    }
}
