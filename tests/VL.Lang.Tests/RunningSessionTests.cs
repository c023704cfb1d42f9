using System.Linq;
using VL.Lang.Symbols;
using VL.Model;
using Xunit;

namespace VL.Lang.Tests
{
    /// <summary>
    /// Documents that come into a session that is already running (as the editor started without a file:
    /// the empty solution is restored and compiled first).
    /// </summary>
    [Collection(SessionHost.Collection)]
    public class RunningSessionTests
    {
        [Fact]
        public void ADocumentOpenedIntoARunningSessionRuns() => PumpContext.Run(async () =>
        {
            using var host = SessionHost.Start();
            // As SessionManager starts without files and without a new sketch.
            var solution = await host.Session.RestoreAsync();
            await host.Session.UpdateAsync(solution, SolutionUpdateKind.DocumentsAndDependents);
            var path = host.CopyDocument("AddAndCount.vl");

            await host.Session.LoadDocumentAsync(path);
            host.Run(frames: 3);

            Assert.Empty(host.Session.Exceptions);
            Assert.Empty(host.Session.LatestCompilation.GetMessages(false).Where(m => m.Severity >= MessageSeverity.Error));
            Assert.Null(host.Runtime.LatestException);
            var instance = Assert.Single(host.Runtime.ImplicitEntryPointInstances);
            Assert.Equal(3, instance.App.ReadProperty("Counter"));
        });
    }
}
