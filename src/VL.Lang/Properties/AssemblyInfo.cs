using System.Runtime.CompilerServices;

// The editor derives its session from VLSession (internal constructor) and sets the session's runtimes (internal setters).
[assembly: InternalsVisibleTo("fenrolio")]
[assembly: InternalsVisibleTo("VL.UI.Forms")]
[assembly: InternalsVisibleTo("VL.Lang.Tests")]
[assembly: InternalsVisibleTo("HdePackages.Tests")]
[assembly: InternalsVisibleTo("OSCHDE.Tests")]
