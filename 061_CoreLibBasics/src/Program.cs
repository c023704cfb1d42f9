/*
 * Hands the host one function that creates the application and one that runs it, then runs the
 * host and disposes it afterwards.
 */
using System;

#pragma warning disable CS1591

internal sealed class Program
{
    /// <summary>
    /// Windows Forms needs the main thread to be a single-threaded apartment.
    /// </summary>
    [STAThread]
    public static void Main()
    {
        using (var host = new VL.App.WindowsForms.WindowsFormsAppHost<_VL_CoreLib_.VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF>(_ => _VL_CoreLib_.VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF.Create(_), _ => _VL_CoreLib_.VL_CoreLibApplication_HOXmgyFb22hNHgiGpPvAIF.__RunVL_CoreLibApplication(_)))
        {
            host.Run();
        }
    }
}
