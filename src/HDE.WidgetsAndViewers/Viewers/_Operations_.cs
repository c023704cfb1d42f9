using System;
using VL.Core;
using VL.UI;

namespace _HDE_WidgetsAndViewers_.HDE.Viewers
{
    public static class _Operations_
    {
        /// <summary>Registers a value viewer for T (typed and untyped) with the factory; hands the factory on.</summary>
        public static void RegisterViewer<T>(IVLFactory Factory, Func<IValueViewer<T>> Create, out IVLFactory Output)
        {
            Output = Factory.RegisterViewer(Create);
        }
    }
}
