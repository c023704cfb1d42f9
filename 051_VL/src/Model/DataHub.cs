/*
 * Base for elements that carry data along links, such as control points and pins. Renaming, type
 * annotation and value changes are routed through abstract _With* methods that each subclass
 * implements. Links, proxies and the proxy are looked up lazily from the definition's single patch
 * and cached per instance. The default source and sink checks compare SourcePatch and SinkPatch
 * against the ancestry of a context patch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ImmutableObjectGraph;
using VL.Lang;

namespace VL.Model
{
    public abstract class DataHub : Element
        , IRenameable<DataHub>
        , INamed
        , IDataHub
        , ITypeAnnotatable<DataHub>
    {
        /// <summary>
        /// Caches, where a default array or an undefined Optional means not computed yet.
        /// </summary>
        private ImmutableArray<Link> _links;
        private ImmutableArray<ControlPoint> _proxies;
        private Optional<ControlPoint> _proxy;

        protected abstract DataHub _WithName(string value);

        public DataHub WithName(string value) => _WithName(value);

        internal DataHub(Compound parent, DataHub previous, Internal.DataHub green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.DataHub Green => base.Green as Internal.DataHub;

        public new DataHubId Identity => (DataHubId)base.Identity;

        public abstract string Name { get; }

        /// <summary>
        /// Taken from the definition's single patch if there is one, else from the parent patch.
        /// Empty when neither exists or the hub has no entry in LinkMap.
        /// </summary>
        public ImmutableArray<Link> Links => InterlockedHelper.CacheArrayNoLock(ref _links, () =>
        {
            var patch = ParentDefinition?.SinglePatch ?? ParentPatch;
            if (patch != null)
                return patch.LinkMap.ValueOrDefault(Identity, ImmutableArray<Link>.Empty);

            return ImmutableArray<Link>.Empty;
        });

        /// <summary>
        /// The control points at the other end of this hub's reference links.
        /// </summary>
        public ImmutableArray<ControlPoint> Proxies
        {
            get
            {
                if (_proxies.IsDefault)
                    return InterlockedHelper.Init(ref _proxies, Links
                        .Where(l => l.IsReference)
                        .Select(l => l.OtherEnd(this))
                        .OfType<ControlPoint>());
                return _proxies;
            }
        }

        /// <summary>
        /// Resolves the hub that ProxyMap assigns to this hub's id and returns it only if it is a
        /// control point; otherwise null.
        /// </summary>
        public ControlPoint Proxy => InterlockedHelper.CacheNoLock(ref _proxy,
            () =>
            {
                var singlePatch = ParentDefinition?.SinglePatch;
                if (singlePatch != null && singlePatch.ProxyMap.TryGetValue(Identity, out var referencedHubId))
                    return singlePatch.DataHubMap.ValueOrDefault(referencedHubId) as ControlPoint;
                return null;
            });

        public abstract ITypeSymbolReference TypeAnnotation { get; }

        public abstract CompileTimeValue Value { get; }

        /// <summary>
        /// Returns all links where this hub is the destination.
        /// </summary>
        public virtual IEnumerable<Link> IncomingLinks => Links.Where(c => c.SinkId == Identity);

        /// <summary>
        /// Returns all links where this hub is the source.
        /// </summary>
        public virtual IEnumerable<Link> OutgoingLinks => Links.Where(c => c.SourceId == Identity);

        public abstract bool IsConnected { get; }

        public Point2 Position => Bounds.Position;

        public Size2 Size => Bounds.Size;

        public string Comment => Green.Comment;

        public abstract Rectangle2 Bounds { get; }

        public abstract bool IsSynchronous { get; }

        public abstract Patch SourcePatch { get; }

        public abstract Patch SinkPatch { get; }

        public virtual bool CanBeSink(DataHub source) => CanBeSink(source.SourcePatch);

        public virtual bool CanBeSource(DataHub sink) => CanBeSource(sink.SinkPatch);

        /// <summary>
        /// A sink needs a non-document context whose master patch (or the context itself) is an
        /// ancestor of, or equal to, SinkPatch within the definition.
        /// </summary>
        public virtual bool CanBeSink(Patch context) => !context.IsDocumentPatch && (context.MasterPatch ?? context).IsAncestorOfOrEqualToInsideDefinition(SinkPatch, Comparers.ByIdentity);
        /// <summary>
        /// A source is valid when its SourcePatch encloses or equals the context's master patch, or
        /// the context when it has none.
        /// </summary>
        public virtual bool CanBeSource(Patch context) => SourcePatch.IsAncestorOfOrEqualToInsideDefinition(context.MasterPatch ?? context, Comparers.ByIdentity);

        public DataHub WithTypeAnnotation(ITypeSymbolReference value) => _WithTypeAnnotation(value);

        protected abstract DataHub _WithTypeAnnotation(ITypeSymbolReference value);

        public DataHub WithValue(CompileTimeValue value) => _WithValue(value);

        /// <summary>
        /// Wraps a CLR object as a compile-time value, typed by the hub's pin symbol type when
        /// there is one and given a fresh document id, then applies it through _WithValue.
        /// </summary>
        public DataHub WithClrValue(object value)
        {
            var pinSymbol = this.GetSymbol() as VL.Lang.Symbols.IPinSymbol;
            var type = pinSymbol?.Type?.ToClrType();
            var compileTimeValue = CompileTimeValue.From(value, true, Document.GetUniqueId(), type);
            return _WithValue(compileTimeValue);
        }

        protected abstract DataHub _WithValue(CompileTimeValue value);
    }
}
