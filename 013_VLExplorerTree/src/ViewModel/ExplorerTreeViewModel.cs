/*
 * Root of the explorer tree. It holds the top-level TreeNodeViewModel collection and keeps each
 * child's Parent pointing at itself. Expanded top-level nodes record their Text in OpenNodes so
 * that RestoreExpanded can reopen them. It derives from DependencyObject so the drag-data callback
 * can be a dependency property. Its drag command lets a drag start only from a node with AllowDrag
 * set, and fills the dragged object from that node's GetDragData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.DragNDrop;
using System.Linq;
using System.Windows.Input;
using System.Collections.Specialized;
using DataObject = System.Windows.DataObject;

namespace VL.ExplorerTree.ViewModel
{
    public class ExplorerTreeViewModel : DependencyObject, IExplorerTreeParent
    {
        RelayCommand _dragCommand;
        /// <summary>
        /// Created on first access and reused afterwards, so bindings always see the same command
        /// instance.
        /// </summary>
        public ICommand DragCommand
        {
            get
            {
                if (_dragCommand == null)
                {
                    _dragCommand = new RelayCommand(
                      new Action<object>(this.ExecuteDrag),
                      new Predicate<object>(this.CanExecuteDrag));
                }
                return _dragCommand;
            }
        }

        private readonly ObservableCollection<TreeNodeViewModel> FChildren = new ObservableCollection<TreeNodeViewModel>();
        /// <summary>
        /// Filled by child nodes: setting a child's IsExpanded adds or removes that child's Text
        /// here. Keys are texts, so siblings with the same Text share one entry.
        /// </summary>
        private HashSet<string> FOpenNodes = new HashSet<string>();

        public ExplorerTreeViewModel()
        {
            this.FChildren.CollectionChanged += ChildrenChanged;

        }

        public HashSet<string> OpenNodes
        {
            get
            {
                return this.FOpenNodes;
            }
        }

        /// <summary>
        /// Children set this when they expand. As a plain auto-property it raises no change notice
        /// and propagates nowhere, so upward expansion stops at the root.
        /// </summary>
        public bool IsExpanded { get; set; }
        public object Tag { get; set; }

        public void RestoreExpanded()
        {
            foreach (var child in this.FChildren)
            {
                if (this.FOpenNodes.Contains(child.Text))
                    child.IsExpanded = true;

                child.RestoreExpanded();
            }
        }

        void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Replace update Parent; other collection actions leave parents
            // unchanged.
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

        public ObservableCollection<TreeNodeViewModel> Children
        {
            get
            {
                return this.FChildren;
            }
        }

        public Func<DragContent, DataObject> PrepareDragData
        {
            get { return (Func<DragContent, DataObject>)GetValue(PrepareDragDataProperty); }
            set { SetValue(PrepareDragDataProperty, value); }
        }

        public static readonly DependencyProperty PrepareDragDataProperty =
            DependencyProperty.Register("PrepareDragData", typeof(Func<DragContent, DataObject>), typeof(ExplorerTreeViewModel));

        private bool CanExecuteDrag(object parameter)
        {
            // The parameter must be a DragParameters whose DragItem is a FrameworkElement, or the
            // casts throw. Items whose data context is not a node cannot be dragged.
            var dragParameters = ((DragParameters)parameter);
            var vm = ((FrameworkElement)dragParameters.DragItem).DataContext as TreeNodeViewModel;
            return vm != null && vm.AllowDrag;
        }

        private void ExecuteDrag(object parameter)
        {
            var dragParameters = ((DragParameters)parameter);
            if (((FrameworkElement)dragParameters.DragItem).DataContext is TreeNodeViewModel vm)
            {
                // Index and SelectionCount are passed to the node's GetDragData; with no callback
                // set, DraggedObject becomes null.
                dragParameters.DraggedObject = vm.GetDragData?.Invoke(dragParameters.Index, dragParameters.SelectionCount);
            }
        }
    }
}
