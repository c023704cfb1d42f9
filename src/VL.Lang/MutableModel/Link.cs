using VL.Model;

namespace VL.MutableModel
{
    /// <summary>
    /// A link the compiler makes (not backed by a document), e.g. the auto links between a node's pins and the
    /// patch's pins: it joins a source hub to a sink hub.
    /// </summary>
    public class Link : Element, ILink
    {
        public Link(ICompound? parent, IDataHub source, IDataHub sink)
            : base(ElementKind.None, parent)
        {
            Source = source;
            Sink = sink;
        }

        public IDataHub Source { get; }

        public IDataHub Sink { get; }

        public DataHubId SourceId => (DataHubId)Source.Identity;

        public DataHubId SinkId => (DataHubId)Sink.Identity;

        public bool IsReference { get; set; }

        public bool IsFeedback { get; set; }
    }
}
