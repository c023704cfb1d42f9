/*
 * Runs compiled programs frame by frame, keeping one RuntimeInstance per entry point of the
 * session's latest target compilation. Each timer tick calls Step, which goes through SharedStep.
 * SharedStep rebuilds the instances when the compilation object changes, publishes the started
 * frame, rethrows any exception stored by ReportException, and steps every instance. It then turns
 * failures into messages, a pause or a stop, publishes the message set and the completed frame
 * number, and marks the runtime idle again. SwitchMode is the one place that changes Mode, and it
 * starts, stops or switches the timer to match. The isIdle event stays reset while a frame runs,
 * so a tick that arrives during a frame is skipped.
 */
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using Stride.Core.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using VL.AppServices;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;

namespace VL.Lang.Platforms
{
    public abstract class RuntimeHost : IVLRuntime
    {
        /// <summary>
        /// Captured in the constructor; TaskScheduler.FromCurrentSynchronizationContext throws
        /// InvalidOperationException when the constructing thread has no current context.
        /// </summary>
        private readonly TaskScheduler taskScheduler;
        private readonly SynchronizationContext synchronizationContext;
        /// <summary>
        /// Starts set, meaning no frame is running. SharedStep resets it for the length of a frame
        /// and returns at once while it is reset.
        /// </summary>
        readonly AsyncManualResetEvent isIdle = new AsyncManualResetEvent(initialState: true);
        readonly Subject<ulong> startedFrames = new Subject<ulong>();
        readonly Subject<ulong> completedFrames = new Subject<ulong>();

        private IMainLoopTimer FTimer;
        /// <summary>
        /// Counts frames in which an instance had to be killed. It returns to 0 after more than 120
        /// frames in a row without a kill, and a second kill before that stops the runtime.
        /// </summary>
        int restartCounter;
        int allFineSinceManyFrames;
        /// <summary>
        /// A plain flag, not a count, so disposing any handle from SuppressEvents ends suppression
        /// for everyone.
        /// </summary>
        bool suppressEvents;

        /// <summary>
        /// Per-frame messages, cleared at the start of every frame by SharedStep.
        /// </summary>
        ImmutableArray<Message> FMessages = ImmutableArray<Message>.Empty;
        public ImmutableArray<Message> RuntimeMessages { get; private set; } = ImmutableArray<Message>.Empty;
        /// <summary>
        /// Keys are compared by reference, so two equal-looking Message objects are kept apart. The
        /// int is a placeholder: it is added as 0 and updated to itself.
        /// </summary>
        ConcurrentDictionary<Message, int> PersistentUserRuntimeMessages { get; } = new ConcurrentDictionary<Message, int>(MemberSerializer.ObjectReferenceEqualityComparer.Default);

        ITargetCompilation FCompilation;
        ImmutableArray<RuntimeInstance> FInstances = ImmutableArray<RuntimeInstance>.Empty;

        /// <summary>
        /// Holds at most one exception. The first one stored wins, and the next frame consumes and
        /// rethrows it.
        /// </summary>
        ExceptionDispatchInfo reportedException;

        protected abstract bool ShouldPauseOnError { get; }

        /// <summary>
        /// An event raised when the run mode changes.
        /// </summary>
        public event EventHandler<ModeChangedEventArgs>? ModeChanged;

        /// <summary>
        /// An event raised when an exception has been caught while ticking the run-time.
        /// </summary>
        public event EventHandler<Exception>? OnException;

        /// <summary>
        /// Must run on a thread that has a SynchronizationContext, because of the scheduler and
        /// context captured below. Registers this host, its task factory and its scheduler as
        /// services before the timer is created.
        /// </summary>
        public RuntimeHost(VLSession session, ServiceRegistry services)
        {
            Session = session;
            TaskFactory = session.TaskFactory;
            taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            synchronizationContext = SynchronizationContext.Current;
            Services = services;
            services.RegisterService(this);
            services.RegisterService<IVLRuntime>(this);
            services.RegisterService(TaskFactory);
            services.RegisterService(taskScheduler);
            CreateTimer();
            CompilationHelper.OnReport += SwapHelpers.OnReport;
        }

