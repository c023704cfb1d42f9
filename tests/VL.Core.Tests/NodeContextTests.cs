/*
 * Tests how node contexts form paths. Each sub context pushes its element id onto its parent's
 * path, and contexts built from the same chain of ids have equal paths. A definition id is stamped
 * on without touching the path. CurrentRoot and AppHost.Current follow the host made current.
 */
using System.Linq;
using Xunit;

namespace VL.Core.Tests
{
    public class NodeContextTests
    {
        [Fact]
        public void SubContextPathExtendsParentPath()
        {
            using var host = new TestHost();
            var root = NodeContext.Create(host, "Doc");
            var child = root.CreateSubContext("Doc", "A");
            var grandChild = child.CreateSubContext("Doc", "B");

            // Stack lists the innermost id first, so the order is the reverse of creation: B, then
            // A, then Doc.
            Assert.Equal(new[] { "B", "A", "Doc" }, grandChild.Path.Stack.Select(id => id.ElementId));
            Assert.Same(child, grandChild.Parent);
            Assert.Same(host, grandChild.AppHost);
            Assert.Equal(child.CreateSubContext("Doc", "B").Path, grandChild.Path);
            // The same ids under root give a different path, because the grandchild's path also
            // holds A.
            Assert.NotEqual(root.CreateSubContext("Doc", "B").Path, grandChild.Path);
        }

        [Fact]
        public void DefinitionIdKeepsPath()
        {
            using var host = new TestHost();
            var context = NodeContext.Create(host, "Doc").CreateSubContext("Doc", "A");
            var stamped = context.WithDefinitionId("Def", "P");

            Assert.Equal(context.Path, stamped.Path);
            Assert.Equal(new UniqueId("Def", "P"), stamped.DefinitionId);
        }

        [Fact]
        public void CurrentRootFollowsCurrentHost()
        {
            using var host = new TestHost();
            using (host.MakeCurrent())
            {
                Assert.Same(host, NodeContext.CurrentRoot.AppHost);
                // A host is already current, so this host does not replace it.
                using (new TestHost().MakeCurrentIfNone())
                    Assert.Same(host, AppHost.Current);
            }
            // Disposing the MakeCurrent scope leaves the host no longer current.
            Assert.NotSame(host, AppHost.Current);
        }
    }
}
