// Stand-in for Topten.RichTextKit (package not served): the word boundary class of a code point,
// as stored in Resources/WordBoundaryClasses.trie (made by Resources/make_trie.py).
namespace Topten.RichTextKit
{
    public enum WordBoundaryClass
    {
        Ignore,
        Space,
        AlphaDigit,
        Punctuation,
    }
}
