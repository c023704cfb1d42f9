/*
 * Base view for model elements on a canvas. It holds the element and a set of visual state flags:
 * errors, warning, execution, selection, unused and focus. Each flag setter invalidates the style
 * only when its value actually changes, and ApplyStyleOptions turns the flags into style class
 * suffixes. Geometry such as position, center, size, tooltip and inspector anchors is derived from
 * Body. Two static settings are cached in nullable fields through InterlockedHelper.CacheNoLock,
 * and a static handler on the settings Changed event nulls those caches together with View's pad
 * radius cache.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;

namespace VL.Lang.View
{
    [DebuggerDisplay("{DebugInfo}")]
    public abstract class ElementView : View
    {
        private static bool? FCachedNodeShowImplementationIcon;
        private static bool? FTooltipShowTimings;
        /// <summary>
        /// Set only after base.Dispose returns; ModelView checks it before calling base so that a
        /// repeated Dispose skips the view-map removal.
        /// </summary>
        protected bool FDisposed;
        protected Element FModel;
        private bool FCompileTimeError;
        private bool FRuntimeError;
        private ExecutionState FExecution;
        private bool FWarning;
        private bool FSelected;
        private bool FIsUnused;
        private bool FIsFocused;

        /// <summary>
        /// The static constructor subscribes once for the whole type, shared by every ElementView;
        /// no code here unsubscribes it.
        /// </summary>
        static ElementView()
        {
            Core.Properties.Settings.Default.Changed += Default_Changed;
        }

        /// <summary>
        /// Clears the three cached setting values so that values cached before a settings change
        /// are no longer held.
        /// </summary>
        private static void Default_Changed(object sender, EventArgs e)
        {
            View.FCachedPadRadius = null;
            FCachedNodeShowImplementationIcon = null;
            FTooltipShowTimings = null;
        }

        public static bool NodeShowImplementationIcon
        {
            get { return InterlockedHelper.CacheNoLock(ref FCachedNodeShowImplementationIcon, () => Core.Properties.Settings.Default.NodeShowImplementationIcon); }
        }

        public static bool TooltipShowTimings
        {
            get { return InterlockedHelper.CacheNoLock(ref FTooltipShowTimings, () => Core.Properties.Settings.Default.TooltipShowTimings); }
        }

        public virtual bool Selectable
        {
            get { return true; }
        }

        public string FTint = "Update";

        public ElementView(CanvasView containingCanvasView, View parentView) : base(containingCanvasView, parentView) { }

        public override void Dispose()
        {
            base.Dispose();
            FDisposed = true;
        }

        public virtual Element Model
        {
            get { return FModel; }
            set
            {
                var oldValue = FModel;
                FModel = value;

                var newValue = FModel;
                // ChangedSince decides when there is a new model. When the new model is null, the
                // null-coalescing falls back to reference inequality, so clearing a previously set
                // model invalidates, while setting null over null does not.
                if (newValue?.ChangedSince(oldValue) ?? FModel != oldValue)
                    Invalidate(true);

                // Call this even if nothing changed. This view might have another parent now.
                SetModel(oldValue, value);
            }
        }

        /// <summary>
        /// Hook for subclasses that receives the old and new element after FModel has already been
        /// updated; it is empty by default.
        /// </summary>
        protected virtual void SetModel(Element oldValue, Element value)
        {
        }

        public override string DebugInfo
        {
            get { return $"{GetType().Name} for {Model?.DebugInfo}"; }
        }

        public string Tint
        {
            get { return FTint; }
            set
            {
                if (value != FTint)
                {
                    FTint = value;
                    InvalidateStyle(false);
                }
            }
        }

        public bool Error => this.CompileTimeError || this.RuntimeError;

        public bool CompileTimeError
        {
            get
            {
                return this.FCompileTimeError;
            }
            set
            {
                if (value != this.FCompileTimeError)
                {
                    this.FCompileTimeError = value;
                    this.InvalidateStyle(false);
                }
            }
        }

        public bool RuntimeError
        {
            get
            {
                return this.FRuntimeError;
            }
            set
            {
                if (value != this.FRuntimeError)
                {
                    this.FRuntimeError = value;
                    this.InvalidateStyle(false);
                    // Unlike the compile-time flag, a change here also asks the canvas to update
                    // the scene and draw, as the Execution setter does.
                    this.CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        public ExecutionState Execution
        {
            get
            {
                return FExecution;
            }
            set
            {
                if (value != FExecution)
                {
                    FExecution = value;
                    InvalidateStyle(false);
                    this.CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        public bool Warning
        {
            get
            {
                return FWarning;
            }
            set
            {
                if (this.FWarning != value)
                {
                    this.FWarning = value;
                    this.InvalidateStyle(false);
                }
            }
        }

        public virtual bool Selected
        {
            get
            {
                return FSelected;
            }
            set
            {
                if (this.FSelected != value)
                {
                    this.FSelected = value;
                    this.InvalidateStyle(false);
                }
            }
        }

        public virtual bool IsUnused
        {
            get
            {
                return this.FIsUnused;
            }
            set
            {
                if (this.FIsUnused != value)
                {
                    this.FIsUnused = value;
                    this.InvalidateStyle(false);
                }
            }
        }

        public bool IsFocused
        {
            get
            {
                return FIsFocused;
            }
            set
            {
                if (value != FIsFocused)
                {
                    FIsFocused = value;
                    InvalidateStyle(false);
                }
            }
        }

        /// <summary>
        /// Bottom-left corner of Bounds, converted from PointF to Point for placing the tooltip.
        /// </summary>
        public virtual Point TooltipLocation
        {
            get
            {
                return new PointF(this.Bounds.X, this.Bounds.Y + this.Bounds.Height).ToPoint();
            }
        }

        /// <summary>
        /// Measured from the body's origin rather than from the canvas: one unit past the right
        /// edge and at half the height. For example, a body of 80 by 20 gives (81, 10).
        /// </summary>
        public virtual PointF InspektorPosition()
        {
            return new PointF(Body.Size.Width + 1, Body.Size.Height / 2f);
        }

        public virtual void PopulateInspektor(InspektorView inspektor) { }

        //convenience methods
        public PatchView ParentAsPatchView
        {
            get
            {
                return this.ParentView as PatchView;
            }
        }

        public RegionView ParentAsRegionView
        {
            get
            {
                return this.ParentView as RegionView;
            }
        }

        public virtual PointF Position
        {
            get
            {
                return Body.Position;
            }
            set
            {
                if (value != Body.Position)
                {
                    Body.Position = value;
                    InvalidateShape(false);
                }
            }
        }

        /// <summary>
        /// Center and Position stay consistent through Size. With Position (10, 20) and Size (100,
        /// 40) the getter yields (60, 40), and setting Center to (60, 40) writes Position back to
        /// (10, 20).
        /// </summary>
        public PointF Center
        {
            get
            {
                return new PointF(Body.Position.X + Size.Width * 0.5f, Body.Position.Y + Size.Height * 0.5f);
            }
            set
            {
                Position = new PointF(value.X - Size.Width * 0.5f, value.Y - Size.Height * 0.5f);
            }
        }

        /// <summary>
        /// The base getter reads Body.Size, but the setter throws, so any subclass whose size gets
        /// assigned must override it.
        /// </summary>
        public virtual SizeF Size
        {
            get
            {
                return Body.Size;
            }
            set
            {
                throw new NotImplementedException("Size.Set needs to be overwritten by subclass!");
            }
        }

        /// <summary>
        /// By default the element passes through unchanged; subclasses override this to write view
        /// settings into the element.
        /// </summary>
        internal virtual Element StoreSettings(Element e)
        {
            return e;
        }

        /// <summary>
        /// Only NotExecuted yields a suffix; Executed and every other state return an empty string.
        /// </summary>
        protected virtual string ExecutedStyle(ExecutionState executed)
        {
            switch (Execution)
            {
                case ExecutionState.Executed:
                    return "";
                case ExecutionState.NotExecuted:
                    return ".not-executed";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Adds at most one status suffix, with priority compile error, then runtime error, then
        /// warning, followed by the unused and execution suffixes. A warning on an unused element
        /// gives style + ".warning" only, because ApplyUnusedStyle skips warnings and the unused
        /// flag suppresses the execution suffix. A warning on a used NotExecuted element gives
        /// ".warning.not-executed".
        /// </summary>
        protected virtual string ApplyStyleOptions(string style)
        {
            if (CompileTimeError)
                style += ".error";
            else if (this.RuntimeError)
                style += ".runtimeerror";
            else if (Warning)
                style += ".warning";

            style = this.ApplyUnusedStyle(style);

            if (!Error && !IsUnused)
                style += ExecutedStyle(Execution);

            return style;
        }

        /// <summary>
        /// Adds ".unused" only when no error or warning is present, so the status suffixes take
        /// precedence over it.
        /// </summary>
        protected string ApplyUnusedStyle(string style)
        {
            if (this.IsUnused && !(this.Error || Warning))
            {
                style += ".unused";
            }
            return style;
        }

        internal virtual void GetBorders(PointF location, out ResizeHorizontal h, out ResizeVertical v)
        {
            GetBorders(Bounds, location, out h, out v);
        }

        /// <summary>
        /// A side counts as hit within 15 units of its edge. The checks run left then right and top
        /// then bottom, so later matches overwrite earlier ones. On a box narrower than 30 units, a
        /// point near both edges resolves to Right: Left 0, Right 20 and X 10 give Right. Likewise
        /// Bottom wins over Top.
        /// </summary>
        protected void GetBorders(RectangleF bounds, PointF location, out ResizeHorizontal h, out ResizeVertical v)
        {
            ResizeHorizontal _h = ResizeHorizontal.None;
            ResizeVertical _v = ResizeVertical.None;
            var sense = 15;
            //from outside in
            if (Math.Abs(location.X - bounds.Left) <= sense)
                _h = ResizeHorizontal.Left;
            if (Math.Abs(location.X - bounds.Right) <= sense)
                _h = ResizeHorizontal.Right;
            if (Math.Abs(location.Y - bounds.Top) <= sense)
                _v = ResizeVertical.Top;
            if (Math.Abs(location.Y - bounds.Bottom) <= sense)
                _v = ResizeVertical.Bottom;
            h = _h;
            v = _v;
        }
    }
}
