/*
 * Base view for one model element on the canvas. It holds the element, a lazily built live
 * counterpart, and the state that decides its style: tint, compile and runtime message severity,
 * execution, selection, focus and the unused flag. Each state setter compares with the stored
 * value and calls InvalidateStyle only on a real change, and ApplyStyleOptions later turns that
 * state into a style name suffix. Setting Model invalidates the view when the element changed,
 * refreshes IsUnused and may drop the live element so the next LiveElement read rebuilds it. Two
 * settings are cached in static fields and cleared whenever their settings stream emits.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;

using SkiaSharp;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;
using VL.UI.Core.Viewer;

namespace VL.Lang.View
{
    [DebuggerDisplay("{DebugInfo}")]
    abstract class ElementView : View
    {
        /// <summary>
        /// Null means not read yet; the static constructor resets it to null on each change of the
        /// setting, so the next NodeShowImplementationIcon read fetches the current value.
        /// </summary>
        static bool? FCachedNodeShowImplementationIcon;

        public static bool NodeShowImplementationIcon
        {
            get
            {
                if (!FCachedNodeShowImplementationIcon.HasValue)
                    return (FCachedNodeShowImplementationIcon = SettingsManager.Settings.NodeShowImplementationIcon.Value).Value;

                return FCachedNodeShowImplementationIcon.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Same lazy cache as FCachedNodeShowImplementationIcon, for TooltipShowTimings.
        /// </summary>
        static bool? FTooltipShowTimings;

        public static bool TooltipShowTimings
        {
            get
            {
                if (!FTooltipShowTimings.HasValue)
                    return (FTooltipShowTimings = SettingsManager.Settings.TooltipShowTimings.Value).Value;

                return FTooltipShowTimings.GetValueOrDefault();

            }
        }

        /// <summary>
        /// The subscriptions only clear the caches; the value is read again on the next getter
        /// call.
        /// </summary>
        static ElementView()
        {
            SettingsManager.Settings.NodeShowImplementationIcon
                .Subscribe(_ => FCachedNodeShowImplementationIcon = null);
            SettingsManager.Settings.TooltipShowTimings
                .Subscribe(_ => FTooltipShowTimings = null);
        }

        protected bool FDisposed;

        public ElementView(CanvasView containingCanvasView, View parentView) : base(containingCanvasView, parentView)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            // Set only once base.Dispose has returned, and nothing here clears it again.
            FDisposed = true;
        }

        protected Element FModel;
        public virtual Element Model
        {
            get => FModel;
            set
            {
                var lastModel = FModel;
                FModel = value;
                // ChangedSince decides when a new model is present; with a null new model only a
                // change of reference counts, so null to null invalidates nothing while element to
                // null does.
                if (FModel?.ChangedSince(lastModel) ?? !ReferenceEquals(FModel, lastModel))
                {
                    Invalidate(true);
                }

                // This holds whenever the invalidation above ran and also for any new reference,
                // so SetModel also sees a replaced but unchanged element, without the full
                // Invalidate(true).
                if ((FModel?.ChangedSince(lastModel) ?? !ReferenceEquals(FModel, lastModel)) ||
                    !ReferenceEquals(value, lastModel))
                {
                    SetModel(lastModel, value);
                }
            }
        }

        /// <summary>
        /// Refreshes IsUnused from the new element, and when the cached live element's Update
        /// returns true it drops that element so LiveElement creates a fresh one on next access.
        /// </summary>
        protected virtual void SetModel(Element oldValue, Element value)
        {
            IsUnused = PatchAndDataflowHelpers.IsCurrentlyUnused(value);

            if (FLiveElement != null && FLiveElement.Update(value))
                FLiveElement = null;
        }

        LiveElement FLiveElement;

        /// <summary>
        /// Built with ElementPart.Undecided; if the model is none of the four handled kinds,
        /// CreateLiveElement gives null and the ??= tries again on every read.
        /// </summary>
        internal LiveElement LiveElement => 
            FLiveElement ??= CreateLiveElement(SymbolRendering.ElementPart.Undecided);

        /// <summary>
        /// Picks the live type from the model's runtime type, checked in the order Canvas, Node,
        /// DataHub, Link; only the data hub variant takes elementPart. Each one gets the canvas's
        /// patch handle stream and a callback to its DetachFromInstanceAndNodePath.
        /// </summary>
        internal LiveElement CreateLiveElement(SymbolRendering.ElementPart elementPart)
        {
            var patchHandle = this.CanvasView.PatchHandleStream;
            var detachFromInstanceAndNodePath = new Action(CanvasView.DetachFromInstanceAndNodePath);
            if (this.Model is Canvas canvas)
                return new LiveCanvas(canvas, patchHandle, detachFromInstanceAndNodePath);
            else if (this.Model is Node node)
                return new LiveNodeApplication(node, patchHandle, detachFromInstanceAndNodePath);
            else if (this.Model is DataHub dataHub)
                return new LiveDataHub(dataHub, patchHandle, elementPart, detachFromInstanceAndNodePath);
            else if (this.Model is Link link)
                return new LiveLink(link, patchHandle, detachFromInstanceAndNodePath);
            return null;
        }

        string FTint = CommonStyles.SUpdate;

        public override string DebugInfo => $"{this.GetType().Name} for {this.Model?.DebugInfo}";
        public string Tint
        {
            get => FTint;
            set
            {
                if (value != FTint)
                {
                    FTint = value;
                    InvalidateStyle(false);
                }
            }
        }

        /// <summary>
        /// Combined severity for styling: whichever of the two values has the larger integer wins,
        /// so this relies on the member order of MessageSeverity.
        /// </summary>
        public MessageSeverity MessageSeverity => (MessageSeverity)Math.Max((int)CompileMessageSeverity, (int)RuntimeMessageSeverity);

        MessageSeverity FCompileMessageSeverity;

        public MessageSeverity CompileMessageSeverity
        {
            get => FCompileMessageSeverity;
            set
            {
                if (value != FCompileMessageSeverity)
                {
                    FCompileMessageSeverity = value;
                    InvalidateStyle(false);
                }
            }
        }

        MessageSeverity FRuntimeMessageSeverity;

        public MessageSeverity RuntimeMessageSeverity
        {
            get => FRuntimeMessageSeverity;
            set
            {
                if (value != FRuntimeMessageSeverity)
                {
                    FRuntimeMessageSeverity = value;
                    InvalidateStyle(false);
                    // Unlike the compile severity setter, this one also asks the canvas to update
                    // its scene and draw.
                    CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        ExecutionState FExecution;

        /// <summary>
        /// Defines wether an element was executed for live elements or not.
        /// </summary>
        public ExecutionState Execution
        {
            get => FExecution;
            set
            {
                if (value != FExecution)
                {
                    FExecution = value;
                    InvalidateStyle(false);
                    // A redraw is requested here as well, as for RuntimeMessageSeverity.
                    CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        bool FSelected;

        public virtual bool Selectable => true;

        public virtual bool Selected
        {
            get => FSelected;
            set
            {
                if (FSelected != value)
                {
                    FSelected = value;

                    InvalidateStyle(false);
                }
            }
        }

        bool FIsUnused;

        public virtual bool IsUnused
        {
            get => FIsUnused;
            set
            {
                if (FIsUnused != value)
                {
                    FIsUnused = value;
                    InvalidateStyle(false);
                }
            }
        }

        bool FIsFocused;
        public bool IsFocused
        {
            get => FIsFocused;
            set
            {
                if (value != FIsFocused)
                {
                    FIsFocused = value;
                    InvalidateStyle(false);
                }
            }
        }

        public virtual Point TooltipLocation => new PointF(Bounds.X, Bounds.Y + Bounds.Height).ToPoint();

        public virtual PointF InspektorPosition()
        {
            // X is half the body width plus VC.LabelOffset and Y is zero; for example, a body 60
            // wide with an offset of 4 gives (34, 0).
            return new PointF(Body.Size.Width / 2 + VC.LabelOffset, 0);
        }

        public virtual void PopulateInspektor(InspektorView inspektor)
        {
        }

        public PatchView ParentAsPatchView => ParentView as PatchView;

        public RegionView ParentAsRegionView => ParentView as RegionView;

        public virtual PointF Position
        {
            get => Body.Position;
            set
            {
                // Equal positions are ignored, so only a real move calls InvalidateShape.
                if (value != Body.Position)
                {
                    Body.Position = value;
                    InvalidateShape(false);
                }
            }
        }

        public virtual SizeF Size
        {
            get => Body.Size;
            // The getter reads the body; any subclass that lets Size be set must override the
            // setter, since this one throws.
            set => throw new NotImplementedException("Size.Set needs to be overwritten by subclass!");
        }

        /// <summary>
        /// The default returns the element unchanged.
        /// </summary>
        internal virtual Element StoreSettings(Element e)
        {
            return e;
        }

        protected virtual string ExecutedStyle(ExecutionState executed)
        {
            // Only ExecutionState.NotExecuted adds a suffix; Executed, CannotTell and any other
            // value add nothing.
            switch (Execution)
            {
                case ExecutionState.Executed:
                    return "";
                case ExecutionState.NotExecuted:
                    return ".not-executed";
                // Otherwise we can not really tell in runtime
                case ExecutionState.CannotTell:
                default:
                    return "";
            }
        }

        /// <summary>
        /// Suffixes build up in order: severity, then unused, then execution. A warning on an
        /// unused element gives style + ".warning.unused". Errors never get ".unused". The
        /// execution suffix is only added for used elements whose compile severity is at most
        /// Warning, so runtime errors still get it. considerBypassed and includeFaceOption add nothing here: this
        /// generation's styles have no bypassed or font face variants.
        /// </summary>
        protected virtual string ApplyStyleOptions(string style, bool suppressWarning = false, bool considerBypassed = true, bool includeFaceOption = true)
        {
            
            if (MessageSeverity == MessageSeverity.Error)
            {
                style += ".error";
            }
            else if (MessageSeverity == MessageSeverity.RuntimeError)
            {
                style += ".runtimeerror";
            }
            else if (!suppressWarning && MessageSeverity == MessageSeverity.Warning)
            {
                style += ".warning";
            }

            if (MessageSeverity != MessageSeverity.Error)
                style = ApplyUnusedStyle(style);

            if (!IsUnused && (int)CompileMessageSeverity <= (int)MessageSeverity.Warning)
                style += ExecutedStyle(Execution);

            return style;
        }

        /// <summary>
        /// Adds .unused only while IsUnused is set; the caller decides whether errors skip this, as
        /// ApplyStyleOptions does.
        /// </summary>
        protected string ApplyUnusedStyle(string style)
        {
            if (IsUnused)
            {
                style += ".unused";
            }

            return style;
        }

        internal virtual void GetBorders(PointF location, out ResizeHorizontal h, out ResizeVertical v, out PointF anchorPoint)
        {
            // Hit tests against the view's own Bounds; overrides can pass another rectangle to the
            // protected overload.
            GetBorders(Bounds, location, out h, out v, out anchorPoint);
        }

        /// <summary>
        /// An edge counts when location lies within VC.ResizeArea of it, inside or outside the
        /// rectangle. The right test runs after the left one and the bounds.Bottom test after the
        /// bounds.Top one, so on a rectangle at most twice the area wide or tall the later edge
        /// wins. Being near bounds.Top gives ResizeVertical.Bottom, and being near bounds.Bottom
        /// gives Top. The anchor starts at the center and moves to each matched edge: bounds
        /// (0,0,100,50), area 4 and location (98,25) give h Right, v No and anchor (100,25).
        /// </summary>
        protected void GetBorders(RectangleF bounds, PointF location, out ResizeHorizontal h, out ResizeVertical v, out PointF anchorPoint)
        {
            h = ResizeHorizontal.No;
            v = ResizeVertical.No;

            var resizeArea = VC.ResizeArea;

            anchorPoint = bounds.GetCenter();

            //left corners
            if (Math.Abs(location.X - bounds.Left) <= resizeArea)
            {
                h = ResizeHorizontal.Left;
                anchorPoint.X = bounds.Left;
            }

            //right corners
            if (Math.Abs(location.X - bounds.Right) <= resizeArea)
            {
                h = ResizeHorizontal.Right;
                anchorPoint.X = bounds.Right;
            }

            //bottom corners
            if (Math.Abs(location.Y - bounds.Top) <= resizeArea)
            {
                v = ResizeVertical.Bottom;
                anchorPoint.Y = bounds.Top;
            }

            //top corners
            if (Math.Abs(location.Y - bounds.Bottom) <= resizeArea)
            {
                v = ResizeVertical.Top;
                anchorPoint.Y = bounds.Bottom;
            }
        }

        public virtual void MoveToFront()
        {
            // Has no effect when there is no body.
            Body?.MoveToFront();
        }
    }
}
