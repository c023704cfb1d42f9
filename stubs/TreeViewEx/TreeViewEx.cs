// Stand-in for the third-party WPF control TreeViewEx (a multi-select tree view with drag and drop): the members
// 013's ExplorerTree.xaml(.cs) and its view models name. WPF does not run under Mono, so it is only compiled here.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]

namespace System.Windows.Controls
{
    public enum DragActions { eDefault, eDragAndMove }

    public enum DragCompleteActions { eDefault }

    public enum TreeViewExTextSearchMode { StartsWith, StartsWithCombined }

    /// <summary>
    /// A tree view whose selection is a collection of items (the XAML sets TreeView properties on it).
    /// </summary>
    public class TreeViewEx : TreeView
    {
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        /// <summary>
        /// Its own resources beside the TreeView's (the XAML sets both on one element); they are merged into the
        /// element's resources.
        /// </summary>
        public new ResourceDictionary Resources
        {
            get => base.Resources;
            set => base.Resources.MergedDictionaries.Add(value);
        }

        public DragActions DragAction { get; set; }

        public DragCompleteActions DragCompleteAction { get; set; }

        public TreeViewExTextSearchMode TextSearchMode { get; set; }

        protected override DependencyObject GetContainerForItemOverride() => new TreeViewExItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewExItem;

        /// <summary>
        /// Scrolls the container of the given item into view.
        /// </summary>
        public void BringIntoView(object item)
        {
            (ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView();
        }
    }

    public class TreeViewExItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride() => new TreeViewExItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewExItem;
    }
}

namespace System.Windows.Controls.DragNDrop
{
    /// <summary>
    /// What a drag carries: the dragged items.
    /// </summary>
    public class DragContent
    {
        public List<object> Items { get; } = new List<object>();
    }

    /// <summary>
    /// Handed to the drag command: the dragged container, its index, the number of selected items, and the object the
    /// command puts up for dragging.
    /// </summary>
    public class DragParameters
    {
        public object DragItem { get; set; }

        public int Index { get; set; }

        public int SelectionCount { get; set; }

        public object DraggedObject { get; set; }
    }
}
