/*
 * Runs a Windows Forms host that creates the application object from a context and calls Update on
 * it.
 */
using System;
using VL.App.WindowsForms;
using VL.Core;

sealed class Program
{
    [STAThread]
    public static void Main()
    {
        using (var h = new WindowsFormsAppHost(c => _VL_G3_.Main.VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD.Create(c), s => ((_VL_G3_.Main.VL_G3Application_LjdgQmUwAmZNcXPMuMr0uD)s).Update()))
            h.Run();
    }
}
