/*
 * Shared helpers that fill explorer tree view-model collections from model data. LoadDocuments and
 * LoadOpenDocuments feed a sorted document list into LoadLevel, which reconciles an existing
 * children collection with fresh items by matching on display text, so nodes already present are
 * reused instead of recreated. TraverseCompounds builds one level with LoadLevel and gives each
 * node a LoadChildrenAction that calls TraverseCompounds again for that element, so deeper levels
 * are built only when requested. GetChildren and GetCompoundChildren pick each level's items, and
 * GetModelName supplies display text for model elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VL.ExplorerTree.ViewModel;
using VL.HDE.PatchEditor;
using VL.Model;

namespace VL.HDE
{
    public static class General
    {
        public static void LoadDocuments(
          VL.Model.Solution solution,
          ExplorerTreeViewModel tree,
          Action<VL.Model.Document, TreeNodeViewModel> configureNode)
        {
            // Documents are sorted case-insensitively by file name, matched by file name, and
            // every one is marked as having children.
            LoadLevel<VL.Model.Document>(tree.Children, (Func<IEnumerable<VL.Model.Document>>)
                (() => solution.Documents.OrderBy<VL.Model.Document, string>((Func<VL.Model.Document, string>)(d => d.FileName), (IComparer<string>)StringComparer.OrdinalIgnoreCase)), (Func<VL.Model.Document, string>)(d => d.FileName), (Func<VL.Model.Document, bool>)(d => true), configureNode);
        }

        public static void LoadOpenDocuments(
          VL.Model.Solution solution,
          EditorControl patchEditor,
          ExplorerTreeViewModel tree,
          Action<VL.Model.Document, TreeNodeViewModel> configureNode)
        {
            // Each open patch maps to its document; duplicates by identity are removed, so several
            // open patches of one document give a single entry.
            LoadLevel<VL.Model.Document>(tree.Children, (Func<IEnumerable<VL.Model.Document>>)(() => patchEditor.OpenPatches.Select<VL.Model.Canvas, VL.Model.Document>((Func<VL.Model.Canvas, VL.Model.Document>)(c => ((VL.Model.Element)c).Document)).Distinct<VL.Model.Document>((IEqualityComparer<VL.Model.Document>)Comparers.ByIdentity).OrderBy<VL.Model.Document, string>((Func<VL.Model.Document, string>)(d => d.FileName), (IComparer<string>)StringComparer.OrdinalIgnoreCase)), (Func<VL.Model.Document, string>)(d => d.FileName), (Func<VL.Model.Document, bool>)(d => true), configureNode);
        }

        /// <summary>
        /// Reconciles children with getItems by text. Example: children [A,B,C], items [B,D]: B is
        /// reused in place, D is new and inserted at index 1, giving [A,D,B,C], then leftovers A
        /// and C are removed, leaving [D,B]. Reused nodes are not moved, so the final order can
        /// differ from getItems.
        /// </summary>
        public static void LoadLevel<T>(
          this ObservableCollection<TreeNodeViewModel> children,
          Func<IEnumerable<T>> getItems,
          Func<T, string> getText,
          Func<T, bool> hasChildren,
          Action<T, TreeNodeViewModel> configureNode)
        {
            List<TreeNodeViewModel> list = children.ToList<TreeNodeViewModel>();
            int num = 0;
            foreach (T obj in getItems())
            {
                string name = getText(obj);
                // Matches against a working copy from which reused nodes are removed, so a second
                // item with the same text finds no match and gets a new node.
                TreeNodeViewModel treeNodeViewModel = list.Where<TreeNodeViewModel>((Func<TreeNodeViewModel, bool>)(n => n.Text == name)).FirstOrDefault<TreeNodeViewModel>();
                bool flag = false;
                if (treeNodeViewModel == null)
                {
                    treeNodeViewModel = new TreeNodeViewModel(hasChildren(obj), true)
                    {
                        Text = name,
                        Tag = (object)obj
                    };
                    flag = true;
                }
                else
                {
                    list.Remove(treeNodeViewModel);
                    treeNodeViewModel.Tag = (object)obj;
                }
                // A new node goes to the current item index, or the end if the collection is
                // shorter; an expanded reused node is refreshed, a collapsed one reinitialized
                // with the current hasChildren result.
                if (flag)
                {
                    if (num < children.Count)
                    {
                        children.Insert(num, treeNodeViewModel);
                    }
                    else
                        children.Add(treeNodeViewModel);
                }
                else if (treeNodeViewModel.IsExpanded)
                    treeNodeViewModel.Refresh();
                else
                    treeNodeViewModel.Initialize(hasChildren(obj));
                // Runs for new and reused nodes alike, so handlers always refer to the item just
                // stored in Tag.
                configureNode(obj, treeNodeViewModel);
                ++num;
            }
            // Nodes not matched by any item are removed from the tree.
            foreach (TreeNodeViewModel tt in list)
                children.Remove(tt);
        }

        public static void TraverseCompounds<T>(
          ObservableCollection<TreeNodeViewModel> children,
          T parent,
          Func<T, bool> condition,
          Func<T, string> getText,
          EditorControl patchEditor,
          Action<T, TreeNodeViewModel, EditorControl> configureNode,
          bool sortByText = true,
          Func<T, IEnumerable<T>, IEnumerable<T>> addChildren = null)
          where T : class
        {
            // One closure used both for this level's items and for each child's hasChildren test,
            // so the same filter, sort and injector apply at both.
            Func<T, IEnumerable<T>> enumerateChildren = (Func<T, IEnumerable<T>>)(elem => General.GetChildren<T>(elem, condition, getText, sortByText, addChildren));
            // hasChildren enumerates the child's own children; with sorting on, OrderBy buffers
            // that whole list before Any returns.
            children.LoadLevel<T>((Func<IEnumerable<T>>)(() => enumerateChildren(parent)), getText, (Func<T, bool>)(child => enumerateChildren(child).Any<T>()), (Action<T, TreeNodeViewModel>)((e, n) =>
           {
               // Recurses with identical callbacks, so every level below is built the same way
               // when its LoadChildrenAction runs.
               n.LoadChildrenAction = (Action<ObservableCollection<TreeNodeViewModel>>)(childrenCollection => General.TraverseCompounds<T>(childrenCollection, e, condition, getText, patchEditor, configureNode, sortByText, addChildren));
               configureNode(e, n, patchEditor);
           }));
        }

        private static IEnumerable<T> GetChildren<T>(
          T parent,
          Func<T, bool> condition,
          Func<T, string> getText,
          bool sortByText,
          Func<T, IEnumerable<T>, IEnumerable<T>> addChildren)
          where T : class
        {
            // A non-compound parent starts with no items, so only addChildren can give it
            // children.
            IEnumerable<T> items = Enumerable.Empty<T>();
            if (parent is VL.Model.Compound compound)
            {
                items = General.GetCompoundChildren<T>(compound, condition);
                if (sortByText)
                    items = items.OrderBy<T, string>((Func<T, string>)(e => getText(e)), (IComparer<string>)StringComparer.OrdinalIgnoreCase);
            }
            // Without an injector, or for a null parent, the filtered and sorted model children
            // are returned as they are.
            if (addChildren == null || (object)(T)parent == null)
                return items;
            else
                return addChildren((T)parent, items);
        }

        private static IEnumerable<T> GetCompoundChildren<T>(
          VL.Model.Compound parentCompound,
          Func<T, bool> condition)
          where T : class
        {
            // A matching child is yielded and not searched further; a non-matching compound is
            // flattened, so its matching descendants appear at this level, e.g. a definition
            // inside a non-matching compound is listed directly under the parent.
            foreach (VL.Model.Element child in parentCompound.Children)
            {
                if (child is T anotherChild && condition(anotherChild))
                {
                    yield return anotherChild;
                }
                else if (child is VL.Model.Compound compound)
                {
                    foreach (T t in General.GetCompoundChildren<T>(compound, condition))
                        yield return t;
                }
            }
        }

        public static string GetModelName(object element)
        {
            // Document gives its file name; a canvas with a parent definition gives "Name
            // [Category]", otherwise "Name : [Category]" using its nested-definitions category; a
            // node gives "Name [Category]"; dependencies get a Doc:, Dll: or Nuget: prefix; other
            // elements give DebugInfo and any other object its ToString.
            return VL.Lang.TypeSwitches.TypeSwitch5<VL.Model.Document, VL.Model.Canvas, VL.Model.Node, VL.Model.Dependency, VL.Model.Element, string>(element, (Func<VL.Model.Document, string>)(doc => doc.FileName), (Func<VL.Model.Canvas, string>)(canvas =>
           {
               string str = canvas.DebugInfo;
               string empty = string.Empty;
               if (canvas.ParentDefinition != null)
               {
                   str = (string)canvas.ParentDefinition.Name;
                   empty = " [" + canvas.ParentDefinition.Category.FullName + "]";
               }
               else
               {
                   str = canvas.Name;
                   empty = " : [" + canvas.CategoryForNestedDefinitions.FullName + "]";
               }
               return str + empty;
           }), (Func<VL.Model.Node, string>)(node =>
          {
              string str1 = node.DebugInfo;
              string str2;
              if (node.IsAnyApplication)
              {
                  str1 = (string)node.Name;
                  str2 = node.Category.FullName;
              }
              else
              {
                  str1 = (string)node.Name;
                  str2 = node.Category.FullName;
              }
              return str1 + " [" + str2 + "]";
          }), (Func<VL.Model.Dependency, string>)(dep =>
           {
               object obj = (object)dep;
               if (obj is VL.Model.DocumentDependency docDep)
                   return "Doc: " + ((VL.Model.Dependency)docDep).Name;
               if (obj is VL.Model.PlatformDependency platDep)
                   return "Dll: " + ((VL.Model.Dependency)platDep).Name;
               if (obj is NugetDependency nuget)
                   return "Nuget: " + nuget.PackageId;
               return string.Empty;
           }), (Func<VL.Model.Element, string>)(e => e.DebugInfo), element.ToString());
        }
    }
}
