using System.Runtime.CompilerServices;

// Hosts in these assemblies override the root context of AppHost.
[assembly: InternalsVisibleTo("VL.AppServices")]
[assembly: InternalsVisibleTo("VL.Lang")]
[assembly: InternalsVisibleTo("VL.UI.Forms")]
[assembly: InternalsVisibleTo("VL.App.WindowsForms")]
[assembly: InternalsVisibleTo("fenrolio")]
[assembly: InternalsVisibleTo("VL.Core.Tests")]
