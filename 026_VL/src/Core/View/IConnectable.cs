/*
 * Contract for a view element that links can start from or end at. It exposes its data hub, center
 * and link anchors and a sink hit test, and it accepts write-only flags for connection feedback.
 */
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

        public TempLinkDirection GetStartingLinkDirection(PointF worldLocation);

        public DataHub DataHub { get; }

        public PointF GetLinkAnchorPosition(bool asSource);

        public PointF Center { get; }

        public bool IsSink { get; }

        public bool IsSource { get; }
    }
}
