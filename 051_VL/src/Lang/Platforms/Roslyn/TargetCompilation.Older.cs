// The first commit's TargetCompilation.cs as it stood, kept aside: its CompileProject local function and GenerateSource
// body are the older generation of the source baking that SourceBakeContext (TargetCompilation.SourceBaking.cs,
// TargetCompilation.InitializerAndInterfaces.cs) now does.
// Left out of the build (051_VL/VL.Lang.csproj); TargetCompilation.cs holds the joined current shape.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.Text;
using Stride.Core.Mathematics;
using VL.AppServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang.Properties;
using VL.Lang.Symbols;
using VL.Model;
using ISymbol = VL.Lang.Symbols.ISymbol;
using ITypeSymbol = VL.Lang.Symbols.ITypeSymbol;
using Task = System.Threading.Tasks.Task;

namespace VL.Lang.Platforms.Roslyn
{
	internal partial class TargetCompilation : ITargetCompilation
	{
		public Platform Platform { get; }
		public PreCompilation Compilation { get; }
		public CompilationOptions Options { get; }
		internal SymbolSourceProvider SymbolSourceProvider => Compilation.SymbolSourceProvider;

		public EmittedAssemblyStore AssemblyStore { get; private set; }
		public Dictionary<string, ProjectCompilation> Compilations { get; private set; }
		public ImmutableArray<RawAssembly> Assemblies { get; private set; }
		public ImmutableArray<RawAssembly> MostRecentAssemblies { get; private set; }

		public int Id => Compilation.Age;
		
		static int compileCount;

		public const string adaptiveInterfaceClassParameterName = "AdC";
		public const string adaptiveInterfaceMethodParameterName = "AdM";

		const string contextParameterName = "context";
		const string identityParameterName = "identity";
		public const string stateParameterName = "__state";
		const string selfParameterName = "__self";
		const string otherParameterName = "other";
		public const string stateFieldName = "__State";
		const string programFieldName = "__Program";
		const string withMethodName = "__With__";
		const string readPropertyMethodName = "__ReadProperty__";

		internal static bool CompilationIsInProgress => compileCount > 0;

		internal static IDisposable EnterLongTask()
		{
			Interlocked.Increment(ref compileCount);
			return Disposable.Create(() => Interlocked.Decrement(ref compileCount));
		}

		public static async Task<TargetCompilation> CreateAsync(
			Platform platform,
			PreCompilation compilation, 
			CompilationOptions options = null, 
			CancellationToken token = default, 
			IProgress<LoadMessage> progress = null,
			TargetCompilation previousCompilation = null)
		{
			// The scope stays open until the whole method returns, including the awaited
			// InitializeAsync. So CompilationIsInProgress reads true for the full build, not just
			// until the first await.
			using var _ = EnterLongTask();

			// Waits for platform initialization before anything else, because InitializeAsync
			// builds a metadata reference resolver from this platform.
			await platform.Initialized;

			var result = new TargetCompilation(platform, compilation, options ?? CompilationOptions.Default);
			return await result.InitializeAsync(token, progress, previousCompilation);
		}

		/// <summary>
		/// Only stores the three inputs. AssemblyStore, Compilations and both assembly arrays stay
		/// unset until InitializeAsync finishes, so an instance is only usable as returned by
		/// CreateAsync.
		/// </summary>
		private TargetCompilation(Platform platform, PreCompilation compilation, CompilationOptions options)
        {
			Platform = platform;
            Compilation = compilation;
            Options = options;
        }

