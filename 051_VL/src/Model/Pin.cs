/*
 * Red-tree view of a pin. Most properties read the immutable green Internal.Pin, and each With
 * method returns a new Pin through WithGreen instead of mutating. A pin sits either on a node or
 * directly in a patch, and IsPinInPatch flips its roles. On a node, inputs are sinks and outputs
 * are sources; inside a patch it is the reverse. The linking rules, the connection check and the
 * source and sink patch lookup all branch on this, and GetAllModelErrors reports a pin whose flags
 * break it.
 */
using System;
using System.Linq;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Model.Internal;
using static VL.Model.Comparers;

namespace VL.Model
{
    public sealed partial class Pin : DataHub, IRenameable<Pin>, INamed, IPin, IDataHub, IElement, IPositionAndSizeable, IHasBounds, ICommentable<Pin>, ITypeAnnotatable<Pin>, VL.Core.IInfo
    {
        protected override DataHub _WithName(string value) => WithName(value);

        /// <summary>
        /// A null or whitespace name is ignored, and the pin comes back unchanged.
        /// </summary>
        public Pin WithName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                 return this;

            return this.WithGreen(Green.WithName(value));
        }

        internal Pin WithExposition(PinExpositionMode value) => this.WithGreen(Green.WithExposition(value));

        internal Pin(Compound parent, Pin previous, Internal.Pin green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.Pin Green => base.Green as Internal.Pin;

        public NodeOrPatch Parent => (NodeOrPatch)base.Parent;

        public override Rectangle2 Bounds => Green.Bounds;

        public override string Name => Green.Name;

        public override ITypeSymbolReference TypeAnnotation => Green.TypeAnnotation;

        public override ElementKind Kind => Green.Kind;

        /// <summary>
        /// Position among the parent's inputs or among its outputs, whichever side this pin is on,
        /// not among all children.
        /// </summary>
        public int Index => IsInput ? Parent.Inputs.IndexOf(this) : Parent.Outputs.IndexOf(this);

        public bool IsStatePin => Kind.HasFlagFast(ElementKind.StatePin);

        /// <summary>
        /// Also true for a pin that is merely named Apply, even without the flag.
        /// </summary>
        public bool IsApplyPin => Kind.HasFlagFast(ElementKind.ApplyPin) || Name == "Apply";

        public bool IsInput => Kind.HasFlagFast(ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlagFast(ElementKind.OutputPin);

        public bool IsHidden => Green.IsHidden;

        public bool IsPinInPatch => Parent is Patch;

        public PinVisibility Visibility => Green.Visibility;

        public PinExpositionMode? Exposition => Green.Exposition;

        public bool IsPinGroup => Green.IsPinGroup;

        public string PinGroupName => Green.PinGroupName;

        public int PinGroupDefaultCount => Green.PinGroupDefaultCount;

        public PinGroupEditModes? PinGroupEditMode => Green.PinGroupEditMode;

        /// <summary>
        /// Only a state pin whose parent node is some kind of process app counts as not
        /// synchronous.
        /// </summary>
        public override bool IsSynchronous => !IsStatePin || !ParentNode.IsAnyProcessApp;

        public override Patch SourcePatch => GetSourceAndSinkPatch();

        public override Patch SinkPatch => GetSourceAndSinkPatch();

        public NodeOrRegionChoice? NodeOrRegionChoice => Green.NodeOrRegionChoice;

        public SupportedBorderControlPoints? SupportedBorderControlPoints => Green.SupportedBorderControlPoints;

        public TypeReference BorderControlPointConstraint => Green.BorderControlPointConstraint;

        public override bool IsConnected
        {
            get
            {
                // Inside a patch, reference links don't count, but non-reference links on any of
                // the pin's proxies do. A pin on a node counts any link.
                if (IsPinInPatch)
                {
                    return Links.Any(l => !l.IsReference)
                        || Proxies.Any(p => p.Links.Any(l => !l.IsReference));
                }
                else
                {
                    return Links.Any();
                }
            }
        }

        Patch GetSourceAndSinkPatch()
        {
            // A pin in a subpatch resolves to the subpatch's master patch. A pin in any other
            // patch uses that patch, and a pin on a node uses its ParentPatch.
            if (Parent is Patch patch)
                return patch.PatchTopo == PatchTopology.Sub 
                    ? patch.MasterPatch 
                    : patch;
            else
                return ParentPatch;
        }

        public override string ToString() => "Pin: " + Name;

        public string Summary => Green.Summary;

        public string Remarks => Green.Remarks;

        public override CompileTimeValue Value => Green.Value;

        public Pin WithComment(string value) => this.WithGreen(Green.WithComment(value));

        public Pin WithSummary(string value) => this.WithGreen(Green.WithSummary(value));

        public Pin WithRemarks(string value) => this.WithGreen(Green.WithRemarks(value));

        public Pin WithIsPinGroup(bool value) => this.WithGreen(Green.WithIsPinGroup(value));

        public Pin WithPinGroupName(string value) => this.WithGreen(Green.WithPinGroupName(value));

        public Pin WithPinGroupDefaultCount(int value) => this.WithGreen(Green.WithPinGroupDefaultCount(value));

        public Pin WithPinGroupEditMode(PinGroupEditModes? value) => this.WithGreen(Green.WithPinGroupEditMode(value));

        public Pin WithNodeOrRegionChoice(NodeOrRegionChoice value) => this.WithGreen(Green.WithNodeOrRegionChoice(value));

        public Pin WithSupportedBorderControlPoints(SupportedBorderControlPoints? value) => this.WithGreen(Green.WithSupportedBorderControlPoints(value));

        public Pin WithBorderControlPointConstraint(TypeReference value) => this.WithGreen(Green.WithBorderControlPointConstraint(value));

        public Pin WithTypeAnnotation(ITypeSymbolReference typeAnnotation)
        {
            // Returns the same instance when the annotation is equal, so no new green is built.
            if (!Equals(typeAnnotation, TypeAnnotation))
                return this.WithGreen(Green.WithTypeAnnotation(typeAnnotation));
            else
                return this;
        }

        public Pin WithValue(CompileTimeValue value) => this.WithGreen(Green.With(defaultValue: value));

        public Pin WithBounds(Rectangle2 value, bool @explicit)
        {
            // Bounds change only for a pin placed in a patch that has no proxy. For node pins and
            // proxied pins the call returns the pin unchanged.
            if (IsPinInPatch && Proxy == null)
            {
                if (!@explicit)
                    return this.WithGreen(Green.WithBounds(value));
                else
                    return this.WithGreen(Green.WithBounds(value).WithExplicitBounds(value));
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Keeps the current size and is explicit by default. WithSize, by contrast, keeps the
        /// position and is always explicit.
        /// </summary>
        public Pin WithPosition(Point2 value, bool @explicit = true) => WithBounds(new Rectangle2(value, Size), @explicit);

        public Pin WithSize(Size2 value) => WithBounds(new Rectangle2(Position, value), true);

        Element IPositionAndSizeable.WithPosition(Point2 value) => WithPosition(value);

        Element IPositionAndSizeable.WithSize(Size2 value) => WithSize(value);

        /// <summary>
        /// Swaps this pin with the pin of the same direction now at index. Example: children [A, B,
        /// X] with inputs A and B; B.WithIndex(0) gives i1=1, i2=0, and the children become [B, A,
        /// X].
        /// </summary>
        public Pin WithIndex(int index)
        {
            var pins = Parent.Children;
            var myPins = IsInput ? Parent.Inputs : Parent.Outputs;
            var i1 = pins.IndexOf(this);
            var i2 = pins.IndexOf(myPins[index]);
            // pins is reassigned only after the whole expression, so pins[i2] still reads the old
            // entry and the two pins trade places.
            pins = pins.SetItem(i2, this).SetItem(i1, pins[i2]);
            var parent = Parent.Green.WithChildren(pins.Select(c => c.Green));
            // The parent is rebuilt with the reordered children, and this pin is fetched back from
            // it by identity.
            return (Pin)Parent.WithGreen(parent).GetChild(Identity);
        }

        public Pin WithVisibility(PinVisibility value) => this.WithGreen(Green.WithVisibility(value));

        public Pin WithIsHidden(bool value) => this.WithGreen(Green.WithIsHidden(value));

        protected override DataHub _WithTypeAnnotation(ITypeSymbolReference value) => WithTypeAnnotation(value);

        protected override DataHub _WithValue(CompileTimeValue value) => WithValue(value);

        /// <summary>
        /// Converts this pin into a control point.
        /// </summary>
        public ControlPoint ToControlPoint()
        {
            var bounds = Bounds;
            // When the pin has proxies, the first proxy's bounds are used, since that is where the
            // pin is drawn.
            if (Proxies.Any())
                bounds = Proxies[0].Bounds;

            // Inputs align right and outputs align left, and the pin's name and type annotation
            // carry over.
            return (ControlPoint)Green.ToControlPoint(bounds, typeAnnotation: new ImmutableObjectGraph.Optional<ITypeSymbolReference>(TypeAnnotation), name: Name, alignment: IsInput ? Alignment.Right : Alignment.Left)
                .CreateRed(Parent, inBatchUpdate: inBatchUpdate);
        }

        /// <summary>
        /// On a node an input receives data, but inside a patch an input pin feeds the patch.
        /// Example: a patch's input pin has IsSource true and IsSink false.
        /// </summary>
        public bool IsSink => Parent is Node ? IsInput : IsOutput;

        public bool IsSource => Parent is Node ? IsOutput : IsInput;

        public override bool CanBeSink(Patch context) => IsSink && base.CanBeSink(context);

        public override bool CanBeSource(Patch context)
        {
            if (IsSource)
            {
                var b = base.CanBeSource(context);
                // A node's pin can't be a source for a patch nested inside that same node. The
                // check uses the context's master patch, or the context itself when it has none.
                if (b && Parent is Node)
                    return !ParentNode.IsAncestorOf(context.MasterPatch ?? context, ByIdentity);
                return b;
            }
            else
                return false;
        }

        public override bool CanBeSink(DataHub source) => CanBeSink(source.SourcePatch);

        public override bool CanBeSource(DataHub sink) => CanBeSource(sink.SinkPatch);

        internal override string DebugName => base.DebugName + $" '{Name}' of: " + Parent.DebugName;

        protected override System.Collections.Generic.IEnumerable<ModelError> GetAllModelErrors()
        {
            bool correctConfiguration;
            // A patch pin must be a source exactly when it is an input, and a node pin must be a
            // sink exactly when it is an input; the base class errors follow.
            if (IsPinInPatch)
                correctConfiguration = IsInput == IsSource
                    && IsOutput == IsSink;
            else
                correctConfiguration = IsInput == IsSink
                    && IsOutput == IsSource;

            if (!correctConfiguration)
                yield return new ModelError(ModelErrorKind.Error, this, "Pin sink/source/input/output configuration seems off.");

            foreach (var e in base.GetAllModelErrors())
                yield return e;
        }

        /// <summary>
        /// Through IInfo, the summary is the pin's comment rather than Summary, and the remarks are
        /// null.
        /// </summary>
        string VL.Core.IInfo.Summary => Green.Comment;

        string VL.Core.IInfo.Remarks => null;
    }
}
