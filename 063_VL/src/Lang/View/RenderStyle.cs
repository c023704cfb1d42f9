using System.ComponentModel;

namespace VL.Lang.View
{
    /// <summary>
    /// Describes a Node by various attributes.
    /// </summary>
    public enum RenderStyle
    {
        /// <summary>
        /// Show the name
        /// </summary>
        NameCategory,

        /// <summary>
        /// Show the group with method name
        /// </summary>
        Group,

        /// <summary>
        /// Show only the category
        /// </summary>
        Category,

        /// <summary>
        /// Show category with namespace
        /// </summary>
        FullCategory
    }
}
