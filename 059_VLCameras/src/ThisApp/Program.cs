/*
 * Entry point that builds a Windows Forms host around the application type and runs it until the
 * host returns.
 */
using System;

namespace ThisApp
{
    sealed class Program
    {
        [STAThread]
        public static void Main()
        {
            // The host gets two delegates: one builds the application from a node context, the
            // other runs one step on it.
            using var host = new VL.App.WindowsForms.WindowsFormsAppHost<_VL_Cameras_.Editors.VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5>(
                c => _VL_Cameras_.Editors.VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5.Create(c),
                s => _VL_Cameras_.Editors.VL_CamerasApplication_KufR6HoJJ0tMFJWFmyb2N5.__RunVL_CamerasApplication(s));
            host.Run();
        }
    }
}
