/*
 * Info object for links, built from a PreCompilation, whose element name is always "Link".
 */
using VL.Lang.Symbols;

namespace VL.Lang.PublicAPI
{
    internal class LinkInfo : CommonStaticInfos, ILinkInfo
    {
        public LinkInfo(PreCompilation compilation)
            :base(compilation)
        {
        }

        /// <summary>
        /// A fixed label; it does not depend on the underlying element's kind.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return "Link";
            }
        }
    }
}
