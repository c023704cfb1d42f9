using System.Collections.ObjectModel;
using System.Windows.Threading;
using VL.ExplorerTree.ViewModel;
using Xunit;

namespace ExplorerTree.Tests
{
    // The explorer tree's view models (013) load a node's children only when it is first expanded, on the
    // dispatcher of the thread that built the node. (The WPF control itself does not run under Mono.)
    public class TreeNodeViewModelTests
    {
        // Runs what the dispatcher of this thread has queued up to background priority.
        static void RunQueued()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
            Dispatcher.PushFrame(frame);
        }

        static DocumentViewModel Document(string text, params string[] children)
        {
            var document = new DocumentViewModel { Text = text };
            document.LoadChildrenAction = c =>
            {
                foreach (var child in children)
                    c.Add(new CanvasViewModel { Text = child });
            };
            return document;
        }

        [Fact]
        public void ExpandingLoadsChildrenOnceInTheBackground()
        {
            var loads = 0;
            var document = new DocumentViewModel { Text = "Document1.vl" };
            document.LoadChildrenAction = c => { loads++; c.Add(new CanvasViewModel { Text = "Canvas" }); };

            Assert.True(document.HasDummyChild);
            document.IsExpanded = true;
            // The placeholder stays until the dispatcher gets to the background work.
            Assert.True(document.HasDummyChild);

            RunQueued();
            Assert.Equal(1, loads);
            Assert.Equal(new[] { "Canvas" }, System.Linq.Enumerable.Select(document.Children, c => c.Text));
            Assert.Same(document, document.Children[0].Parent);

            document.IsExpanded = false;
            document.IsExpanded = true;
            RunQueued();
            Assert.Equal(1, loads);
        }

        [Fact]
        public void ExpandingAChildOpensAndRecordsItsAncestors()
        {
            var root = Document("Root", "Canvas");
            root.IsExpanded = true;
            RunQueued();
            root.IsExpanded = false;
            var canvas = root.Children[0];

            canvas.IsExpanded = true;
            Assert.True(root.IsExpanded);
            Assert.Contains("Canvas", root.OpenNodes);
        }

        [Fact]
        public void CollapsingForgetsOpenDescendantsSoRestoreLeavesThemClosed()
        {
            var root = Document("Root", "A", "B");
            root.IsExpanded = true;
            RunQueued();
            var a = root.Children[0];
            var b = root.Children[1];
            a.IsExpanded = true;
            b.IsExpanded = true;
            Assert.Equal(new[] { "A", "B" }, root.OpenNodes);

            root.IsExpanded = false;
            Assert.False(a.IsExpanded);
            Assert.Empty(root.OpenNodes);
        }
    }
}