        public ServiceRegistry Services { get; }

        /// <summary>
        /// The synchronization context the program runs on (captured at construction).
        /// </summary>
        protected SynchronizationContext SynchronizationContext => synchronizationContext;

        public VLSession Session { get; }

        /// <summary>
        /// Detaches the tick handler before stopping, so no frame can start while the instances are
        /// disposed. When Mode is already Stopped, SwitchMode does nothing.
        /// </summary>
        public void Dispose()
        {
            FTimer.Tick -= FTimer_Tick;
            SwitchMode(RunMode.Stopped);
        }

        public JoinableTaskFactory TaskFactory { get; }

        public bool IsRunning => Mode == RunMode.Running || Mode == RunMode.Stepping;

        public IEnumerable<RuntimeInstance> HostingAppInstances => Enumerable.Empty<RuntimeInstance>();

        public IEnumerable<RuntimeInstance> ImplicitEntryPointInstances => FInstances;

        protected abstract IMainLoopTimer CreateMainLoopTimer();

        /// <summary>
        /// The new timer starts at once only in Running mode; in any other mode it waits for
        /// SwitchMode.
        /// </summary>
        protected void CreateTimer()
        {
            FTimer = CreateMainLoopTimer();
            FTimer.Tick += FTimer_Tick;
            if (Mode == RunMode.Running)
                FTimer.Start();
        }

        protected void DisposeTimer()
        {
            FTimer.Tick -= FTimer_Tick;
            FTimer.Dispose();
        }

        public IMainLoopTimer Timer => FTimer;

        /// <summary>
        /// Gets the entry points that should be launched for execution from the given compilation. Could be empty.
        /// </summary>
        protected abstract IEnumerable<IProcessDefinitionSymbol> GetEntryPoints(ITargetCompilation compilation);

        public RunMode Mode { get; private set; }

        private ILogger Logger => AppHost.CurrentOrGlobal.DefaultLogger;

        /// <summary>
        /// Task that completes when the runtime is idle, could already be set when called.
        /// Will never complete when the run-time is Paused or Stopped!
        /// </summary>
        public Task WaitOnIdleAsync(CancellationToken cancellationToken = default) => isIdle.WaitAsync(cancellationToken);

        /// <summary>
        /// Only ModeChanged and OnException are muted; frame and message updates still go out.
        /// </summary>
        public IDisposable SuppressEvents()
        {
            suppressEvents = true;
            return Disposable.Create(() => suppressEvents = false);
        }

        /// <summary>
        /// A way to set the current run mode. This also sets the timer accordingly.
        /// </summary>
        public RunMode SwitchMode(RunMode value)
        {
            // Returns the previous mode. When value equals the current mode, nothing happens and
            // no event is raised.
            var oldValue = Mode;
            if (value != oldValue)
            {
                Mode = value;

                switch (value)
                {
                    case RunMode.Stopped:
                        FTimer.Stop();
                        // Stop all instances, keep the entry points
                        synchronizationContext.Send(_ => StopInstances(), null);
                        break;

                    case RunMode.Paused:
                        FTimer.Stop();
                        break;

                    case RunMode.Running:
                        // Only a start from Stopped resets the frame counter and the persistent
                        // messages; resuming from Paused or Stepping keeps both.
                        if (oldValue == RunMode.Stopped)
                        {
                            // Reset counter and message list 
                            Frame = 0;
                            PersistentUserRuntimeMessages.Clear();
                        }
                        FTimer.Mode = TimerMode.FillGaps;
                        FTimer.Start();
                        break;

                    case RunMode.Stepping:
                        FTimer.Stop();
                        // With the timer stopped and in Manual mode, frames come only from Step()
                        // or ExternalStepAsync. IsRunning is still true in this mode.
                        FTimer.Mode = TimerMode.Manual;
                        break;
                }

                if (!suppressEvents)
                    ModeChanged?.Invoke(this, new ModeChangedEventArgs(mode: value, oldMode: oldValue));
            }

            return oldValue;
        }

