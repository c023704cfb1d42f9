using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.PublicAPI
{
    internal class NodeInfo : CommonStaticInfos, INodeInfo
    {
        /// <summary>
        /// Defaults to an empty sequence rather than null, so callers can enumerate it without a
        /// null check.
        /// </summary>
        public IEnumerable<string> Smells { get; set; } = Enumerable.Empty<string>();
        /// <summary>
        /// Name, Category, SymbolSource and PackageOfNodeDefinition stay null until assigned after
        /// construction.
        /// </summary>
        public NodeInfo(PreCompilation compilation)
            :base(compilation)
        {
        }
               
        /// <summary>
        /// Full name of the underlying node.
        /// </summary>
        public NameAndVersion Name { get; set; }
        
        /// <summary>
        /// Category of the underlying node.
        /// </summary>
        public string Category { get; set; }
        
        /// <summary>
        /// Source of the symbol (e.g. where the symbols was obtained from).
        /// </summary>
        public string SymbolSource { get; set; }
        
        /// <summary>
        /// The package that contains the node definition, 
        /// or <see langword="null"/> if the symbol does not come from a package.
        /// </summary>
        public PackageDescription PackageOfNodeDefinition { get; set; }
        
        /// <summary>
        /// Every node info reports the fixed label "Node", whatever the node's kind or category.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return "Node";
            }
        }
    }
}
