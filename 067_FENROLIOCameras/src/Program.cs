/*
 * Starts the application in a Windows Forms host, giving it Create to build the root instance from
 * a context and the run method to advance it each step.
 */
using System;
using VL.Core;
using VL.App.WindowsForms;
using _FENROLIO_Cameras_;

namespace _FENROLIO_Cameras_
{
    sealed class Program
    {
        [STAThread]
        public static void Main()
        {
            using (var host = new WindowsFormsAppHost<FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q>(c => FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q.Create(c), s => FENROLIO_CamerasApplication_KVIjqz94gQ2NmDir9X372Q.__RunFENROLIO_CamerasApplication(s)))
            {
                host.Run();
            }
        }
    }
}
