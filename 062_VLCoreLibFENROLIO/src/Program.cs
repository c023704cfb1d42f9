using System;
using System.IO;
using VL.App.WindowsForms;
using VL.Core;
using _VL_CoreLib_FENROLIO_;

class Program
{
    [STAThread]
    static void Main()
    {
        // The host builds the application once through Create and then calls Update on that same
        // instance each frame, so the cast in the update callback relies on Create returning a
        // FENROLIOApplication.
        using (var h = new WindowsFormsAppHost(c => FENROLIOApplication.Create(c), s => ((FENROLIOApplication)s).Update()))
        {
            h.Run();
        }
    }

}
