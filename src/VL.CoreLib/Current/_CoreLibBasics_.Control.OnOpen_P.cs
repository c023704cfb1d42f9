using VL.Core;

namespace _CoreLibBasics_.Control
{
    /// <summary>OnOpen: true on the node's first update (and whenever Simulate is set).</summary>
    public sealed class OnOpen_P
    {
        bool opened;

        public static OnOpen_P Create(NodeContext Node_Context) => new OnOpen_P();

        public static OnOpen_P CreateDefault() => new OnOpen_P();

        public OnOpen_P Update(bool Simulate, out bool Bang)
        {
            Bang = !opened || Simulate;
            opened = true;
            return this;
        }
    }
}
