using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.SymbolBrowsers;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using View = VL.Lang.View.View;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.HDE.PatchEditor.Editors
{
    internal class TypeReferenceEditor : SingleValueEditor<TypeReference>
    {
        public event EventHandler<EventArgs> Clicked;

        public TypeReferenceEditor(CanvasView canvasView, View parentView, TypeReference value) : 
            base(canvasView, parentView, typeof(TypeReference), value, UserInputPurpose.TypeReference)
        {
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);

            if (args.Handled || !Enabled)
                return null;

            if (args.Button == MouseButtons.Left || args.Button == MouseButtons.Right)
            {
                // Only a single click opens the browser. Any left or right press is still marked
                // handled, so a double click opens nothing and goes nowhere else.
                if (args.Clicks == 1)
                {
                    var choiceBrowser = new VL.HDE.SymbolBrowsers.TypeBrowser(SymbolSourceFallback.Docs);
                    var pos = CanvasView.ToScreenSpace(args.Location);
                    // Placed 100 DIPs to the right of the click, in screen coordinates.
                    choiceBrowser.Location = new Point(pos.X + (int)VL.UI.Core.DIPHelpers.DIPToPixel(100f), pos.Y);
                    // The browser edits a clone, so the current value stays unchanged until the
                    // choice is confirmed. A value that is not a ChoiceBasedReference starts from
                    // a new TypeReference.
                    choiceBrowser.SymbolReference = (Value as ChoiceBasedReference)?.Clone() as TypeReference ?? new TypeReference();
                    // The browser takes its scope from the document (SymbolBrowser.GetScope).
                    choiceBrowser.FDocument = CanvasView.Canvas.Document;
                    // Confirming assigns the chosen type with a history entry. Cancelling only
                    // hides the browser.
                    choiceBrowser.Show(true,  (_, rArgs) =>
                        {
                            choiceBrowser.Hide();
                            Value = rArgs.TypeReference;
                            OnValueChanged(addToHistory: true);
                        }, 
                        (_, cArgs) => choiceBrowser.Hide()
                    );
                }

                args.Handled = true;
            }

            return null;
        }
    }

    internal class StringButton : StringEditor
    {
        public string Caption
        {
            get { return Value; }
            set { Value = value; }
        }

        public bool State;

        public StringButton(CanvasView canvasView, View parentView, string caption) :
            base(canvasView, parentView, caption, UserInputPurpose.Button)
        {
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            if (args.Button == MouseButtons.Left || args.Button == MouseButtons.Right)
            {
                return Handler.OnClick((click) => {
                    // State flips on every click before Clicked is raised, so handlers see the new
                    // state.
                    State = !State;
                    OnClicked(args);
                    return null;
                });
            }

            return null;
        }
    }