		/// <summary>
		/// The build starts with a fresh assembly store. It copies over entries from the previous
		/// compilation's store for unchanged initializers. Then it starts one task per project and
		/// collects each ProjectCompilation by project id. Finally it gathers the store's
		/// assemblies together with the symbol source provider's in-memory assemblies.
		/// </summary>
		private async Task<TargetCompilation> InitializeAsync(CancellationToken token, IProgress<LoadMessage> progress = null, TargetCompilation previousCompilation = null)
        {
			// Each compilation gets its own store. The previous compilation's store is only read,
			// never written.
			var assemblyStore = AssemblyStore = new EmittedAssemblyStore();
			// A single resolver is shared by every CompileProject task started below.
			var metadataReferenceResolver = new RuntimeMetadataReferenceResolver(Platform, Compilation.Solution.LockFileResolver, assemblyStore);

			progress?.Report(new LoadMessage("Generating C#", string.Empty, 0));

			// Incremented with Interlocked from the parallel project tasks. It counts finished
			// projects, not the order in which projects were listed.
			var compiledCount = 0;
			var totalCount = Compilation.Projects.Length;

            Compilations = new Dictionary<string, ProjectCompilation>();

			// Null on the first compilation, in which case no project is skipped and every project
			// generates, parses and compiles C#.
			var previousAssemblyStore = previousCompilation?.AssemblyStore;
			if (previousAssemblyStore != null)
			{
				// Make sure to link any existing entry - as we might not need to emit the corresponding C# code anymore
				foreach (var project in Compilation.Projects)
					if (previousAssemblyStore.TryGetEntryWithDefinition(project.Initializer, out var entry))
						assemblyStore.RegisterDefinition(project.Initializer, entry);
			}

			// Every task is started before any is awaited, so projects are generated and compiled
			// concurrently. Passing the token to Task.Run only keeps a task from starting if
			// cancellation was already requested.
			var buildTasks = new Dictionary<string, Task<ProjectCompilation>>();
			foreach (var project in Compilation.Projects)
				buildTasks[project.Id] = Task.Run(() => CompileProject(project), token);

			// Results are awaited in dictionary order. An exception or cancellation in any task
			// surfaces at its await and stops the loop, so later results are not added to
			// Compilations.
			foreach (var buildTask in buildTasks.Values)
			{
				// Get the result of the build task
                var result = await buildTask;

				// Add compilation
				Compilations.Add(result.Project.Id, result);
			}

			// Fill the compilation with the RawAssemblies
            Assemblies = assemblyStore.GetAssemblies().Concat(SymbolSourceProvider.GetInMemoryAssemblies()).ToImmutableArray();
			// Both arrays append the same in-memory assemblies. They differ only in which emitted
			// assemblies the store reports: all of them, or just the most recent ones.
			MostRecentAssemblies = assemblyStore.GetMostRecentAssemblies().Concat(SymbolSourceProvider.GetInMemoryAssemblies()).ToImmutableArray();

			return this;

			// Runs per project on the thread pool. It generates C# per document, parses the
			// sources in parallel, then compiles them under a name that carries the initializer's
			// persistent id. A project whose initializer already has an entry in the previous
			// store returns early with empty parts.
			async Task<ProjectCompilation> CompileProject(IProjectSymbol project)
			{
				// The pre-compilation (symbols) and this target compilation are both handed to the
				// name generator. It resolves names against the symbols and emitted types against
				// this compilation.
				var pre = Compilation;
				var post = this;

				token.ThrowIfCancellationRequested();

				// Get existing assembly name - the compiled project though might decide otherwise later (VL.SourceTransform comming to mind)
				var projectNameGenerator = new ProjectNameSyntaxGenerator(Platform, metadataReferenceResolver, pre, post, language: null);

				// Get the symbol for the current compilation and see if we have an existing assembly store entry
				var projectInitializer = project.Initializer;
				// The matching entry was already registered in the new store before the tasks
				// started. So the project needs no C# at all and only contributes its symbol to
				// Compilations.
				if (previousAssemblyStore != null && previousAssemblyStore.TryGetEntryWithDefinition(projectInitializer, out var previousEntry))
				{
					// Nothing to do then, we already have a compiled assembly
					return new ProjectCompilation(project, null, null);
				}

				// Report first step as 0.2f - so we can see even for fast loads that some time actually passed
				progress?.Report(new LoadMessage($"{project.Name}", $"Generating C#", 0.2f));

				// The returned list holds the core library source at index 0, followed by one
				// source per document in build order.
				var code = GenerateSource(projectNameGenerator, project, token, VLObjectFlavour.Light);

				// Report next step at 0.3f - C# generation is quite fast (around 50ms for a couple of thousand nodes - see NodeLibraryAnalysis)
				progress?.Report(new LoadMessage($"{project.Name}", $"Parsing C#", 0.3f));

				// Parse the syntax trees in parallel
				var syntaxTreeOptions = new CSharpParseOptions(LanguageVersion.Preview);
				// Preallocated so each parallel iteration writes only its own index. This keeps
				// the trees in the same order as the generated sources without locking.
				var syntaxTrees = new SyntaxTree[code.Count];
				// Cancellation through the token makes Parallel.For throw an
				// OperationCanceledException, which ends this project's task.
				Parallel.For(0, code.Count, new ParallelOptions()
				{
					CancellationToken = token,
					MaxDegreeOfParallelism = Environment.ProcessorCount
				}, i =>
				{
					var text = code[i];
					// The document path given to the parser becomes the syntax tree's file path.
					// Diagnostics and stack frames then refer to it.
					var syntaxTree = CSharpSyntaxTree.ParseText(SourceText.From(text.Text, Encoding.UTF8), syntaxTreeOptions, path: text.Path);
					syntaxTrees[i] = syntaxTree;
				});

				// Report next step at 0.4f (which we will come back to after the compilation is complete )
				progress?.Report(new LoadMessage($"{project.Name}", $"Compiling C#", 0.4f));

				// The persistent id embedded here is what GetProject later parses back out of an
				// assembly's full name to find the owning project.
				var assemblyNameWithPersistentId = AssemblyStoreExtensions.GetAssemblyName(project.RoslynName, projectInitializer.Id);

				var result = await Compile(projectNameGenerator, projectInitializer, syntaxTrees, assemblyNameWithPersistentId);

				// Report progress
				Interlocked.Increment(ref compiledCount);
				// The fraction is finished projects over total projects. For example, the third of
				// four projects to finish reports 0.75, whichever project it is.
				progress?.Report(new LoadMessage(
					$"{result.Project.Name}", 
					$"Project is a {result.Project.ProjectType}",
					(float)compiledCount / (float)totalCount));

				return result;
			}
        }

		/// <summary>
		/// Each call builds a new generator with no resolver, compilations or options. It is used
		/// in this code only for name queries such as containing type expressions and metadata
		/// names.
		/// </summary>
		public ThreadNameSyntaxGenerator GetThreadLocalNameSyntaxGenerator()
        {
			var projectGenerator = new ProjectNameSyntaxGenerator(Platform, null, null, null, null);
			return projectGenerator.GetGenerator(null).GetGenerator();
		}

		/// <summary>
		/// Turns a VL operation into a reflection MethodInfo. It finds the declaring CLR type,
		/// builds the parameter type list, looks the method up by metadata name, and closes generic
		/// methods with the operation's type arguments. It returns null whenever the type or method
		/// cannot be found.
		/// </summary>
		public System.Reflection.MethodInfo GetClrMethod(IOperationDefinitionSymbol operation, Type witness = null)
		{
			if (operation.MemberType != MemberType.Method)
				throw new ArgumentException("Operation must stem from a method.");

			// Operations with node parameters get an extra generic argument, which the witness
			// supplies. Without a witness the method cannot be closed, so null is returned.
			if (operation.NodeParameters.Any())
			{
                // If there're node parameters a witness type is needed to get the method
				if (witness is null)
					return null;
			}

			// Type-bound operations live on the CLR type of their containing VL type. Other
			// operations live in a generated static class, found by name in this compilation's
			// emitted assembly.
			var type =
				operation.IsBoundToType
					? GetClrType(operation.ContainingType)
					: GetTypeFromName(operation);

			// The input pin marked this is dropped. The list is the remaining inputs followed by
			// out outputs as by-ref types. For example, inputs (this Foo, float) with an out int
			// output give [float, int&].
			var args = operation.Inputs.Where(i => i.Modifier != ParameterModifier.@this).Select(i => GetClrType(i.Type))
				.Concat(operation.Outputs.Where(o => o.Modifier == ParameterModifier.@out).Select(o => GetClrType(o.Type).MakeByRefType()))
				.ToArray();

			// A null type (for example no emitted entry) short-circuits to a null method.
			var method = type?.GetMethod(operation.MetadataName, args);
			if (method is null)
				return null;

			if (method.ContainsGenericParameters)
			{
				// The type arguments follow the operation's own order. The witness, when needed,
				// must come last to match the generic parameter list.
				var typeArgs = operation.TypeArguments.Select(t => GetClrType(t));
				if (operation.NodeParameters.Any())
					// Finish generic type parameter list by appending witness (dirty magic)
					typeArgs = typeArgs.Append(witness);
				method = method.MakeGenericMethod(typeArgs.ToArray());
			}

			return method;
		}

