using System.Drawing;
using VL.Lang.View;
using VL.Model;

namespace VL.Core.View
{
    public interface IConnectable
    {
        public bool CommittingToConnection { set; }

        public bool AwaitingConnection { set; }

        public bool ForceAwaitingConnection { set; }

        public bool HoveredAsSink(PointF worldLocation);

        /// <summary>
        /// Hovering the element as a sink starts the link upward; otherwise it starts downward.
        /// </summary>
        public TempLinkDirection GetStartingLinkDirection(PointF worldLocation)
        {
            return HoveredAsSink(worldLocation) ? TempLinkDirection.Up : TempLinkDirection.Down;
        }

        public DataHub DataHub { get; }

        /// <summary>
        /// asSource chooses which anchor to use, the one for outgoing links or the one for incoming
        /// links.
        /// </summary>
        public PointF GetLinkAnchorPosition(bool asSource);

        public PointF Center { get; }

        public bool IsSink { get; }

        public bool IsSource { get; }
    }
}
