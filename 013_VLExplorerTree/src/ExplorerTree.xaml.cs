/*
 * Hosts a WPF tree view whose data context is an ExplorerTreeViewModel that the control creates
 * itself. Item double-clicks are forwarded to the OnDoubleClick action of the clicked node's view
 * model. The dispatcher of the constructing thread is captured so other code can queue work onto
 * it through BeginInvoke. FocusAndSelectNode clears the current selection before revealing and
 * selecting one node. RelayCommand wraps delegates as an ICommand, which is how the view model
 * exposes its drag command.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VL.ExplorerTree.ViewModel;
using Application = System.Windows.Application;
using ToolTipService = System.Windows.Controls.ToolTipService;
using Window = System.Windows.Window;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using DataObject = System.Windows.DataObject;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace VL.ExplorerTree
{
    /// <summary>
    /// Interaction logic for ExplorerTree.xaml
    /// </summary>
    public partial class ExplorerTreeControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Dispatcher of the thread that ran the constructor; BeginInvoke posts to it.
        /// </summary>
        private Dispatcher FUIDispatcher;

        /// <summary>
        /// A static constructor runs once, before the first instance is made, so the metadata
        /// override applies to every DependencyObject in the process and not only to this control.
        /// </summary>
        static ExplorerTreeControl()
        {
            // See http://stackoverflow.com/questions/4691012/wpf-tooltip-doesnt-disappear-if-value-for-tooltipserviceshowduration-is-large for the reason of this evil override
            // Keep tooltips open practically indefinitely rather than the default 5 seconds (5000 milliseconds)
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue - 1));
        }

        public ViewModel.ExplorerTreeViewModel ViewModel {get;set;}

        public ExplorerTreeControl()
        {
            ViewModel = new ViewModel.ExplorerTreeViewModel();
            InitializeComponent();

            DataContext = ViewModel;
            // ModelView is a named element created by InitializeComponent, so these focus calls
            // must come after it.
            ModelView.Focusable = true;
            ModelView.Focus(); 
            FUIDispatcher = Dispatcher.CurrentDispatcher;
        }



	    /// <summary>
	    /// Holds the item that last received a mouse-down with ClickCount of 2 or more;
	    /// HandleItemDoubleClick acts only when its sender is this same item.
	    /// </summary>
	    TreeViewExItem FLastItemDoubleClickPreviewSender;
	    // Used to ensure double-click isn't just latent mouse-down.
	    protected void PreviewItemMouseDown(object sender, MouseButtonEventArgs e)
	    {
		    if (e.ClickCount >= 2)
		    {
			    if (sender is TreeViewExItem tvi)
				    this.FLastItemDoubleClickPreviewSender = tvi;
		    }
	    }

	    // This is attached to the double-click event of an item.
	    protected void HandleItemDoubleClick(object sender, MouseButtonEventArgs e)
	    {
		    // A double-click reported by any item other than the recorded one is ignored.
		    if (sender is TreeViewExItem tvi && tvi == this.FLastItemDoubleClickPreviewSender)
		    {
			    if (tvi.DataContext is TreeNodeViewModel tnvm && tnvm.OnDoubleClick != null)
			    {
				    tnvm.OnDoubleClick();
				    // Handled is set only when an action actually ran; otherwise the event keeps
				    // routing.
				    e.Handled = true;
			    }
		    }
	    }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        void BindTree()
        {
            // Builds a fixed sample tree. Each DocumentViewModel starts with the shared dummy
            // child, so vm ends up with [DummyChild, Canvas]. With two children HasDummyChild is
            // false, so expanding it does not call LoadChildren.
            var vm = new DocumentViewModel(true) { Text = "Document1.vl" };

            var vm2 = new DocumentViewModel(true) { Text = "Document2.vl" };

            var vm3 = new CanvasViewModel { Text = "Canvas" };
            var vm4 = new ImportTypeViewModel { Text = "ImportType" };
            vm4.ImportReferences.Add(new ImportReferenceViewModel() { Text = "Reference" });

            var vm5 = new ImportTypeViewModel { Text = "ImportType2" };
            vm5.ImportReferences.Add(new ImportReferenceViewModel() { Text = "Reference 1" });
            vm5.ImportReferences.Add(new ImportReferenceViewModel() { Text = "Reference 2" });
            vm5.ImportReferences.Add(new ImportReferenceViewModel() { Text = "Reference 3" });

            var vm6 = new ImportTypeViewModel { Text = "ImportType3" };
            vm6.ImportReferences.Add(new ImportReferenceViewModel() { Text = "Reference" });

            vm.Children.Add(vm3);
            vm2.Children.Add(vm4);
            vm2.Children.Add(vm5);
            vm2.Children.Add(vm6);
            ViewModel.Children.Add(vm);
            ViewModel.Children.Add(vm2);
        }

        public void FocusAndSelectNode(TreeNodeViewModel elementNode)
        {
            // The selection is copied with ToArray first, because clearing IsSelected may change
            // SelectedItems while the loop runs.
            foreach (var e in ModelView.SelectedItems.OfType<TreeNodeViewModel>().ToArray())
            {
                e.IsSelected = false;
            }

            ModelView.BringIntoView(elementNode);
            elementNode.IsSelected = true;
        }

        public void BeginInvoke(System.Windows.Threading.DispatcherPriority priority, Action action)
        {
	        // Queues the action asynchronously on the dispatcher captured in the constructor, so
	        // it runs on that thread whichever thread calls this.
	        FUIDispatcher.BeginInvoke(priority, action);
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute): this(execute, null)
        {}

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // An execute delegate is required. A missing canExecute predicate means the command
            // can always run.
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // No event of its own is kept: handlers are attached to
            // CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever it raises
            // that event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
