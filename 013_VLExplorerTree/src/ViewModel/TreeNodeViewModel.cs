/*
 * Lazily loaded tree node view model. A node created as expandable holds one shared placeholder
 * child. Expanding it removes the placeholder and lets LoadChildrenAction fill Children, either
 * queued at background priority on a dispatcher or synchronously. Expansion flows both ways:
 * expanding a node expands its ancestors and records its Text in the parent's OpenNodes, while
 * collapsing it collapses every descendant and removes that entry. RestoreExpanded later reopens
 * nodes whose texts were recorded. Setters that notify do so only on change, though the side
 * effects of IsExpanded run on every set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace VL.ExplorerTree.ViewModel
{
    /// <summary>
    /// Common shape of the root view model and of tree nodes, so a node can reach its parent
    /// whether that is another node or the root.
    /// </summary>
    public interface IExplorerTreeParent
    {
        ObservableCollection<TreeNodeViewModel> Children { get; }
        bool IsExpanded { get; set; }
        HashSet<string> OpenNodes { get; }
        object Tag { get; }
    }

    /// <summary>
    /// Represents a lazily loaded node in the ExplorerTree
    /// </summary>
    public class TreeNodeViewModel : INotifyPropertyChanged, IExplorerTreeParent
    {
        /// <summary>
        /// Pack URI of the Images folder inside the VL.ExplorerTree assembly; icon file names are
        /// appended to it.
        /// </summary>
        protected static readonly string ImagesFolder = @"pack://application:,,,/VL.ExplorerTree;component/Images/";

        IExplorerTreeParent FParent;
        private bool FExpanded = false;
        private bool FSelected = false;
        private bool FChecked = false;

        /// <summary>
        /// Captured from the constructing thread; Initialize uses it, and lazy loading tries it
        /// first.
        /// </summary>
        private readonly Dispatcher FUIDispatcher;

        public TreeNodeViewModel(bool displayExpandIcon = true, bool loadChildrenInBackground = true)
        {
            // add the dummy child to indicate that this node can be expanded
            if (displayExpandIcon)
                FChildren.Add(DummyChild);


            // Make sure ChildrenChanged gets called
            FChildren.CollectionChanged += ChildrenChanged;
            FLoadChildrenInBackground = loadChildrenInBackground;

            FUIDispatcher = Dispatcher.CurrentDispatcher;
        }
        public void Initialize(bool displayExpandIcon = true)
        {
            // Runs synchronously on the captured dispatcher, so the caller waits until Children
            // has been cleared and, if requested, the placeholder added back. The next expand then
            // loads again.
            this.FUIDispatcher.Invoke(() =>
            {
                this.Children.Clear();
                // add the dummy child to indicate that this node can be expanded
                if (displayExpandIcon)
                    FChildren.Add(DummyChild);
            });
        }

        /// <summary>
        /// Reopens children whose Text is in this node's OpenNodes, then recurses. With background
        /// loading the expand only queues the load, so the recursion sees the children present now,
        /// which may be just the placeholder.
        /// </summary>
        internal void RestoreExpanded()
        {
            foreach (var child in this.FChildren)
            {
                if (this.FOpenNodes.Contains(child.Text))
                    child.IsExpanded = true;

                child.RestoreExpanded();
            }
        }

        /// <summary>
        /// Passes the current thread's dispatcher. Existing children are not cleared first: the
        /// placeholder is removed if present, and LoadChildrenAction receives the collection as it
        /// stands.
        /// </summary>
        public void Refresh()
        {
            this.LoadChildren(Dispatcher.CurrentDispatcher);
        }

        public HashSet<string> OpenNodes
        {
            get
            {
                return this.FOpenNodes;
            }
        }

        /// <summary>
        /// Keeps Parent in step with membership. Because DummyChild is one shared instance, its
        /// Parent changes each time it is added to or removed from any node.
        /// </summary>
        void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
                foreach (TreeNodeViewModel node in e.NewItems)
                    node.Parent = this;
            if (e.Action == NotifyCollectionChangedAction.Remove)
                foreach (TreeNodeViewModel node in e.OldItems)
                    node.Parent = null;
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (TreeNodeViewModel node in e.OldItems)
                    node.Parent = null;

                foreach (TreeNodeViewModel node in e.NewItems)
                    node.Parent = this;
            }

        }

        private string _text;
        private bool FLoadChildrenInBackground;
        /// <summary>
        /// Falls back to Default.png in the images folder while the URL is null or empty.
        /// </summary>
        public virtual string IconUrl
        {
            get
            {
                if (String.IsNullOrEmpty(FImageUrl))
                    return ImagesFolder + "Default.png";
                return FImageUrl;
            }
            set
            {
                if(value != FImageUrl )
                {
                    FImageUrl = value;
                    OnPropertyChanged("IconUrl");
                }
            }
        }

        public void SetIconFileName(string iconFileName)
        {
            IconUrl = ImagesFolder + iconFileName;
        }
        private string FImageUrl;

        /* When a tree is constructed, a node in the tree has a reference to its parent node. It refers to the parent object through the IExplorerTreeParent interface, so that
         * the root of the tree can also be referenced. */
        public IExplorerTreeParent Parent
        {
            get
            {
                return FParent;
            }
            set
            {
                FParent = value;
            }
        }
        public object Tag { get; set; }


        // The list of child nodes
        private readonly ObservableCollection<TreeNodeViewModel> FChildren = new ObservableCollection<TreeNodeViewModel>();
        /// <summary>
        /// Texts of this node's expanded children, kept current by their IsExpanded setters.
        /// </summary>
        private HashSet<string> FOpenNodes = new HashSet<string>();

        /// <summary>
        /// Gets the list of child nodes
        /// </summary>
        public ObservableCollection<TreeNodeViewModel> Children
        {
            get
            {
                return this.FChildren;
            }
        }

        /// <summary>
        /// Returns true if and only if this node has a dummy child to indicate that the node can be expanded.
        /// </summary>
        public bool HasDummyChild
        {
            get
            {
                // Compares by reference with the shared placeholder: [DummyChild] gives true,
                // while [DummyChild, X] or an empty list gives false.
                return this.Children.Count == 1 && this.Children[0] == DummyChild;
            }
        }

        /// <summary>
        /// Returns the dummy child
        /// </summary>
        public static readonly TreeNodeViewModel DummyChild = new TreeNodeViewModel(false, true) { Text = "Loading..." };

        public string Text
        {
            get { return _text; }
            set
            {
                if (value != _text)
                {
                    _text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets/sets whether the TreeViewItem 
        /// associated with this object is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return this.FExpanded; }
            set
            {
                if (value != this.FExpanded)
                {
                    this.FExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // This block runs even when the value did not change. Setting true again
                // re-expands ancestors and queues another load if the placeholder is still
                // present.
                if (this.FExpanded == true)
                {
                    if (this.FParent != null)
                    {
                        // Setting the parent's IsExpanded re-enters this setter on the parent, so
                        // the chain climbs upward until the root's plain property ends it.
                        this.FParent.IsExpanded = true;
                        this.FParent.OpenNodes.Add(this.Text);
                    }
                    // Lazy load the child items, if necessary.
                    if (this.HasDummyChild)
                        this.LoadChildren(FUIDispatcher ?? Dispatcher.CurrentDispatcher);
                }
                else
                {
                    if (this.FParent != null)
                    {
                        this.FParent.OpenNodes.Remove(this.Text);
                    }

                    // Collapses descendants recursively; each one removes its Text from its own
                    // parent's OpenNodes.
                    foreach (TreeNodeViewModel node in this.Children)
                    {
                        node.IsExpanded = false;
                    }
                }
            }
        }


        /// <summary>
        /// This handle getting the children from the model, removing the dummy child, and putting the model's
        /// children as own children.
        /// </summary>
        public void LoadChildren(Dispatcher dispatcher)
        {
            // With background loading and a dispatcher, the work is queued at Background priority
            // and this returns at once. Otherwise Invoke runs it synchronously on the dispatcher's
            // thread. In both paths the placeholder is removed before LoadChildrenAction adds real
            // children.
            if( FLoadChildrenInBackground && dispatcher != null)
            {
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.Children.Remove(DummyChild);
                    this.LoadChildrenAction?.Invoke(this.Children);
                }));
            }
            else
            {
                dispatcher.Invoke(() =>
                {
                    this.Children.Remove(DummyChild);
                    this.LoadChildrenAction?.Invoke(this.Children);
                });
            }
            
        }

        /// <summary>
        /// Forces the synchronous path for this one expansion, so LoadChildrenAction has been
        /// called by the time this returns. The previous mode is restored afterwards. Nothing loads
        /// if the node no longer has the placeholder.
        /// </summary>
        public void ExpandSynchronous()
        {
            var currentLoadInBackground = this.FLoadChildrenInBackground;
            this.FLoadChildrenInBackground = false;

            this.IsExpanded = true;

            this.FLoadChildrenInBackground = currentLoadInBackground;
        }

        /// <summary>
        /// Gets/sets whether the TreeViewItem 
        /// associated with this object is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return this.FSelected; }
            set
            {
                if (value != this.FSelected)
                {
                    this.FSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }


        public bool IsChecked
        {
            get { return this.FChecked; }
            set
            {
                if (value != this.FChecked)
                {
                    this.FChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        bool FHasToolTip;
        public bool HasToolTip
        {
            get { return this.FHasToolTip; }
            set
            {
                if (value != this.FHasToolTip)
                {
                    this.FHasToolTip = value;
                    OnPropertyChanged("HasToolTip");
                }
            }
        }

        string FToolTipHeader;
        public string ToolTipHeader
        {
            get { return this.FToolTipHeader; }
            set
            {
                if (value != this.FToolTipHeader)
                {
                    this.FToolTipHeader = value;
                    OnPropertyChanged("ToolTipHeader");
                }
            }
        }

        string FToolTipContent;
        public string ToolTipContent
        {
            get { return this.FToolTipContent; }
            set
            {
                if (value != this.FToolTipContent)
                {
                    this.FToolTipContent = value;
                    OnPropertyChanged("ToolTipContent");
                }
            }
        }

        public bool AllowDrag
        {
            get
            {
                return FAllowDrag;
            }
            set
            {
                if (value != FAllowDrag)
                {
                    FAllowDrag = value;
                    OnPropertyChanged("AllowDrag");
                }
            }
        }
        private bool FAllowDrag;

        /// <summary>
        /// Gets or sets the LoadChildrenAction.
        /// </summary>
        /// <value>
        /// The LoadChildrenAction.
        /// </value>
        public Action<ObservableCollection<TreeNodeViewModel>> LoadChildrenAction { get; set; }
        /// <summary>
        /// Receives the drag index and selection count from the root's drag command and returns the
        /// object to drag.
        /// </summary>
        public Func<int, int, object> GetDragData { get; set; }
        /// <summary>
        /// Called by the control on a confirmed double-click of this node's item.
        /// </summary>
        public Action OnDoubleClick { get; set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event with the name passed in; setters pass literal names, which must match
        /// the property for bindings to update.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
