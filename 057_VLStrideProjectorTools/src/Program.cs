using System;
using VL.App.WindowsForms;
using VL.Core;

sealed class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    public static void Main()
    {
        // The host takes two callbacks: one builds the application from the node context, the
        // other runs Update on each frame, casting the state back to ProjectorToolsApplication.
        using (var h = new WindowsFormsAppHost(c => global::_VL_Stride_ProjectorTools_.ProjectorToolsApplication.Create(c), s => ((global::_VL_Stride_ProjectorTools_.ProjectorToolsApplication)s).Update()))
        {
            h.Run();
        }
    }
}