		// Get type from its short name. Used for generated class names.
		private Type GetTypeFromName(IOperationDefinitionSymbol operation)
		{
			// The containing type expression may carry a package prefix before ':'. Item2 is the
			// metadata type name alone. Only operations emitted into this compilation's store are
			// found; otherwise the result is null.
			var metadataTypeName = SplitContainingTypeExpression(GetThreadLocalNameSyntaxGenerator().GetContainingTypeExpression(operation)).Item2;
			// The operation has been generated as part of this compilation
			if (AssemblyStore.TryGetEntryWithDefinition(operation, out var newEntry))
				return newEntry.Assembly.LoadIntoCurrentContext().GetType(metadataTypeName);
			return null;
		}

        public Type GetClrType(ITypeSymbol type) => SymbolSourceProvider.GetClrType(type, this);

        /// <summary>
        /// Only finds types emitted into this compilation's store. It loads the entry's assembly
        /// into the current context and looks the type up by its full metadata name.
        /// </summary>
        internal Type GetEmittedClrType(IConcreteTypeSymbol type)
        {
			if (AssemblyStore.TryGetEntryWithDefinition(type, out var entry))
			{
				var fullName = GetThreadLocalNameSyntaxGenerator().GetFullMetadataName(type);
				return entry.Assembly.LoadIntoCurrentContext().GetType(fullName);
			}
            return null;
        }

        public IConcreteTypeSymbol GetVlType(Type type) => SymbolSourceProvider.GetVlType(type, Compilation);

		/// <summary>
		/// Passing the same PreCompilation instance returns this object without rebuilding. Any
		/// other compilation builds a new TargetCompilation that reuses this one's emitted entries
		/// for unchanged project initializers.
		/// </summary>
		public async Task<TargetCompilation> WithCompilationAsync(PreCompilation compilation, CancellationToken token, IProgress<LoadMessage> progress)
        {
			if (ReferenceEquals(compilation, Compilation))
				return this;

            return await CreateAsync(Platform, compilation, Options, token, progress, previousCompilation: this);
        }

		async Task<ITargetCompilation> ITargetCompilation.WithCompilationAsync(VL.Lang.Symbols.PreCompilation compilation, CancellationToken token, IProgress<LoadMessage> progress)
		{
			return await WithCompilationAsync(compilation, token, progress);
		}

        /// <summary>
        /// Works only for assemblies whose full name carries a persistent id that matches a key in
        /// Compilations. Projects reused from a previous store are also in Compilations, so they
        /// resolve too.
        /// </summary>
        public IProjectSymbol GetProject(RawAssembly assembly)
        {
			string projectId;
			ProjectCompilation projectCompilation;
			if (RuntimeAssemblyUtils.TryParsePersistentId(assembly.Name.FullName, out projectId)
			 && Compilations.TryGetValue(projectId, out projectCompilation))
				return projectCompilation.Project;

			return null;
        }

        /// <summary>
        /// Checks the symbol's source first: assembly-backed sources return their assembly
        /// directly. Process definitions, type instances and node instances recurse to their
        /// containing or uninstantiated definition. Only then is the emitted store searched,
        /// preferring the latest implementation over the definition entry.
        /// </summary>
        public System.Reflection.Assembly? GetImplementingAssembly(ICategorizableSymbol symbol)
        {
			if (symbol == null)
                throw new ArgumentNullException(nameof(symbol));

            if (symbol.SymbolSource is AssemblySymbolSource a)
                return a.Assembly;

            if (symbol.SymbolSource is CompiledSymbols c)
                return c.AssemblySymbolSource.Assembly;

            if (symbol.SymbolSource is ProjectSymbolSource pss)
                return pss.GetAssemblySymbolSource().Assembly;

            if (symbol is IProcessDefinitionSymbol pds)
                return GetImplementingAssembly(pds.ContainingType);

            // For example, a generic type instance recurses to its unspecialized definition. That
            // definition is then resolved by one of the source checks or the store lookup.
            if (symbol is IConcreteTypeSymbol pt && pt.IsTypeInstance)
                return GetImplementingAssembly(pt.UninstantiateAndUnspecialize());
            
            if (symbol is INodeDefinitionSymbol node && node.IsInstance())
                return GetImplementingAssembly(node.UninstantiateAndUnspecialize());

            // Lookup in temp store
            if (AssemblyStore.TryGetEntryWithLatestImplementation(symbol, out var entry) || AssemblyStore.TryGetEntryWithDefinition(symbol, out entry))
			{
				return entry.Assembly.LoadIntoCurrentContext();
            }

			return null;
        }
		
