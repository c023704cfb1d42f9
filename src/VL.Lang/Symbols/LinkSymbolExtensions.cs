namespace VL.Lang.Symbols
{
    public static class LinkSymbolExtensions
    {
        /// <summary>
        /// True if the link lies outside the given moment (sub patch): on the top level of its patch (no moment uses
        /// it) or in a moment that holds the given one. A pad read there can run before the moment writes it.
        /// </summary>
        public static bool IsOnOuterMoment(this ILinkSymbol link, IPatchSymbol moment)
        {
            var linkMoment = PatchedPadSymbol.GetScopeForLink(link);
            if (linkMoment == null)
                return true;
            return !ReferenceEquals(linkMoment, moment) && linkMoment.IsAncestorOf(moment);
        }
    }
}
