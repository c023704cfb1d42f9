using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.Logging;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using VL.Model;

using static VL.Lang.Symbols.PatchAndDataflowHelpers;

namespace VL.Lang;

/// <summary>
/// This class monitors the session's compilation for dynamic enum values.
/// When a dynamic enum value is not valid, a runtime message is emitted.
/// </summary>
class DynamicEnumMonitor : IDisposable
{
    readonly VLSession session;
    PreCompilation? compilation = default;
    readonly ConcurrentDictionary<uint, Monitor> monitors = new();
    readonly System.Reactive.Disposables.CompositeDisposable subscriptions = [];

    public DynamicEnumMonitor(VLSession session)
    {
        this.session = session;

        session.CompilationUpdated += Update;
        subscriptions.Add(System.Reactive.Disposables.Disposable.Create(() => session.CompilationUpdated -= Update));

        session.SolutionUpdated += UpdateSolution;
        subscriptions.Add(System.Reactive.Disposables.Disposable.Create(() => session.SolutionUpdated -= UpdateSolution));

        subscriptions.Add(AnyDynamicEnumDefinitionChanged.EnumDefinitionChanged.Subscribe(_ =>
        {
            UpdateAll();
        }));

        // Input values can change in bursts. The 10 ms throttle folds a burst into a single pass
        // over all monitors.
        subscriptions.Add(InputValue.NewInputValues
            .Throttle(TimeSpan.FromMilliseconds(10))
            .Subscribe(_ =>
            {
                UpdateAll();
            }));
    }

    public void Dispose()
    {
        subscriptions.Dispose();
    }

    void UpdateAll()
    {
        foreach (var (id, monitor) in monitors)
        {
            monitor.Update();
        }
    }

    Task UpdateSolution(object? sender, SolutionUpdateEventArgs args)
    {
        // Only code changes can affect enum validity here. Other kinds of solution update are
        // ignored.
        if ((args.Kind & SolutionUpdateKind.Code) != 0)
        {
            UpdateAll();
        }
        return Task.CompletedTask;
    }

    async Task Update(object? sender, CompilationUpdateEventArgs args)
    {
        // Temporary compilations are skipped so that they neither replace the stored baseline nor
        // add or remove monitors.
        if (args.Compilation.IsTemporary)
            return;

        // Traversal runs on the thread pool because it can walk the whole symbol tree. UpdateAll
        // then runs after it, so newly added monitors are evaluated at once.
        await Task.Run(() => Traverse(args.Compilation));

        UpdateAll();
    }

