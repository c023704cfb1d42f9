/*
 * Turns a PreCompilation into runnable assemblies: each project is compiled in parallel into a
 * fresh EmittedAssemblyStore, and the store's assemblies are then exposed together with the
 * in-memory assemblies of the symbol source provider. After the build, the store links VL symbols
 * back to reflection: CLR methods and types, the assembly implementing a symbol, and runtime
 * exceptions mapped to patch elements through source annotations. A follow-up compilation is made
 * with WithCompilationAsync, which passes the current instance as the previous one so that its
 * store entries for project initializers carry over. The static GenerateSource methods produce the
 * annotated C# sources that the build consumes. A static counter raised by EnterLongTask tells
 * other code whether any compilation or source generation is running.
 */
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

		/// <summary>
		/// Identifies this target compilation by the age of the PreCompilation it was built from.
		/// </summary>
		public int Id => Compilation.Age;
		
		/// <summary>
		/// Counts the long tasks running across all instances; it is only changed through
		/// Interlocked in EnterLongTask and its disposable.
		/// </summary>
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

		/// <summary>
		/// True while at least one CreateAsync or GenerateSource call has not yet disposed its
		/// EnterLongTask handle.
		/// </summary>
		internal static bool CompilationIsInProgress => compileCount > 0;

		/// <summary>
		/// The caller must dispose the result exactly once, or the counter stays raised and
		/// CompilationIsInProgress keeps reporting true.
		/// </summary>
		internal static IDisposable EnterLongTask()
		{
			Interlocked.Increment(ref compileCount);
			return Disposable.Create(() => Interlocked.Decrement(ref compileCount));
		}

		/// <summary>
		/// The counter stays raised across both awaits, including the wait for platform
		/// initialization. A null options argument falls back to CompilationOptions.Default.
		/// </summary>
		public static async Task<TargetCompilation> CreateAsync(
			Platform platform,
			PreCompilation compilation, 
			CompilationOptions options = null, 
			CancellationToken token = default, 
			IProgress<LoadMessage> progress = null,
			TargetCompilation previousCompilation = null)
		{
			using var _ = EnterLongTask();

			await platform.Initialized;

			var result = new TargetCompilation(platform, compilation, options ?? CompilationOptions.Default);
			return await result.InitializeAsync(token, progress, previousCompilation);
		}

		private TargetCompilation(Platform platform, PreCompilation compilation, CompilationOptions options)
        {
			Platform = platform;
            Compilation = compilation;
            Options = options;
        }

		// State of one InitializeAsync run that CompileAsync/Compile (TargetCompilation.Compile.cs) share.
		EmittedAssemblyStore assemblyStore, previousAssemblyStore;
		/// <summary>
		/// Created over the new assemblyStore, so references resolve against assemblies emitted in
		/// this same run.
		/// </summary>
		RuntimeMetadataReferenceResolver metadataReferenceResolver;
		int compiledCount, totalCount;
		Dictionary<string, Task<ProjectCompilation>> buildTasks;
		CancellationToken token;
		IProgress<LoadMessage> progress;
		TargetCompilation previousCompilation;

		/// <summary>
		/// Must run only once per instance: it resets every shared build field and replaces
		/// AssemblyStore and Compilations.
		/// </summary>
		private async Task<TargetCompilation> InitializeAsync(CancellationToken token, IProgress<LoadMessage> progress = null, TargetCompilation previousCompilation = null)
        {
			this.token = token;
			this.progress = progress;
			this.previousCompilation = previousCompilation;
			assemblyStore = AssemblyStore = new EmittedAssemblyStore();
			metadataReferenceResolver = new RuntimeMetadataReferenceResolver(Platform, Compilation.Solution.LockFileResolver, assemblyStore);

			progress?.Report(new LoadMessage("Generating C#", string.Empty, 0));

			// compiledCount and totalCount are read by the build code when it reports progress, so
			// they are reset before any build task starts.
			compiledCount = 0;
			totalCount = Compilation.Projects.Length;

            Compilations = new Dictionary<string, ProjectCompilation>();

			// Without a previous compilation nothing is carried over, and every project
			// initializer needs its own emitted entry.
			previousAssemblyStore = previousCompilation?.AssemblyStore;
			if (previousAssemblyStore != null)
			{
				// Make sure to link any existing entry - as we might not need to emit the corresponding C# code anymore
				foreach (var project in Compilation.Projects)
					if (previousAssemblyStore.TryGetEntryWithDefinition(project.Initializer, out var entry))
						assemblyStore.RegisterDefinition(project.Initializer, entry);
			}

			// Every build task is registered in buildTasks before any task is awaited. If the
			// token is already cancelled, Task.Run yields a cancelled task and the await below
			// throws.
			buildTasks = new Dictionary<string, Task<ProjectCompilation>>();
			foreach (var project in Compilation.Projects)
				buildTasks[project.Id] = Task.Run(() => CompileAsync(project), token);

			// The tasks are awaited one by one in dictionary order, but they run concurrently. The
			// first failing task ends initialization with its exception.
			foreach (var buildTask in buildTasks.Values)
			{
				// Get the result of the build task
                var result = await buildTask;

				// Add compilation
				Compilations.Add(result.Project.Id, result);
			}

			// Fill the compilation with the RawAssemblies
            Assemblies = assemblyStore.GetAssemblies().Concat(SymbolSourceProvider.GetInMemoryAssemblies()).ToImmutableArray();
			// Assemblies holds every entry of the store, while MostRecentAssemblies holds only
			// what GetMostRecentAssemblies returns; the in-memory assemblies are appended to both.
			MostRecentAssemblies = assemblyStore.GetMostRecentAssemblies().Concat(SymbolSourceProvider.GetInMemoryAssemblies()).ToImmutableArray();

			return this;
        }

		/// <summary>
		/// Each call builds a new generator with no project context, so names produced here do not
		/// depend on any particular project.
		/// </summary>
		public ThreadNameSyntaxGenerator GetThreadLocalNameSyntaxGenerator()
        {
			var projectGenerator = new ProjectNameSyntaxGenerator(Platform, null, null, null, null);
			return projectGenerator.GetGenerator(null, isExport: false).GetGenerator();
		}

		/// <summary>
		/// Returns null rather than throwing when a generic node needs a witness and none is given,
		/// when the type cannot be resolved, or when no overload matches.
		/// </summary>
		public System.Reflection.MethodInfo GetClrMethod(IOperationDefinitionSymbol operation, Type witness = null)
		{
			if (operation.MemberType != MemberType.Method)
				throw new ArgumentException("Operation must stem from a method.");

			if (operation.NodeParameters.Any())
			{
                // If there're node parameters a witness type is needed to get the method
				if (witness is null)
					return null;
			}

			// Operations bound to a type are looked up on that type. Others live in generated
			// classes that can only be found by name in this compilation's store.
			var type =
				operation.IsBoundToType
					? GetClrType(operation.ContainingType)
					: GetTypeFromName(operation);

			// The parameter list is the inputs without the `this` input, followed by the out
			// outputs as by-ref types. For example, inputs (this T, float) with an out int output
			// give [float, int&].
			var args = operation.Inputs.Where(i => i.Modifier != ParameterModifier.@this).Select(i => GetClrType(i.Type))
				.Concat(operation.Outputs.Where(o => o.Modifier == ParameterModifier.@out).Select(o => GetClrType(o.Type).MakeByRefType()))
				.ToArray();

			var method = type?.GetMethod(operation.MetadataName, args);
			if (method is null)
				return null;

			// The lookup above can return an open generic method definition, which has to be
			// closed with concrete types before it can be invoked.
			if (method.ContainsGenericParameters)
			{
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
			// Item2 is the type part of the expression without its package prefix, the name the
			// generated class has inside the emitted assembly.
			var metadataTypeName = SplitContainingTypeExpression(GetThreadLocalNameSyntaxGenerator().GetContainingTypeExpression(operation)).Item2;
			// The operation has been generated as part of this compilation
			if (AssemblyStore.TryGetEntryWithDefinition(operation, out var newEntry))
				return newEntry.Assembly.LoadIntoCurrentContext().GetType(metadataTypeName);
			return null;
		}

        /// <summary>
        /// Resolution is delegated to the symbol source provider, with this compilation passed so
        /// types emitted here can be found.
        /// </summary>
        public Type GetClrType(ITypeSymbol type) => SymbolSourceProvider.GetClrType(type, this);

        /// <summary>
        /// Only types with a definition entry in this compilation's store resolve; all others give
        /// null.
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
		/// Passing the same PreCompilation instance is a no-op; any other instance triggers a full
		/// CreateAsync that reuses these options and treats this instance as the previous
		/// compilation.
		/// </summary>
		public async Task<TargetCompilation> WithCompilationAsync(PreCompilation compilation, CancellationToken token, IProgress<LoadMessage> progress)
        {
			if (ReferenceEquals(compilation, Compilation))
				return this;

            return await CreateAsync(Platform, compilation, Options, token, progress, previousCompilation: this);
        }

		/// <summary>
		/// Explicit interface implementation that forwards to the typed overload.
		/// </summary>
		async Task<ITargetCompilation> ITargetCompilation.WithCompilationAsync(VL.Lang.Symbols.PreCompilation compilation, CancellationToken token, IProgress<LoadMessage> progress)
		{
			return await WithCompilationAsync(compilation, token, progress);
		}

        public IProjectSymbol GetProject(RawAssembly assembly)
        {
			// Assemblies this compilation did not emit, or from projects outside this
			// compilation, give null.
			if (AssemblyStore.TryGetByAssemblyName(assembly.Name.Name, out var entry)
			 && Compilations.TryGetValue(entry.ProjectId, out var projectCompilation))
				return projectCompilation.Project;

			return null;
        }

        /// <summary>
        /// The assemblies of the editor extensions (documents and packages named *.HDE.vl) in this compilation: those
        /// compiled here and the precompiled ones. Runtimes and the viewer host run their initializers too.
        /// </summary>
        public IEnumerable<System.Reflection.Assembly> GetExtensionAssemblies()
        {
            // Projects yield an assembly only if some document has the HDE extension and the store
            // holds an entry for the project initializer.
            foreach (var project in Compilation.Projects)
            {
                if (project.Documents.Any(d => d.FileNameWithExtension.HasHdeFileExtension())
                    && AssemblyStore.TryGetEntryWithDefinition(project.Initializer, out var entry))
                    yield return entry.Assembly.LoadIntoCurrentContext();
            }

            foreach (var package in Compilation.CompiledPackages)
            {
                // Precompiled packages whose assembly symbol source has no loaded assembly are
                // skipped.
                if (package.FileNameWithExtension.HasHdeFileExtension() && package.AssemblySymbolSource.Assembly is { } assembly)
                    yield return assembly;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: symbol sources that already know their assembly come first,
        /// then recursion through containing types and uninstantiated generic forms, and the
        /// emitted store last.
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

            // Process definitions have no assembly of their own, so the containing type's assembly
            // is used.
            if (symbol is IProcessDefinitionSymbol pds)
                return GetImplementingAssembly(pds.ContainingType);

            // Type and node instances are reduced to their generic definition, and the recursion
            // then resolves that definition.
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
		/// Converts an exception and its expanded inner exceptions into error messages attached to
		/// patch elements. If anything throws during the mapping, what was collected so far is
		/// returned with a plain message added.
		/// </summary>
		public List<Message> ExtractElementMessages(Exception exception)
		{
			var result = new List<Message>();
			try
			{
				var emittedAssembliesStore = AssemblyStore;
				var runtimeExceptionWasFound = false;
				// Shared across all expanded exceptions, so each element receives at most one
				// stack-trace message per call.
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
					var stackTrace = new StackTrace(e, fNeedFileInfo: true);
					// Reset for each exception: the first mapped element gets the full texts and
					// later ones get the shorter secondary texts.
					var numberOfErrors = 0;

					// Only the first runtime exception that carries a node context adds messages,
					// one for every node id on its path.
					if (runtimeException?.NodeContext is { } nodeContext && !runtimeExceptionWasFound)
					{
						// Use full path
						var path = nodeContext.Path;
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
						// Frames without file info cannot be mapped to annotations and are
						// skipped.
						if (filePath is null)
							continue;

						var assembly = method.Module.Assembly;
						// The stack frame reports 1-based line numbers, while the annotation
						// lookup expects 0-based lines; the column is passed unchanged.
						var line = frame.GetFileLineNumber() - 1;
						var column = frame.GetFileColumnNumber();

						var mappings = GetMappings(assembly, filePath, line, column);
						foreach (var x in mappings)
						{
							var id = x.Item1;
							var kind = x.Item2;

							if (!visited.Add(id))
								continue;

							// Only elements whose kind has the node flag get a message, and whole
							// documents are excluded.
							if (!kind.HasFlag(ElementKind.NodeFlag))
								continue;
							if (kind == ElementKind.Document)
								continue;

							// Despite the variable's name, it becomes true from the second message
							// on. It selects the secondary texts and is also passed as the
							// message's last argument.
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

				// Only assemblies emitted by this compilation are searched. The document id comes
				// from the file's first annotation, and each non-empty annotation at the position
				// becomes an element id with the third UniqueId component set to 0.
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
				result.Add(message);
				return result;
			}
		}

		#region Code Generation
		/// <summary>
		/// Wraps the project into a build request whose debug mode follows
		/// tracingForProjectEnabled, then delegates to the overload below.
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
				ProjectBuildRequest.New(projectNameGenerator.Platform.Logger, project, forceDebug: tracingForProjectEnabled),
				token,
				vlObjectFlavour,
				hash);
		}

		/// <summary>
		/// One source per document batch to build, and the project initializer source in slot 0.
		/// </summary>
		public static List<AnnotatedText> GenerateSource(
			ProjectNameSyntaxGenerator projectNameGenerator,
			ProjectBuildRequest projectBuildRequest, 
			CancellationToken token, 
			VLObjectFlavour vlObjectFlavour = VLObjectFlavour.Swappable_ForPatching, 
			string? hash = null)
		{
			// Keeps CompilationIsInProgress true for the whole generation, even when it runs
			// outside a TargetCompilation.
			using var _ = EnterLongTask();

			var project = projectBuildRequest.Project;
			var documentsToBuild = projectBuildRequest.DocumentsToBuild;
			var context = new SourceBakeContext
			{
				documentsToBuild = documentsToBuild,
				// Slot 0 is the initializer source; document i is baked into slot i + 1.
				sources = new List<AnnotatedText>(new AnnotatedText[documentsToBuild.Length + 1]),
				projectNameGenerator = projectNameGenerator,
				vlObjectFlavour = vlObjectFlavour,
				token = token,
				platform = projectNameGenerator.Platform,
				options = projectNameGenerator.Options,
				compilation = project.Compilation,
				hash = hash,
				project = project,
				projectBuildRequest = projectBuildRequest,
			};

			// Documents are baked in parallel, each into its own slot, so the list is filled
			// without any reordering. Cancellation stops scheduling further documents.
			Parallel.For(0, documentsToBuild.Length, new ParallelOptions() { CancellationToken = token }, context.BakeDocumentSource);

			// The initializer lists the ad-hoc classes the documents added, so it comes last.
			context.sources[0] = context.BakeInitializerSource(projectNameGenerator);

			return context.sources;
		}

		/// <summary>
		/// Fails when the type has no default-creating operation, when that operation is unused, or
		/// when it is bound to the type itself; only then is its containing generated class the
		/// support type.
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
		/// The first used user operation of the forward decides the support type; if every one is
		/// unused the method fails.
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
		/// The patch reference of a patched type takes precedence over that of the operation; 0 is
		/// returned when neither carries a patch reference.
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
		/// Splits at the first colon and skips two characters, so "Pkg::Ns.Type" gives ("Pkg",
		/// "Ns.Type"). An expression without a colon, or one starting with a colon, gives a null
		/// package and the whole string.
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
		/// Regions qualify if any node in any of their patches qualifies, checked recursively
		/// through nested regions.
		/// </summary>
		internal static bool HasThisInput(INodeSymbol node)
		{
			if (node.IsRegion)
				return node.Patches.Any(p => p.Symbols.Any(s => s is INodeSymbol n && HasThisInput(n)));

			return node.NodeDefinition.IsThisNode();
		}

        /// <summary>
        /// Encodes the reference as a two-bit rank: friend adds 2 and forward adds 1, so plain is
        /// 0, forward 1, friend 2 and friend forward 3.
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
        /// Emits one `yield return` statement per startup operation, calling it with the default
        /// expression of each input's type as arguments.
        /// </summary>
        static void GenerateStartupInvocation(IEnumerable<IOperationDefinitionSymbol> startups, ref IndentingStringBuilder builder, ref ThreadNameSyntaxGenerator nameGenerator)
        {
            foreach (var startup in startups)
            {
                builder.AppendContent("yield return ");
                nameGenerator.AppendMemberAccess(builder, startup, witness: null, instanceExpression: null);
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
