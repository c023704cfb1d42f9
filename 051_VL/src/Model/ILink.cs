namespace VL.Model
{
    /// <summary>
    /// A directed connection from one data hub to another.
    /// </summary>
    public interface ILink : IElement
    {
        /// <summary>
        /// If this link is coming from a reference dependency.
        /// </summary>
        bool IsReference { get; }

        /// <summary>
        /// If this link is targeting a prior data hub.
        /// </summary>
        bool IsFeedback { get; }

        /// <summary>
        /// The id of the data hub this link is coming from.
        /// </summary>
        DataHubId SourceId { get; }

        /// <summary>
        /// The id of the data hub this link is targeting.
        /// </summary>
        DataHubId SinkId { get; }
    }
}
