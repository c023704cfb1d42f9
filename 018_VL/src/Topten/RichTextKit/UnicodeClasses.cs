/*
 * Loads the word-boundary class table once, from an embedded resource in the static constructor,
 * then answers each code-point lookup by casting the stored trie value.
 */
namespace Topten.RichTextKit
{
    internal static class UnicodeClasses
    {
        private static UnicodeTrie _boundaryTrie;
        static UnicodeClasses()
        {
            _boundaryTrie = new UnicodeTrie(typeof(TextBlock).Assembly.GetManifestResourceStream("Topten.RichTextKit.Resources.WordBoundaryClasses.trie"));
        }

		public static WordBoundaryClass BoundaryGroup(int codePoint)
		{
			return (WordBoundaryClass)_boundaryTrie.Get(codePoint);
		}
    }
}
