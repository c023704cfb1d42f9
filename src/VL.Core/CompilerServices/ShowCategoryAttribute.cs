using System;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Whether the node browser shows the category in front of the node's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class ShowCategoryAttribute : Attribute
    {
        public ShowCategoryAttribute() : this(true)
        {
        }

        public ShowCategoryAttribute(bool showCategory)
        {
            ShowCategory = showCategory;
        }

        public bool ShowCategory { get; private set; }

        public bool Visibility { get => ShowCategory; set => ShowCategory = value; }
    }
}
