using System.Runtime.CompilerServices;

// The session (VL.Lang) and the editor create and configure the app services' internal logger factory.
[assembly: InternalsVisibleTo("VL.Lang")]
[assembly: InternalsVisibleTo("VL.UI.Forms")]
[assembly: InternalsVisibleTo("fenrolio")]
[assembly: InternalsVisibleTo("VL.Lang.Tests")]
[assembly: InternalsVisibleTo("HdePackages.Tests")]
[assembly: InternalsVisibleTo("OSCHDE.Tests")]
