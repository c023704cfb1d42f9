/*
 * A Link is a connection through an ordered list of data hub ids, where the first id is the source
 * and the last is the sink. The ids live in the immutable green node. The link resolves them to
 * DataHub objects through the parent patch's DataHubMap and caches the results on the instance.
 * Validation reports unresolved hubs, fewer than two hubs, and, for non-reference links, ends that
 * cannot connect in that direction. With methods return new links through WithGreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model.Internal;

namespace VL.Model
{
    public sealed class Link : Element, ILink, IElement
    {
        ImmutableArray<DataHub> _controlPoints;
        DataHub _source;
        DataHub _sink;
        
        internal Link(Compound parent, Link previous, VL.Model.Internal.Link green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }
        
        internal new VL.Model.Internal.Link Green => (VL.Model.Internal.Link)base.Green;

        /// <summary>
        /// The lookup runs lazily. Because ??= only stores a non-null value, an unresolved end is
        /// looked up again on each access.
        /// </summary>
        public DataHub Source => _source ??= ParentPatch.DataHubMap.ValueOrDefault(SourceId, default);
        public DataHub Sink => _sink ??= ParentPatch.DataHubMap.ValueOrDefault(SinkId, default);

        /// <summary>
        /// When there are no ids, both ends read the default id.
        /// </summary>
        public DataHubId SourceId => (DataHubId)Green.Ids.FirstOrDefault();
        public DataHubId SinkId => (DataHubId)Green.Ids.LastOrDefault();
        
        public bool IsReference => Green.IsHidden;
        
        public bool IsFeedback => Green.IsFeedback;

        public override string ToString() => $"{nameof(Link)}: {Source} -> {Sink}";

        public ImmutableArray<DataHub> DataHubs
        {
            get
            {
                // The hub array is built once per instance from GetDataHubs, with the id count
                // passed to the cache helper.
                return InterlockedHelper.CacheNoLock(ref _controlPoints, GetDataHubs, () => Green.Ids.Length);
            }
        }

        public IEnumerable<DataHubId> DataHubIds => Green.Ids.Select(id => (DataHubId)id);

        IEnumerable<DataHub> GetDataHubs()
        {
            var dataHubMap = ParentPatch.DataHubMap;
            // Ids that are missing from the map give null entries, not exceptions.
            // GetAllModelErrors reports these.
            return Green.Ids.Select((id) => dataHubMap.ValueOrDefault((DataHubId)id));
        }

        public Patch ContainingPatch
        {
            get
            {
                // Favor parent from source
                if (Source?.Parent is Patch p1)
                    return p1;
                else if (Sink?.Parent is Patch p2)
                    return p2;
                else
                    return ParentPatch;
            }
        }

        public Link WithDataHubs(IEnumerable<DataHub> controlPoints) => WithDataHubIds(controlPoints.Select(p => p.Identity));
        
        public Link WithDataHubIds(IEnumerable<DataHubId> ids) => this.WithGreen(Green.WithIds(ids.Select(id => (uint)id)));

        public Link WithIsHidden(bool value) => this.WithGreen(Green.With(isHidden: value));

        public Link WithIsFeedback(bool value) => this.WithGreen(Green.With(isFeedback: value));

        /// <summary>
        /// Only a match with the source id returns the sink. Any other hub, including the sink
        /// itself, returns the source.
        /// </summary>
        public DataHub OtherEnd(DataHub hub) => SourceId == hub.Identity ? Sink : Source;

        public override bool ChangedSince(Element oldValue)
            => base.ChangedSince(oldValue) || !DataHubs.SequenceEqual(((Link)oldValue).DataHubs, Comparers.ByValueAndParentIfPin);

        protected override IEnumerable<ModelError> GetAllModelErrors()
        {
            var i = 0;
            foreach (var p in DataHubs)
            {
                // The first unresolved hub ends validation. For example, with ids [5, 9] and hub 9
                // missing, a single error is raised for the element with id 9.
                if (p is null)
                {
                    yield return new ModelError(ModelErrorKind.InvalidLink, Root.GetDescendent((ElementId)Green.Ids[i]), $" hub {Green.Ids[i]}");
                    yield break;
                }
                i += 1;
            }
            // A link needs at least a source and a sink. With one hub or none, it is invalid.
            if (DataHubs.Length < 2)
            {
                yield return new ModelError(ModelErrorKind.InvalidLink, this);
                yield break;
            }

            // Reference links skip the direction check. The other links need the source to accept
            // the sink as a target and the sink to accept the source.
            if (!IsReference)
            {
                if (Source is not null && Sink is not null && (!Source.CanBeSource(Sink) || !Sink.CanBeSink(Source)))
                {
                    yield return new ModelError(ModelErrorKind.InvalidLink, this);
                }
            }
        }

        internal override string DebugName
        {
            get
            {
                var sourceName = "null";
                var sinkName = "null";
                var source = DataHubs.FirstOrDefault();
                var sink = DataHubs.LastOrDefault();
                if (source != null)
                    sourceName = source.DebugName;
                if (sink != null)
                    sinkName = sink.DebugName;
                return "Link from: " + sourceName + " to: " + sinkName;
            }
        }
    }
}
