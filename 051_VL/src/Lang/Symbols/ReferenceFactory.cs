using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public static class ReferenceFactory
    {
        /// <summary>
        /// Kind stays AnyNode; the category becomes a second, container choice.
        /// </summary>
        public static NodeReference Node(string name, string category, string version = null)
        {
            var node = new NodeReference(name, version);
            node.AddChoice(new CategoryReference(category));
            return node;
        }

        public static NodeReference Node(string name, IEnumerable<string> categories, string version = null)
        {
            var node = new NodeReference(name, version);
            // Each category becomes its own container choice, and Matches needs all of them to
            // contain the node.
            node.AddChoices(categories.Select(c => new CategoryReference(c)));
            return node;
        }

        public static TypeReference<ConcreteType> Type(string name)
        {
            return new TypeReference<ConcreteType>(name);
        }
    }
}
