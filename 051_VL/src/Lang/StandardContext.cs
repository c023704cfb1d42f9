using System;
using System.IO;
using System.Windows.Forms;
using VL.Core;
using VL.Model;
using FENROLIO.Utils.Network;

namespace VL.Lang
{
    public abstract class StandardContext : ApplicationContext
    {
        public VLSession Session;

        private string basePath;
        /// <summary>
        /// Computed once and cached. The startup path must contain "fenrolio50"; the result keeps
        /// everything up to and including its last occurrence.
        /// </summary>
        public string BasePath
        {
            get
            {
                if (basePath == null)
                {
                    //hack: we have to go down from our startup path, we assume 
                    //we are in a folder even deeper "...\fenrolio50.exe.config\native"
                    var indexOfFENROLIO50 = Application.StartupPath.LastIndexOf("fenrolio50");
                    // If "fenrolio50" is absent, LastIndexOf gives -1 and Substring(0, 5) cuts off the
                    // first five characters of the startup path instead of failing.
                    basePath = Application.StartupPath.Substring(0, indexOfFENROLIO50 + "fenrolio50".Length);
                }
                return basePath;
            }
        }

        public void Initialize(string startupDoc)
        {
            Session = new VLSession(null);
            var platform = Session.TargetPlatform;

            Network.PrintHostInfo(System.Net.Dns.GetHostName());
            string path;
            // In minimal mode the requested startup document is ignored and the default document
            // is always loaded.
            if (!CommandLineArguments.Instance.Minimal)
                path = Path.Combine(BasePath, startupDoc ?? "callmenames.vl");
            else
                path = Path.Combine(BasePath, "callmenames.vl");
            Session.GetOrAddDocument(path, true, true);
        }

        /// <summary>
        /// The base is disposed before the session, and Session is not null-checked, so disposing
        /// without calling Initialize throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Session.Dispose();
        }

        protected override void OnMainFormClosed(object sender, EventArgs e)
        {
            // The runtime host is disposed before the base handler runs, which may exit the
            // message loop.
            Session.RuntimeHost.Dispose();
            base.OnMainFormClosed(sender, e);
        }
    }
}
