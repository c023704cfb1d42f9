namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets.IWidget
{
    public static class _Operations_
    {
        /// <summary>The widget a view shows before it gets its model: an empty widget.</summary>
        public static global::VL.UI.IWidget CreateDefault() => EmptyWidget_R.CreateDefault();
    }
}
