/*
 * VLSession keeps the documents of one solution and runs their compilation in three stages:
 * pre-compilation, post-compilation, and an optional target-platform emit whose result goes to the
 * platform's runtime host. Documents join the session directly or through .vl dependencies, and
 * handlers on the Documents list and on each document's Dependencies list load referenced files
 * and drop them once no document refers to them. After pre-compilation, a nested patch traverser
 * writes compiler-generated and unused pins, fragments, layers and pads back into the editable
 * model so it matches the compiled symbols. The emit stage and the lazily built ServiceProvider
 * both read TargetPlatform, so SetTargetPlatform has to be called before either is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Commands;
using VL.Core.Model;
using VL.Core.Serialization;
using VL.Lang.Serialization;
using VL.Lang.Compiler;
using VL.Lang.Platforms.CIL;
using VL.Lang.Symbols;
using FENROLIO.Utils;
using System.Threading.Tasks.Schedulers;
using System.IO;

namespace VL.Lang.Model
{
    //represents solution level
    public class VLSession : IDContainer, IIDRoot
    {
        /// <summary>
        /// Created with this session and handed to both compilers; Update(PreCompilation) replaces
        /// its GlobalResolver after every pre-compilation.
        /// </summary>
        public readonly SymbolHost SymbolHost;

        /// <summary>
        /// Added as a child in the constructor, so GetIDItem paths can reach documents through it;
        /// its Added/Removed handlers keep dependency subscriptions in step.
        /// </summary>
        public readonly EditableIDList<VLDocument> Documents;

        /// <summary>
        /// Searched in insertion order by ProbeFile, IsInLibPaths and GetRelativeDirToLibPath, so
        /// the first matching entry wins; duplicates are not filtered.
        /// </summary>
        readonly List<string> LibPaths = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Raised only from Update(PreCompilation), not after the post or target stages.
        /// </summary>
        public event EventHandler<CompilationEventArgs<PreCompilation>> Compiled;

        private readonly PreCompiler PreCompiler;
        private readonly PostCompiler PostCompiler;
        private readonly ServiceProvider GlobalServiceProvider;

        /// <summary>
        /// The OrderedTaskScheduler runs queued tasks one at a time in order, so a new CompileAsync
        /// task starts only after the previous one has finished or returned on cancellation.
        /// </summary>
        private readonly TaskScheduler FScheduler = new OrderedTaskScheduler();
        private IPlatform targetPlatform;
        /// <summary>
        /// Cache for RootPatch; cleared in MarkChanged so that edits make it rescan.
        /// </summary>
        private VLPatch FRootPatch;
        /// <summary>
        /// Built on first read of ServiceProvider and reused afterwards.
        /// </summary>
        private ServiceProvider FServiceProvider;
        /// <summary>
        /// Source for the most recent CompileAsync; each new call cancels the previous one and
        /// replaces it.
        /// </summary>
        private CancellationTokenSource Cts;

        public VLSession(ServiceProvider serviceProvider)
            : base("Session", true)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.GlobalServiceProvider = serviceProvider;
            // SymbolHost must exist before the two compilers, which take it in their constructors.
            this.SymbolHost = new SymbolHost(this);
            this.PreCompiler = new PreCompiler(this.SymbolHost);
            this.PostCompiler = new PostCompiler(this.SymbolHost);
            this.Documents = new EditableIDList<VLDocument>("Documents");
            // The list starts empty, so every document enters through Add and fires
            // Documents_Added.
            this.Add(this.Documents);
            this.Documents.Added += Documents_Added;
            this.Documents.Removed += Documents_Removed;
        }

        /// <summary>
        /// For each new type, walks its layered patch with a SourceCodeUpdater that resolves
        /// through that type's document symbols.
        /// </summary>
        private static void UpdateSourceCode(PreCompilation compilation)
        {
            foreach (ConcreteType type in compilation.NewTypes)
            {
                var scope = type._CompilerTag_DocumentSymbols.Resolver;
                var patch = type.LayeredPatch;
                var updater = new SourceCodeUpdater(compilation, scope);
                updater.Traverse(patch);
            }
        }

        /// <summary>
        /// Splits the id on '/' and checks that the first segment is this session's Name; the rest
        /// goes to the inherited overload. Example: "Session/Documents/X" becomes ["Documents","X"]
        /// if Name is "Session". An id without that first segment, including an empty one, throws.
        /// </summary>
        new public IIDItem GetIDItem(string id)
        {
            var split = id.Split('/');
            if (split.First() == Name)
            {
                return this.GetIDItem(split.Skip(1), new List<string>());
            }
            else
            {
                throw new Exception("can only resolve paths that start at session");
            }
        }

        public IPlatform TargetPlatform
        {
            get { return targetPlatform; }
        }

        /// <summary>
        /// Disposes the previous platform before replacing it, then initializes the new one with
        /// this session. A ServiceProvider already built keeps the platform it registered.
        /// </summary>
        public void SetTargetPlatform(IPlatform targetPlatform)
        {
            if (this.targetPlatform != null)
            {
                this.targetPlatform.Dispose();
            }
            this.targetPlatform = targetPlatform;
            targetPlatform.Initialize(this);
        }

        /// <summary>
        /// Walks dependencies that are already listed, so referenced .vl files load at once.
        /// AddVLDocumentFromFile adds to Documents and re-enters here, which loads dependencies
        /// recursively. Cycles end because a path that is already loaded is returned without being
        /// added again.
        /// </summary>
        void Documents_Added(IViewableCollection<VLDocument> collection, VLDocument item)
        {
            SubscribeToDocumentReferenceChanges(item);

            foreach (var reference in item.Dependencies)
            {
                Dependencies_Added(item.Dependencies, reference);
            }
        }

        /// <summary>
        /// Only unsubscribes; documents this one depended on stay loaded.
        /// </summary>
        void Documents_Removed(IViewableCollection<VLDocument> collection, VLDocument item)
        {
            UnsubscribeFromDocumentReferenceChanges(item);
        }

        void SubscribeToDocumentReferenceChanges(VLDocument doc)
        {
            doc.Dependencies.Added += Dependencies_Added;
            doc.Dependencies.Removed += Dependencies_Removed;
        }

        void UnsubscribeFromDocumentReferenceChanges(VLDocument doc)
        {
            doc.Dependencies.Added -= Dependencies_Added;
            doc.Dependencies.Removed -= Dependencies_Removed;
        }

        /// <summary>
        /// Only existing files with a .vl extension (compared case-insensitively) are loaded; every
        /// other dependency is ignored here.
        /// </summary>
        void Dependencies_Added(IViewableCollection<VLDependency> collection, VLDependency item)
        {
            var fullPath = item.FullPath;
            if (String.Equals(Path.GetExtension(fullPath), ".vl", StringComparison.CurrentCultureIgnoreCase) && File.Exists(fullPath))
            {
                AddVLDocumentFromFile(fullPath);
            }
        }

        void Dependencies_Removed(IViewableCollection<VLDependency> collection, VLDependency item)
        {
            //Only remove it if no other reference points to it.

            var references = from d in Documents.OfType<VLDocument>()
                             from r in d.Dependencies
                             select r.FullPath;

            // Collects the FullPath of every dependency of every document and removes the target
            // document only if none of them matches case-insensitively. Example: if A and B both
            // depend on C.vl and A drops it, B's reference keeps C loaded.
            if (references.Distinct().Where(l => String.Equals(l, item.FullPath, StringComparison.CurrentCultureIgnoreCase)).None())
            {
                var docToRemove = Documents.OfType<VLDocument>().FirstOrDefault(d => String.Equals(d.FullPath, item.FullPath, StringComparison.CurrentCultureIgnoreCase));
                if (docToRemove != null)
                {
                    // Removing fires Documents_Removed, which unsubscribes from this document's
                    // dependencies.
                    Documents.Remove(docToRemove);
                }
            }
        }

        /// <summary>
        /// Returns the first patch named "Root" in the main category, searching documents in list
        /// order. A null result is not cached, so the lookup repeats until a root patch exists.
        /// </summary>
        public VLPatch RootPatch
        {
            get
            {
                if (FRootPatch == null)
                {
                    FRootPatch = (from d in Documents.OfType<VLDocument>()
                                  from t in d.Patches
                                  where t.Name == "Root" && t.Category.Value == SymbolHost.GSymbolHost.MainCategory
                                  select t)
                                 .FirstOrDefault();
                }
                return FRootPatch;
            }
        }

        public IRuntimeHost RuntimeHost
        {
            get
            {
                // Delegates to the current target platform, so it needs SetTargetPlatform first.
                return TargetPlatform.RuntimeHost;
            }
        }

        /// <summary>
        /// Builds a provider chained to the global one. It registers the session, the symbol host,
        /// the platform (also as the CIL Platform type, which is null through 'as' for other
        /// types), a command history and a serializer rooted at this session. Later platform
        /// changes do not rebuild it.
        /// </summary>
        public override IServiceProvider ServiceProvider
        {
            get
            {
                if (FServiceProvider == null)
                {
                    FServiceProvider = new ServiceProvider(this.GlobalServiceProvider);
                    FServiceProvider.RegisterService(this);
                    FServiceProvider.RegisterService(this.SymbolHost);
                    FServiceProvider.RegisterService(this.TargetPlatform);
                    FServiceProvider.RegisterService(this.TargetPlatform as Platforms.CIL.Platform);
                    FServiceProvider.RegisterService<ICommandHistory>(new CommandHistory(FServiceProvider));

                    // Create serializer using this root
                    var serializer = new Serializer(this);
                    serializer.MappingRegistry.RegisterDefaultInstance(this);
                    // The serializer is set up completely before it is registered, so anyone who
                    // gets it from the provider receives it ready to use.
                    VLSerializerRegistration.Register(serializer);

                    FServiceProvider.RegisterService(serializer);
                }
                return FServiceProvider;
            }
        }

        public override void MarkChanged()
        {
            // Cleared before calling base so that any code reacting to the change reads a freshly
            // computed RootPatch.
            FRootPatch = null;
            base.MarkChanged();
        }

        public string AssemblyLocation
        {
            get
            {
                // A session with a root patch maps to an executable, otherwise to a library.
                // Example: Name "Session" with a root patch gives "Session.exe" next to the
                // executing assembly.
                var extension = RootPatch != null ? ".exe" : ".dll";
                return System.IO.Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    Path.ChangeExtension(Name, extension));
            }
        }

        public PreCompilation Compilation { get; private set; }
        public PostCompilation PostCompilation { get; private set; }

        /// <summary>
        /// Runs all stages on the calling thread. Each stage's Update is applied before the next
        /// stage starts, and noEmit stops after post-compilation. The emit cannot be cancelled
        /// here.
        /// </summary>
        public void Compile(bool noEmit = false)
        {
            // Do the pre compilation
            var progress = new Progress<float>();
            var preCompilation = this.PreCompiler.Prepare(this, progress);
            this.PreCompiler.Compile(preCompilation, progress);

            // Updating here writes source-code fixups and document symbols and raises Compiled
            // before post-compilation begins.
            Update(preCompilation);

            // Do the post compilation
            var postCompilation = this.PostCompiler.Compile(preCompilation, new Progress<float>());
            Update(postCompilation);

            if (!noEmit)
            {
                // Tell host to emit and load the code for the selected platform
                var targetCompilation = TargetPlatform.Compile(postCompilation, new Progress<float>(), CancellationToken.None);
                Update(targetCompilation);
            }
        }

        /// <summary>
        /// Prepare runs on the caller's thread; the remaining stages run on FScheduler. Each result
        /// is posted to uiContext, so every Update runs there. The token is checked after each
        /// stage, so a superseded compile stops posting results, but anything it already posted
        /// stays applied.
        /// </summary>
        public void CompileAsync(SynchronizationContext uiContext, bool noEmit = false)
        {
            if (this.Cts != null)
            {
                this.Cts.Cancel();
                this.Cts.Dispose();
            }
            this.Cts = new CancellationTokenSource();
            var token = this.Cts.Token;

            var preProgress = new Progress<float>();
            // Prepared before the task starts, so the session state is read on the caller's thread
            // rather than in the background.
            var preCompilation = this.PreCompiler.Prepare(this, preProgress);
            Task.Factory.StartNew(() =>
            {
                this.PreCompiler.Compile(preCompilation, preProgress);
                if (token.IsCancellationRequested) return;
                // The result is passed as Post state, and the callback casts it back.
                uiContext.Post(o => Update((PreCompilation)o), preCompilation);

                // Continue with post compilation
                var postCompilation = this.PostCompiler.Compile(preCompilation, new Progress<float>());
                if (token.IsCancellationRequested) return;
                // Post-compilation does not wait for the posted pre-compilation Update; the two
                // may run at the same time on different threads.
                uiContext.Post(o => Update((PostCompilation)o), postCompilation);

                // Continue with target compilation
                if (!noEmit)
                {
                    // Tell host to compile
                    var compilation = TargetPlatform.Compile(postCompilation, new Progress<float>(), token);
                    if (token.IsCancellationRequested) return;
                    uiContext.Post(o => Update((ITargetCompilation)o), compilation);
                }
            }, token, TaskCreationOptions.None, this.FScheduler);
        }

        private void Update(PreCompilation compilation)
        {
            this.Compilation = compilation;
            UpdateSourceCode(compilation);
            foreach (VLDocument document in this.Documents.Cast<VLDocument>())
            {
                // Indexes DocumentSymbols for every current document, so the compilation must hold
                // an entry for each one.
                document.DocumentSymbols = compilation.DocumentSymbols[document];
            }

            // Update the scope to the new catalog
            SymbolHost.GlobalResolver = compilation.GlobalResolver;

            // Raised last, so handlers see the updated symbols and resolver.
            this.OnCompiled(compilation);
        }

        private void Update(PostCompilation compilation)
        {
            this.PostCompilation = compilation;
        }

        private void Update(ITargetCompilation compilation)
        {
            // The runtime host loads the emitted code; this needs the same platform that produced
            // it.
            this.TargetPlatform.RuntimeHost.Update(compilation);
        }

        protected virtual void OnCompiled(PreCompilation compilation)
        {
            // Copied into a local so that a handler removed between the check and the call does
            // not leave a null delegate.
            var handler = Compiled;
            if (handler != null) handler(this, new CompilationEventArgs<PreCompilation>(compilation));
        }

        /// <summary>
        /// Brings the editable VL model in line with compiled symbols. It removes unused, unlinked
        /// pins and fragments and empty unused layers, adds compiler-generated ones, sorts pins and
        /// fragments into definition order, and fixes fragment ids and accumulator flags.
        /// </summary>
        private class SourceCodeUpdater : PatchTraverser2
        {
            readonly PreCompilation Compilation;
            readonly IResolver Scope;

            public SourceCodeUpdater(PreCompilation compilation, IResolver scope)
                : base(null)
            {
                this.Compilation = compilation;
                this.TraverseIntoRegions = true;
                this.TraverseProcessApplications = true;
                this.Scope = scope;
            }

            /// <summary>
            /// Orders pins by the index of their definition in pinDefs. A pin without a definition
            /// sorts after one that has it, and a definition missing from the list gets index -1
            /// and sorts first. Example: pinDefs [a,b], x→b (1), y→a (0) gives 1, so y comes first.
            /// </summary>
            int VLPinComparer(VLPin x, VLPin y, IList<Pin> pinDefs)
            {
                var xDef = x.GetSymbol(Compilation) as Pin;
                if (xDef == null) return 1;

                var yDef = y.GetSymbol(Compilation) as Pin;
                if (yDef == null) return -1;

                return pinDefs.IndexOf(xDef).CompareTo(pinDefs.IndexOf(yDef));
            }

            /// <summary>
            /// Same ordering as VLPinComparer, applied to fragments against the process's
            /// operations.
            /// </summary>
            int VLFragmentComparer(VLFragment x, VLFragment y, List<OperationApplication> operations)
            {
                var xDef = x.GetSymbol(Compilation) as OperationApplication;
                if (xDef == null) return 1;

                var yDef = y.GetSymbol(Compilation) as OperationApplication;
                if (yDef == null) return -1;

                return operations.IndexOf(xDef).CompareTo(operations.IndexOf(yDef));
            }

            public override void TraverseChildren(NodeInNode node)
            {
                var vlNode = node.Source as VLNodeInPatch;
                if (vlNode != null)
                {
                    // A pin is dropped only if it is unused, has a source and has no definition; a
                    // pin with links is kept so its links are not lost.
                    foreach (var pinDef in node.InAndOutputs.Where(p => p.IsUnused && p.Source != null && p.Definition == null))
                    {
                        var pin = pinDef.VLPinForMainThread;

                        // Do not remove pins that have links
                        if (pin.Links.Any())
                            continue;

                        if (pin.IsInput)
                            vlNode.Inputs.Remove(pin);
                        else
                            vlNode.Outputs.Remove(pin);
                    }

                    // Pins the compiler created have no place in the model yet, so they are added
                    // to the matching side.
                    foreach (var pinDef in node.InAndOutputs.Where(p => p.SourceWasCompilerGenerated))
                    {
                        var pin = pinDef.VLPinForMainThread;
                        if (pin.IsInput)
                            vlNode.Inputs.Add(pin);
                        else
                            vlNode.Outputs.Add(pin);
                    }

                    // Sorted after the add and remove passes, so the final order follows the node
                    // definition's inputs and outputs.
                    vlNode.Inputs.Sort((x, y) => VLPinComparer(x, y, node.Inputs));
                    vlNode.Outputs.Sort((x, y) => VLPinComparer(x, y, node.Outputs));
                }

                // Call base
                base.TraverseChildren(node);
            }

            public override void TraverseChildren(OperationApplication operation)
            {
                // Unresolved operations are skipped entirely.
                if (operation.Definition == null)
                    return;

                // Operations that belong to a process application or a higher-order region are not
                // traversed from here.
                if (operation.ProcessApplication == null && operation.HigherOrderRegion == null)
                    base.TraverseChildren(operation);
            }

            public override void TraverseChildren(ProcessApplication process)
            {
                if (process.Definition == null)
                    return;

                // Children are traversed first, and then the fragments of this process are fixed
                // up.
                base.TraverseChildren(process);

                var vlProcess = process.Source as VLProcessApplication;
                if (vlProcess != null)
                {
                    foreach (var op in process.Operations.Where(o => o.IsUnused && o.Source != null && o.Definition == null))
                    {
                        var fragment = op.Source as VLFragment;
                        // A fragment counts as linked if any process pin whose FragmentId equals
                        // its name has a link; only unlinked fragments are removed.
                        var hasLinkedPin = vlProcess.InAndOutputs
                            .Where(p => p.FragmentId.Value == fragment.Name)
                            .Any(p => p.Links.Any());
                        if (!hasLinkedPin)
                        {
                            vlProcess.Fragments.Remove(fragment);
                        }
                    }

                    foreach (var patch in process.Operations.Where(o => o.SourceWasCompilerGenerated))
                    {
                        var vlFragment = patch.VLPatchCastForMainThread as VLFragment;
                        vlProcess.Fragments.Add(vlFragment);
                    }

                    // Fixup fragment ids
                    foreach (var fragment in process.Operations)
                    {
                        var definition = fragment.Definition;
                        if (definition != null)
                        {
                            foreach (var pinDef in fragment.InAndOutputs)
                            {
                                if (pinDef.Definition == null)
                                    continue;

                                var vlPin = pinDef.VLPinForMainThread;
                                if (vlPin != null)
                                {
                                    // Keeps the pin's FragmentId equal to its resolved operation's
                                    // name, which the linked-pin check above depends on.
                                    vlPin.FragmentId.SetValueNoHistory(definition.Name);
                                }
                            }
                        }
                    }

                    // Runs after the removals and additions, so the fragments end up in the order
                    // of process.Operations.
                    vlProcess.Fragments.Sort((x, y) => VLFragmentComparer(x, y, process.Operations));
                }
            }

            public override void TraverseChildren(HigherOrderRegion region)
            {
                // A region whose operation is missing or unresolved is not traversed.
                if (region.HigherOrderOperation == null || region.HigherOrderOperation.Definition == null)
                    return;

                base.TraverseChildren(region);
            }

            public override void TraverseChildren(Patch patch)
            {
                var vlPatch = patch.Source as VLBody;
                if (vlPatch != null)
                {
                    foreach (var layerDef in patch.Layers.Where(l => l.IsUnused))
                    {
                        var layer = layerDef.Source as VLLayer;
                        if (layer != null)
                        {
                            // An unused layer is removed only when IsEmpty(false) reports it
                            // empty.
                            if (layerDef.IsEmpty(false))
                            {
                                vlPatch.Layers.Remove(layer);
                            }
                        }
                    }

                    foreach (var layerDef in patch.Layers.Where(l => l.SourceWasCompilerGenerated))
                    {
                        var vlLayer = layerDef.Source as VLLayer;
                        vlPatch.Layers.Add(vlLayer);
                    }

                    // Generated pads go to Inlets or Outlets depending on IsInput.
                    foreach (var padDef in patch.Pads.Where(p => p.SourceWasCompilerGenerated))
                    {
                        var pad = padDef.VLPadForMainThread;
                        if (pad.IsInput)
                            vlPatch.Inlets.Add(pad);
                        else
                            vlPatch.Outlets.Add(pad);
                    }
                }

                // Call base to traverse children
                base.TraverseChildren(patch);
            }

            public override void TraverseChildren(LoopRegion region)
            {
                // fix up io pins 
                foreach (var pin in region.InAndOutputs.Where(p => p.Source != null))
                {
                    var pad = pin.RelatedPads.FirstOrDefault();
                    if (null != pad)
                    {
                        // The accumulator flag comes from the first related pad; pins without pads
                        // keep their current flag.
                        pin.VLPinForMainThread.IsAccumulator = pad.PadType == VLPadType.Accumulator;
                    }
                }

                base.TraverseChildren(region);
            }
        }

        public VLDocument GetDocumentFromFile(string filename)
        {
            var fullPath = Path.GetFullPath(filename);
            // The filename is normalized to a full path and compared case-insensitively; returns
            // null if no document matches.
            return Documents.OfType<VLDocument>().FirstOrDefault(doc => doc.FullPath.Equals(fullPath, StringComparison.CurrentCultureIgnoreCase));
        }

        public VLDocument CreateDocumentFromFile(string filename)
        {
            // Reads the ServiceProvider property first so the lazily built FServiceProvider exists
            // before it is used.
            _ = this.ServiceProvider;
            var serializer = FServiceProvider.GetService<Serializer>();
            // The new document is not added to Documents; AddVLDocumentFromFile does that.
            return VLDocument.FromFile(Path.GetFullPath(filename), serializer, this.SymbolHost);
        }

        //adds document from file to this session or returns it if already there
        public VLDocument AddVLDocumentFromFile(string filename)
        {
            var fullPath = Path.GetFullPath(filename);
            // Same case-insensitive full-path lookup as GetDocumentFromFile.
            var doc = Documents.OfType<VLDocument>().FirstOrDefault(d => d.FullPath.Equals(fullPath, StringComparison.CurrentCultureIgnoreCase));
            if (doc == null)
            {
                doc = CreateDocumentFromFile(filename);
                // Adding fires Documents_Added, which loads the new document's .vl dependencies.
                Documents.Add(doc);
            }
            return doc;
        }

        public void AddLibPath(string libPath)
        {
            LibPaths.Add(libPath);
        }

        public string ProbeFile(string filename)
        {
            // Returns the combined path for the first lib path that contains the file, or null.
            // Example: with lib paths [A,B] and the file in both, A's copy wins.
            foreach (var path in LibPaths)
            {
                var fileName = Path.Combine(path, filename);
                if (File.Exists(fileName))
                {
                    return fileName;
                }
            }
            return null;
        }

        public bool IsInLibPaths(string file)
        {
            var dir = Path.GetDirectoryName(file);
            foreach (var libPath in LibPaths)
            {
                // Compares the file's directory, not the file itself, against each lib path.
                if (PathUtils.IsSubOrSameDir(libPath, dir))
                {
                    return true;
                }
            }
            return false;
        }

        //returns the relative path if the file is in one of the lib paths, null otherwise
        public string GetRelativeDirToLibPath(string file)
        {
            var dir = Path.GetDirectoryName(file);
            foreach (var libPath in LibPaths)
            {
                if (PathUtils.IsSubOrSameDir(libPath, dir))
                {
                    // Returns the file's own path relative to the first lib path that contains its
                    // directory.
                    return PathUtils.MakeRelativePath(libPath, file);
                }
            }
            return null;
        }
    }
}
