/*
 * Contract for a view that joins connections: write-only connection-state flags, a world-point
 * sink hover test, and its DataHub.
 */
using System.Drawing;
using VL.Model;

namespace VL.Core.View
{
    public interface IConnectable
    {
        bool CommittingToConnection { set; }
        bool AwaitingConnection { set; }
        bool ForceAwaitingConnection { set; }
        bool HoveredAsSink(PointF worldLocation);
        DataHub DataHub { get; }
    }
}
