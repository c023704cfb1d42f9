/*
 * Base for editors that hold one typed value and show it as a rectangle on the canvas. SetValue
 * stores a new value only when it differs, then runs ValueUpdated, invalidates and asks the canvas
 * to redraw, but raises no event. ValueChanged is raised separately by OnValueChanged,
 * OnValueCleared and GoIntoEditMode, so callers decide when an edit counts. The untyped
 * IValueEditor members pass through TryConvert into the typed path. Size comes from a manual size
 * and the abstract MinimumSize, and disposables registered through ManageLifeTimeOf are released
 * with the editor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reactive.Disposables;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.Immutable;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using System.Linq;
using VL.Core.CompilerServices;

namespace VL.HDE.PatchEditor.Editors
{
    abstract class ValueEditor<TValue> : View, IValueEditor
    {
        /// <summary>
        /// A static field of a generic class, so each TValue gets its own cloner, fetched once per
        /// closed type.
        /// </summary>
        public static readonly IValueCloner Cloner = EditorFactory.GetCloner(typeof(TValue));
        protected TValue FOriginalValue;
        protected TValue FValue;
        /// <summary>
        /// Hides the base Body behind an IRectangle view of it; the private setter is used only in
        /// the constructor.
        /// </summary>
        new public IRectangle Body
        {
            get { return base.Body as IRectangle; }
            private set { base.Body = value; }
        }
        protected bool InPatch
        {
            // True only when the editor is neither in view space nor below an InspektorView.
            get { return !IsInViewSpace && !InInspektor; }
        }
        public bool InInspektor
        {
            get
            {
                //search parent for InspektorView
                var v = this.ParentView;
                // Walks every ancestor, not just the direct parent.
                while (v != null)
                {
                    if (v is InspektorView)
                        return true;
                    v = v.ParentView;
                }
                return false;
            }
        }
        public TValue Value
        {
            get { return FValue; }
            set { SetValue(value); }
        }
        object IValueEditor.Value
        {
            get { return Value; }
            set { ((IValueEditor)this).SetValue(value); }
        }
        public virtual bool SetValue(TValue value)
        {
            // Equal values are a no-op that returns false, so there is no resize and no redraw.
            if (ValueEquals(value, Value))
            {
                return false;
            }

            FValue = value;
            // ValueUpdated runs before the redraw request, so the size is already recomputed for
            // the new value.
            ValueUpdated();
            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
            return true;
        }
        bool IValueEditor.SetValue(object value)
        {
            // A value that cannot be converted leaves the editor unchanged and returns false; null
            // converts to default.
            if (TryConvert(value, out var valueT))
                return SetValue(valueT);
            else
                return false;
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;
        public event EventHandler<EventArgs> ValueDiscarded;

        public Type Type { get; }
        // IValueEditor.InnerType (was a default interface member: not on net48).
        public Type InnerType => Type;
        public object Tag { get; set; }
        /// <summary>
        /// Falls back to Scope.Empty when there is no canvas view or it has no scope.
        /// </summary>
        public Scope Scope => CanvasView?.Scope ?? Scope.Empty;

        public virtual bool IsMultiComponentEditor => false;

        public virtual IValueEditor InnerEditor => null;

        public abstract SizeF MinimumSize { get; }


        public virtual PointF Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }

        public virtual bool LabelDefinesMinimumSize { get; set; }

        SizeF FManualSize;
        public SizeF ManualSize
        {
            get { return FManualSize; }
            set
            {
                // Only a real change recomputes the size and requests a redraw; the manual size is
                // a lower bound that ComputeSize may enlarge.
                if (value != FManualSize)
                {
                    FManualSize = value;
                    ComputeSize();
                    InvalidateShape();
                    CanvasView.RequestUpdateSceneAndDraw();
                }
            }
        }

        public SizeF Size
        {
            get { return Body.Size; }
        }

        public float Width
        {
            get { return Body.Size.Width; }
        }

        public float Height
        {
            get { return Body.Size.Height; }
        }

        public virtual RectangleF GlobalBounds
        {
            get { return Body.GlobalBounds; }
        }

        public bool Enabled { get; set; }

        public virtual IStyle Style
        {
            get { return Body.Style; } 
            set
            {
                if (value != Body.Style)
                {
                    Body.Style = value;
                    InvalidateStyle();
                }
            }
        }
        public abstract IStyle FontStyle { get; set; }

        public abstract bool IsBusy { get; }

        protected bool FConfigure;
        protected bool FShowMore;
        protected UserInputPurpose FInputPurpose;
        
        /// <summary>
        /// The height of the clipping indicator triangle
        /// </summary>
        protected IPolygon FClippingIndicator;

        /// <summary>
        /// Holds objects whose lifetime is tied to this editor; they are disposed together in
        /// Dispose.
        /// </summary>
        CompositeDisposable disposables = new CompositeDisposable();

        public void ManageLifeTimeOf(IDisposable disposable) => disposables.Add(disposable);

        public ValueEditor(CanvasView canvasView, View parentView, Type type, TValue value, UserInputPurpose purpose)
                    : base(canvasView, parentView)
        {
            Body = CanvasEditor.CreateRectangle();
            Body.StrokePosition = StrokePosition.Inside;
            Type = type;
            FValue = value;
            FInputPurpose = purpose;
            // New editors start enabled and sized at least by their label.
            Enabled = true;
            LabelDefinesMinimumSize = true;
        }

        protected virtual void ValueUpdated()
        {
            ComputeSize();
        }

        protected void ComputeSize()
        {
            // Takes the larger of the manual and the minimum size on each axis and rounds up to a
            // whole unit. Example: manual 32.67 by 0 with minimum 20 by 15 gives 33 by 15.
            var newSize = FManualSize;
            var minSize = MinimumSize;

            newSize.Width = (float)(int)Math.Ceiling(Math.Max(newSize.Width, minSize.Width));
            newSize.Height = (float)(int)Math.Ceiling(Math.Max(newSize.Height, minSize.Height));

            // SizeUpdated fires only when the rounded size differs from the current body size.
            if (newSize != Body.Size)
            {
                Body.Size = newSize;
                SizeUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SizeUpdated;

        public virtual IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // Alt plus middle click resets the value to the session default for TValue and commits
            // it to history, except for the six listed purposes. The method returns null in every
            // case, so it never claims the rest of the gesture.
            if (
                    FInputPurpose != UserInputPurpose.Activate &&
                    FInputPurpose != UserInputPurpose.Lock &&
                    FInputPurpose != UserInputPurpose.Apply &&
                    FInputPurpose != UserInputPurpose.Destroy &&
                    FInputPurpose != UserInputPurpose.Create &&
                    FInputPurpose != UserInputPurpose.Pin &&
                args.AltKey && args.Button == VL.Lib.IO.MouseButtons.Middle)
            {
                Value = CanvasView.Session.GetDefaultValue<TValue>();
                OnValueChanged(true);
                args.Handled = true;
            }

            return null;
        }

        protected virtual void OnValueChanged(bool addToHistory = false, object originalSender = null)
        {
            Invalidate();
            // originalSender lets a parent forward a child's event while keeping the child as the
            // source; without it, this editor is the source.
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(Value, FOriginalValue, false, addToHistory, originalSender ?? this));
        }

        protected virtual void OnValueCleared()
        {
            Invalidate();
            // Reports default as the value and always adds to history.
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(default, FOriginalValue, false, true, this));
        }

        protected virtual void OnValueDiscarded()
        {
            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
            ValueDiscarded?.Invoke(this, null);
        }

        public virtual bool GoIntoEditMode()
        {
            // Returns true only when someone listens; the event carries the current value with the
            // third flag set and no history entry.
            if (ValueChanged != null)
            {
                ValueChanged.Invoke(this, new ValueChangedEventArgs(Value, FOriginalValue, true, false, this));
                return true;
            }
            return false;
        }

        public virtual bool Configure
        {
            get
            {
                return this.FConfigure;
            }
            set
            {
                this.FConfigure = value;
            }
        }

        public virtual bool ShowMore
        {
            get
            {
                return this.FShowMore;
            }
            set
            {
                this.FShowMore = value;
            }
        }

        protected virtual bool ValueEquals(TValue a, TValue b)
        {
            // SetValue uses this to skip no-op updates; subclasses can override it to compare
            // differently.
            return EqualityComparer<TValue>.Default.Equals(a, b);
        }

        private ImmutableDictionary<string, object> FSettings;
        public virtual ImmutableDictionary<string, object> Settings
        {
            get { return FSettings; }
            set { FSettings = value; }
        }

        protected virtual bool TryConvert(object unknown, out TValue value)
        {
            // Null never passes this type test, so the null case below handles it.
            if (unknown is TValue)
            {
                value = (TValue)unknown;
                return true;
            }

            // NULL is a legal value for all editors, so there must always be a conversion into the default value
            if (unknown is null)
            {
                value = default;
                return true;
            }

            value = default;
            return false;
        }

        public virtual bool SetClonedValue(object value)
        {
            try
            {
                // Any failure in the cast or in SetValue, such as a wrong type or null for a
                // value-type TValue, returns false instead of throwing.
                return SetValue((TValue)value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool FOmitClippingIndicator;
        public virtual bool OmitClippingIndicator
        {
            get => FOmitClippingIndicator;
            set => FOmitClippingIndicator = value;
        }

        public virtual bool HasClippedCaption => false;

        public override void Dispose()
        {
            // The base view is disposed first, then everything registered through
            // ManageLifeTimeOf.
            base.Dispose();
            disposables.Dispose();
        }
    }
}
