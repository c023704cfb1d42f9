/*
 * Draws a Pin as a rectangle on the canvas and keeps that drawing in step with the model. Pins
 * whose parent is a Patch get a label and a type annotation, and take their position from the
 * model. Other pins get a pin-sized rectangle pushed to the back of the parent body. Setting Model
 * decides between the two cases, and each shape update refreshes the indicators, label and editor
 * from the pin's current state. The inspector's visibility editor and StoreSettings write changes
 * back into the model as new pin elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using VL.HDE.PatchEditor.Editors;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.View
{
    public class PinView : DataHubView
    {
        public const int InflatePinHeight = 5;

        /// <summary>
        /// A null value means the indicator is disabled; AutoConnectIndicatorEnabled creates and
        /// removes it.
        /// </summary>
        private IPolygon FForwardIndicator;
        /// <summary>
        /// Works the same way as the forward indicator, driven by HasValueIndicatorEnabled.
        /// </summary>
        private IRectangle FValueIndicator;

        public IValueEditor Editor { get; set; }

        public override IEnumerable<View> Views
        {
            get    
            {
                // Appends the value editor, cast to View, after the base child views.
                return base.Views.Concat((Editor as View).YieldReturnIfNotNull());
            }
        }

        public IStyle Style => Body.Style;

        public Pin Pin => this.Model as Pin;

        public override Element Model
        {
            set
            {
                // The base must store the model first, because Pin reads Model.
                base.Model = value;

                // Patch pins only sync their position here, while other pins only configure the
                // forward indicator from their symbol's exposition.
                if (Pin.Parent is Patch)
                {
                    // Only take over position if it is not a internal definition pin
                    // (exposed onces are copies of the actual pin - only the actual one determines the position on screen)
                    if (!Pin.ParentNode.IsAnyDefinition)
                        this.Position = Pin.Position;
                }
                else if (SymbolExtensions.GetSymbol(Pin, null) is IPinSymbol s)
                {
                    AutoConnectIndicatorEnabled = s.Exposition != VL.Model.Exposition.None;
                }
            }
        }

        private bool AutoConnectIndicatorEnabled
        {
            get { return FForwardIndicator != null; }
            set
            {
                // Acts only on a real state change, so the indicator is never added to RectBody
                // twice or removed when absent.
                if (value != AutoConnectIndicatorEnabled)
                {
                    if (value)
                    {
                        FForwardIndicator = CanvasEditor.CreatePolygon();
                        RectBody.Add(FForwardIndicator);

                        // Draws a short slanted tick from the pin's horizontal centre. For a sink
                        // it runs from (x, 0) up to (x - 3, -5), above the top edge. Otherwise it
                        // runs from the bottom edge down to (x - 3, height + 5).
                        float x = View.CNodePinSize.Width / 2f;
                        int h = InflatePinHeight;
                        FForwardIndicator.AddPoint(new PointF(x, Pin.IsSink ? 0 : View.CNodePinSize.Height));
                        FForwardIndicator.AddPoint(new PointF(x - 3f, Pin.IsSink ? -h : View.CNodePinSize.Height + h));
                    }
                    else
                    {
                        RectBody.Remove(FForwardIndicator);
                        FForwardIndicator = null;
                    }
                    // Requests a new shape pass so visibility and style get applied to the changed
                    // parts.
                    InvalidateShape();
                }
            }
        }

        private bool HasValueIndicatorEnabled
        {
            get { return FValueIndicator != null; }
            set
            {
                if (value != HasValueIndicatorEnabled)
                {
                    if (value)
                    {
                        FValueIndicator = CanvasEditor.CreateRectangle();
                        RectBody.Add(FValueIndicator);
                        // Draws a 2-unit-high strip as wide as a node pin, placed directly above
                        // the body from y -2 to 0.
                        FValueIndicator.Size = new SizeF(View.CNodePinSize.Width, 2);
                        FValueIndicator.Position = new PointF(0, -2);
                    }
                    else
                    {
                        RectBody.Remove(FValueIndicator);
                        FValueIndicator = null;
                    }
                    InvalidateShape();
                }
            }
        }

        public override SizeF Size
        {
            set
            {
                // Skips assigning RectBody when the size has not changed.
                if (RectBody.Size != value)
                {
                    RectBody.Size = value;
                }
                base.Size = value;
            }
        }

        public PinView(CanvasView canvasView, View parentView, Pin pin, IGraphElement parentBody = null)
            : base(canvasView, parentView, pin)
        {
            // START setup body
            Body = CanvasEditor.CreateRectangle();

            if (pin.Parent is Patch)
            {
                // Patchpins are the visible one - the ones in definitionpatches the hidden one (they are only updated after a compilation)
                // because of this we take the position from the visible pin (this one)
                this.Size = View.CLegacyPinInLoopSize;

                FLabel = new StringEditor(CanvasView, this, pin.Name, UserInputPurpose.RenameValueBoxView, false, true);
                FLabel.ValueChanged += HandleLabelChanged;
                FLabel.Style = Styles.Catalog(".datahub-label");
                FLabel.FontStyle = Styles.Catalog(".datahub-font");
                FLabel.VerticalValuePadding = 2;
                Body.Add(FLabel.Body);

                Body.Add(FTypeAnnotation);

                // Patch pins may be created without a parent body, but the other branch calls
                // parentBody.Add directly, so node pins need one.
                parentBody?.Add(Body);
            }
            else
            {
                this.Size = View.CNodePinSize;

                parentBody.Add(Body);

                // Places the pin behind the other content of its parent body.
                Body.MoveToBack();
            }

            // Model is assigned last so the setter works on a body that already exists and has its
            // size.
            this.Model = pin;

            // END setup body

            canvasView.AddDatahubView(this);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool HoveredAsSink(PointF mouseWorldPos)
        {
            return Pin.IsSink;
        }

        public override PointF IndicatorLocation(bool isInput)
        {
            // Links attach at the top centre of a sink and at the bottom centre of any other pin.
            if (Pin.IsSink)
                return Bounds.Location.Plus(new PointF(Bounds.Width / 2, 0));
            else
                return Bounds.Location.Plus(new PointF(Bounds.Width / 2, Bounds.Height));
        }

        protected override string GetBaseStyle()
        {
            // Synchronous pins use the Tint style; all others use "Update".
            return this.Pin.IsSynchronous ? Tint : "Update";
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            if (FForwardIndicator != null)
            {
                // The tick's style is the body style name plus ".link".
                FForwardIndicator.Style = Styles.Catalog(Style.Name + ".link");
            }
            if (FValueIndicator != null)
            {
                FValueIndicator.Style = Styles.Catalog(GetBaseStyle());
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            if (FForwardIndicator != null)
            {
                // The tick is shown only while the pin has no connection.
                FForwardIndicator.Visible = !Pin.IsConnected;
            }

            if (FLabel != null)
            {
                // The label sits 1 unit right of the body and is raised by its padding (2, set in
                // the constructor), so its text lines up with the body's top.
                FLabel.Position = new PointF(Body.Size.Width + 1, -FLabel.VerticalValuePadding);
            }

            // This runs on every shape pass, so the value bar follows Pin.HasCustomValue() without
            // any separate notification.
            HasValueIndicatorEnabled = Pin.HasCustomValue();

            if (Editor != null)
            {
                // The editor sits to the right of a node-pin width, with its bottom edge on the
                // pin's top.
                Editor.Position = new PointF(View.CNodePinSize.Width, -Editor.GlobalBounds.Height);
            }
        }

        public override void PopulateInspektor(InspektorView inspektor)           
        {
            base.PopulateInspektor(inspektor);
            AddDefaultEditor(inspektor, Pin);

            var editor = EditorFactory.GetEditor(CanvasView, this, typeof(PinVisibility), Pin.Visibility);
            editor.ValueChanged += Editor_VisibilityChanged;
            editor.Tag = Pin;
            editor.Style = Styles.Catalog(".constant");
            editor.FontStyle = Styles.Catalog(".constant-font");
            inspektor.AddEntry(editor, "Visible");
        }

        private void Editor_VisibilityChanged(object sender, ValueChangedEventArgs e)
        {
            // WithVisibility yields a new pin, and its solution is synced into the view. That
            // solution is made current only when the change should enter the history.
            var pin = Pin.WithVisibility((PinVisibility)e.Value);
            var solution = CanvasView.SyncViewAndModel(pin.Solution, true);
            if (e.AddToHistory)
                solution.MakeCurrent();
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // Hidden pins can never be picked.
            if (!Body.Visible)
                return false;

            if (reason == PickyReason.Connection)
            {
                // Connections test the body's global bounds. Other non-hover picks ignore pins on
                // nodes, and everything else tests the view bounds.
                return Body.GlobalBounds.IntersectsWith(worldRect);
            }
            else if (reason != PickyReason.Hover && Pin.Parent is Node)
            {
                return false;
            }
            return this.Bounds.IntersectsWith(worldRect);
        }

        internal override Element StoreSettings(Element e)
        {
            // Writes the view position into the model pin, passing the negated BordersChecked flag
            // of the canvas's green model as the second argument. The result is also assigned to
            // e.
            var pin = (e as Pin).WithPosition(Position, !CanvasView.Canvas.Green.BordersChecked);
            e = pin;
            return pin;
        }
    }

    struct ContentBounds
    {
        /// <summary>
        /// Nullable, so a missing bounds value can be stored as null.
        /// </summary>
        public RectangleF? Bounds { get; set; }
        public bool PumpItUp { get; set; }
    }
}