		/// <summary>
		/// Maps an exception and the exceptions ExceptionUtils.Expand yields from it to error
		/// messages on patch elements. The node path of the first RuntimeException with a node
		/// context is flagged, then each stack frame with file info is mapped back to elements
		/// through the store's annotations. If the mapping itself throws, messages already
		/// collected are kept and one plain message is added.
		/// </summary>
		public List<Message> ExtractElementMessages(Exception exception)
		{
			var result = new List<Message>();
			try
			{
				var emittedAssembliesStore = AssemblyStore;
				// Ensures only one RuntimeException contributes its node path, even when several
				// expanded exceptions carry a node context.
				var runtimeExceptionWasFound = false;
				// Shared across all expanded exceptions and frames, so each element id gets at
				// most one stack-trace message.
				var visited = new HashSet<UniqueId>();

				foreach (var e in ExceptionUtils.Expand(exception))
				{
					var title = $"{e.GetType().Name}\r\n{e.Message}";
					var description = "An unhandled error is interrupting the program and leaving it in a potentially undefined state. The program might continue just fine but the same or unrelated follow-up errors may happen consequently.";
					var info = "Ideally you understand why this error is happening and change the program in a way that it doesn't happen again. To react on errors programmatically use a \"Try\" region. If you have the setting \"Pause on error\" activated, your application is now paused and can be resumed by pressing F5. To see the stack-trace of the exception, open the Log window.";

					var secondaryTitle = "The patch has runtime errors.";
					var secondaryDescription = title;
					var secondaryInfo = M.RightClickOpen;

					var runtimeException = e as RuntimeException;
					// File info is required: the mapping keys on file path, line and column, and
					// frames without a file name are skipped below.
					var stackTrace = new StackTrace(e, fNeedFileInfo: true);
					// Reset for every expanded exception, so each exception's first mapped element
					// gets the primary texts again.
					var numberOfErrors = 0;

					if (runtimeException?.NodeContext is { } nodeContext && !runtimeExceptionWasFound)
					{
						// Use full path
						var path = nodeContext.Path;
						// Every node on the context path gets the same primary message, from the
						// outermost to the innermost.
						foreach (var nodeId in path.Stack)
							result.Add(new Message(nodeId, MessageSeverity.Error, title, description, info));
						runtimeExceptionWasFound = true;
					}

					// Scan the stack trace for annotations
					for (int i = 0; i < stackTrace.FrameCount; i++)
					{
						var frame = stackTrace.GetFrame(i);
						var method = frame.GetMethod();
						var filePath = frame.GetFileName();
						if (filePath is null)
							continue;

						var assembly = method.Module.Assembly;
						// StackFrame line numbers are one-based, and the annotation lookup expects
						// zero-based lines. The column is passed unchanged.
						var line = frame.GetFileLineNumber() - 1;
						var column = frame.GetFileColumnNumber();

						var mappings = GetMappings(assembly, filePath, line, column);
						foreach (var x in mappings)
						{
							var id = x.Item1;
							var kind = x.Item2;

							// The id is marked visited before the kind filters. A document or
							// non-node element is therefore never reconsidered later.
							if (!visited.Add(id))
								continue;

							if (!kind.HasFlag(ElementKind.NodeFlag))
								continue;
							if (kind == ElementKind.Document)
								continue;

							// The first mapped element of an exception gets the exception title,
							// description and info. Later ones get "The patch has runtime errors."
							// with the exception title as description and a true flag. For
							// example, frames mapping to A, B and C give A the full text, while B
							// and C get the secondary text.
							var usePrimaryInfo = numberOfErrors > 0;
							result.Add(new Message(
								id,
								MessageSeverity.Error,
								usePrimaryInfo ? secondaryTitle : title,
								usePrimaryInfo ? secondaryDescription : description,
								usePrimaryInfo ? secondaryInfo : info,
								"",
								null,
								usePrimaryInfo));

							numberOfErrors++;
						}
					}
				}

				return result;

				// Finds the store entry by the frame assembly's simple name, so frames from
				// assemblies not emitted by this compilation yield nothing. The first annotation's
				// value for the file serves as the document id, and annotations with empty values
				// are skipped.
				IEnumerable<(UniqueId, ElementKind)> GetMappings(System.Reflection.Assembly assembly, string filePath, int line, int column)
				{
					if (emittedAssembliesStore.TryGetByAssemblyName(assembly.GetName().Name, out var entry))
					{
						var documentId = entry.GetAnnotations(filePath).FirstOrDefault().Value;
						if (documentId is null)
							yield break;

						foreach (var annotation in entry.GetAnnotations(filePath, line, column))
						{
							if (!string.IsNullOrEmpty(annotation.Value))
								yield return (new UniqueId(documentId, annotation.Value, 0u), (ElementKind)annotation.Kind);
						}
					}
				}
			}
			catch (Exception)
			{
				// Guard for weird edge cases in the annotation infrastructure
				var message = new Message(MessageSeverity.Error, exception?.Message);
				// The result may already hold messages added before the failure. This message is
				// appended to them rather than replacing them.
				result.Add(message);
				return result;
			}
		}

		#region Code Generation
		/// <summary>
		/// Convenience overload that wraps the project in a full, non-intellisense build request
		/// and forwards to the request-based overload.
		/// </summary>
		public static List<AnnotatedText> GenerateSource(
			ProjectNameSyntaxGenerator projectNameGenerator, 
			IProjectSymbol project, 
			CancellationToken token, 
			VLObjectFlavour vlObjectFlavour,
			bool tracingForProjectEnabled = false, 
			string? hash = null)
		{
			return GenerateSource(
				projectNameGenerator,
				ProjectBuildRequest.New(projectNameGenerator.Platform.Logger, project, isIntellisenseBuild: false, codeFixAction: null),
				token,
				vlObjectFlavour,
				hash);
		}