        public ulong Frame { get; private set; }

        private void FTimer_Tick(object sender, TimeSpan timeSinceStart)
        {
            // Guards against ticks that arrive after the mode left Running or Stepping.
            if (IsRunning)
                Step(timeSinceStart);
        }

        public void Step()
        {
            if (IsRunning)
                FTimer.Step();
        }

        /// <summary>
        /// Raised when a step is asked for from outside (ExternalStepAsync), e.g. so that a boygroup server hands it on
        /// to its clients.
        /// </summary>
        public event EventHandler? ExternalStepInvoked;

        /// <summary>
        /// Steps one frame, as asked for from outside; completes when the frame is done (at once when the runtime does
        /// not run).
        /// </summary>
        public Task ExternalStepAsync()
        {
            ExternalStepInvoked?.Invoke(this, EventArgs.Empty);
            if (!IsRunning)
                return Task.CompletedTask;
            // Subscribes before calling Step, so a frame that completes during Step is still
            // caught; FirstAsync ends the task at the next completed frame.
            var frameDone = System.Reactive.Threading.Tasks.TaskObservableExtensions.ToTask(CompletedFrames.FirstAsync());
            Step();
            return frameDone;
        }

        protected virtual void Step(TimeSpan timeSinceStart)
        {
            SharedStep(timeSinceStart);
        }

        private void SharedStep(TimeSpan timeSinceStart)
        {
            // A tick that arrives while a frame is in progress is dropped, not queued.
            if (!isIdle.IsSet)
                return;

            try
            {
                LatestException = null;
                // Clear old 'model' state
                FMessages = FMessages.Clear();

                var compilation = Session.LatestTargetCompilation;
                // Update entry points if compilation has changed
                if (compilation != FCompilation)
                {
                    FCompilation = compilation;
                    SyncEntryPoints(GetEntryPoints(compilation));
                }

                using (PatchTracer.StartNoTracing())
                {
                    startedFrames.OnNext(Frame);
                }

                // Update to latest 'app' state (all child apps)
                isIdle.Reset();
                try
                {
                    // Runs before any instance is stepped, so a stored exception goes through
                    // RaiseOnException and no instance is stepped this frame.
                    HandleException();

                    // Step all entry points
                    StepInstances(compilation, timeSinceStart, out var hadToKill);

                    if (hadToKill)
                    {
                        restartCounter++;
                        allFineSinceManyFrames = 0;
                    }
                    else
                        allFineSinceManyFrames++;

                    // Example: a kill sets the counter to 1. If 121 clean frames follow, it drops
                    // back to 0, while a second kill within that span raises it to 2 and stops the
                    // runtime.
                    if (allFineSinceManyFrames > 120)
                    {
                        restartCounter = 0;
                    }

                    if (restartCounter > 1)
                    {
                        restartCounter = 0;

                        VL.Core.AppHost.Global.DefaultLogger.LogCritical("Restarting the app didn't fix the issue. So let's not run it again. Stopping runtime " + ToString());
                        // Called from inside the frame: the timer stops and the instances are
                        // disposed before the finally block publishes this frame's messages.
                        SwitchMode(RunMode.Stopped);
                    }
                }
                catch (Exception e)
                {
                    RaiseOnException(compilation, e);
                }
                finally
                {
                    // Always publish message updates
                    var newMessages = FMessages.Concat(PersistentUserRuntimeMessages.Keys).ToImmutableHashSet();
                    // Compared as sets, so a change only in order or duplicates keeps the old
                    // RuntimeMessages array.
                    if (!newMessages.SetEquals(RuntimeMessages))
                        RuntimeMessages = newMessages.ToImmutableArray();

                    using (PatchTracer.StartNoTracing())
                    {
                        // Publishes the current number, then increments it; for example, the first
                        // frame after a start from Stopped publishes 0 and leaves Frame at 1.
                        completedFrames.OnNext(Frame++);
                    }

                    // In finally, so waiters on WaitOnIdleAsync are released even when the frame
                    // threw.
                    isIdle.Set();
                }
            }
            catch (Exception e)
            {
                // Report the exception without the assumption that we are currently rendering. In particular, do not set the exception on the reportedException.
                VLSession.Instance.ReportException(ExceptionDispatchInfo.Capture(e));
                // Reached for failures outside the inner try, such as building the entry points or
                // publishing in the finally block; they go to the session, not to LatestException.
                return;
            }
        }

