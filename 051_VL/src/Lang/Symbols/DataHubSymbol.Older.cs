/*
 * Base for symbols that data flows into and out of. It keeps one Connections list of links in both
 * directions and splits it by which end of each link points at this hub. Subclasses decide whether
 * the hub can act as a sink or a source, and with which types.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    public abstract class DataHubSymbol : NamedSymbol, IDataHubSymbol
    {
        public List<ILinkSymbol> Connections { get; set; } = new List<ILinkSymbol>();

        public DataHubSymbol(ElementKind kind, ISymbol parent, NameAndVersion name) : base(kind, parent, name)
        {
        }

        public IEnumerable<ILinkSymbol> IncomingLinks
        {
            // The filter runs on every enumeration, so links added to Connections later show up. A
            // link whose sink and source are both this hub appears among both incoming and
            // outgoing links.
            get { return Connections.Where(l => l.DataSink == this); }
        }

        public IEnumerable<ILinkSymbol> OutgoingLinks
        {
            get { return Connections.Where(l => l.DataSource == this); }
        }

        public IPatchSymbol SinkPatch { get; set; }

        public IPatchSymbol SourcePatch { get; set; }

        public abstract bool CanBeSink { get; }
        public abstract bool CanBeSource { get; }
        public abstract bool IsSynchronous { get; }
        public abstract ITypeSymbol SinkType { get; }
        public abstract ITypeSymbol SourceType { get; }

        public IEnumerable<IDataHubSymbol> GetUpstreamDataHubs_Private(IPatchSymbol moment) => PatchAndDataflowHelpers.GetUpstreamDataHubs_Default(this, moment);
    }
}
