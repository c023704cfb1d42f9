using System;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// Which widget an editor uses for a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class WidgetTypeAttribute : Attribute
    {
        public WidgetTypeAttribute(WidgetType widgetType)
        {
            WidgetType = widgetType;
        }

        public WidgetType WidgetType { get; }
    }
}
