/*
 * Edits a wrapper value of type TOuter by showing a regular editor for its inner type TInner. An
 * IMonadicValueEditor supplies the three operations used throughout: HasValue, GetValue to unwrap
 * and Create to wrap. Changes from the inner editor are wrapped and stored as this editor's value.
 * Value updates from outside are unwrapped and pushed into the inner editor. When the wrapper
 * holds no value, the inner editor is hidden and a fixed label is shown instead. Size, style,
 * visibility options and mouse input are forwarded to the inner editor, so the wrapper behaves
 * like the editor it contains.
 */
using System;
using System.Collections.Immutable;
using System.Drawing;
using VL.Core;
using VL.Lang;
using VL.Lang.View;
using VL.Model;

using VC = VL.Core.Viewer.VC;

namespace VL.HDE.PatchEditor.Editors
{
    internal sealed class MonadicEditor<TOuter, TInner> : ValueEditor<TOuter>, IValueEditor, IDisposable
    {
        readonly IMonadicValueEditor<TInner, TOuter> monadicValueEditor;
        readonly ValueEditor<TInner> innerEditor;
        /// <summary>
        /// Shown in place of the inner editor when the wrapper has no value.
        /// </summary>
        readonly StringEditor nullLabel;
        /// <summary>
        /// Re-entrancy guard for ValueUpdated while it pushes a value into the inner editor.
        /// </summary>
        bool inUpdate;

        /// <summary>
        /// Throws ArgumentException when no monadic editor is registered for the type pair. In edit
        /// mode an empty wrapper is replaced by one around the app's default TInner, so the user
        /// starts with something to edit; view-only editors keep the empty value and show the null
        /// label.
        /// </summary>
        public static MonadicEditor<TOuter, TInner> New(EditorContext ctx) 
        {
            var monadicValueEditor = MonadicUtils.GetMonadicEditor<TInner, TOuter>();
            if (monadicValueEditor == null)
                throw new ArgumentException($"There's no editor registered for {typeof(TOuter)}");

            var value = (TOuter)ctx.Value;
            if (!ctx.ViewOnly && !monadicValueEditor.HasValue(value))
                value = monadicValueEditor.Create(AppHost.Global.GetDefaultValue<TInner>());

            return new MonadicEditor<TOuter, TInner>(ctx.Canvas, ctx.Parent, ctx.Type, value, monadicValueEditor);
        }

        public MonadicEditor(CanvasView canvasView, View parentView, Type type, TOuter value, IMonadicValueEditor<TInner, TOuter> monadicValueEditor)
            : base(canvasView, parentView, type, value, UserInputPurpose.EditorValue)
        {
            this.monadicValueEditor = monadicValueEditor;

            // Even when the wrapper is empty an inner editor is built, using default(TInner), so
            // it exists once a value arrives.
            var innerValue = monadicValueEditor.HasValue(value) ? monadicValueEditor.GetValue(value) : default;
            innerEditor = (ValueEditor<TInner>)EditorFactory.GetEditor(CanvasView, this, innerValue, typeof(TInner));
            innerEditor.ValueChanged += ValueEditor_ValueChanged;
            innerEditor.ValueDiscarded += ValueEditor_ValueDiscarded;
            Body.Add(innerEditor.Body);
            // The wrapper's size depends on the inner editor's, so it recomputes whenever the
            // inner one resizes.
            innerEditor.SizeUpdated += (s, e) => ComputeSize();

            // Non-nullable value types such as structs get the caption "No Value"; reference and
            // Nullable types get "NULL".
            nullLabel = new StringEditor(canvasView, parentView,
                typeof(TOuter).IsValueType && !typeof(TOuter).IsNullable() ? "No Value" : "NULL", capitalize: false)
            {
                LabelPosition = Core.Viewer.GraphicalEditor.Anchor.RIGHT,
                HorizontalValuePadding = VC.LabelHPadding,
                Visible = false,
            };
            Body.Add(nullLabel.Body);

            // Pushes the initial value into the inner editor and lets the base react, now that
            // both child views exist.
            ValueUpdated();
        }

