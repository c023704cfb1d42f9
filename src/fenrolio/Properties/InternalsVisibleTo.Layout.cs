// The restored layout's test (tests/Layout.Tests) starts the editor through its internal SessionManager.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Layout.Tests")]
