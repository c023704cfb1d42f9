// The start test (tests/Start.Tests) drives the editor's own SessionManager, which is internal
// (GenerateAssemblyInfo is off in fenrolio.csproj, so an <InternalsVisibleTo> item would write nothing).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Start.Tests")]
// The boygroup test (tests/Boygroup.Tests) drives Program and the internal boygroup classes (BoygroupFileSystem).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Boygroup.Tests")]
// The editing jobs' tests (tests/EditorJobs.Tests) drive SessionManager, the canvas view's mouse handlers and menus.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("EditorJobs.Tests")]
// The plug-in package test (tests/HdePackages.Tests) starts the editor with the audio package and runs its commands.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("HdePackages.Tests")]