        /// <summary>
        /// Initialization failures stop runtimes that are not editor runtimes. Other failures pause
        /// a running runtime when ShouldPauseOnError holds, unless the innermost exception is a
        /// RuntimeCommandException.
        /// </summary>
        private void RaiseOnException(ITargetCompilation compilation, Exception e)
        {
            LatestException = e;

            if (e is VL.Core.InitializationException ||
                e is AggregateException agg && agg.InnerExceptions.Any(i => i is VL.Core.InitializationException))
            {
                // Stop because the app can't run when an initialization exception occurs
                if (!this.IsEditorRuntime)
                {
                    SwitchMode(RunMode.Stopped);
                }
            }
            else
            {
                // Mode Paused when an exception occurs, but is no RuntimeCommand
                if (ShouldPauseOnError && Mode == RunMode.Running && ExceptionUtils.InnermostException(e) is not RuntimeCommandException)
                {
                    SwitchMode(RunMode.Paused);
                }
            }

            // Messages the compilation can tie to patch elements go into this frame's list; when
            // there are none, the exception is logged as critical instead.
            var messages = compilation.ExtractElementMessages(e);
            if (messages.Count > 0)
                FMessages = FMessages.AddRange(messages);
            else
            {
                // Log exception as critical (to display a notification in the editor)
                VL.Core.AppHost.Global.DefaultLogger.LogDebug("The exception wasn't translated, let's at least log it.");
                VL.Core.AppHost.Global.DefaultLogger.LogCritical(e.ToPrettyString(ExceptionOrder.Ascending, 4));
            }

            if (!suppressEvents)
                OnException?.Invoke(this, e);
        }

        public Exception LatestException { get; private set; }

        /// <summary>
        /// Store an exception to make sure it will be thrown during the next Step and properly reported through VL.
        /// </summary>
        public void ReportException(Exception exception)
        {
            SetReportedException(ExceptionDispatchInfo.Capture(exception));

            // Also trigger logging of the exception, because we can. Makes sure that unhandled exceptions end up in the message view.
            Logger.LogError(exception, exception.Message);
        }

        public void SetReportedException(ExceptionDispatchInfo exceptionDispatchInfo)
        {
            // Stores the exception only if the slot is empty, so later reports are dropped until
            // the next frame consumes the stored one; ReportException still logs each of them.
            Interlocked.CompareExchange(ref reportedException, exceptionDispatchInfo, null);
        }

        /// <summary>
        /// Handle the exception that's stored in reportedException. Consume the exception, throw it, clean things up.
        /// </summary>
        private void HandleException()
        {
            // The take-and-clear is atomic, so a stored exception is thrown in exactly one frame,
            // even when it is reported from another thread.
            var reportedException = Interlocked.Exchange(ref this.reportedException, null);
            reportedException?.Throw();
        }

        public IObservable<ulong> StartedFrames => startedFrames;

        public IObservable<ulong> CompletedFrames => completedFrames;

        /// <summary>
        /// Lasts one frame only: SharedStep clears FMessages at the start of the next frame.
        /// </summary>
        public void AddMessage(Message message)
        {
            FMessages = FMessages.Add(message);
            Logger.Log(message.Severity.ToLogLevel(), message.ToString());
        }