		/// <summary>
		/// Produces one annotated C# text per requested document plus the core library text at
		/// index 0. Each document yields a static class, an _Impl partial class, optional namespace
		/// wrapping, and per-type blocks for convention objects and patch instances. The
		/// annotations collected while writing let ExtractElementMessages map stack frames back to
		/// elements.
		/// </summary>
		public static List<AnnotatedText> GenerateSource(
			ProjectNameSyntaxGenerator projectNameGenerator,
			ProjectBuildRequest projectBuildRequest, 
			CancellationToken token, 
			VLObjectFlavour vlObjectFlavour, 
			string? hash = null)
        {
			// Keeps CompilationIsInProgress true while sources are generated, nesting with any
			// scope the caller already holds.
			using var _ = EnterLongTask();

			var options = projectNameGenerator.Options;
			var project = projectBuildRequest.Project;
            var documentsToBuild = projectBuildRequest.DocumentsToBuild;
			var compilation = project.Compilation;
			var platform = projectNameGenerator.Platform;

			var sources = new List<AnnotatedText>();
            // SetCount fills the list with nulls, so the loop can assign by index from any
            // iteration. Slot 0 is filled after the loop.
            CollectionsMarshal.SetCount(sources, documentsToBuild.Length + 1);

			// Iterate documents
			var parallelOptions = new ParallelOptions()
			{
				CancellationToken = token,
                // The nested parallel loop when iterating the documents seems to be too much (at least when building NodeLibrary in intellisense mode).
                MaxDegreeOfParallelism = 1
            };
			// With a degree of parallelism of 1 the documents run one after another, but the token
			// is still checked between iterations.
			Parallel.For(0, documentsToBuild.Length, parallelOptions, i =>
			{
				var documentName = documentsToBuild[i];

				var document = project.GetDocument(documentName);
				
				var documentPath = document.Path;
				var documentId = document.FullName; // It's important the document ID stays stable (doesn't depend on the path where it lives on disk)

                // Generate Code
                var builder = new IndentingStringBuilder(syntaxFactory: options.FormattingEnabled ? new VLSyntaxFactory() : null);
                var generationContext = projectNameGenerator.GetGenerator(options);

				// Escape line directive file path
				documentPath = documentPath.Replace(@"\", @"\\");

				builder.AppendContent("using Stride.Core;");
				builder.AppendLine();
				builder.AppendContent("using Stride.Core.Mathematics;");
				builder.AppendLine();
				builder.AppendContent("using static Stride.Core.Mathematics.MathUtil;");
				builder.AppendLine();
				builder.AppendContent("#line default // VL: This delimits the following code to be editable");
				builder.AppendLine();
				builder.AppendContent("using System;");
				builder.AppendLine();
				builder.AppendContent("using System.Collections.Generic;");
				builder.AppendLine();
				builder.AppendContent("using System.Runtime.CompilerServices;");
				builder.AppendLine();
				builder.AppendContent("using System.Runtime.InteropServices;");
				builder.AppendLine();
				builder.AppendContent("using static VL.Lang.Mutation;");
				builder.AppendLine();
				builder.AppendContent("using static VL.Lang.Group;");
				builder.AppendLine();
				builder.AppendContent("using static VL.Model.SymbolAttributes.PinAttributeNames;");
				builder.AppendLine();

				builder.AppendContent($"#line 1 \"{documentPath}\"");
                builder.AppendLine();

                // The namespace brace is opened only for a non-null root namespace. The closing
                // check further down uses the same condition and must stay in step with it.
                var ns = project.RootNamespace;
                if (ns is object)
                {
                    builder.AppendContent($"namespace ", false);
                    builder.AppendContent(ns, false);
                    builder.AppendLine();
                    builder.AppendContent("{");
                    builder.IncrementIndent();
                }

                // Generate static class for document and script level symbols
                builder.AppendLine();
                builder.AppendContent($"public static class ", false);
                builder.AppendLine(document.SanitizedClassName, false);
                builder.AppendContent("{");

                builder.AppendLine();
                builder.IncrementIndent();

                // Document symbol
                var docSymbols = document.VlSyntaxRootSymbols;
                GenerateSyntaxBlock(builder, docSymbols, documentId, generationContext);

                // Initializer
                var initializers = document.Initializers;
                // Initialize has an empty body; only its attributes matter. The first attribute
                // lists every initializer, for example "[AddPatchesForAssembly(I1, I2),
                // ApplyInitializerToAssembly]". The second names only the first initializer, and
                // ModuleInitializer makes the runtime call the method when the module loads.
                if (!initializers.IsEmpty)
                {
                    var firstSymbol = initializers[0];
                    builder.AppendContent("[AddPatchesForAssembly(");

                    for (int initializerIndex = 0; initializerIndex < initializers.Length; initializerIndex++)
                    {
                        var initializer = initializers[initializerIndex];
                        generationContext.AppendDeclaration(initializer, project.VlProjectInstance, null,
                            pinContext: null, builder, ExpressionFlags.IgnoreExecuteModifiers | ExpressionFlags.IgnoreVisibility);
                        // Separators go between entries only, so the last initializer has no
                        // trailing comma.
                        if (initializerIndex != initializers.Length - 1)
                            builder.AppendContent(", ");
                    }

                    builder.AppendContent("), ApplyInitializerToAssembly]");
                    builder.AppendLine();
                    builder.AppendContent("[System.Security.SecuritySafeCritical, AddPatchesForAssembly(");
                    generationContext.AppendDeclaration(firstSymbol, project.VlProjectInstance, null,
                        pinContext: null, builder, ExpressionFlags.IgnoreExecuteModifiers | ExpressionFlags.IgnoreVisibility);
                    builder.AppendContent("), System.Runtime.CompilerServices.ModuleInitializer]");
                    builder.AppendLine();
                    builder.AppendContent("public static void Initialize() { }");

                    builder.AppendLine();
                    builder.AppendLine();
                }

                // Also add data patches for synchronization. Would be better to let the runtime figure this out.
                // It seems to be especially necesarry for the QueryInterface methods of components (Shape, Renderer, etc.) which are referenced through a root component - in this case PatchedShape.
                foreach (var (key, symbols) in document.GroupedSymbols)
                {
                    foreach (var symbol in symbols)
                        symbol.GenerateCode(generationContext, builder, project.VlProjectInstance);
                    builder.AppendLine();
                }

                // Matches the indent opened after the static class brace.
                builder.DecrementIndent();

				// ...still inside static class for document and script level symbols
				builder.AppendLine();
                builder.AppendContent("}");

				// Partial class for document and script level symbols
				builder.AppendLine();
				builder.AppendLine();
                // A second, partial class named after the document with an _Impl suffix holds the
                // document process, try delegate calls and per-symbol code.
                builder.AppendContent($"public static partial class ", false);
				builder.AppendContent(document.SanitizedClassName, false);
				builder.AppendContent($"_Impl", false);
				builder.AppendLine();
				builder.AppendContent("{");

				builder.AppendLine();

				builder.IncrementIndent();
				builder.AppendLine();

                // An empty document gets no pin signatures and no process method.
                if (!document.IsEmpty)
                {
                    var pins = document.InOutPins;
                    // The same pins are emitted twice: once plain, and once with the state passed
                    // as the last argument.
                    GenerateInOutPinSignatures(builder, vlObjectFlavour, generationContext, pins, pinsHaveModifiers: true);
                    GenerateInOutPinSignatures(builder, vlObjectFlavour, generationContext, pins, pinsHaveModifiers: true, lastArgumentIsState: true);

                    // Process setup
                    builder.AppendLine();
                    builder.AppendContent("static ");
                    builder.AppendContent(ProcessDefinitionSymbol.SR_Process);
                    builder.AppendContent(" ");
					builder.AppendLine(ProcessNode.DocumentProcessName, false);
					builder.AppendContent("{");

					builder.AppendLine();
					builder.IncrementIndent();

					// Start a memberAccessEvaluationContext
					builder.AppendContent("var __state = ");
                    builder.AppendLine(VLFactory.New(generationContext.NameGenerator.__RuntimeNode__), false);
                    SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);

					// Nodes pin assignments
					foreach (var patch in document.Patches)
						patch.GenerateCode(generationContext, builder, project.VlProjectInstance, false);

					// Pin assignments within Try or Rx regions
					foreach (var tryRegion in document.TryRegions)
						tryRegion.GeneratePinAssignements(generationContext, builder, project.VlProjectInstance);
                    foreach (var rxRegion in document.RxRegions)
                        rxRegion.GeneratePinAssignements(generationContext, builder, project.VlProjectInstance);

					// Finish context
					builder.AppendContent("return ");
                    builder.AppendLine(VLFactory.Next(generationContext.NameGenerator.__RuntimeNode__), false);
					using (builder.BeginIndent())
					{
						builder.AppendLine($"({generationContext.NameGenerator.ContainingTypeName}.{ProcessNode.UpdateProcessName}),");
						builder.AppendLine("(AnchorState)");
						using (builder.BeginIndent())
						{
							// Disposing this block writes the Stop end bracket. It therefore
							// closes before the two indent scopes and before ", false" is
							// appended.
							using var enumerationBlock = builder.BeginEnumeration(
								beginBracket: VLFactory.BeginNewArray(Generator.RuntimeName(Generator.__RefProcess__), Generator.__RuntimeNode__),
								endBracket: VLFactory.Stop(Generator.__RuntimeNode__));
							// actual "pin" definitions
							foreach (var patch in document.Patches)
								patch.GenerateCode(generationContext, builder, project.VlProjectInstance, finalPinDeclaration: true);
						}
					}
					builder.AppendContent(", false);"); // noRecalc
					builder.AppendLine();

					builder.DecrementIndent();
					builder.AppendContent("}", false);
				}

				// Check if we have tries
				if (document.Regions.Any())
				{
					var tries = document.Regions.Select(r => r.Node);
					GenerateTryDelegateCall(generationContext, builder, vlObjectFlavour, project, tries);
				}

				// Shared by the GenerateCode calls of this pass. It is cleared before the second
				// pass further down so functions can be generated again there.
				List<Function> generatedFunctions = new List<Function>();
				foreach (var symbol in document.GroupedSymbols.SelectMany(kv => kv.Value.OfType<ISymbol>()))
					GenerateCode(symbol, builder, vlObjectFlavour, generatedFunctions);

				builder.DecrementIndent();

				// ...still inside partial class for document and script level symbols
				builder.AppendLine();
				builder.AppendLine("}");

				// Partial class for node symbols
				IEnumerable<IGrouping<string, SymbolSourceReference>> GetRelevantSlots(ITypeSymbol type, IEnumerable<IOperationDefinitionSymbol> operations)
				{
					// Include node operations where first parameter type is of this type
					return operations.Select(o => o.ToRef())
									 .Concat(type.GetSlots().Where(f => !f.IsStatic).Select(f => f.ToRef()))
									 .GroupBy(fd => fd.DeclaringId);
				}

				var allSlots = new List<SymbolSourceReference[]>();
				// When set, the final members block is generated with EnsureProperIndentation
				// added to the options.
				bool generatedObjectWithConvention = false;

				// To be faster than using doc.GroupedSymbols have one doc level class for every type symbol and generate in there its node implementations (ops and slots)
				foreach (var symbol in document.Types)
				{
					var slotFuns = GetRelevantSlots(symbol, document.OperationsFor(symbol.ToRef())).ToArray();

                    // A forwarder gets references to the document's forward types, default
                    // fragments and instance create-defaults. Named containers are flattened one
                    // level, and fragment symbols are excluded.
                    if (symbol is PatchedTypeForwardSymbol forwarder)
                    {
                        Debug.Assert(forwarder.OperationType == OperationType.StaticInstanceMembers);
                        var documentSymbols = document.Symbols.SelectMany(s => s is ANamedContainerSymbol container ? container.Members : new[] { s }).Where(s => !(s is IFragmentSymbol));
                        var typeSymbols = documentSymbols.OfType<PatchedTypeForwardSymbol>().Select(s => s.ToRef()).Concat(documentSymbols.OfType<OperationDefinitionSymbol>().Where(o => o.IsDefaultFragment).Select(o => o.ToRef()));
                        var operationSymbols = documentSymbols.OfType<IOperationDefinitionSymbol>().Where(s => s.IsInstance && s.IsCreateDefault).Select(x => x.ToRef());
                        var references = operationSymbols.Concat(typeSymbols).ToArray();
                        forwarder.GenerateCode(generationContext, references, builder);
                    }

					// Also provide a singleton accessor so the user can addess instance non-static symbols declared top-level
					var addSingletonAccessor = generationContext.Options.UsingsEnabled 
                        && symbol is IConcreteTypeSymbol ct 
                        && ct.IsPartial 
                        && symbol.IsToplevel; // Otherwise members are single and would conflict with nested types

                    // Also generate all exposed intsances of this type (including anonymous ones for which we need to make up a name).
                    // Skip object convention types because they've been taken care of in object generation.
                    if (TryGetObjectConventionInstances(document, symbol, out var typeInstances, out var objectConventionTripple))
                    {
                        var optionsWithSingletonAccessor = generationContext.Options;
                        if (addSingletonAccessor)
                            optionsWithSingletonAccessor |= CodeGenerationOptions.UsingsEnabled;

                        // Generate the type only once...
                        var documentTypeSymbols = new DocSymbols(projectNameGenerator.UniqueIdCreator.CreateUniqueId(documentId, symbol), symbol);

                        // The object convention control is active only around this one syntax
                        // block and is cleared right after. Convention types then skip instance
                        // generation through the continue below.
                        if (objectConventionTripple.HasValue)
                        {
                            generationContext.SetGenerationControl(GenerationControl.GenerateObjectConvention);
                            generatedObjectWithConvention = true;
                        }
                        
                        GenerateSyntaxBlock(builder, documentTypeSymbols, documentId, generationContext, docSymbolKind: DocSymbolKind.Type, options: optionsWithSingletonAccessor);
                        
                        if (objectConventionTripple.HasValue)
                            generationContext.ClearGenerationControl();

                        // If this was handled through object constention we're done
                        if (objectConventionTripple.HasValue)
                            continue;

                        // A type has members when it has grouped slots or operations, or is a
                        // forwarder with user operations. This decides between real instance names
                        // and the synthetic PatchIdentity name.
                        var hasMembers = slotFuns.Length > 0 || (symbol is PatchedTypeForwardSymbol f && f.HasUserOperations(compilation));

                        // ...but its instances multiple times akin to how objects are generated.
                        bool alreadyGeneratedFirstInstance = false;

                        // Iterate over NodeInstances in document
                        foreach (var instance in typeInstances)
                        {
                            // The identity comes from the type's patch reference, otherwise from
                            // the operation's, otherwise it is 0.
                            uint patchReferenceIdentity = GetTopLevelPatchId(instance.Item2, instance.Item3);
                            var instanceName = hasMembers 
                                ? instance.Item1
                                // This is a hack - the idea is to emit a comment in the namespace of every type instance that is registered to Patches. This comment is parsed
                                // form the C# code and allows in combination with PatchCompilation.TryGetDocumentWithSymbol to find the containing document of any default
                                // operation symbol (which is needed in VL.Code.Spy.CodeBlocks.RoslynLocationFinder)
                                : "PatchIdentity_" + patchReferenceIdentity + "_0x" + generationContext.GetGenerator(codeGenerator: null, thisExpression: default).ImplementationDynamicType;

                            // ...with its symbols
                            foreach (var slotFun in slotFuns)
                                GenerateInstanceSyntaxBlock(builder, slotFun.Key, patchReferenceIdentity, slotFun, instanceName, documentId, generationContext);

                            bool instanceHasUserOperations = false;
                            // Finally generate the default fragment (after all other members as it might reference them (Events))
                            if (symbol is PatchedTypeForwardSymbol forwarder2)
                            {
                                using (builder.BeginBlock())
                                {
                                    builder.AppendContent("namespace ", false);
                                    builder.AppendContent(documentTypeSymbols.VlSyntaxNode.ExportedName, false);
                                    builder.AppendLine();
                                    builder.AppendLine("{");

                                    builder.AppendLine();
                                    builder.IncrementIndent();

                                    // The flag is declared outside the instance loop. So only the
                                    // first instance of a type with members gets this empty
                                    // partial class declaration, under the instance name.
                                    if (!alreadyGeneratedFirstInstance && hasMembers)
                                    {
                                        using (SyntaxFactoryUtils.BeginPartialType(builder, TypeKind.Class, builder.SyntaxFactory.CreateSignature(documentTypeSymbols.VlSyntaxNode.ExportedName, classGenericArguments: null, classConstraintClauses: null, metadataAttributes: null, typeVisibility: null, instanceName)))
                                        using (builder.BeginInlineSuppression("Partial type without partial declaration"))
                                            alreadyGeneratedFirstInstance = true;
                                    }

                                    // Created lazily, so null afterwards means no user operation
                                    // and no named container code for this instance.
                                    List<OperationDefinitionSymbol> userOperations = null;
                                    foreach (var operation in document.OperationsFor(symbol.ToRef()))
                                    {
                                        // Create defaults are generated through CreateNew convention (see above)
                                        if (operation.IsCreateDefault)
                                            continue;

                                        // Default fragments are generated within a convention
                                        if (operation.IsDefaultFragment)
                                            continue;

                                        if (userOperations is null)
                                            userOperations = new List<OperationDefinitionSymbol>();
                                        userOperations.Add(operation);
                                    }

                                    if (userOperations is object)
                                    {
                                        instanceHasUserOperations = true;

                                        // The symbol-id-as-field control is switched on only while
                                        // the object convention control is active, and is cleared
                                        // right after the named container is generated.
                                        if (generationContext.IsGenerationControlActive(GenerationControl.GenerateObjectConvention))
                                        {
                                            generationContext.SetGenerationControl(GenerationControl.GenerateSymbolIDAsField);
                                        }

                                        forwarder2.GenerateCodeForNamedContainer(generationContext.GetGenerator(builder), userOperations, builder, hasMembers, false);

                                        if (generationContext.IsGenerationControlActive(GenerationControl.GenerateSymbolIDAsField))
                                        {
                                            generationContext.ClearGenerationControl();
                                        }
                                    }

                                    builder.DecrementIndent();
                                    builder.AppendLine();
                                    builder.AppendLine("}");
                                }
                            }

                            // For an instance with no members and no user operations, a using
                            // alias named like the synthetic instance name is emitted. For
                            // example, "PatchIdentity_7_0x..." aliases System.ValueTuple, which
                            // gives the parsed marker that the comment above describes.
                            if (!instanceHasUserOperations && !hasMembers)
                            {
                                builder.AppendContent("namespace ", false);
                                builder.AppendLine(documentTypeSymbols.VlSyntaxNode.ExportedName, false);
                                builder.AppendContent("{ ");
                                builder.AppendLine("using PatchIdentity_" + patchReferenceIdentity + "_0x" + generationContext.GetGenerator(codeGenerator: null, thisExpression: default).ImplementationDynamicType + " = System.ValueTuple;");
                                builder.AppendLine("}");
                            }
                            builder.AppendLine();
                        }
                    }
                    else
                    {
                        // Types without convention instances only record their slot group keys.
                        allSlots.Add(slotFuns.Select(s => s.Key).ToArray());
                    }
                }

                // Generate the document syntax block with support for patch references (for now just forwardes - which are unique by construction hence reference identity is 0)
                var optionsWithIndentation = generationContext.Options;
                if (generatedObjectWithConvention)
                {
                    // The options will be taken into account when using the source [GenerationControl.GenerateObjectConvention] -> [[CodeGenerator.MakeApplyCall]]
                    optionsWithIndentation |= CodeGenerationOptions.EnsureProperIndentation;
                }
                GenerateSyntaxBlock(builder, docSymbols, documentId, generationContext, docSymbolKind: DocSymbolKind.Members, patchReferenceIdentity: 0u, options: optionsWithIndentation);

                // ...still inside partial class for node symbols
                generatedFunctions.Clear();
                // The second pass covers the grouped symbols except the document's types, because
                // the types were already handled in the loop above.
                foreach (var symbol in document.GroupedSymbols.SelectMany(kv => kv.Value.OfType<ISymbol>()).Except(document.Types))
                    GenerateCode(symbol, builder, vlObjectFlavour, generatedFunctions);

				if (ns is object)
                {
                    builder.DecrementIndent();
                    builder.AppendLine();
                    builder.AppendLine("}");
                }

                builder.AppendLine();

                // Document i is stored at i + 1 because slot 0 is reserved for the core library
                // code.
                sources[i + 1] = new AnnotatedText(document.Path, builder.ToString(), builder.Annotations);

			});

			// The core library source is generated once per call, after all documents, and always
			// occupies the first slot.
			sources[0] = GenerateCoreLibCode(projectNameGenerator);

			return sources;
		}

