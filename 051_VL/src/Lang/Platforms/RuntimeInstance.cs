/*
 * Hosts one running entry point under a parent app host and keeps it alive across recompilations.
 * Each Step compares the given compilation with the last one by reference. On a change, Swap
 * resolves the process symbol for NodeId, its runtime type and its Update method, and restores the
 * existing instance into the new type. Step then creates the instance on first use, runs posted
 * work, invokes Update and signals that the frame is finished. DisposeComponents tears the
 * instance down. SwapHelpers turns hotswap trouble reports into a restart request or into
 * persistent warnings along a node path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using System.Diagnostics.CodeAnalysis;

using VL.AppServices;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Lang.Symbols;
using VL.Lib.Animation;
using VL.Lib.Basics.Resources;
using Logging = VL.Core.Logging;
using VL.AppServices.Hotswap;

namespace VL.Lang.Platforms
{
    public sealed class RuntimeInstance : AppHostBase, IHotSwappableEntryPoint
    {
        /// <summary>
        /// Holds the implementing assembly followed by the extension assemblies, and is handed to
        /// SetScope. Swap rebuilds it only when the implementing assembly changes.
        /// </summary>
        private readonly List<Assembly> FAssembliesToScan = new();
        private readonly AppHostBase FParent;
        private readonly Action<ExceptionDispatchInfo> FExceptionHandler;
        /// <summary>
        /// Emits once per compilation change, after Swap has run, for listeners of OnSwap.
        /// </summary>
        private readonly System.Reactive.Subjects.Subject<System.Reactive.Unit> FOnSwap = new System.Reactive.Subjects.Subject<System.Reactive.Unit>();

        /// <summary>
        /// The live app object. It is null until Step creates it and again after disposal, and it
        /// is kept through swaps, where it is restored into the new type.
        /// </summary>
        private IVLObject? FInstance;
        private Assembly? FImplementingAssembly;
        private Type? FType;
        private MethodInfo? FUpdate;
        /// <summary>
        /// The argument array for Update, built once and passed on every call. Values that Invoke
        /// writes into out or ref slots therefore carry over to the next frame. Swap resets it to
        /// null when the type changes.
        /// </summary>
        private object?[]? FArgs;
        private ITargetCompilation? FCompilation;
        private IProcessDefinitionSymbol? FNode;
        /// <summary>
        /// Set when creating the instance threw. Step then does nothing until a different
        /// compilation arrives, which clears it.
        /// </summary>
        private bool FCreateIsCrashing;

        /// <summary>
        /// Takes its document path and node factory cache from the parent. It registers itself as
        /// IHotSwappableEntryPoint so that code running inside the app can reach the swap methods.
        /// </summary>
        public RuntimeInstance(AppHostBase parent, IServiceProvider services, UniqueId nodeId, IMainLoopTimer mainLoopTimer, Action<ExceptionDispatchInfo> exceptionHandler, bool isUser) : 
            base(new TypeRegistryImpl(VLTypeInfoFactory.Default), services)
        {
            FParent = parent ?? throw new ArgumentNullException(nameof(parent));
            FExceptionHandler = exceptionHandler;
            NodeId = nodeId;

            AppPath = FParent.GetDocumentPath(nodeId);
            RootContext = NodeContext.Create(this, nodeId);

            // Uses a queue run at the start of each Step when the constructing thread has none.
            SynchronizationContext = SynchronizationContext.Current ?? new MainLoopAppHost.FrameSynchronizationContext();
            IsUser = isUser;

            // Allow access from inside
            Services.RegisterService<IHotSwappableEntryPoint>(this);

            frameClock.SetCurrentMainloopTimer(mainLoopTimer);
        }

        public override string AppPath { get; }

        public override bool IsUser { get; }

        /// <summary>
        /// Null before the first successful Step, after a failed creation, and after disposal.
        /// </summary>
        public override IVLObject? App => FInstance;

        public override NodeFactoryCache NodeFactoryCache => FParent.NodeFactoryCache;

        public override SynchronizationContext SynchronizationContext { get; }

        internal override sealed NodeContext RootContext { get; }

        public UniqueId NodeId { get; }

        public IObservable<System.Reactive.Unit> OnSwap => FOnSwap;

        public override string GetDocumentPath(UniqueId documentId) => FParent.GetDocumentPath(documentId);

        public override string GetPackagePath(string packageId) => FParent.GetPackagePath(packageId);

        protected override void OnException(ExceptionDispatchInfo exceptionDispatchInfo) => FExceptionHandler(exceptionDispatchInfo);

        /// <summary>
        /// Returns (null, null) when the state type has no CLR type. The method is null when the
        /// symbol has no operation named Update or when GetClrMethod yields none.
        /// </summary>
        static (Type? objectType, MethodInfo? updateMethod) GetTypeAndUpdateMethod(ITargetCompilation compilation, IProcessDefinitionSymbol processSymbol)
        {
            var type = compilation.GetClrType(processSymbol.StateType);
            if (type == null)
                return default;

            var update = processSymbol.Operations.FirstOrDefault(o => o.Name == VL.Model.NameAndVersion.Update);
            if (update != null)
                return (type, compilation.GetClrMethod(update));
            else
                return (type, null);
        }

        public void Step(ITargetCompilation compilation, TimeSpan timeSinceStart)
        {
            // MakeCurrent and SetCurrentFrameClock return disposables that are combined here, so
            // both are undone when Step returns, including when it throws.
            using var _ = new System.Reactive.Disposables.CompositeDisposable(MakeCurrent(), frameClock.SetCurrentFrameClock());

            // Swap?
            if (!ReferenceEquals(compilation, this.FCompilation))
            {
                // A new compilation gives a crashed creation another chance.
                FCreateIsCrashing = false;

                Swap(compilation);

                // Inform process host
                FOnSwap.OnNext(System.Reactive.Unit.Default);
            }

            // Is crashed?
            if (FType == null || FCreateIsCrashing)
                return;

            // This point is reached only with a resolved type and no earlier creation failure. The
            // frame time is set before both creation and Update.
            frameClock.SetFrameTime(timeSinceStart);

            // Create if not done already
            if (FInstance is null)
            {
                this.DefaultLogger.LogInformation("Starting " + AppName);
                
                // A creation failure is logged with the innermost exception's message, marks the
                // host as crashed, and is rethrown wrapped in InitializationException. Later steps
                // with the same compilation then return early.
                try
                {
                    FInstance = (IVLObject?)CreateInstance(FType, RootContext, null);
                }
                catch (Exception e)
                {
                    this.DefaultLogger.LogCritical(e, "Unexpected exception while Starting: {Message}", ExceptionUtils.InnermostException(e).Message);
                    FCreateIsCrashing = true;
                    throw new Core.InitializationException(e);
                }
            }

            try
            {
                // Posted work runs before Update inside the same try block, so its exceptions are
                // logged and rethrown the same way as Update's.
                RunEnqueuedTasks();

                // Argument example: Update(float a, out int b) gets [GetDefaultValue(float),
                // null], since out parameters start as null.
                if (FUpdate != null)
                {
                    // Create args instance if not already happened
                    if (FArgs is null)
                        FArgs = FUpdate.GetParameters().Select(p => p.IsOut ? null : GetDefaultValue(p.ParameterType)).ToArray();

                    // Update
                    FUpdate.Invoke(FInstance, FArgs);
                }
                else
                {
                    this.DefaultLogger.LogDebug("No Update operation found to call");
                }

                // Inform children that frame is done
                frameClock.NotifyFrameFinished();
            }
            catch (Exception e)
            {
                // The exception is rethrown unchanged after logging, so NotifyFrameFinished is
                // skipped for a failing frame.
                this.DefaultLogger.LogCritical(e, "Unexpected exception during Update: {Message}", ExceptionUtils.InnermostException(e).Message);
                throw;
            }
        }

        /// <summary>
        /// Called from Step whenever the compilation object differs. When the implementing assembly
        /// is the same object as before, type, update method, arguments and instance stay as they
        /// are. Otherwise they are cleared and re-resolved, the scope is reset to the new
        /// assemblies, and an existing instance is restored into the new type.
        /// </summary>
        void Swap(ITargetCompilation compilation)
        {
            FCompilation = compilation;
            // An entry point of a compiled package (its CompiledSymbols) is no definition of a document.
            FNode = compilation.Compilation.GetDefinitionSymbol<IProcessDefinitionSymbol>(NodeId)
                ?? compilation.Compilation.DocumentsAndPackages.SelectMany(s => s.GetEntryPoints()).FirstOrDefault(e => e.UniqueId == NodeId);
            // On this path FCompilation is already updated, but FType and FUpdate keep their
            // previous values.
            if (FNode is null)
            {
                FParent.DefaultLogger.LogError($"Failed to retrieve definition symbol for {NodeId}");
                return;
            }

            var implementingAssembly = compilation.GetImplementingAssembly(FNode);
            if (ReferenceEquals(implementingAssembly, FImplementingAssembly))
                return;

            FImplementingAssembly = implementingAssembly;
            FAssembliesToScan.Clear();

            // These are cleared before any failure check, so any later error leaves FType null,
            // which makes Step skip frames.
            FType = null;
            FUpdate = null;
            FArgs = null;

            if (FImplementingAssembly is null)
            {
                FParent.DefaultLogger.LogError($"Failed to retrieve runtime assembly for {FNode}");
                return;
            }

            // Get update operation
            var (newType, newUpdate) = GetTypeAndUpdateMethod(compilation, FNode);
            FType = newType;
            FUpdate = newUpdate;

            if (FType is null)
            {
                FParent.DefaultLogger.LogError($"Failed to retrieve runtime type for {FNode}");
                return;
            }

            FAssembliesToScan.Add(FImplementingAssembly);
            FAssembliesToScan.AddRange(compilation.GetExtensionAssemblies());
            // The implementing assembly is passed first, ahead of the extension assemblies.
            SetScope(FAssembliesToScan, true);

            // A swappable instance is replaced by the restored one. Any other existing instance
            // keeps its old type, and only an error is logged. With no instance yet, Step creates
            // one of the new type.
            if (FInstance is ISwappableVLObject swappableInstance)
            {
                // Tell restore to enforce creation of a new instance, because we need a new state from the compiletime side to restore
                FInstance = (IVLObject)CompilationHelper.DoRestoreVLObject(swappableInstance, FType, HotswapTrouble.InterfaceChanged);
            }
            else if (FInstance != null)
            {
                FParent.DefaultLogger.LogError("Failed to restore " + FType.Name);
            }
        }

        /// <summary>
        /// Runs the work posted to this host's own queue (when it has one) since the last step.
        /// </summary>
        void RunEnqueuedTasks() => (SynchronizationContext as MainLoopAppHost.FrameSynchronizationContext)?.RunEnqueuedTasks();

        /// <summary>
        /// Shows the source file name without its extension, for example App for a symbol from a
        /// file named App.vl. Before the symbol is resolved, it shows the node id.
        /// </summary>
        public override string ToString()
        {
            if (FNode is null)
                return NodeId.ToString();
            return Path.GetFileNameWithoutExtension(FNode.SymbolSource.FilePath);
        }

        /// <summary>
        /// Logging and the EntryPointDied notification happen only when an instance exists. The
        /// finally block drops the instance, arguments and compilation even if disposal throws.
        /// </summary>
        protected override void DisposeComponents()
        {
            if (FInstance != null)
                this.DefaultLogger.LogInformation("Stopping " + AppName);

            try
            {
                CompilationHelper.ShieldedDisposeCatchingAllExceptions(FInstance, RootContext);

                if (FInstance != null)
                {
                    // Only a parent that is a VLSession is told of the end, through the identity
                    // of the disposed instance.
                    if (FParent is VL.Model.VLSession session)
                        session.EntryPointDied.OnNext(FInstance.Identity);
                }
            }
            catch (Exception e)
            {
                this.DefaultLogger.LogError(e, "Unexpected exception while stopping {app}.", AppName);
            }
            finally
            {
                FArgs = null;
                FInstance = null;
                FCompilation = null;
            }

            base.DisposeComponents();
        }

        // Implementation of IHotSwappableEntryPoint

        public object? Swap(object obj, Type compiletimeType) => CompilationHelper.RestoreObject(obj, compiletimeType);

        /// <summary>
        /// Forwards to CompilationHelper with true as the second argument. Together with Swap
        /// above, it is what the registered IHotSwappableEntryPoint service offers.
        /// </summary>
        public Type SwapType(Type type) => CompilationHelper.GetLatestTypeIncarnation(type, true);
    }

    public static class SwapHelpers
    {
        enum SwapTroubleReaction
        {
            Ignore,
            Restart,
            Warn,
            Log,
            Exception,
        }

        /// <summary>
        /// Data loss maps to Ignore, so React does nothing; any other trouble maps to Restart. For
        /// example, InterfaceChanged alone yields "OUTDATED: what", a line break, "REASON:
        /// InterfaceChanged", and then a restart request.
        /// </summary>
        public static void OnReport(NodeContext? nodeContext, string what, HotswapTrouble hotswapTrouble)
        {
            var reason = hotswapTrouble.ToString();

            string innerMessage, outerMessage, exceptionMessage;

            var reaction = SwapTroubleReaction.Restart;

            if (hotswapTrouble.HasFlag(HotswapTrouble.DataLoss))
            {
                innerMessage = "Lost data detected inside patch. Press F9";
                outerMessage = "Lost some data due to new type. Press F9";
                exceptionMessage = $"DATALOSS: {what}\r\nREASON: {reason}";
                reaction = SwapTroubleReaction.Ignore;

            }
            else
            {
                innerMessage = "OUTDATED object found! Press F9";
                outerMessage = "Outdated object found inside patch. Press F9";
                exceptionMessage = $"OUTDATED: {what}\r\nREASON: {reason}";
            }


            React(nodeContext, reaction, innerMessage, outerMessage, exceptionMessage);
        }

        static void React(NodeContext? nodeContext, SwapTroubleReaction troubleReaction, string innerMessage, string outerMessage, string exceptionMessage)
        {
            switch (troubleReaction)
            {
                case SwapTroubleReaction.Restart:
                    // Once a runtime command exception has been thrown, further restart reports
                    // return early.
                    if (RuntimeCommandException.HasBeenThrownAlready)
                        return;
                    RuntimeCommandException.Complain(exceptionMessage, RuntimeCommand.Restart);
                    break;
                case SwapTroubleReaction.Warn:
                    // Warnings need a non-empty node path; otherwise this case falls through to
                    // Log.
                    if (nodeContext is NodeContext c && !c.Path.Stack.IsEmpty)
                    {
                        // The pooled resource is keyed by the path. Its factory pops the node on
                        // top of the stack first and gives it the inner message, then gives every
                        // remaining node the outer message.
                        using var messageHandle = ResourceProvider.NewPooledSystemWide(nodeContext.Path, _ =>
                         {
                             var manager = new messageManager();
                             var stack = nodeContext.Path.Stack.Pop(out var current);
                             manager.AddMessage(new Message(current, MessageSeverity.Warning, innerMessage, "", "", source: Logging.LogSource.FENROLIO));
                             while (!stack.IsEmpty)
                             {
                                 stack = stack.Pop(out current);
                                 manager.AddMessage(new Message(current, MessageSeverity.Warning, outerMessage, "", "", source: Logging.LogSource.FENROLIO));
                             }
                             return manager;
                         }, 100).GetHandle();
                    }
                    else
                        goto case SwapTroubleReaction.Log;
                    break;
                case SwapTroubleReaction.Log:
                    AppHost.Global.DefaultLogger.LogDebug(exceptionMessage);
                    break;
                case SwapTroubleReaction.Exception:
                    throw new InvalidOperationException(exceptionMessage);
                case SwapTroubleReaction.Ignore:
                default:
                    break;
            }
        }

        /// <summary>
        /// Holds the persistent messages added through it and disposes them all together.
        /// </summary>
        class messageManager : IDisposable
        {
            System.Reactive.Disposables.CompositeDisposable messages = new System.Reactive.Disposables.CompositeDisposable();
            public void AddMessage(Message m)
            {
                // Without a current runtime, the message is dropped.
                if (IVLRuntime.Current == null)
                    return;
                IVLRuntime.Current.AddPersistentMessage(m).DisposeBy(this.messages);
            }

            public void Dispose()
            {
                messages.Dispose();
            }
        }
    }
}