        public void TogglePersistentUserRuntimeMessage(Message message, bool on)
        {
            if (on)
            {
                // Adding a message that is already present keeps it once, but it is logged again
                // on each call.
                PersistentUserRuntimeMessages.AddOrUpdate(message, 0, (k, v) => v);
                Logger.Log(message.Severity.ToLogLevel(), message.ToString());
            }
            else
                PersistentUserRuntimeMessages.TryRemove(message, out var _);
        }

        public IDisposable AddPersistentMessage(Message message)
        {
            TogglePersistentUserRuntimeMessage(message, on: true);
            return Disposable.Create(message, a => TogglePersistentUserRuntimeMessage(a, on: false));
        }

        /// <summary>
        /// First adds an instance for each entry point whose UniqueId has none, then disposes each
        /// instance whose NodeId is gone. entryPoints is enumerated again for every instance, so it
        /// must yield the same items each time.
        /// </summary>
        public void SyncEntryPoints(IEnumerable<IProcessDefinitionSymbol> entryPoints)
        {
            foreach (var entryPoint in entryPoints)
            {
                var instance = FInstances.FirstOrDefault(i => i.NodeId == entryPoint!.UniqueId);
                if (instance is null)
                {
                    instance = new RuntimeInstance(Session, Services, entryPoint.UniqueId, FTimer, SetReportedException, !IsEditorRuntime);

                    FInstances = FInstances.Add(instance);
                }
            }

            // The foreach walks the array as it was when the loop began, so reassigning FInstances
            // inside it does not disturb the loop.
            foreach (var instance in FInstances)
            {
                var node = entryPoints.FirstOrDefault(e => e.UniqueId == instance.NodeId);
                if (node is null)
                {
                    FInstances = FInstances.Remove(instance);
                    instance.Dispose();
                }
            }
        }

        protected virtual bool IsEditorRuntime { get; }

        public void StopInstances()
        {
            foreach (var instance in FInstances)
            {
                instance.Dispose();
            }

            try
            {
                // Raised after every instance is disposed; a failing subscriber is logged so the
                // clearing below still happens.
                Session.EverythingStopped.OnNext(Unit.Default);
            }
            catch (Exception e)
            {
                Session.DefaultLogger.LogError(e, "Unexpected exception while raising EverythingStopped event");
            }

            FInstances = FInstances.Clear();
            FCompilation = null;
        }

        /// <param name="hadToKill">Indicates if a RuntimeCommand.Kill was thrown</param>
        public void StepInstances(ITargetCompilation compilation, TimeSpan timeSinceStart, out bool hadToKill)
        {
            // Errors are collected rather than thrown at once, so one failing instance does not
            // keep the rest from being stepped this frame.
            ImmutableArray<Exception> exs = ImmutableArray<Exception>.Empty;
            hadToKill = false;
            foreach (var instance in FInstances)
            {
                try
                {
                    instance.Step(compilation, timeSinceStart);
                }
                catch (Exception exc)
                {

                    if (ExceptionUtils.InnermostException(exc) is RuntimeCommandException rtEx)
                    {
                        // Only Kill removes and disposes the instance; other runtime commands are
                        // swallowed and the instance stays.
                        if (rtEx.RuntimeCommand == RuntimeCommand.Kill)
                        {
                            hadToKill = true;
                            FInstances = FInstances.Remove(instance);
                            instance.Dispose();
                        }
                    }
                    else
                    {
                        // Collect exceptions (Might be at multiple entry points)
                        exs = exs.Add(exc);
                    }
                }
                finally
                {
                    // Runs after every instance, whether it succeeded, failed or was killed.
                    RuntimeCommandException.Reset();
                }
            }
            if (exs.Any())
                throw new AggregateException(exs);
        }

        bool IVLRuntime.TryGetLocation(Exception exception, out UniqueId id)
        {
            var messages = FCompilation.ExtractElementMessages(exception);
            // Takes the location of the first message; with no messages, id stays default and the
            // method returns false.
            id = messages.Select(m => m.Location).FirstOrDefault();
            return !id.IsDefault;
        }
    }
}
