using VL.Lib.Reactive;

namespace VL.Core
{
    /// <summary>
    /// A running node with a learn mode (e.g. learning an address from incoming messages) that the editor can switch
    /// through its channel.
    /// </summary>
    public interface IHasLearnMode
    {
        IChannel<bool> LearnMode { get; }
    }
}
