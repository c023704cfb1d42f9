/*
 * Plain data for one checkable reference listed under an import type node.
 */
namespace VL.ExplorerTree.ViewModel
{
    public class ImportReferenceViewModel
    {
        public string Text { get; set; }
        public bool IsChecked { get; set; }

    }
}