		/// <summary>
		/// A support type exists only when the type has a create-default operation that is used and
		/// not bound to a type. The result is that operation's containing type expression.
		/// </summary>
		private static bool TryGetSupportTypeExpr(ThreadNameSyntaxGenerator syntaxGenerator, IConcreteTypeSymbol type, out string supportType)
		{
			supportType = null;
			var defaultsCreator = syntaxGenerator.Resolver.GetCreateDefault(type);
			if (defaultsCreator is null || defaultsCreator.IsUnused || defaultsCreator.IsBoundToType)
				return false;
			supportType = syntaxGenerator.GetContainingTypeExpression(defaultsCreator);
			return true;
		}

		/// <summary>
		/// Takes the containing type expression of the forward's first used user operation. If
		/// every user operation is unused, the result is false with a null expression.
		/// </summary>
		private static bool TryGetSupportTypeExpr(ThreadNameSyntaxGenerator syntaxGenerator, PatchedTypeForwardSymbol forward, out string supportType)
		{
			foreach (var op in forward.GetUserOperations(syntaxGenerator.Compilation))
            {
				if (op.IsUnused)
					continue;

				supportType = syntaxGenerator.GetContainingTypeExpression(op);
				return true;
            }
			supportType = null;
			return false;
		}

		/// <summary>
		/// A patched type's own patch reference wins over the operation's. Neither kind of symbol
		/// gives identity 0.
		/// </summary>
		public static uint GetTopLevelPatchId(IConcreteTypeSymbol type, IOperationDefinitionSymbol op)
		{
			if (type is PatchedConcreteTypeSymbol ps)
				return ps.PatchReference.Identity;
			else if (op is OperationDefinitionSymbol os)
				return os.PatchReference.Identity;
			else
				return 0;
		}

