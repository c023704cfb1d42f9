/*
 * Pairs a search result kind with an untyped payload object.
 */
using System;

namespace VL.Lang.View.PatchEditor.Finder
{
    public class SearchResult
    {
        public SearchResultType Type;
        public object Data;
    }
}
