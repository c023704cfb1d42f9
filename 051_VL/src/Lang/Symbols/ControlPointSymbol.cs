/*
 * Symbols for control points, the data hubs on the border of a region node or inside a patch. The
 * abstract base checks whether the sink type's type variables can be inferred, keeps an
 * IsSynchronous flag that its owner sets, and counts a symbol as unused when its type is invalid.
 * The border variant derives its kind from alignment and links, and swaps inner and outer types
 * and patches depending on whether it sits at the top. The patch variant becomes a proxy when a
 * reference link touches it; a proxy then takes its value, its messages and its unused state from
 * the referenced hub. Several derived flags are cached in nullable fields on first read.
 */
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    abstract class PatchedControlPointSymbol : PatchedDataHubSymbol, IControlPointSymbol
    {
        /// <summary>
        /// Cache, null until first computed.
        /// </summary>
        bool? FTypeParametersCanBeInferred;
        /// <summary>
        /// Stays true unless SetIsSynchronous changes it.
        /// </summary>
        bool FIsSynchronous = true;

        public PatchedControlPointSymbol(PatchedCompoundSymbol parent, IControlPoint controlPoint) : base(parent, controlPoint)
        {
        }

        public new IControlPoint Element => FElement as IControlPoint;

        public Alignment Alignment => Element.Alignment;

        public virtual bool IsSplicer => false;

        public virtual bool IsAccumulator => false;

        public bool HasValidType => TypeParametersCanBeInferred && !SourceType.IsUnused && !SinkType.IsUnused;

        public sealed override bool IsSynchronous => FIsSynchronous;

        /// <summary>
        /// Only accumulators carry a compile-time value from the element.
        /// </summary>
        public override CompileTimeValue Value => IsAccumulator ? Element.Value : null;

        public bool TypeParametersCanBeInferred
        {
            get
            {
                bool GetTypeParametersCanBeInferred()
                {
                    // The set is rented from a pool and handed back in the finally block, even if
                    // gathering the type variables throws.
                    var pool = HashSetPool<ITypeParameterSymbol>.Default;
                    var typeVariables = pool.Rent();

                    try
                    {
                        // Gathers every type variable of the sink type. If there are none, All
                        // returns true, so the type counts as inferable.
                        SinkType.GetAllTypeVars(false, typeVariables);
                        return typeVariables.All(t => !t.IsUnused);
                    }
                    finally
                    {
                        pool.Return(typeVariables);
                    }
                }

                return this.FTypeParametersCanBeInferred ?? (this.FTypeParametersCanBeInferred = GetTypeParametersCanBeInferred()) ?? false;
            }
        }

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            // An inference failure is reported at Internal severity and hides the invalid-type
            // error below.
            if (!TypeParametersCanBeInferred)
                context.Report(NewMessage(Element, MessageSeverity.Internal, "Not all type parameters can be inferred."));
            else if (SourceType.IsUnused || SinkType.IsUnused)
                context.Report(NewMessage(Element, MessageSeverity.Error, "The inferred type is not valid."));
        }

        internal void SetIsSynchronous(bool value)
        {
            FIsSynchronous = value;
        }

        /// <summary>
        /// Combines the base unused state with the type checks.
        /// </summary>
        protected override bool GetIsUnused() => base.GetIsUnused() || !HasValidType;
    }

    sealed class PatchedBorderControlPointSymbol : PatchedControlPointSymbol, IBorderControlPointSymbol
    {
        /// <summary>
        /// Both types are set from outside. When unset, the getters return Dummy.TypeSymbol.
        /// </summary>
        ITypeSymbol FInnerType;
        ITypeSymbol FOuterType;

        public PatchedBorderControlPointSymbol(PatchedNodeSymbol parent, IControlPoint controlPoint) : base(parent, controlPoint)
        {
        }

        public new PatchedNodeSymbol Parent => FParent as PatchedNodeSymbol;

        /// <summary>
        /// The kind is derived from the alignment, whether a feedback link exists, and whether the
        /// parent region supports splicers.
        /// </summary>
        public ControlPointKind ControlPointKind => Element.Alignment.GetControlPointKind(HasFeedbackLink, Parent.SupportedBorderControlPoints.HasFlagFast(ControlPointKind.Splicer));

        public override ElementKind Kind => (ElementKind)ControlPointKind;

        /// <summary>
        /// The other end of the first feedback link, if it is a border control point; otherwise
        /// null.
        /// </summary>
        public IBorderControlPointSymbol CounterPart => PatchAndDataflowHelpers.GetConnections(this).Where(l => l.IsFeedback).Select(l => PatchAndDataflowHelpers.OtherEnd(l, this) as IBorderControlPointSymbol).FirstOrDefault();

        /// <summary>
        /// Border points belong to the patch that contains their region node, not to the region's
        /// inner patch.
        /// </summary>
        public override PatchSymbol ContainingPatch => Parent.Parent;

        public override bool IsSplicer => ControlPointKind == ControlPointKind.Splicer;

        public override bool IsAccumulator => ControlPointKind == ControlPointKind.Accumulator;

        public bool HasFeedbackLink => IncomingLinks.Any(c => c.IsFeedback) || OutgoingLinks.Any(l => l.IsFeedback);

        public bool IsSupported => Parent.SupportedBorderControlPoints.HasFlagFast(ControlPointKind);

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            // Checks run in order: unsupported kind first, then an open source type where the root
            // patch disallows type parameters, then the accumulator rules, which are skipped for
            // nodes whose reference is named "If".
            if (!IsSupported)
                context.Report(NewMessage(Element, MessageSeverity.Error, "Unsupported border control point type."));
            else if (!Parent.RootPatch.AreTypeParametersAllowed && SourceType.IsOpen())
                context.Report(NewMessage(Element, MessageSeverity.Internal, Properties.M.TypeParametersNotAllowedCPWhat, Properties.M.TypeParametersNotAllowedCPWhy, Properties.M.TypeParametersNotAllowedCPHow));
            else if (IsAccumulator && (string)Parent.Element.NodeReference.Name != "If")
            {
                // Rule: accumulators need to be connected' on the next iteration' --> message for unconnected accumulators
                if (Alignment == Alignment.Top && CounterPart != null && !CounterPart.IncomingLinks.Any(l => !l.IsFeedback) && !CounterPart.IsUnused)
                {
                    // A top accumulator warns when its counterpart exists, is in use, and has no
                    // incoming link other than feedback.
                    context.Report(NewMessage(Element, MessageSeverity.Warning, "The output of this accumulator is not connected, therefore the value in the second iteration will always be the default."));
                }
                else if (Alignment == Alignment.Bottom && !IncomingLinks.Any(l => !l.IsFeedback))
                {
                    // A bottom accumulator warns when nothing but feedback feeds it from inside.
                    context.Report(NewMessage(Element, MessageSeverity.Warning, "Unconnected accumulator output. After the first iteration the value will always be the default."));
                }
            }
        }

        /// <summary>
        /// A top point receives from outside and hands the value inward, so its source type is
        /// InnerType and its sink type is OuterType. Any other alignment swaps them.
        /// </summary>
        public override ITypeSymbol SourceType => Alignment != Alignment.Top ? OuterType : InnerType;

        public override ITypeSymbol SinkType => Alignment != Alignment.Top ? InnerType : OuterType;

        /// <summary>
        /// The inner patch is taken as the first of the region's patches, or null when it has none.
        /// </summary>
        public override PatchSymbol SourcePatch => Alignment != Alignment.Top ? Parent.Parent : Parent.Patches.FirstOrDefault();

        public override PatchSymbol SinkPatch => Alignment != Alignment.Top ? Parent.Patches.FirstOrDefault() : Parent.Parent;

        /// <summary>
        /// Only valid for non-root.
        /// </summary>
        public ITypeSymbol InnerType { get => FInnerType ?? Dummy.TypeSymbol; set => FInnerType = value; }

        /// <summary>
        /// Only valid for non-root.
        /// </summary>
        public ITypeSymbol OuterType { get => FOuterType ?? Dummy.TypeSymbol; set => FOuterType = value; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IControlPointSymbol)this);
        }

        /// <summary>
        /// Also counts as unused in the two error cases reported by CollectMessages.
        /// </summary>
        protected override bool GetIsUnused()
        {
            return base.GetIsUnused() 
                || !IsSupported 
                || (!Parent.RootPatch.AreTypeParametersAllowed && SourceType.IsOpen());
        }
    }

    sealed class PatchedPatchControlPointSymbol : PatchedControlPointSymbol
    {
        ITypeSymbol FType;
        /// <summary>
        /// Nullable caches, null until first read.
        /// </summary>
        bool? FIsProxy;
        bool? FReferencedHubIsUpstream;
        IPatchedDataHubSymbol FReferencedHub;

        public PatchedPatchControlPointSymbol(PatchSymbol parent, IControlPoint controlPoint) : base(parent, controlPoint)
        {
        }

        public new PatchSymbol Parent => FParent as PatchSymbol;

        public sealed override PatchSymbol ContainingPatch => Parent;

        public sealed override ElementKind Kind => Element.Kind;

        public sealed override PatchSymbol SourcePatch => Parent;

        public sealed override PatchSymbol SinkPatch => Parent;

        /// <summary>
        /// Proxies have no alignment and are small squares with links on the washer
        /// </summary>
        public bool IsProxy
        {
            get
            {
                // Any reference link, incoming or outgoing, makes this a proxy.
                bool GetIsProxy()
                {
                    // Links on the washer?
                    if (IncomingLinks.Any(l => l.IsReference))
                        return true;

                    if (OutgoingLinks.Any(l => l.IsReference))
                        return true;

                    return false;
                }

                return this.FIsProxy ?? (this.FIsProxy = GetIsProxy()) ?? false;
            }
        }

        public IPatchedDataHubSymbol ReferencedHub
        {
            get
            {
                IPatchedDataHubSymbol Compute()
                {
                    // Prefers the first incoming reference link, then the first outgoing one. A
                    // null result is not cached, so it is looked up again on every read.
                    var link = IncomingLinks.FirstOrDefault(l => l.IsReference) ?? OutgoingLinks.FirstOrDefault(l => l.IsReference);
                    return link != null ? PatchAndDataflowHelpers.OtherEnd(link, this) as IPatchedDataHubSymbol : null;
                }

                return this.FReferencedHub ?? InterlockedHelper.Init(ref this.FReferencedHub, Compute());
            }
        }

        /// <summary>
        /// The hub is upstream when some incoming link has it as its data source.
        /// </summary>
        public bool ReferencedHubIsUpstream => FReferencedHubIsUpstream ?? (FReferencedHubIsUpstream = IncomingLinks.Any(l => l.DataSource == ReferencedHub)) ?? false;

        public ITypeSymbol Type { get => FType ?? Dummy.TypeSymbol; set => FType = value; }

        public override ITypeSymbol SinkType => Type;

        public override ITypeSymbol SourceType => Type;

        internal override void CollectMessages(MessageCollectionContext context)
        {
            base.CollectMessages(context);

            if (IsProxy)
            {
                // Move some messages somewhere else
                if (ReferencedHub is PatchedSymbol s)
                {
                    // A proxy shows the referenced hub's messages under its own id, then returns
                    // early so the alignment check does not run.
                    foreach (var msg in context.GetMessages(s))
                    {
                        context.Report(msg.WithElementId(this.UniqueId));
                    }
                }
                return;
            }
            else
            {
                // We're not yet supporting the reference optons
                if (Alignment != Alignment.None)
                    context.Report(NewMessage(Element, MessageSeverity.Error, "Border control point is not supported outside of a region."));
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IControlPointSymbol)this);
        }

        public bool IsSupported => Alignment == Alignment.None;

        protected override bool GetIsUnused()
        {
            // A proxy whose referenced hub is unused is unused too.
            return base.GetIsUnused() || ((IsProxy  && ReferencedHub.IsUnused) || !IsSupported);
        }

        /// <summary>
        /// Takes the referenced hub's value first, then the base value, which is the accumulator's
        /// value or null.
        /// </summary>
        public override CompileTimeValue Value => ReferencedHub?.Value ?? base.Value;
    }
}
