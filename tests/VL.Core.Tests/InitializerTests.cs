/*
 * Checks the order and count of AssemblyInitializer.Configure calls. Each initializer logs its
 * name into one shared static list. Top depends on Mid and Base, and Mid depends on Base.
 * Initializing Top and then Mid on one host must configure Base, Mid and Top exactly once each,
 * dependencies first.
 */
using System.Collections.Generic;
using VL.Core.CompilerServices;
using Xunit;

namespace VL.Core.Tests
{
    public class InitializerTests
    {
        /// <summary>
        /// Static, so every test instance shares it; the test clears it first so that names from
        /// earlier runs don't show.
        /// </summary>
        static readonly List<string> s_configured = new List<string>();

        public sealed class BaseLibInitializer : AssemblyInitializer<BaseLibInitializer>
        {
            public override void Configure(AppHost appHost)
            {
                s_configured.Add("Base");
                base.Configure(appHost);
            }
        }

        public sealed class MidLibInitializer : AssemblyInitializer<MidLibInitializer>
        {
            public override void CollectDependencies(DependencyCollector collector)
            {
                collector.AddDependency(BaseLibInitializer.Default);
            }

            public override void Configure(AppHost appHost)
            {
                s_configured.Add("Mid");
                base.Configure(appHost);
            }
        }

        public sealed class TopLibInitializer : AssemblyInitializer<TopLibInitializer>
        {
            public override void CollectDependencies(DependencyCollector collector)
            {
                collector.AddDependency(MidLibInitializer.Default);
                // Base is reached twice, directly and through Mid, yet the expected order lists it
                // once.
                collector.AddDependency(BaseLibInitializer.Default);
            }

            public override void Configure(AppHost appHost)
            {
                s_configured.Add("Top");
                base.Configure(appHost);
            }
        }

        [Fact]
        public void DependenciesRunFirstAndOncePerHost()
        {
            s_configured.Clear();
            using var host = new TestHost();

            host.Initialize(TopLibInitializer.Default);
            // Mid was already configured as Top's dependency, so this call adds nothing to the
            // list.
            host.Initialize(MidLibInitializer.Default);

            Assert.Equal(new[] { "Base", "Mid", "Top" }, s_configured);
        }
    }
}
