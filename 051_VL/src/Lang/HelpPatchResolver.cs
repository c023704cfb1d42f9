/*
 * Finds and ranks help patches for a node. It resolves the node's definition symbol, groups local
 * packages by id prefix around the symbol's package, and scans every .vl file in those packages'
 * help folders. Each file is sorted by the strongest help focus set on any node that resolves to
 * the same symbol. The same package grouping decides whether a document may set a help flag on a
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VL.Lang.Packages;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang
{
    public class HelpPatchResolver
    {
        PackageProvider FPackageProvider;
        Resolver FResolver;

        public HelpPatchResolver(PackageProvider packageProvider, Scope scope)
        {
            FPackageProvider = packageProvider;
            FResolver = new Resolver(scope);
        }

        public async Task<(List<string> highPriority, List<string> lowPriority, List<string> containingNode)> ResolveAsync(Node node)
        {
            var syncRoot = new object();
            var highPriority = new List<string>();
            var lowPriority = new List<string>();
            var containingNode = new List<string>();
            var nodeDefinitionSymbol = await Task.Run(() => node.NodeReference?.Resolve(FResolver).ResolvedSymbol);
            if (nodeDefinitionSymbol.SymbolSource?.Package == null)
                return (highPriority, lowPriority, containingNode);

            foreach (var package in GetPackageGroup(nodeDefinitionSymbol.SymbolSource.Package))
            {
                var packageInfo = package.Description;
                if (!packageInfo.HasHelp)
                    continue;
                // Files are processed in parallel. A document already open in the solution's
                // DocumentMap is used instead of reading the file from disk.
                Parallel.ForEach(await Task.Run(() => System.IO.Directory.GetFiles(packageInfo.HelpFolderLocation.ToString(), "*.vl", System.IO.SearchOption.AllDirectories)), (file, source) =>
                {
                    var patch = (node.Solution.DocumentMap.ValueOrDefault(file) ?? Document.DeserializeFrom(file, null)).Patch;
                    // Only the single patch of the first app node is searched. Files without one
                    // add nothing.
                    var containingLocalNode = patch?.Children.OfType<Node>().FirstOrDefault(c => c.IsApp);

                    var singlePatch = containingLocalNode?.SinglePatch;
                    if (singlePatch is null)
                        return;

                    var innerNodes = singlePatch.GetVisibleDescendents().OfType<Node>().Select(n => (node: n, definition: n.NodeReference?.Resolve(FResolver).ResolvedSymbol))
                        .Where(n => Equals(nodeDefinitionSymbol, n.definition)).ToList();

                    // The three lists are shared by the parallel workers, so every add happens
                    // under this lock. The order of files within a list depends on scheduling.
                    lock (syncRoot)
                    {
                        // Each file goes into at most one list: High focus beats Low focus, which
                        // beats a match with no focus.
                        if (innerNodes.Any(n => n.node.HelpFocus is HelpPriority.High))
                        {
                            highPriority.Add(file);
                        }
                        else if (innerNodes.Any(n => n.node.HelpFocus is HelpPriority.Low))
                        {
                            lowPriority.Add(file);
                        }
                        else if (innerNodes.Any())
                        {
                            containingNode.Add(file);
                        }
                    }
                });
            }

            return (highPriority, lowPriority, containingNode);
        }

        public Node FindEquivalentNodeInPatch(Node nodeToBeFound, Canvas canvas)
        {
            var nodeDefinition = nodeToBeFound.NodeReference?.Resolve(FResolver).ResolvedSymbol;

            foreach (var node in canvas.GetVisibleDescendents().OfType<Node>())
            {
                // Only nodes with a help focus set are candidates. The first match in
                // visible-descendant order wins; if none matches, the method returns null.
                if (!node.HelpFocus.HasValue)
                    continue;
                var symbol = node.NodeReference?.Resolve(FResolver).ResolvedSymbol;
                if (Equals(nodeDefinition, symbol))
                {
                    return node;
                }
            }
            return null;
        }

        public bool AllowHelpFlagOnNode(Node node, Document document)
        {
            var nodeDefinitionSymbol = node.NodeReference?.Resolve(FResolver).ResolvedSymbol;
            if (nodeDefinitionSymbol.IsDummy())
                return false;
            var package = nodeDefinitionSymbol.SymbolSource.Package;
            if (package == null)
                return false;

            var docSymbols = document.GetDocSymbols()?.Package;

            if (docSymbols == null)
                return false;

            // Returns true when the node's package group and the document's package group share at
            // least one package.
            return GetPackageGroup(package).Intersect(GetPackageGroup(docSymbols)).Any();
        }

        IEnumerable<PackageInfo> GetPackageGroup(PackageInfo startingPackage)
        {
            // Each non-extension local package whose id is a shorter plain-string prefix of this
            // id replaces mainPackage, so the last one enumerated wins. For example, starting from
            // "VL.Skia.Foo" with local "VL.Skia" present, mainPackage becomes "VL.Skia".
            var id = startingPackage.Id;
            var mainPackage = startingPackage;
            foreach (var localPackage in FPackageProvider.LocalPackages.Values)
            {
                if (localPackage.IsExtension)
                    continue;
                if (id.StartsWith(localPackage.Id))
                {
                    if (localPackage.Id.Length < id.Length)
                        mainPackage = localPackage;
                }
            }

            // The group is every non-extension local package whose id starts with the main id.
            // With main "VL.Skia", that includes "VL.Skia.Foo" and also "VL.SkiaX". The starting
            // package is included only if it is itself local and not an extension.
            foreach (var packageInfo in FPackageProvider.LocalPackages.Values)
            {
                if (packageInfo.IsExtension)
                    continue;
                if (packageInfo.Id.StartsWith(mainPackage.Id))
                    yield return packageInfo;
            }
        }
    }
}
