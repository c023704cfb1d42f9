using VL.Lib.Primitive;

namespace VL.Lang.Symbols
{
    static class ThisNodeExtensions
    {
        /// <summary>
        /// Whether the definition is the "This" node (or an instance of it), which hands out the
        /// instance of the patch it is placed in.
        /// </summary>
        public static bool IsThisNode(this INodeDefinitionSymbol definition)
        {
            return definition is ThisNode || definition.UninstantiateAndUnspecialize() is ThisNode;
        }
    }
}
