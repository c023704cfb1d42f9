using System.Collections.Immutable;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Runtime.Versioning;
using CommandLine;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using VL.AppServices;
using VL.AppServices.Logging;
using VL.AppServices.NodeFactory;
using VL.Core;
using VL.Core.Logging;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang
{
    class CompileException : Exception
    {
        /// <summary>
        /// A bare message is wrapped as a single error-severity Message, so Messages is never empty
        /// for this constructor.
        /// </summary>
        public CompileException(string message)
            : this(message, ImmutableArray.Create(new Message(MessageSeverity.Error, message)))
        {
        }

        public CompileException(ImmutableArray<Message> messages)
            : this(null, messages)
        {
        }

        public CompileException(string message, ImmutableArray<Message> messages) : base(Format(message, messages))
        {
            Messages = messages;
        }

        public ImmutableArray<Message> Messages { get; }


        /// <summary>
        /// Appends at most the first three messages after the headline so the exception text stays
        /// short; all of them remain available in Messages.
        /// </summary>
        private static string Format(string message, ImmutableArray<Message> messages)
        {
            if (messages.Length > 0)
            {
                var builder = new System.Text.StringBuilder();
                builder.AppendLine(message);
                foreach (var m in messages.Take(3))
                    builder.AppendLine($"{m}");
                return builder.ToString();
            }
            else 
                return message;
        }
    }

    /// <summary>
    /// Base class for managing a complete VL environment. In charge of finding, reading, watching and compiling VL sources.
    /// </summary>
    public abstract class DevEnvHost : AppHostBase
    {
        private readonly Assembly _entryAssembly;

        /// <summary>
        /// Construction order matters: AppPath, RootContext and the cache must be set before Init
        /// scans the entry assembly, and Instance is published before Init runs.
        /// </summary>
        internal DevEnvHost(
            Assembly entryAssembly, 
            LoggerFactoryImpl loggerFactory = null,
            ILogger defaultLogger = null,
            IServiceProvider services = null) : base(
                new TypeRegistryImpl(VLTypeInfoFactory.Default), 
                services: services,
                loggerFactory: loggerFactory, 
                defaultLogger: defaultLogger)
        {
            _entryAssembly = entryAssembly;
            AppPath = entryAssembly.Location;
            RootContext = NodeContext.Create(this);
            NodeFactoryCache = new NodeFactoryCacheImpl().DisposeBy(this);

            // Falls back to a plain context when constructed off a UI thread, so posted work then
            // runs on the thread pool.
            SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();

            // Only the most recently constructed host is reachable here; disposing any host clears
            // it.
            Instance = this;

            Init();
        }

        public static DevEnvHost Instance { get; private set; }

        protected void Init()
        {
            // Scan the VL assembly which is on disk
            base.SetScope(new[] { _entryAssembly }, refreshNow: false);
        }

        /// <summary>
        /// Provides access to the current solution. Models the whole VL project. Is the centerpiece of the compiler API.
        /// </summary>
        public abstract VL.Model.Solution CurrentSolution { get; }

        /// <summary>
        /// Undo and redo within the canvas's undo context; a host without edit history has nothing to undo.
        /// </summary>
        public virtual void Undo(VL.Model.Canvas canvas) { }

        public virtual void Redo(VL.Model.Canvas canvas) { }

        public virtual bool CanUndo(VL.Model.Canvas canvas) => false;

        public virtual bool CanRedo(VL.Model.Canvas canvas) => false;

        /// <summary>
        /// Provides access to the global packages folder.
        /// </summary>
        public abstract PackageProvider PackageProvider { get; }

        /// <summary>
        /// The latest pre-compilation of the executing program.
        /// </summary>
        public abstract PreCompilation LatestCompilation { get; }

        /// <summary>
        /// Might be null or the latest successful target compilation of the executing program.
        /// </summary>
        public abstract ITargetCompilation LatestTargetCompilation { get; }

        public sealed override string AppPath { get; }

        /// <summary>
        /// The development host runs no single app object, so asking for one always throws.
        /// </summary>
        public sealed override IVLObject App => throw new NotSupportedException();

        public sealed override NodeFactoryCache NodeFactoryCache { get; }

        internal sealed override NodeContext RootContext { get; }

        internal sealed override LogSource LogSource => LogSource.Default | LogSource.Compiler;

        public sealed override bool SkipPatchedObjectSerializer => true;

        public override SynchronizationContext SynchronizationContext { get; }

        /// <summary>
        /// Called by the runtime to get the path of a file.
        /// </summary>
        public sealed override string GetDocumentPath(UniqueId documentId)
        {
            // A default id, or one found in neither the solution nor compiled packages, maps to
            // the entry assembly path instead of null.
            if (documentId.IsDefault)
                return AppPath;

            var solution = CurrentSolution;

            var serializedId = documentId.DocumentId;

            // Find the document in the current solution
            foreach (var document in solution.Documents)
                if (document.SerializedId == serializedId)
                    return document.FilePath;

            // Find the document in the dependencies
            foreach (var p in solution.Compilation.CompiledPackages)
                if (p.Sources.TryGetValue(serializedId, out var relativeSourcePath))
                    return Path.Combine(Path.GetDirectoryName(p.FilePath), relativeSourcePath);

            return AppPath;
        }

        // Default app host service
        public sealed override string GetPackagePath(string packageId)
        {
            // Only locally available packages are known; any other id yields null.
            if (PackageProvider.LocalPackages.TryGetValue(packageId, out var package))
                return package.PackagePath;
            else
                return null;
        }

        protected override void Dispose(bool disposing)
        {
            // Clears the static reference, then runs base disposal.
            Instance = null;
            base.Dispose(disposing);
        }
    }
}
