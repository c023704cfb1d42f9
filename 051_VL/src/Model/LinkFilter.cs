namespace VL.Model
{
    /// <summary>
    /// Filter definition to be used when querying a surrounding document for links
    /// </summary>
    public enum LinkFilter
    {
        ///<summary>Any link in an optionally selected sheet.</summary>
        Any = 0,

        /// <summary>Visible links between arbitrarily selected elements.</summary>
        Between = 1,

        /// <summary>Visible incoming links to an arbitrarily selected element.</summary>
        Incoming = 2,

        /// <summary>Visible outgoing links from an arbitrarily selected element.</summary>
        Outgoing = 3,

        /// <summary>Visible links surrounding exactly one arbitrarily selected element.</summary>
        Surrounding = 4,

        /// <summary>The editor's name of Between: links within the (deeply expanded) selection.</summary>
        Deep = Between
    }
}
