/*
 * Runs the compiled program on the thread that constructs the host. A 60 Hz main-loop timer, or
 * explicit Step calls, advance all implicit entry point instances one frame at a time and raise
 * FrameCompleted after each frame. Mode changes go through SetRunMode, which refreshes the
 * compilation before running or stepping and then switches mode on the runtime synchronization
 * context. While the timer exists, each new compilation from the platform is hot-swapped into the
 * live instances on the same thread. A shared busy flag keeps a frame and a hot swap from
 * overlapping, and exceptions are recorded, forwarded as events and may pause the runtime.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Forms;
using VL.Core;
using VL.Lang.Symbols;
using VL.Lang.Helper;
using VL.Model;
using VL.Model.Status;
using VL.Lang.Platforms.CIL.Runtime;
using VL.Lib.Animation;
using static VL.Lib.Animation.Clocks;

namespace VL.Lang.Platforms.CIL
{
    public class RuntimeHost : IRuntimeHost, IVLRuntime
    {
        private readonly Platform FPlatform;

        private readonly VLSession FSession;
        /// <summary>
        /// The time base for the whole run; frame times are read from it, and it is restarted only
        /// when running starts from Stopped.
        /// </summary>
        private readonly Stopwatch FStopwatch = new Stopwatch();
        private readonly TaskScheduler taskScheduler;
        private readonly Thread runtimeThread;
        private readonly SynchronizationContext runtimeSyncContext;
        
        private readonly CompositeDisposable FValueOverrides = new CompositeDisposable();

        private ImplicitEntryPointInstanceManager ImplicitEntryPointInstanceManager;

        /// <summary>
        /// Must be constructed on the runtime thread: the current synchronization context, a task
        /// scheduler bound to it and the current thread are captured here and used for all later
        /// marshalling; FromCurrentSynchronizationContext throws if there is no current context.
        /// </summary>
        public RuntimeHost(Platform platform)
        {
            this.ImplicitEntryPointInstanceManager = new ImplicitEntryPointInstanceManager();
            this.ImplicitEntryPointInstanceManager.OnException += ImplicitEntryPointInstanceManager_OnException;
            FPlatform = platform;
            FSession = platform.Session;

            this.UseInternalTimer = true;
            this.FCompilation = platform.LatestCompilation;
            if (SynchronizationContext.Current != null)
                runtimeSyncContext = SynchronizationContext.Current;
            taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            runtimeThread = Thread.CurrentThread;
        }

        void ImplicitEntryPointInstanceManager_OnException(object sender, Exception e)
        {
            RaiseOnException(e);
        }

        private async Task FPlatform_CompilationUpdated(object sender, TargetCompilationUpdateEventArgs e)
        {
            // Runs the swap on the captured scheduler so it never overlaps a frame on the runtime
            // thread; the event's token cancels it if it has not started yet.
            await Task.Factory.StartNew(() => HotSwap(e), e.Token, TaskCreationOptions.None, taskScheduler);
        }

        private void HotSwap(TargetCompilationUpdateEventArgs e)
        {
            var newCompilation = (CilCompilation)e.Compilation;
            // Returns early when the compilation is unchanged, so calls from StartTimer with an
            // already swapped compilation do nothing.
            if (newCompilation == FCompilation)
                return;

            // While the flag is set, any frame that arrives skips, so instances are never stepped
            // while they are only partly swapped.
            FBusy = true;
            try
            {
                using (var hotSwapper = new HotSwapper(FCompilation, newCompilation, e.Token))
                {
                    this.ImplicitEntryPointInstanceManager.Update(hotSwapper);
                    // FCompilation advances only after all instances were updated; a cancellation
                    // leaves the old compilation in place, so the next update swaps from it again.
                    FCompilation = newCompilation;
                    Updated?.Invoke(this, e);
                }    
            }
            catch (OperationCanceledException)
            {    
            }
            catch (Exception exc)
            {
                // Any failure other than cancellation during the swap stops the runtime.
                LogAndStop(exc);
            }
            finally
            {
                FBusy = false;
            }
        }

        public event EventHandler<FrameCompletedEventArgs> FrameCompleted;

        public event EventHandler<TargetCompilationUpdateEventArgs> Updated;

        public event EventHandler Started;

        public event EventHandler Stopped;

        public event EventHandler ModeChanged;

        public event EventHandler<Exception> OnException;

        public void Dispose()
        {
            SwitchMode(RunMode.Stopped);
            FValueOverrides.Dispose();
        }
        
        public bool IsRunning { get { return Mode == RunMode.Running || Mode == RunMode.Stepping; } }

        // No hosting instances, just implicit instances
        public IEnumerable<IRuntimeInstance> HostingAppInstances => Enumerable.Empty<IRuntimeInstance>();

        public IEnumerable<IRuntimeInstance> ImplicitEntryPointInstances => this.ImplicitEntryPointInstanceManager.Instances;

        public bool UseInternalTimer
        {
            get; set;
        }

        private RunMode FMode;

        public RunMode Mode
        {
            get { return FMode; }
            set
            {
                if (FMode != value)
                {
                    SetRunMode(value);
                }
            }
        }

        /// <summary>
        /// For Running or Stepping the compilation is brought up to date first; SwitchMode is then
        /// posted to the runtime context if the continuation resumed on a different one.
        /// </summary>
        private async void SetRunMode(RunMode mode)
        {
            try
            {
                if (mode == RunMode.Running || mode == RunMode.Stepping)
                {
                    // Make sure connection graph is fresh before we start / step
                    await FSession.UpdateCompilationAsync(FSession.CurrentSolution, null, true);
                }

                if (SynchronizationContext.Current != runtimeSyncContext)
                {
                    runtimeSyncContext.Post(_ => SwitchMode(mode), null);
                }
                else
                {
                    SwitchMode(mode);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// FMode is assigned before acting, so a nested switch such as LogAndStop inside StartTimer
        /// sees and overrides the new mode; Stopped and Paused only trace errors so the mode change
        /// and ModeChanged still happen.
        /// </summary>
        private void SwitchMode(RunMode value)
        {
            var prev = FMode;
            if (value != prev)
            {
                FMode = value;
                switch (value)
                {
                    case RunMode.Stopped:
                        try
                        {
                            Stop();
                        }
                        catch (Exception e)
                        {
                            Trace.TraceError(e.ToString());
                        }
                        break;
                    case RunMode.Paused:
                        try
                        {
                            StopTimer();
                        }
                        catch (Exception e)
                        {
                            Trace.TraceError(e.ToString());
                        }
                        break;
                    case RunMode.Running:
                        // Running from Stopped resets the frame count and clocks; running after
                        // Paused or Stepping continues them.
                        StartTimer(prev == RunMode.Stopped);
                        break;
                    case RunMode.Stepping:
                        // Stepping halts the timer, so frames then advance only through Step.
                        StopTimer();
                        break;
                }

                ModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void LogAndStop(Exception e)
        {
            Trace.TraceError(e.ToString());
            SwitchMode(RunMode.Stopped);
        }

        private void StartTimer(bool resetTimeAndFrameCount)
        {
            // Swaps in the newest compilation before ticking starts; if that swap fails it has
            // already switched to Stopped, which the check below detects.
            HotSwap(new TargetCompilationUpdateEventArgs(CancellationToken.None, null, FPlatform.LatestCompilation));
            if (FMode == RunMode.Stopped)
                return;
            // Later compilations are hot-swapped only while the timer exists; StopTimer removes
            // this subscription again.
            FPlatform.CompilationUpdated += FPlatform_CompilationUpdated;

            if (resetTimeAndFrameCount)
            {
                Frame = 0;
                FStopwatch.Restart();
                FFrameClock.Restart();
            }
            FTimer = new MainloopTimerEvent(FStopwatch);
            // One tick every 1/60 s, about 16.67 ms.
            FTimer.Interval = TimeSpanUtils.FromSecondsPrecise(1.0 / 60.0);
            // Without the internal timer, the timer is created but never started, so frames come
            // only from Step calls.
            if (UseInternalTimer)
            {
                FTimer.Tick += FTimer_TickSend;
                FTimer.Start();
            }
            Started?.Invoke(this, EventArgs.Empty);
        }

        private void StopTimer()
        {
            if (FTimer != null)
            {
                FPlatform.CompilationUpdated -= FPlatform_CompilationUpdated;
                FTimer.Stop();
                FTimer.Tick -= FTimer_Tick;
                FTimer.Dispose();
                FTimer = null;
            }
        }

        private void Stop()
        {
            StopTimer();
            this.ImplicitEntryPointInstanceManager.StopInstances();
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        public ulong Frame
        {
            get; private set;
        }

        /// <summary>
        /// Send is synchronous, so this callback returns only after the frame has finished on the
        /// runtime thread.
        /// </summary>
        private void FTimer_TickSend(object sender, TimeSpan timeSinceStart)
        {
            // Unblocking runtime send and doing the work on runtime thread
            runtimeSyncContext.Send(_ =>
            {
                // Already stopped before? Then there is nothing to do
                if (Mode != RunMode.Running) return;

                StepOnRuntimeThread(timeSinceStart);

                // Give other stuff not using the synchronization context a chance too
                Application.DoEvents();
            }, null);
        }

        private void FTimer_Tick(object sender, TimeSpan timeSinceStart)
        {
            StepOnRuntimeThread(timeSinceStart);
        }

        /// <summary>
        /// On the runtime thread the frame runs immediately; from any other thread it is queued on
        /// the runtime scheduler, and the call returns without waiting.
        /// </summary>
        public void Step()
        {
            if (Thread.CurrentThread == runtimeThread)
            {
                StepOnRuntimeThread(FStopwatch.Elapsed);
            }
            else
            {
                Task.Factory.StartNew(() => StepOnRuntimeThread(FStopwatch.Elapsed), CancellationToken.None, TaskCreationOptions.None, taskScheduler);
            }
        }

        private void StepOnRuntimeThread(TimeSpan timeSinceStart)
        {
            FFrameClock.SetFrameTime((Time)timeSinceStart);

            SharedStep();

            // UpdateTime is the time spent on this frame: a tick at 1.000 s with the stopwatch at
            // 1.004 s afterwards gives 4 ms.
            FFrameClock.UpdateTime = (Time)(FStopwatch.Elapsed - timeSinceStart);
        }

        /// <summary>
        /// Shared by frames and hot swaps, and true while either one runs on the runtime thread.
        /// </summary>
        private bool FBusy;

        private void SharedStep()
        {
            // Skips a frame that arrives while a hot swap or another frame is still in progress.
            if (FBusy)
                return;

            FBusy = true;
            try
            {
                // LatestException only ever describes the current frame.
                LatestException = null;
                this.ImplicitEntryPointInstanceManager.StepInstances();
            }
            catch (Exception e)
            {
                RaiseOnException(e);
            }
            finally
            {
                //Set frame time
                OnFrameCompleted(FrameClock.TimeDifference);
                // The frame is counted and FrameCompleted fires even when the step threw.
                Frame = Frame + 1;

                FBusy = false;
            }
        }

        private void OnFrameCompleted(double elapsed)
        {
            FrameCompleted?.Invoke(this, new FrameCompletedEventArgs(Frame, TimeSpan.FromSeconds(elapsed)));
        }

        private void RaiseOnException(Exception e)
        {
            // Pausing goes through the Mode setter and SetRunMode, which may post the switch to
            // the runtime context instead of applying it here.
            if (VL.UI.Core.Settings.Default.RuntimePauseOnError)
                Mode = RunMode.Paused;

            LatestException = e;
            OnException?.Invoke(this, e);
        }

        public Exception LatestException { get; private set; }

        // Compilation related stuff

        private CilCompilation FCompilation;


        // Reactive related helper

        private IObservable<EventPattern<FrameCompletedEventArgs>> FFrames;
        /// <summary>
        /// Each observable wraps the event by its name, so the string must match the event declared
        /// above; the cache helper builds the wrapper lazily on first access.
        /// </summary>
        public IObservable<EventPattern<FrameCompletedEventArgs>> Frames => InterlockedHelper.CacheNoLock(ref FFrames, () =>
        {
            return Observable.FromEventPattern<FrameCompletedEventArgs>(this, "FrameCompleted");
        });

        private IObservable<EventPattern<TargetCompilationUpdateEventArgs>> FUpdates;
        public IObservable<EventPattern<TargetCompilationUpdateEventArgs>> Updates => InterlockedHelper.CacheNoLock(ref FUpdates, () =>
        {
            return Observable.FromEventPattern<TargetCompilationUpdateEventArgs>(this, "Updated");
        });
        
        private IObservable<EventPattern<Exception>> FExceptions;
        public IObservable<EventPattern<Exception>> Exceptions => InterlockedHelper.CacheNoLock(ref FExceptions, () =>
        {
            return Observable.FromEventPattern<Exception>(this, "OnException");
        });

        // Timing
        private MainloopTimerEvent FTimer;
    }
}