    void Traverse(PreCompilation compilation)
    {
        var runtimeHost = session.UserRuntime;
        if (runtimeHost is null)
            return;

        // Swapping in the new compilation atomically makes a repeated or concurrent call with the
        // same compilation a no-op, and hands the old one over as the baseline to diff against.
        var previousCompilation = Interlocked.Exchange(ref this.compilation, compilation);
        if (compilation == previousCompilation)
            return;

        var sw = Stopwatch.StartNew();
        var traverseCount = 0;
        var monitorCount = monitors.Count;

        var dynamicEnumType = compilation.PlatformTypes.DynamicEnum;
        Traverse(compilation, previousCompilation);

        session.DefaultLogger.LogDebug("Traversing {symbolCount} symbols to monitor {monitorCount} dynamic enums took {time} ms",
            traverseCount, monitors.Count - monitorCount, sw.ElapsedMilliseconds);

        // Walks current against previous by TracingId. New or changed data hubs get a monitor,
        // hubs that no longer qualify lose theirs, and subtrees missing from current have every
        // descendant's monitor removed.
        void Traverse(ICompoundSymbol current, ICompoundSymbol? previous)
        {
            traverseCount++;

            // Go over current symbols
            foreach (var symbol in current.Symbols)
            {
                // Traverse all symbols that directly belong to this compound symbol
                // The others will already be traversed by a previous call to this method
                if (symbol.Parent.TracingId == current.TracingId)
                {
                    var symbol1 = Dereference(symbol, compilation);
                    var previousSymbol = previous?.GetSymbol(symbol.TracingId);
                    var previousSymbol1 = previousSymbol is null ? null : Dereference(previousSymbol, previousCompilation);
                    // Only symbols whose dereferenced target changed are revisited. An unchanged
                    // patch keeps its existing monitors, so only the edited part of the tree is
                    // walked.
                    if (symbol1 != previousSymbol1)
                    {
                        if (symbol1 is PatchedDataHubSymbol hub)
                        {
                            if (DoesConstantOrDoesNotHavePredecessorsAndIsDynamicEnum(hub))
                            {
                                UpdateMonitor(hub);
                            }
                            else
                            {
                                // In either case we can not have a dynamic enum
                                RemoveMonitor(hub.TracingId);
                            }
                        }
                        else if (symbol1 is ICompoundSymbol compoundSymbol)
                        {
                            Traverse(compoundSymbol, previousSymbol1 as ICompoundSymbol);
                        }
                    }
                }
            }

            // If there was a previous implementation, let's see if some symbols were removed
            if (previous != null)
            {
                // Symbols that were removed never appear in the loop over current, so their
                // monitors can only be dropped by scanning previous here.
                foreach (var prevSymbol in previous.Symbols)
                {
                    if (current.GetSymbol(prevSymbol.TracingId) == null)
                    {
                        // This symbol has been removed - remove the monitors for it and all its descendents
                        foreach (var s in prevSymbol.GetSelfAndDescendents(previousCompilation))
                        {
                            RemoveMonitor(s.TracingId);
                        }
                    }
                }
            }
        }

        // A pad qualifies only if it is constant. A pin qualifies only if it is an unconnected
        // input, because a linked input receives its value from upstream.
        bool DoesConstantOrDoesNotHavePredecessorsAndIsDynamicEnum(IDataHubSymbol hub)
        {
            if (hub is IPadSymbol pad)
            {
                return pad.IsConstant && IsDynamicEnum(pad.Type);
            }

            if (hub is IPinSymbol pin)
            {
                if (pin.IsInput && hub.IncomingLinks.Length == 0)
                {
                    return IsDynamicEnum(pin.Type);
                }
            }

            return false;
        }

        bool IsDynamicEnum(ITypeSymbol? type)
        {
            if (type == dynamicEnumType)
                return true;
            // Subclasses count only when they are concrete, non-abstract reference types that are
            // assignable to the dynamic enum base.
            return type is IConcreteTypeSymbol concreteType && 
                   !concreteType.IsAbstract &&
                   !concreteType.IsValueType &&
                   type.IsAssignableTo(dynamicEnumType);
        }

        void UpdateMonitor(IDataHubSymbol hub)
        {
            // Note: From now on we don't check if it's valid or if it has already been set. The monitor
            // will check if the value has changed and report it once it's no longer valid.

            if (!monitors.ContainsKey(hub.TracingId))
            {
                monitors[hub.TracingId] = new Monitor(hub.UniqueId, runtimeHost);
            }
        }

        void RemoveMonitor(uint id)
        {
            // TryRemove makes removing an id with no monitor harmless, and disposing the removed
            // monitor clears its message.
            if (monitors.TryRemove(id, out var monitor))
            {
                monitor.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the current symbol if it's not a reference. If it's a reference, it returns the
    /// dereferenced target.
    /// </summary>
    static ISymbol Dereference(ISymbol symbol, PreCompilation compilation)
    {
        if (symbol is RefSymbol refSymbol)
        {
            // In case it's not a reference to a patch
            return Dereference(refSymbol.Dereference(compilation), compilation);
        }

        if (symbol is ISymbolWithPatch patchedSymbol)
        {
            return patchedSymbol.PatchReference.Dereference(compilation);
        }

        return symbol;
    }

    /// <summary>
    /// Tracks one input by UniqueId and keeps at most one persistent warning alive through the
    /// SerialDisposable.
    /// </summary>
    sealed class Monitor : IDisposable
    {
        readonly System.Reactive.Disposables.SerialDisposable messageSubscription = new();
        readonly UniqueId id;
        readonly RuntimeHost runtimeHost;
        IDynamicEnum? lastReportedValue;

        public Monitor(UniqueId id, RuntimeHost runtimeHost)
        {
            this.id = id;
            this.runtimeHost = runtimeHost;
        }

        public void Update()
        {
            if (InputValue.TryGet(id, out var value) && value.BoxedValue is IDynamicEnum dynamicEnum)
            {
                // This will update for every new input
                // This can potentially cause excessively many messages - but let's see
                if (!dynamicEnum.IsValid())
                {
                    // A new message is posted only when a different invalid value arrives.
                    // Re-running Update with the same instance keeps the existing message instead
                    // of replacing it.
                    if (lastReportedValue != dynamicEnum)
                    {
                        // lastReportedValue is not reset when the warning clears. If the same
                        // invalid instance comes back later, no new message is posted for it.
                        lastReportedValue = dynamicEnum;
                        messageSubscription.Disposable = runtimeHost.AddPersistentMessage(new Message(id, MessageSeverity.Warning, $"The enum entry \"{dynamicEnum.Value}\" of \"{dynamicEnum.GetType().Name}\" is not valid."));
                    }
                }
                else
                {
                    // Once the value is valid, assigning null disposes the previous persistent
                    // message, which removes the warning.
                    messageSubscription.Disposable = null;
                }
            }
            else
            {
                // The input is gone or no longer holds a dynamic enum, so any warning shown for it
                // is cleared.
                messageSubscription.Disposable = null;
            }
        }

        public void Dispose()
        {
            messageSubscription.Dispose();
        }
    }
}
