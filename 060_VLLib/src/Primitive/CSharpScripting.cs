/*
 * Turns the C# text stored in a region's string IO box into a node definition. DelegateTo compiles
 * the text as a Roslyn script into an in-memory assembly and registers it with the platform as a
 * metadata reference and as a loaded dependency. It then returns the script class's static
 * operation named after this plugin, or the host's current definition when any step fails.
 * Diagnostics from each DelegateTo call are stored per node in FCompilations, and GetMessages
 * reports them later.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Scripting.Hosting;
using VL.Lang;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lang.Platforms.Roslyn;
using VL.Model;

namespace VL.Lib.Primitive
{
    public class CSharpScripting : NodePluginBase, IRegionPlugin
    {
        /// <summary>
        /// Keyed weakly by node, so an entry lives only as long as its node. Holds the messages
        /// from the latest DelegateTo call for that node, and GetMessages treats a missing entry as
        /// the export case.
        /// </summary>
        private readonly ConditionalWeakTable<INode, List<Message>> FCompilations = new ConditionalWeakTable<INode, List<Message>>();

        public CSharpScripting(IServiceProvider serviceProvider, IPlatformTypes platformTypes)
        {
            ServiceProvider = serviceProvider;
            PlatformTypes = platformTypes;
        }
        
        public IEnumerable<ElementKind> ApplicationKinds => new[] { ElementKinds.Application | ElementKinds.Platform };

        public IServiceProvider ServiceProvider { get; }

        public IPlatformTypes PlatformTypes { get; }

        public override NameAndVersion Name => new NameAndVersion("Script");
        
        public override string Category => "Primitive.Advanced";

        public override ElementKind Kind => ElementKinds.Region;

        public override string Summary => "Exposes all the parameters of the given C# script as pins and executes it.";

        public override string Remarks => "The region expects a single string IO box inside of it where it will look for a public static method called \"Script\".";

        public bool IsSynchronous => true;

        public bool IsAtomic => true;

        public bool ExecutesOnlyOnce => true;

        public bool SupportsPins => false;

        public ControlPointKind SupportedBorderControlPoints => ControlPointKind.None;

        public override IEnumerable<IPinDescription> Inputs => Enumerable.Empty<IPinDescription>();

        public override IEnumerable<IPinDescription> Outputs => Enumerable.Empty<IPinDescription>();

        /// <summary>
        /// No border control point is ever cached.
        /// </summary>
        public bool IsCached(IBorderControlPointSymbol cp)
        {
            return false;
        }

        public void FilterPins(INodeSymbol node, ref ImmutableArray<IPinDefinitionSymbol> inputs, ref ImmutableArray<IPinDefinitionSymbol> outputs)
        {
        }

        /// <summary>
        /// Builds a root patch with a single default definition child named "Update", which the
        /// region's contents live under.
        /// </summary>
        public IPatch GetPatchDescription(INode node)
        {
            var patch = new VL.MutableModel.Patch(ElementKinds.Patch);
            patch.Children.Add(new VL.MutableModel.Patch(ElementKinds.Definition, patch, "Update") { IsDefault = true });
            return patch;
        }

        /// <summary>
        /// On a compile failure or a missing platform, returns host.CurrentDefinition, so the node
        /// keeps its current definition while the stored messages explain why.
        /// </summary>
        public INodeDefinitionSymbol DelegateTo(IPluginHost host, IScope scope, INode node)
        {
            var messages = new List<Message>();

            var docSymbol = scope.DocumentSymbols;

            // Only the first pad of the first child patch is examined; ioBox is null if either is
            // missing.
            var ioBox = node.Children.OfType<IPatch>().FirstOrDefault()?.Children.OfType<IPad>().FirstOrDefault();
            if (ioBox == null)
            {
                messages.Add(new Message(docSymbol.Document, node, MessageSeverity.Error, $"The region expects exactly one string IO box inside of it."));
            }

            // With no IO box or no value, an empty string is deserialized and compiled.
            var script = Values.Deserialize<string>(Values.Factory, ioBox?.Value?.SerializedValue ?? string.Empty);

            // Derive script options from the document
            var scriptOptions = ScriptOptions.Default;
            // The script is compiled against the assemblies the document references, so it can use
            // the same types as the patch.
            var referencedAssemblyLocations = docSymbol.GetReferencedAssemblyLocations();
            scriptOptions = scriptOptions.AddReferences(referencedAssemblyLocations);
            scriptOptions = scriptOptions.AddImports("System", "System.Linq", "System.Collections.Generic", "VL.Lib.Collections");

            var compilation = CSharpScript.Create(script, scriptOptions).GetCompilation();

            var assembly = new MemoryStream();
            // Emit writes the assembly into the memory stream, and its diagnostics are appended
            // whether or not it succeeded.
            var result = compilation.Emit(assembly);
            AppendMessages(messages, docSymbol.Document, node, result);
            // Rewinds the stream so CreateFromStream below reads the image from its start rather
            // than from the end left by Emit.
            if (result.Success)
            {
                // Make ready to be used
                assembly.Position = 0;
            }
            else
            {
                assembly.Dispose();
                // ConditionalWeakTable.Add throws when the key already exists, so any earlier
                // entry is removed first; the same pair appears at each exit.
                FCompilations.Remove(node);
                FCompilations.Add(node, messages);
                return host.CurrentDefinition;
            }

            // Only a Platform service can register and load the compiled assembly, so without one
            // the region cannot work.
            var platform = ServiceProvider.GetService(typeof(Platform)) as Platform;
            if (platform == null)
            {
                messages.Add(new Message(docSymbol.Document, node, MessageSeverity.Error, $"Region doesn't work with currently set backend."));
                FCompilations.Remove(node);
                FCompilations.Add(node, messages);
                return host.CurrentDefinition;
            }
            var assemblyIdentity = new AssemblyIdentity(compilation.AssemblyName);
            var metadataReference = MetadataReference.CreateFromStream(assembly);
            // Registering the reference under the compilation's assembly name lets the platform
            // resolve symbols from the compiled script.
            platform.RegisterMetadataReference(assemblyIdentity, metadataReference);
            
            Assembly loadedAssembly = Assembly.Load(assembly.GetBuffer());
            // The loaded assembly is registered with the interactive loader so later lookups
            // against it can be resolved.
            platform.InteractiveAssemblyLoader.RegisterDependency(loadedAssembly);
            Type type = loadedAssembly.GetType(compilation.ScriptClass.Name);

            // Dummy.TypeSymbol stands in when the platform gives no symbol for the type, so the
            // lookup still runs without a null check.
            var method = (platform.GetTypeSymbol(type) ?? Dummy.TypeSymbol).OperationDefinitions
                    .Where(o => o.IsStatic && o.Name == Name)
                    .FirstOrDefault();

            if (method == null)
            {
                messages.Add(new Message(docSymbol.Document, node, MessageSeverity.Error, $"Couldn't find a public static method called \"{Name}\"."));
            }

            // Messages are stored even on success, so compiler warnings and a missing-method error
            // still reach GetMessages.
            FCompilations.Remove(node);
            FCompilations.Add(node, messages);

            return method ?? host.CurrentDefinition;
        }

        /// <summary>
        /// Returns the messages from the node's last compilation, a fixed export warning when the
        /// node was never compiled here, and nothing when the symbol has no element.
        /// </summary>
        public IEnumerable<Message> GetMessages(INodeSymbol nodeSymbol)
        {
            var node = nodeSymbol.Element;
            if (node != null)
            {
                if (FCompilations.TryGetValue(node, out var value))
                    return value;

                return new[] { new Message(PatchAndDataflowHelpers.GetUniqueId(nodeSymbol), MessageSeverity.Warning, $"The script region is not supported when exporting the application", 
                    $"The script is compiled in memory and therefore not available as a reference in the resulting C# project file", 
                    nextSteps: "Put the code snippet into a C# project and reference that one") };
            }
            return Enumerable.Empty<Message>();
        }

        static void AppendMessages(List<Message> messages, IDocument document, INode node, EmitResult result)
        {
            // Every diagnostic becomes a message on the node, with Roslyn's severity mapped by
            // ToSeverity.
            foreach (var diag in result.Diagnostics)
            {
                var severity = ToSeverity(diag.Severity);
                messages.Add(new Message(document, node, severity, diag.GetMessage()));
            }
        }

        /// <summary>
        /// Maps Roslyn severities one to one, except that Hidden and any unlisted value become
        /// None.
        /// </summary>
        private static MessageSeverity ToSeverity(DiagnosticSeverity severity)
        {
            switch (severity)
            {
                case DiagnosticSeverity.Hidden:
                    return MessageSeverity.None;
                case DiagnosticSeverity.Info:
                    return MessageSeverity.Info;
                case DiagnosticSeverity.Warning:
                    return MessageSeverity.Warning;
                case DiagnosticSeverity.Error:
                    return MessageSeverity.Error;
            }

            return MessageSeverity.None;
        }
    }
}