		/// <summary>
		/// Splits at the first ':' and skips two characters after it, so "Pkg::Ns.Type" gives
		/// ("Pkg", "Ns.Type"). With no ':' or a leading ':', the whole string is the type name and
		/// the package is null.
		/// </summary>
		internal static (string?, string) SplitContainingTypeExpression(string ts)
		{
			var index = ts.IndexOf(':');
			if (index > 0)
			{
				var packageName = ts.Substring(0, index);
				var typeName = ts.Substring(index + 2);
				return (packageName, typeName);
			}
			else
			{
				return (null, ts);
			}
		}

        #endregion

		/// <summary>
		/// Regions have no this input of their own, so they recurse into every node of every patch.
		/// A region counts as having one if any nested node does, at any depth.
		/// </summary>
		internal static bool HasThisInput(INodeSymbol node)
		{
			if (node.IsRegion)
				return node.Patches.Any(p => p.Symbols.Any(s => s is INodeSymbol n && HasThisInput(n)));

			return node.NodeDefinition.IsThisNode();
		}

        /// <summary>
        /// Packs the two flags into a sort key: friend adds 2 and forward adds 1. For example,
        /// friend and forward gives 3, and neither gives 0.
        /// </summary>
        internal static int GetOrder(SymbolSourceReference r)
        {
            int s = 0;
            if (r.IsFriend)
                s |= 2;
            if (r.IsForward)
                s |= 1;
            return s;
        }

        /// <summary>
        /// Emits one "yield return" call per startup operation. Every input pin receives the
        /// default expression for its type, so startups are invoked without user-supplied
        /// arguments.
        /// </summary>
        static void GenerateStartupInvocation(IEnumerable<IOperationDefinitionSymbol> startups, ref IndentingStringBuilder builder, ref ProjectNameSyntaxGenerator nameGenerator)
        {
            foreach (var startup in startups)
            {
                builder.AppendContent("yield return ");
                nameGenerator.AppendMemberAccess(builder, startup);
                using (var arguments = SyntaxFactoryUtils.BeginArguments(builder))
                {
                    foreach (var inputPinDefinition in startup.Inputs)
                        arguments.Append(nameGenerator.GetDefaultExpression(inputPinDefinition.Type, null, builder).Expression);
                }
                SyntaxFactoryUtils.AppendSemicolonAndNewLine(builder);
            }
        }
    }
}