#if false // 0.94 copies of BoolEditor, EditorExtensions, ValueChangedEventArgs, ValueEditor<T>, MultiComponentEditor<T>: 026 holds the current ones
    public class BoolEditor : SingleValueEditor<bool>
    {
        [Property(Default = ButtonModeEnum.Toggle)]
        public ButtonModeEnum ButtonMode { get; set; }

        [Property(Default = false)]
        public bool ShowValue { get; set; }

        /// <summary>
        /// Initialised to match the attribute default, because that default is applied only when
        /// LoadConfiguration runs.
        /// </summary>
        [Property(Default = true)]
        public bool ShowButton { get; set; } = true;

        private IRectangle ToggleButton;
        private ICircle BangButton;
        private IPolygon PressButton;
        private IRuntimeHost FRuntime;
        private System.Windows.Forms.Timer FBangTimer = new System.Windows.Forms.Timer();
        private bool FPreventUIChange = false;

        public BoolEditor(CanvasView canvasView, View parentView, bool value, IRuntimeHost runtime) : 
            base(canvasView, parentView, typeof(bool), value, UserInputPurpose.Switch, createBackgroundRectangle: false, createBodyRectangle: true)
        {
            FRuntime = runtime;

            ToggleButton = CanvasEditor.CreateRectangle();
            BangButton = CanvasEditor.CreateCircle();
            PressButton = CanvasEditor.CreatePolygon();
            PressButton.IsClosed = true;

            Body.Add(ToggleButton);
            Body.Add(BangButton);
            Body.Add(PressButton);


            FBangTimer.Interval = 50;
            FBangTimer.Tick += FBangTimer_Tick;
        }

        private void FBangTimer_Tick(object sender, EventArgs e)
        {
            FBangTimer.Stop();
            UpdateButtonStyles();
            CanvasView.RequestDraw();
            FPreventUIChange = false;
        }

        public new bool Value
        {
            get { return (bool)base.Value; }
            set { base.Value = value; }
        }

        public override bool InternalValue
        {
            get { return Value; }
        }

        protected override bool SetInternalValue(object externalValue)
        {
            // A null value is rejected. Otherwise the value is accepted only when it differs from
            // the current one.
            return externalValue != null && (bool)externalValue != InternalValue;
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // Styles are applied at once, then further style updates are ignored until the 50 ms
            // timer ticks and refreshes them. A value that is true for a single frame therefore
            // stays visible for at least one interval.
            if (FPreventUIChange)
                return;

            UpdateButtonStyles();
            FBangTimer.Stop();
            FBangTimer.Start();

            FPreventUIChange = true;
        }

        private void UpdateButtonStyles()
        {
            switch (ButtonMode)
            {
                case ButtonModeEnum.Toggle:
                    ToggleButton.Style = InternalValue ? Styles.Catalog(".constant-fg") : Styles.Catalog(".constant-fg-off");
                    break;
                case ButtonModeEnum.Bang:
                    BangButton.Style = InternalValue ? Styles.Catalog(".constant-fg") : Styles.Catalog(".constant-fg-off");
                    break;
                case ButtonModeEnum.Press:
                    PressButton.Style = InternalValue ? Styles.Catalog(".constant-fg") : Styles.Catalog(".constant-fg-off");
                    break;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            ToggleButton.Visible = ShowButton && ButtonMode == ButtonModeEnum.Toggle;
            BangButton.Visible = ShowButton && ButtonMode == ButtonModeEnum.Bang;
            PressButton.Visible = ShowButton && ButtonMode == ButtonModeEnum.Press;

            // The button occupies the middle half of the editor. Example: a 40 x 20 editor gives x
            // = 10 and y = 5, a 20 x 10 toggle at (10, 5), and a bang of radius 5 placed at (15,
            // 5) so that it is centred at (20, 10).
            float x = Size.Width / 4;
            float y = Size.Height / 4;

            switch (ButtonMode)
            {
                case ButtonModeEnum.Toggle:
                    ToggleButton.Position = new PointF(x, y);
                    ToggleButton.Size = new SizeF(x * 2.0f, y * 2.0f);
                    break;

                case ButtonModeEnum.Bang:
                    BangButton.Radius = Math.Min(x, y);
                    BangButton.Position = new PointF(x * 2.0f - BangButton.Radius, y * 2.0f - BangButton.Radius);
                    break;

                case ButtonModeEnum.Press:
                    PressButton.AssignTriangle(new RectangleF(x, y, x * 2.0f, y * 2.0f), TriangleDirection.Left);
                    break;
            }

            // The value label is shown only when requested and no popup is open, and it is centred
            // in the editor.
            FValueLabel.Visible = Visible && ShowValue && FPopup == null;
            FValueLabel.Position = new PointF(Size.Width / 2.0f - FValueLabel.Size.Width / 2.0f, Size.Height / 2.0f - FValueLabel.Size.Height / 2.0f);
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);

            if (args.Handled || !Enabled)
                return null;

            // && binds tighter than ||: the right button always works, the left button only
            // outside a patch.
            if (args.Button == MouseButtons.Right || args.Button == MouseButtons.Left && !InPatch)
            {
                var initialPosition = ToScreenSpace(args.Location);

                switch (ButtonMode)
                {
                    case ButtonModeEnum.Toggle:

                        return Handler.InParallelWith(
                            Handler.OnClick((click) =>
                            {
                                Value = !InternalValue;
                                OnValueChanged(addToHistory: true);
                                return null;
                            }),
                            Handler.OnDragStart(dragStart =>
                            {
                                Cursor.Hide();
                                return Handler.EndWith(
                                    Handler.Drag(
                                        drag: (_, dragDelta) =>
                                        {
                                            // Dragging at least CScrollStepSize vertically sets
                                            // the value: upward (negative Y) gives true, downward
                                            // gives false. Intermediate changes add no history;
                                            // the end of the drag adds one entry.
                                            if (Math.Abs(dragDelta.Y) >= CScrollStepSize)
                                            {
                                                Value = dragDelta.Y < 0;
                                                OnValueChanged(addToHistory: false);
                                            }
                                        }),
                                    leave: _ =>
                                    {
                                        // The cursor was hidden during the drag. Restore it at the
                                        // press position.
                                        Cursor.Position = initialPosition;
                                        Cursor.Show();
                                        OnValueChanged(addToHistory: true);
                                    });
                            })
                        );

                    case ButtonModeEnum.Bang:
                        // A bang only fires while the runtime runs. It stays true until the next
                        // completed frame, and FrameCompleted then resets it and unsubscribes.
                        if (FRuntime.IsRunning)
                        {
                            Value = true;
                            FRuntime.FrameCompleted += FrameCompleted;
                            OnValueChanged(addToHistory: false);
                        }

                        return Handler.OnUp((up) => {
                            return null;
                        });

                    // Press mode is true only while the button is held: true on down, false on up.
                    case ButtonModeEnum.Press:
                        Value = true;
                        OnValueChanged(addToHistory: false);
                        return Handler.OnUp((up) => {
                            Value = false;
                            OnValueChanged(addToHistory: false);
                            return null;
                        });
                }
            }

            return null;
        }

        public override SizeF MinimumSize
        {
            get { return new SizeF(40, base.MinimumSize.Height); }
        }

        private void FrameCompleted(object sender, FrameCompletedEventArgs args)
        {
            FRuntime.FrameCompleted -= FrameCompleted;
            Value = false;
            OnValueChanged(addToHistory: false);
        }
    }

    public static class EditorExtensions
    {
        /// <summary>
        /// A null dictionary leaves the editor untouched. Otherwise every [Property] property is
        /// assigned: from the settings when present, else from the attribute default. A missing key
        /// therefore resets a property rather than keeping it.
        /// </summary>
        public static void LoadConfiguration(this IValueEditor editor, System.Collections.Immutable.ImmutableDictionary<string, object> settings)
        {
            if (settings == null)
                return;

            foreach (var property in editor.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(PropertyAttribute))))
            {
                object value;
                // Keys must be the lower-cased property name, for example "buttonmode" for
                // ButtonMode. Values are assigned as stored, without conversion.
                if (settings.TryGetValue(property.Name.ToLower(), out value))
                {
                    property.SetValue(editor, value);
                }
                else
                {
                    var attribute = Attribute.GetCustomAttribute(property, typeof(PropertyAttribute)) as PropertyAttribute;
                    property.SetValue(editor, attribute?.Default);
                }
            }
        }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The old external value
        /// </summary>
        public readonly object OldValue;

        /// <summary>
        /// The new external value
        /// </summary>
        public readonly object Value;

        public readonly bool IsInitialValue;
        public readonly bool AddToHistory;
        public readonly bool ForceRecompile;

        public ValueChangedEventArgs(object value, object oldValue, bool isInitialValue, bool addToHistory, bool forceRecompile = false)
        {
            OldValue = oldValue;
            Value = value;
            IsInitialValue = isInitialValue;
            AddToHistory = addToHistory;
            ForceRecompile = forceRecompile;
        }
    }

    /// <summary>
    /// Shared base for canvas value editors. The external value lives in FValue; each subclass
    /// keeps its typed copy, exposed as InternalValue, and decides through SetInternalValue whether
    /// a new value is accepted.
    /// </summary>
    public abstract class ValueEditor<TInternal> : View, IValueEditor
    {
        protected object FOriginalValue;

        private object FValue;
        private SizeF FManualSize;
        protected UserInputPurpose FInputPurpose;

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public event EventHandler<EventArgs> ValueDiscarded;

        public abstract SizeF MinimumSize { get; }

        public new IRectangle Body
        {
            get { return base.Body as IRectangle; }
            private set { base.Body = value; }
        }

        public abstract TInternal InternalValue { get; }

        protected bool InPatch => !IsInViewSpace && !InInspektor;

        /// <summary>
        /// True when the editor sits directly in a LabeledEditor, or is a component of a vector
        /// editor that itself sits in one.
        /// </summary>
        protected bool InInspektor
        {
            get
            {
                return ParentView is LabeledEditor ||
                      ParentView is Vector2Editor && ParentView.ParentView is LabeledEditor ||
                      ParentView is Vector3Editor && ParentView.ParentView is LabeledEditor ||
                      ParentView is Vector4Editor && ParentView.ParentView is LabeledEditor;
            }
        }

        public object Value
        {
            get { return FValue; }
            set { SetValue(value); }
        }

        /// <summary>
        /// SetInternalValue acts as the gate: the stored value, the size and the redraw are updated
        /// only when it returns true. A rejected or unchanged value returns false and causes no
        /// redraw.
        /// </summary>
        public bool SetValue(object value)
        {
            if (SetInternalValue(value))
            {
                // The accepted value is stored after converting it to this editor's Type in the
                // current scope, so FValue may differ from the object passed in.
                FValue = Values.Convert(value, Type, Scope);
                ValueUpdated();
                Invalidate();
                CanvasView.RequestUpdateSceneAndDraw();
                return true;
            }

            return false;
        }

        protected abstract bool SetInternalValue(object externalValue);

        public Type Type { get; }

        public object Tag { get; set; }

        public IScope Scope
        {
            // Falls back to Dummy.Scope when the canvas has no scope, so conversion and default
            // values always get a scope.
            get { return CanvasView.Scope ?? Dummy.Scope; }
        }

        public virtual PointF Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }

        public new SizeF Size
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

        public SizeF ManualSize
        {
            get { return FManualSize; }
            set
            {
                if (value != FManualSize)
                {
                    FManualSize = value;
                    ComputeSize();
                    InvalidateShape();
                }
            }
        }

        public new virtual RectangleF GlobalBounds
        {
            get { return Body.GlobalBounds; }
        }

        public bool Wordwrap { get; set; }

        public bool Enabled { get; set; }

        public abstract IStyle FontStyle { get; set; }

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

        public abstract bool IsBusy { get; }

        public ValueEditor(CanvasView canvasView, View parentView, Type type, object value, UserInputPurpose purpose) : base(canvasView, parentView)
        {
            Body = CanvasEditor.CreateRectangle();
            Body.Pen = null;
            Body.Brush = null;

            Type = type;
            // The initial value is stored as given, without going through SetInternalValue or
            // conversion.
            FValue = value;
            FInputPurpose = purpose;

            Enabled = true;
        }

        protected virtual void ValueUpdated()
        {
            ComputeSize();
        }

        protected void ComputeSize()
        {
            var size = FManualSize;
            var minimumSize = MinimumSize;
            // The manual size wins unless it is below the minimum, and the result is rounded up to
            // whole units. Example: a manual size of 30.2 x 10 with a minimum of 40 x 12.5 gives
            // 40 x 13.
            size.Width = (float)Math.Ceiling(Math.Max(size.Width, minimumSize.Width));
            size.Height = (float)Math.Ceiling(Math.Max(size.Height, minimumSize.Height));
            Body.Size = size;
        }
        
        public virtual IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // Alt+right-click resets the value to the scope's default for the type, except for the
            // purposes listed here. It marks the event handled, so subclasses that call this first
            // and then check args.Handled stop there.
            if (FInputPurpose != UserInputPurpose.Type &&
                FInputPurpose != UserInputPurpose.Color &&
                FInputPurpose != UserInputPurpose.Category &&
                FInputPurpose != UserInputPurpose.ChoiceGroup &&
                FInputPurpose != UserInputPurpose.Choice &&
                FInputPurpose != UserInputPurpose.TypeReference &&
                args.AltKey &&
                args.Button == MouseButtons.Right)
            {
                Value = Scope.GetDefaultValue(Type);
                OnValueChanged(addToHistory: true);
                args.Handled = true;
            }

            return null;
        }

        protected virtual void OnValueChanged(bool addToHistory, bool forceRecompile = false)
        {
            Invalidate();

            // OldValue reports FOriginalValue, not the value before this particular change.
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(Value, FOriginalValue, isInitialValue: false, addToHistory: addToHistory, forceRecompile: forceRecompile));
        }

        protected virtual void OnValueDiscarded()
        {
            ValueDiscarded?.Invoke(this, null);
        }

        /// <summary>
        /// Raises the initial notification with IsInitialValue set. Returns false, and notifies
        /// nothing, when nobody subscribes.
        /// </summary>
        public virtual bool GoIntoEditMode()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new ValueChangedEventArgs(Value, FOriginalValue, isInitialValue: true, addToHistory: false));
                return true;
            }

            return false;
        }
    }

    public abstract class MultiComponentEditor<TInternal> : ValueEditor<TInternal>
    {
        [Property(Default = false)]
        public bool Horizontal { get; set; }

        public override IEnumerable<View> Views => FEditors.Select(e => e as View);

        private TInternal FInternalValue;
        private IStyle FFontStyle;

        protected bool GapBetweenEntries;

        protected readonly List<IValueEditor> FEditors = new List<IValueEditor>();
        private bool FInUpdate;

        /// <summary>
        /// Abstract members run here, before any derived constructor body. Overrides of Convert and
        /// GetComponents must not depend on state that a derived constructor sets.
        /// </summary>
        public MultiComponentEditor(
            CanvasView canvasView, View parentView, Type type, Type componentType, 
            object value, UserInputPurpose purpose) 
            : base(canvasView, parentView, type, value, purpose)
        {
            ComponentType = componentType;
            SetInternalValue(value);
            // Builds the component editors even when Convert rejected the initial value and
            // SetInternalValue therefore did not sync.
            SyncEditorsWithComponents();
        }

        protected abstract IEnumerable<object> GetComponents();
        protected abstract TInternal CreateInternalValue(IEnumerable<object> components);
        protected abstract bool Convert(object externalValue, out TInternal internalValue);

        public override void Dispose()
        {
            foreach (var item in FEditors)
                item.Dispose();

            base.Dispose();
        }

        public Type ComponentType { get; }

        public override IStyle FontStyle
        {
            get { return FFontStyle; }
            set
            {
                if (value != FFontStyle)
                {
                    FFontStyle = value;

                    foreach (var itemEditor in FEditors)
                        itemEditor.FontStyle = value;

                    ComputeSize();
                    InvalidateStyle();
                }
            }
        }

        public override IStyle Style
        {
            get
            {
                return Body.Style;
            }
            set
            {
                if (value != Body.Style)
                {
                    base.Style = value;

                    foreach (var child in FEditors)
                        child.Style = value;

                    InvalidateStyle();
                }
            }
        }

        private IValueEditor AddEditor(int index, object entry)
        {
            var itemEditor = EditorFactory.GetEditor(CanvasView, this, ComponentType, entry);
            Body.Add(itemEditor.Body);
            itemEditor.ValueChanged += HandleComponentValueChanged;
            FEditors.Insert(index, itemEditor);
            ComputeSize();
            return itemEditor;
        }

        private void RemoveEditor(int index)
        {
            var item = FEditors[index];
            // Unsubscribe before disposing, so the removed editor cannot feed changes back into
            // this one.
            item.ValueChanged -= HandleComponentValueChanged;
            FEditors.Remove(item);
            item.Dispose();
            ComputeSize();
        }

        public sealed override TInternal InternalValue
        {
            get { return FInternalValue; }
        }

        public override bool IsBusy
        {
            get { return FEditors.Any(e => e.IsBusy); }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // The space is split evenly after 2-unit gaps. Example: height 40 with three vertical
            // editors gives (40 - 4) / 3 = 12 each, at 0, 14 and 28. With no editors the loop
            // never runs, so the sizes computed here are not used.
            var gap = GapBetweenEntries ? 2 : 0;
            var childSizeHeight = (Size.Height - gap * (FEditors.Count - 1)) / FEditors.Count;
            var childSizeWidth = (Size.Width - gap * (FEditors.Count - 1)) / FEditors.Count;

            var index = 0;
            foreach (var item in FEditors)
            {
                if (Horizontal)
                {
                    item.Position = new PointF(index * gap + (index * childSizeWidth), 0);
                    item.ManualSize = new SizeF(childSizeWidth, Size.Height);
                }
                else
                {
                    item.Position = new PointF(0, index * gap + (index * childSizeHeight));
                    item.ManualSize = new SizeF(Size.Width, childSizeHeight);
                }
                index++;
            }
        }

        public override SizeF MinimumSize
        {
            get
            {
                // Horizontal layouts add up the widths and take the tallest height; vertical
                // layouts do the reverse. With no components the size is 40 x 12.
                if (FEditors.Count > 0)
                {
                    if (Horizontal)
                        return new SizeF(FEditors.Sum(e => e.MinimumSize.Width), FEditors.Max(e => e.MinimumSize.Height));
                    else
                        return new SizeF(FEditors.Max(e => e.MinimumSize.Width), FEditors.Sum(e => e.MinimumSize.Height));
                }
                else
                    return new SizeF(40, 12);
            }
        }

        private IMouseEventHandler GetSliceHandlerOrFinish(VMouseEventArgs args)
        {
            var sliceEditor = GetSliceHandler(args);
            if (sliceEditor == null)
            {
                // No component was hit. While the pointer is still over this editor, wait for the
                // next press. Outside it, return null, which ends the gesture.
                if (this.IntersectsWith(args.WorldLocation.GetOnePixelRectangleForCenter(), PickyReason.Any))
                    return Handler.OnDown(GetSliceHandlerOrFinish);
                else
                    return null;
            }
            // Inside a pin, keep listening after the component handler finishes, so several
            // components can be edited in one gesture that yields one history entry.
            if (ParentView is PinView)
                return Handler.ContinueWith(sliceEditor, Handler.OnDown(GetSliceHandlerOrFinish)).MouseDown(args);
            else
                return sliceEditor.MouseDown(args);
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // A single left click is left to other handlers. Every other press is routed to the
            // component under the pointer.
            if (args.Handled || !Enabled || (args.Button == MouseButtons.Left && args.Clicks == 1))
                return null;

            return Handler.EndWith(
                Handler.OnDown(GetSliceHandlerOrFinish),
                arg => { OnValueChanged(addToHistory: true); }
            );
        }

        private IMouseEventHandler GetSliceHandler(VMouseEventArgs args)
        {
            IValueEditor editor;
            if (IntersectsWithAnyEditor(FEditors, args, out editor))
                return editor.GetInputHandler(args);
            return null;
        }

        private static bool IntersectsWithAnyEditor(IEnumerable<IValueEditor> editors, VMouseEventArgs args, out IValueEditor editor)
        {
            editor = null;
            foreach (var item in editors)
                if (IntersectsWithEditor(args, item))
                {
                    editor = item;
                    return true;
                }

            return false;
        }

        private static bool IntersectsWithEditor(VMouseEventArgs args, IValueEditor editor)
        {
            var view = editor as View;
            return view != null && view.IntersectsWith(args.WorldLocation.GetOnePixelRectangleForCenter(), PickyReason.Any);
        }

        private void HandleComponentValueChanged(object sender, ValueChangedEventArgs args)
        {
            // Guards against re-entry while this editor rebuilds its value from the components and
            // pushes it back into them.
            if (FInUpdate)
                return;

            FInUpdate = true;
            try
            {
                var newValue = CreateInternalValue(FEditors.Select(e => e.Value));
                if (SetValue(newValue))
                {
                    // Component edits are reported without a history entry. The history entry is
                    // added once, when the mouse gesture in GetInputHandler ends.
                    OnValueChanged(addToHistory: false);
                }
            }
            finally
            {
                FInUpdate = false;
            }
        }

        protected sealed override bool SetInternalValue(object externalValue)
        {
            TInternal value;
            if (Convert(externalValue, out value))
            {
                FInternalValue = value;
                SyncEditorsWithComponents();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Editors are reused by index, missing ones are appended, and surplus ones are removed
        /// from the end. Example: three editors and two components update editors 0 and 1 and
        /// remove editor 2.
        /// </summary>
        private void SyncEditorsWithComponents()
        {
            var index = 0;
            foreach (var componentValue in GetComponents())
            {
                var itemEditor = FEditors.ElementAtOrDefault(index) ?? AddEditor(index, componentValue);
                itemEditor.SetValue(componentValue);

                index++;
            }

            for (int i = FEditors.Count - 1; i >= index; i--)
                RemoveEditor(i);
        }
    }
#endif
}