        public override void Dispose()
        {
            innerEditor.Dispose();
            nullLabel.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the change is reported when the wrapped value
        /// really changed, or whenever the inner editor asks for a history entry, even if the value
        /// stayed equal. A non-TInner value is not stored but can still be reported through
        /// AddToHistory.
        /// </summary>
        private void ValueEditor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (e.Value is TInner newValue && SetValue(monadicValueEditor.Create(newValue))
                || e.AddToHistory)
                OnValueChanged(e.AddToHistory, sender);
        }

        private void ValueEditor_ValueDiscarded(object sender, EventArgs e)
        {
            OnValueDiscarded();
        }

        public override System.Drawing.SizeF MinimumSize => innerEditor.MinimumSize;

        public override Core.Viewer.IStyle FontStyle
        {
            get => innerEditor.FontStyle;
            set
            {
                if (value != FontStyle)
                {
                    innerEditor.FontStyle = value;
                    InvalidateStyle();
                }
            }
        }

        public override Core.Viewer.IStyle Style
        {
            get => base.Style;
            set
            {
                innerEditor.Style = value;
                base.Style = value;
            }
        }

        public override bool IsBusy => innerEditor.IsBusy;

        public override PointF Position
        {
            get => base.Position;
            set
            {
                // The inner body is a child of this body, so after moving the wrapper the inner
                // editor is reset to the default position.
                base.Position = value;
                innerEditor.Position = default;
            }
        }

        public override RectangleF Bounds => base.Bounds;

        public override bool LabelDefinesMinimumSize
        {
            get => base.LabelDefinesMinimumSize;
            set
            {
                base.LabelDefinesMinimumSize = value;
                // innerEditor is only assigned in this class's constructor body, so the check
                // covers any call that comes before that assignment.
                if (innerEditor != null)
                    innerEditor.LabelDefinesMinimumSize = value;
            }
        }

        public override bool ShowMore
        {
            get => base.ShowMore;
            set
            {
                base.ShowMore = value;
                innerEditor.ShowMore = value;
            }
        }

        Type IValueEditor.InnerType => typeof(TInner);

        public override bool IsMultiComponentEditor => innerEditor.IsMultiComponentEditor;

        public override IValueEditor InnerEditor => innerEditor;

        /// <summary>
        /// The child editors are listed before the base class adds its own views.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            views.Add(innerEditor);
            views.Add(nullLabel);
            base.CollectViews(views);
        }

        public override Core.Viewer.IMouseEventHandler GetInputHandler(Core.Viewer.VMouseEventArgs args)
        {
            return innerEditor.GetInputHandler(args);
        }

        public override Core.Viewer.IMouseEventHandler GetHandlerForPosition(Core.Viewer.VMouseEventArgs args)
        {
            return innerEditor.GetHandlerForPosition(args);
        }

        /// <summary>
        /// The null label always uses the catalog's null font, whatever FontStyle is set on the
        /// wrapper.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            nullLabel.FontStyle = Core.Viewer.Styles.Instance.Catalog(".font.null-font");
            base.DoUpdateStyle();
        }

        /// <summary>
        /// The inner editor is given this editor's size before the base invalidation runs, so it
        /// fills the wrapper.
        /// </summary>
        protected override void DoInvalidateShape(bool excludeChidren)
        {
            innerEditor.ManualSize = Size;
            base.DoInvalidateShape(excludeChidren);
        }

        /// <summary>
        /// Exactly one of the inner editor and the null label is visible, decided from the current
        /// value on every shape update.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            innerEditor.Visible = monadicValueEditor.HasValue(Value);
            nullLabel.Visible = !innerEditor.Visible;
            base.DoUpdateShapeAndStructure();
        }

        /// <summary>
        /// An empty wrapper leaves the inner editor holding its last value; only its visibility
        /// changes, in DoUpdateShapeAndStructure. A nested call while the push is running returns
        /// at once.
        /// </summary>
        protected override void ValueUpdated()
        {
            if (inUpdate)
                return;

            inUpdate = true;
            try
            {
                if (monadicValueEditor.HasValue(Value))
                {
                    var v = monadicValueEditor.GetValue(Value);
                    innerEditor.SetValue(v);
                }
                base.ValueUpdated();
            }
            finally
            {
                inUpdate = false;
            }
        }

        public override bool GoIntoEditMode() => innerEditor.GoIntoEditMode();
    }
}
