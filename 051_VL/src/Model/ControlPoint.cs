/*
 * Models a data hub that sits either on a node's border (any alignment other than Z) or inside a
 * patch (alignment Z). An inner point may act as a proxy for another hub recorded in the
 * definition patch's ProxyMap. Name, type annotation and value are then read from that referenced
 * hub, and the matching With* methods write to it and look this control point up again in the
 * changed model. IsProxy, IsEndPoint, Name and ReferencedHub are computed lazily and cached per
 * instance. Link direction and whether the point may serve as source or sink depend on its
 * alignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImmutableObjectGraph;

namespace VL.Model
{
    public sealed class ControlPoint : DataHub, IRenameable<ControlPoint>, INamed, IControlPoint, IDataHub, IElement, IHasBounds, IPositionAndSizeable, IHasXOffset, IHasYOffset, ICommentable<ControlPoint>, ITypeAnnotatable<ControlPoint>
    {
        /// <summary>
        /// Lazily filled cache for ReferencedHub.
        /// </summary>
        private Optional<DataHub> _referencedHub;
        private string _name;
        /// <summary>
        /// Nullable caches for IsEndPoint and IsProxy, where null means not computed yet.
        /// </summary>
        private bool? _isEndPoint;
        private bool? _isProxy;

        protected override DataHub _WithName(string value) => WithName(value);

        /// <summary>
        /// A proxy is renamed through its referenced hub. A referenced pin leads to a pin with the
        /// new name and the same direction on its patch, and a referenced control point leads to a
        /// control point placed 20 units to its right. For a border point with a feedback link, the
        /// rename is first applied to the control point at the link's other end.
        /// </summary>
        public new ControlPoint WithName(string value)
        {
            var subject = this;

            // In case it's a feedback control point we actually propagate the naming to the source control point
            if (this.IsBorderControlPoint)
            {
                var feedbackLink = Links.FirstOrDefault(l => l.IsFeedback);
                if (feedbackLink != null)
                {
                    var source = feedbackLink.OtherEnd(this) as ControlPoint;
                    if (source != null)
                    {
                        // Renames the feedback source, then continues with this control point as
                        // it exists in the resulting model.
                        subject = source.WithGreen(source.Green.WithName(value)).Parent.GetNewElement(this);
                    }
                }
            }

            // Only a proxy has a referenced hub, so a plain point skips to changing its stored
            // name.
            var referencedHub = subject.ReferencedHub;
            if (referencedHub != null)
            {
                DataHub result;

                // This the ControlPoint has an (output) pin as origin - always propagate renaming there
                if (referencedHub is Pin pin)
                {
                    // Copies the old pin's type annotation, value, visibility and attributes onto
                    // the pin obtained for the new name.
                    result = referencedHub.ParentPatch
                        .GetOrAddPin(value, pin.IsInput)
                        .WithTypeAnnotation(pin.TypeAnnotation)
                        .WithValue(pin.Value)
                        .WithVisibility(pin.Visibility)
                        .WithAttributes(pin.Attributes);
                }
                else
                {
                    // otherwise add a new control point
                    result = referencedHub.ParentNode.GetOrAddControlPoint(
                        referencedHub.Position + new Point2(20, 0),
                        ((ControlPoint)referencedHub).Alignment,
                        value);
                }

                // Nothing needs rewiring when no hub came back or the very same hub was returned.
                if (result != null && result != referencedHub)
                {
                    // A single proxy means this control point is the only one referencing the hub.
                    if (referencedHub.Proxies.Length == 1 && result.Solution != referencedHub.Solution)
                    {
                        // This means we own the referenced hub and can move it around in context -> we rename it
                        return referencedHub.WithName(value).SelfOrDefinitionOrDocumentPatch.GetNewElement(this);
                    }
                    else if (result.IncomingLinks.Any(l => this.SourcePatch.IsAncestorOf(l.Source, Comparers.ByIdentity)))
                    {
                        // The hub is accessible from the current scope -> we don't touch the old one and create a new one
                        if (result.Proxies.Length > 0)
                            return this;
                    }
                    // In every remaining case this proxy is relinked to the new hub, after being
                    // looked up in the hub's patch.
                    subject = result.SelfOrDefinitionOrDocumentPatch.GetNewElement(this).ConnectProxyToNewHub(result);
                }
                return subject;
            }
            else
            {
                // Plain point: only the stored name changes.
                return subject.WithGreen(Green.WithName(value));
            }
        }

        internal ControlPoint(Compound parent, ControlPoint previous, Internal.ControlPoint green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.ControlPoint Green => base.Green as Internal.ControlPoint;

        public override Rectangle2 Bounds => Green.Bounds;

        /// <summary>
        /// Border points are classified by ControlPointKind, with splicer checked before
        /// accumulator. Inner points are classified by whether they proxy another hub.
        /// </summary>
        public override ElementKind Kind
        {
            get
            {
                if (IsBorderControlPoint)
                {
                    if (IsSplicer)
                        return ElementKind.SplicerControlPoint;

                    if (IsAccumulator)
                        return ElementKind.AccumulatorControlPoint;

                    return ElementKind.BorderControlPoint;
                }

                if (IsProxy)
                    return ElementKind.ProxyControlPoint;

                return ElementKind.SimpleControlPoint;
            }
        }

        public Alignment Alignment => Green.Alignment;

        public bool IsBorderControlPoint => Alignment != Alignment.Z;

        /// <summary>
        /// Looked up once in the definition's EndPointIds, and false when there is no parent
        /// definition.
        /// </summary>
        public bool IsEndPoint => _isEndPoint ?? (_isEndPoint = ParentDefinition?.SinglePatch.EndPointIds.Contains(Identity) == true).Value;

        public bool IsLinkPoint => Alignment == Alignment.Z && !IsEndPoint;

        /// <summary>
        /// Kind is SimpleControlPoint only for an inner non-proxy point, so this is an end point
        /// that is neither on a border nor a proxy.
        /// </summary>
        public bool IsTempLinkEndPoint => IsEndPoint && Kind == ElementKind.SimpleControlPoint;

        public bool IsSplicer => ControlPointKind == ControlPointKind.Splicer;

        public bool IsAccumulator => ControlPointKind == ControlPointKind.Accumulator;

        /// <summary>
        /// Derived from the alignment, from whether a feedback link exists and from whether the
        /// parent node supports splicers.
        /// </summary>
        public ControlPointKind ControlPointKind => Alignment.GetControlPointKind(HasFeedbackLink, ParentNode.SupportedBorderControlPoints.HasFlagFast(ControlPointKind.Splicer));

        public override bool IsSynchronous => true;

        public override bool IsConnected => true;

        public bool IsProxy => _isProxy ?? (_isProxy = GetIsProxy()).Value;

        /// <summary>
        /// Only inner (Z) points can be proxies, and they are one exactly when the definition's
        /// ProxyMap has an entry for this identity.
        /// </summary>
        private bool GetIsProxy()
        {
            if (!IsBorderControlPoint)
            {
                var singlePatch = ParentDefinition?.SinglePatch;
                if (singlePatch != null)
                {
                    return singlePatch.ProxyMap.ContainsKey(Identity);
                }
            }
            return false;
        }

        /// <summary>
        /// GetName is evaluated once and cached in _name; a null result is not kept, so it is
        /// recomputed on the next access.
        /// </summary>
        public override string Name => _name ?? InterlockedHelper.CacheNoLock(ref _name, GetName);

        /// <summary>
        /// A top border point acts as a source inside the node's own patch, while every other
        /// alignment acts as a source in the containing patch.
        /// </summary>
        public override Patch SourcePatch => Alignment != Alignment.Top ? ParentPatch : ParentNode.SinglePatch;

        /// <summary>
        /// Inner and top points are sinks in the containing patch, and left, right and bottom
        /// points are sinks in the node's own patch.
        /// </summary>
        public override Patch SinkPatch => Alignment == Alignment.Z || Alignment == Alignment.Top ? ParentPatch : ParentNode.SinglePatch;

        /// <summary>
        /// A proxy shows its referenced hub's annotation and falls back to its own only when that
        /// is null.
        /// </summary>
        public override ITypeSymbolReference TypeAnnotation => ReferencedHub?.TypeAnnotation ?? Green.TypeAnnotation;

        /// <summary>
        /// Only a proxy has a value; any other point yields null.
        /// </summary>
        public override CompileTimeValue Value => ReferencedHub?.Value;

        public bool HasFeedbackLink => Links.Any(c => c.IsFeedback);

        public override string ToString() => $"{nameof(ControlPoint)}: {this.Position}";

        /// <summary>
        /// Maps this id to a hub id through ProxyMap, then that id to the hub through DataHubMap.
        /// Yields null for non-proxies or when there is no definition.
        /// </summary>
        public DataHub ReferencedHub
        {
            get => InterlockedHelper.CacheNoLock(ref _referencedHub, () =>
            {
                if (IsProxy)
                {
                    var singlePatch = ParentDefinition?.SinglePatch;
                    if (singlePatch != null)
                    {
                        var referencedHubId = singlePatch.ProxyMap.ValueOrDefault(Identity);
                        return singlePatch.DataHubMap.ValueOrDefault(referencedHubId);
                    }
                }

                return null;
            });
        }

        /// <summary>
        /// Also reports a change when the referenced hub changed, because name, type and value are
        /// read from it.
        /// </summary>
        public override bool ChangedSince(Element oldValue)
        {
            if (base.ChangedSince(oldValue))
                return true;

            var oldCP = oldValue as ControlPoint;
            if (oldCP != null)
            {
                var referencedHub = ReferencedHub;
                if (referencedHub != null && referencedHub.ChangedSince(oldCP.ReferencedHub))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An explicit change also records the bounds as explicit bounds, while a non-explicit one
        /// only updates the current bounds.
        /// </summary>
        public ControlPoint WithBounds(Rectangle2 value, bool @explicit)
        {
            if (!@explicit)
                return this.WithGreen(Green.WithBounds(value));

            return this.WithGreen(Green.WithBounds(value).WithExplicitBounds(value));
        }

        public ControlPoint WithPosition(Point2 value, bool @explicit = true)
            => WithBounds(new Rectangle2(value, Size), @explicit);

        public ControlPoint WithSize(Size2 value) => WithBounds(new Rectangle2(Position, value), true);

        Element IPositionAndSizeable.WithPosition(Point2 value)
            => WithPosition(value, true);

        Element IPositionAndSizeable.WithSize(Size2 value) => WithSize(value);

        public ControlPoint WithAlignment(Alignment value) => this.WithGreen(Green.WithAlignment(value));
        public ControlPoint WithComment(string value) => this.WithGreen(Green.WithComment(value));

        /// <summary>
        /// For a proxy the annotation goes to the referenced hub, and this point is looked up again
        /// from that hub's parent node. Otherwise it is stored on the point itself.
        /// </summary>
        public ControlPoint WithTypeAnnotation(ITypeSymbolReference value)
        {
            if (ReferencedHub != null)
                return ReferencedHub.WithTypeAnnotation(value).ParentNode.GetNewElement(this);

            return this.WithGreen(Green.WithTypeAnnotation(value));
        }

        /// <summary>
        /// A non-proxy has no value of its own, so it comes back unchanged.
        /// </summary>
        public ControlPoint WithValue(CompileTimeValue value)
        {
            if (ReferencedHub != null)
                return ReferencedHub.WithValue(value).ParentNode.GetNewElement(this);

            return this;
        }

        /// <summary>
        /// Top becomes an input pin and left, right or bottom become output pins. Any other
        /// alignment, Z included, throws NotSupportedException.
        /// </summary>
        public Pin ToPin()
        {
            var kind = Alignment switch
            {
                Alignment.Top => ElementKind.InputPin,
                Alignment.Left or Alignment.Right or Alignment.Bottom => ElementKind.OutputPin,
                _ => throw new NotSupportedException(),
            };
            // The pin keeps this point's name, type annotation and bounds and is created under the
            // same parent.
            return (Pin)Green.ToPin(Name, kind, new ImmutableObjectGraph.Optional<ITypeSymbolReference>(TypeAnnotation), bounds: Bounds).CreateRed(Parent, null, inBatchUpdate);
        }

        /// <summary>
        /// Returns all links where this control point is the destination.
        /// </summary>
        public override IEnumerable<Link> IncomingLinks => Links.Where(l => l.Green.Ids.Skip(1).Contains((uint)Identity));

        /// <summary>
        /// Returns all links where this control point is the source.
        /// </summary>
        public override IEnumerable<Link> OutgoingLinks => Links.Where(l => l.Green.Ids.SkipLast(1).Contains((uint)Identity));

        /// <summary>
        /// An inner point must have at least one link. Its reference links must connect to a source
        /// or sink whose parent node is an ancestor of this point. Base errors are appended
        /// afterwards.
        /// </summary>
        protected override IEnumerable<ModelError> GetAllModelErrors()
        {
            if (this.Alignment == Alignment.Z)
            {
                if (Links.Length <= 0)
                {
                    yield return new ModelError(ModelErrorKind.Error, this, "Control point with no link");
                }
            }

            if (this.Alignment == Alignment.Z)
            {
                var incomingLink = IncomingLinks.FirstOrDefault(l => l.IsReference);
                if (incomingLink != null)
                {
                    var source = incomingLink.Source;
                    if (source != null)
                    {
                        if (!source.ParentNode.IsAncestorOf(this, Comparers.ByIdentity))
                        {
                            yield return new ModelError(ModelErrorKind.Error, this, "Referencing a source that is not in context.");
                        }
                    }
                }

                var outgoingLink = OutgoingLinks.FirstOrDefault(l => l.IsReference);
                if (outgoingLink != null)
                {
                    var sink = outgoingLink.Sink;
                    if (sink != null)
                    {
                        if (!sink.ParentNode.IsAncestorOf(this, Comparers.ByIdentity))
                        {
                            yield return new ModelError(ModelErrorKind.Error, this, "Referencing a sink that is not in context.");
                        }
                    }
                }
            }

            foreach (var error in base.GetAllModelErrors())
                yield return error;
        }

        protected override DataHub _WithTypeAnnotation(ITypeSymbolReference value) => WithTypeAnnotation(value);

        protected override DataHub _WithValue(CompileTimeValue value) => WithValue(value);

        public override bool CanBeSink(Patch context)
        {
            // Proxies of pins or bottom control points of processes are valid sinks
            if (IsProxy)
                return ReferencedHubCanBeSink(context);

            return base.CanBeSink(context);
        }

        /// <summary>
        /// A pin decides by its own rule, and a referenced control point qualifies only when it is
        /// bottom-aligned. Any other hub falls back to the base scope check.
        /// </summary>
        private bool ReferencedHubCanBeSink(Patch context)
        {
            if (ReferencedHub is Pin pin)
                return pin.CanBeSink(context);

            if (ReferencedHub is ControlPoint controlPoint)
                return controlPoint.Alignment == Alignment.Bottom;

            return base.CanBeSink(context);
        }

        /// <summary>
        /// Left, right and bottom points must pass the base check, and their parent must not be an
        /// ancestor of the context's master patch or of the context itself. Other alignments defer
        /// to the referenced hub when there is one.
        /// </summary>
        public override bool CanBeSource(Patch context)
        {
            switch (Alignment)
            {
                case Alignment.Left:
                case Alignment.Right:
                case Alignment.Bottom:
                    return base.CanBeSource(context) && !Parent.IsAncestorOf(context.MasterPatch ?? context, Comparers.ByIdentity);
                default:
                    return ReferencedHub?.CanBeSource(context) ?? base.CanBeSource(context);
            }
        }

        public override bool CanBeSink(DataHub source) => CanBeSink(source.SourcePatch);

        /// <summary>
        /// Same split as the patch overload, but the ancestor test runs against the sink hub, and
        /// other alignments are checked against the sink's SinkPatch.
        /// </summary>
        public override bool CanBeSource(DataHub sink)
        {
            switch (Alignment)
            {
                case Alignment.Left:
                case Alignment.Right:
                case Alignment.Bottom:
                    return base.CanBeSource(sink) && !Parent.IsAncestorOf(sink, Comparers.ByIdentity);
                default:
                    return CanBeSource(sink.SinkPatch);
            }
        }

        /// <summary>
        /// A border point with a blank stored name and a feedback link takes the name of the parent
        /// node's control point group tied to that link. Inner points take the referenced hub's
        /// name, so a non-proxy inner point has a null Name.
        /// </summary>
        private string GetName()
        {
            if (IsBorderControlPoint)
            {
                if (string.IsNullOrWhiteSpace(Green.Name))
                {
                    var feedbackLink = Links.FirstOrDefault(l => l.IsFeedback);
                    if (feedbackLink != null)
                    {
                        return ParentNode.ControlPointGroups
                           .FirstOrDefault(t => t.Item2 == feedbackLink)
                           ?.Item1;
                    }
                }

                return Green.Name;
            }

            return this.ReferencedHub?.Name;
        }

        internal override string DebugName
        {
            get
            {
                var s = base.DebugName;
                if (IsBorderControlPoint && ParentNode != null)
                    s = "Border" + s;
                return s + @" '" + Name + "'";
            }
        }

        /// <summary>
        /// The IDataHub view returns the raw stored name, unlike Name, which may come from a
        /// referenced hub or a feedback group.
        /// </summary>
        string IDataHub.Name => Green.Name;

        /// <summary>
        /// Fixed offsets reported through IHasXOffset and IHasYOffset.
        /// </summary>
        public int XOffset => 2;

        public int YOffset => 9;
    }
}
