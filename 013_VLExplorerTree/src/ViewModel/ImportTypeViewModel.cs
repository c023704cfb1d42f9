/*
 * Tree node for an imported type. It can be dragged, starts with an expand arrow, and keeps its
 * own list of reference entries separate from Children.
 */
using System;
using System.Collections.ObjectModel;

namespace VL.ExplorerTree.ViewModel
{
    public class ImportTypeViewModel : TreeNodeViewModel
    {

        public ObservableCollection<ImportReferenceViewModel> ImportReferences
        {
            get { return FImportReferences; }
        }
        ObservableCollection<ImportReferenceViewModel> FImportReferences = new ObservableCollection<ImportReferenceViewModel>();

        public ImportTypeViewModel() : base(true, true)
        {
            AllowDrag = true;
            SetIconFileName("Type.png");
        }
    }
}
