/*
 * Entry point: hosts the application in a Windows Forms host, runs it, then disposes the host.
 */
using System;
using VL.App.WindowsForms;
using _FENROLIO_Raw_.FENROLIO.Raw;
using static _FENROLIO_Raw_.FENROLIO.Raw.FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg;

sealed class Program {
    /// <summary>
    /// Windows Forms needs a single-threaded apartment thread.
    /// </summary>
    [STAThread]
    public static void Main()
    {
        using (var app = new WindowsFormsAppHost<FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg>(c => FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg.Create(c), s => __RunFENROLIO_RawApplication(s)))
        {
            app.Run();
        }
    }
}
