/*
 * Builds and refreshes lazily expanded tree levels from model data. LoadLevel reconciles a node
 * collection with a fresh item sequence: it reuses nodes whose text matches, inserts new ones at
 * the item's position and removes the leftovers. TraverseCompounds calls LoadLevel recursively,
 * giving each node a loader that repeats the traversal for its element, so children are computed
 * only on expansion. GetChildren flattens compound children through elements the condition
 * rejects, sorts them and lets a caller hook add or replace entries, and GetModelName supplies the
 * labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using VL.ExplorerTree.ViewModel;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;
using VL.HDE.PatchEditor;
using VL.Lang.VisualTree;

namespace VL.HDE
{
    static class General
    {
        /// <summary>
        /// Root items are sorted case-insensitively by file name, and every document is marked as
        /// having children.
        /// </summary>
        public static void LoadDocuments(Solution solution, ExplorerTreeViewModel tree, Action<Document, TreeNodeViewModel> configureNode)
        {
            LoadLevel(tree.Children,
                      () => solution.Documents.OrderBy(d => d.FileName, StringComparer.OrdinalIgnoreCase),
                      (d) => d.FileName,
                      (d) => true,
                      (d, n) => configureNode(d, n));
        }

        /// <summary>
        /// Distinct by identity, so a document with several open patches appears only once.
        /// </summary>
        public static void LoadOpenDocuments(Solution solution, EditorControl patchEditor, ExplorerTreeViewModel tree, Action<Document, TreeNodeViewModel> configureNode)
        {
            LoadLevel(tree.Children,
                      () => patchEditor.OpenPatches.Select(c => c.Document).Distinct<Document>(Comparers.ByIdentity).OrderBy(d => d.FileName, StringComparer.OrdinalIgnoreCase),
                      (d) => d.FileName,
                      (d) => true,
                      (d, n) => configureNode(d, n));
        }

        /// <summary>
        /// Loads the items at the specific tree-level. To avoid flickering already existing nodes are reused.
        /// </summary>
        public static void LoadLevel<T>(this ObservableCollection<TreeNodeViewModel> children, Func<IEnumerable<T>> getItems, Func<T, string> getText, Func<T, bool> hasChildren, Action<T, TreeNodeViewModel> configureNode)
        {
            // Starts with every current node; each matched node is taken out, so whatever remains
            // at the end belongs to items that are no longer present.
            var notUsedAnymore = children.ToList();

            var i = 0;
            foreach (var item in getItems())
            {
                var text = getText(item);
                // Matching is by text only. If two items share a label, the first reuses the
                // existing node; that node has already been removed from the list, so the second
                // gets a new node.
                var newNode = notUsedAnymore.Where(n => n.Text == text).FirstOrDefault();
                var isNew = false;
                if (newNode == null)
                {
                    newNode = new TreeNodeViewModel(hasChildren(item), true) { Text = text, Tag = item };
                    isNew = true;
                }
                else
                {
                    notUsedAnymore.Remove(newNode);
                    // Keep the nodes but update the actual data (need to make sure there are no subscription to old item)
                    newNode.Tag = item;
                }
                if (isNew)
                {
                    // i is the item's index in the new sequence. For example, with existing [B, C]
                    // and items A, B, C, A is inserted at 0 to give [A, B, C]; reused nodes keep
                    // their current position.
                    if (i < children.Count)
                    {
                        children.Insert(i, newNode);
                    }
                    else
                    {
                        children.Add(newNode);
                    }
                }
                else
                {
                    // Already opened item
                    if (newNode.IsExpanded)
                        newNode.Refresh();
                    else
                        newNode.Initialize(hasChildren(item)); // to make sure FolderOpen / FolderClosed is visible
                }
                // Runs for reused nodes as well, so double-click actions, loaders and tooltips
                // refer to the new item.
                configureNode(item, newNode); // Needed for updating / refresh
                i++;
            }

            // Remove children (items) that are not in new IEnum (getItems)
            foreach (var n in notUsedAnymore)
            {
                // Stale nodes are removed only after every item has been placed.
                children.Remove(n);
            }
        }

        /// <summary>
        /// hasChildren calls enumerateChildren(child).Any() for each child, so one level below each
        /// shown node is computed to decide whether an expander appears.
        /// </summary>
        public static void TraverseCompounds<T>(ObservableCollection<TreeNodeViewModel> children, T parent, Func<T, bool> condition, Func<T, string> getText, EditorControl patchEditor, Action<T, TreeNodeViewModel, EditorControl> configureNode, bool sortByText = true, Func<T, IEnumerable<T>, IEnumerable<T>> addChildren = null)
            where T : class
        {
            Func<T, IEnumerable<T>> enumerateChildren = (elem) => GetChildren(elem, condition, getText, sortByText, addChildren);
            children.LoadLevel(() => enumerateChildren(parent),
                               getText,
                               (child) => enumerateChildren(child).Any(),
                               (e, n) => { n.LoadChildrenAction = (childrenCollection) => TraverseCompounds(childrenCollection, e, condition, getText, patchEditor, configureNode, sortByText, addChildren); configureNode(e, n, patchEditor); });
        }

        // Function to get Children
        private static IEnumerable<T> GetChildren<T>(T parent, Func<T, bool> condition, Func<T, string> getText, bool sortByText, Func<T, IEnumerable<T>, IEnumerable<T>> addChildren)
            where T : class
        {
            // A parent that is not a compound starts with no children, so marker entries get
            // theirs only from addChildren.
            IEnumerable<T> result = Enumerable.Empty<T>();

            if (parent is VL.Model.Compound parentCompound)
            {
                result = GetCompoundChildren(parentCompound, condition);
                if (sortByText)
                    result = result.OrderBy(e => getText(e), StringComparer.OrdinalIgnoreCase);
            }

            // A null parent fails the type test, so the hook is skipped.
            if (addChildren != null && parent is T parentLocal)
            {
                result = addChildren(parentLocal, result);
            }

            return result;
        }

        // Function to get Compound- Children
        private static IEnumerable<T> GetCompoundChildren<T>(VL.Model.Compound parentCompound, Func<T, bool> condition)
            where T : class
        {
            // An element that is a compound but not accepted is flattened: its qualifying
            // descendants are yielded at this level. Elements that are neither accepted nor
            // compounds are dropped.
            foreach (var e in parentCompound.Children)
            {
                var t = e as T;
                if (t != null && condition(t))
                {
                    yield return t;
                }
                else if (e is VL.Model.Compound c)
                {
                    foreach (var ce in GetCompoundChildren(c, condition))
                        yield return ce;
                }
            }
        }

        /// <summary>
        /// Canvas example: with parent definition "Foo" in category "Bar", the label is "Foo
        /// [Bar]". Without one, the canvas name and its nested-definition category give "Name :
        /// [Cat]". The category is left off when it is blank or equal to the name.
        /// </summary>
        public static string GetModelName(object element)
        {
            return element.TypeSwitch(
            (VL.Model.Document doc) => doc.FileName,
            (VL.Model.Canvas canvas) =>
            {
                var name = canvas.DebugInfo;
                string category = "";
                string categoryString = "";
                if (canvas.ParentDefinition != null)
                {
                    name = canvas.ParentDefinition.Name;
                    category = canvas.ParentDefinition.Category.FullName;
                    categoryString = " [" + category + "]";
                }
                else
                {
                    name = canvas.Name;
                    category = canvas.CategoryForNestedDefinitions.FullName;
                    categoryString = " : [" + category + "]";
                }
                if (!string.IsNullOrWhiteSpace(category) && name != category)
                {
                    name += categoryString;
                }

                return name;
            },
            (VL.Model.Node node) => (string)node.Name,
            (VL.Model.Dependency dep) => dep.TypeSwitch(
                    (DocumentDependency docDep) => "Doc: " + docDep.Name,
                    (PlatformDependency platDep) => "Dll: " + platDep.Name,
                    (NugetDependency nuget) => "Nuget: " + nuget.PackageId,
                     ""),
            (VL.Model.Patch patch) => (string)patch.Name,
            (VL.Model.Element e) => e.DebugInfo,
            element.ToString());
        }
    }
}
