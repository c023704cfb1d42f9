/*
 * Update, each process's Exited handler and Dispose all lock the one gate, which guards the queue
 * of start infos, the running process and its id. Update enqueues a run and, when nothing runs,
 * calls StartNext, which dequeues until one process starts. When that process exits, its handler
 * waits for both streams to end, clears the running process, starts the next waiting run and only
 * then pushes the exit code. The three subjects are created once and serve every run.
 */
namespace _CoreLibBasics_.System
{
    /// <summary>
    /// Runs an external program. Each Execute enqueues one run of Path with Arguments in Working
    /// Directory (at most Capacity runs wait); runs happen one after another. The lines the program
    /// writes come on Standard Output and Standard Error, its exit code on Exit Code. Id is the
    /// process id of the latest run, Ready is true while nothing runs or waits.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "RtZZ4FyuI4GMMxV2NAEzhf")]
    public class Executor_RtZZ4FyuI4GMMxV2NAEzhf : global::VL.Core.VLObject, global::System.IDisposable
    {
        readonly global::System.Reactive.Subjects.Subject<string> standardOutput = new global::System.Reactive.Subjects.Subject<string>();
        readonly global::System.Reactive.Subjects.Subject<string> standardError = new global::System.Reactive.Subjects.Subject<string>();
        readonly global::System.Reactive.Subjects.Subject<int> exitCode = new global::System.Reactive.Subjects.Subject<int>();
        /// <summary>
        /// Update adds to it only while it holds fewer than Capacity items, so a Capacity of 0 or
        /// less never queues a run.
        /// </summary>
        readonly global::System.Collections.Generic.Queue<global::System.Diagnostics.ProcessStartInfo> queue = new global::System.Collections.Generic.Queue<global::System.Diagnostics.ProcessStartInfo>();
        readonly object gate = new object();
        /// <summary>
        /// The running process, or null; Update starts a run only while it is null.
        /// </summary>
        global::System.Diagnostics.Process current;
        int id;

        public Executor_RtZZ4FyuI4GMMxV2NAEzhf(global::VL.Core.NodeContext context, uint identity) :
                base(context, identity)
        {
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static Executor_RtZZ4FyuI4GMMxV2NAEzhf Create(global::VL.Core.NodeContext Node_Context)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new Executor_RtZZ4FyuI4GMMxV2NAEzhf(Node_Context, VL.Core.VLObject.NewIdentity());
        }

        /// <summary>
        /// Execute is read on every call: with Capacity 2 and Execute true for four calls while the
        /// first run is busy, that run starts at once, two wait and the fourth is dropped.
        /// </summary>
        public Executor_RtZZ4FyuI4GMMxV2NAEzhf Update(string Path_In, string Arguments_In, string Working_Directory_In, bool Execute_In, int Capacity_In,
            out global::System.IObservable<string> Standard_Output_Out, out global::System.IObservable<string> Standard_Error_Out, out global::System.IObservable<int> Exit_Code_Out,
            out int Id_Out, out bool Ready_Out, out int Queue_Length_Out)
        {
            lock (gate)
            {
                if (Execute_In && queue.Count < Capacity_In)
                {
                    queue.Enqueue(new global::System.Diagnostics.ProcessStartInfo(Path_In, Arguments_In ?? "")
                    {
                        // Redirection requires UseShellExecute off, and the asynchronous line
                        // reading below requires the redirects.
                        WorkingDirectory = Working_Directory_In ?? "",
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    });
                }
                if (current == null)
                    StartNext();
                Standard_Output_Out = standardOutput;
                Standard_Error_Out = standardError;
                Exit_Code_Out = exitCode;
                Id_Out = id;
                Ready_Out = current == null && queue.Count == 0;
                Queue_Length_Out = queue.Count;
            }
            return this;
        }

        // Called under the gate.
        void StartNext()
        {
            while (current == null && queue.Count > 0)
            {
                // Without EnableRaisingEvents, Exited is not raised and no following run would
                // start.
                var process = new global::System.Diagnostics.Process() { StartInfo = queue.Dequeue(), EnableRaisingEvents = true };
                // The exit code is handed on after the last line of both streams (null marks their end).
                var outputDone = new global::System.Threading.ManualResetEventSlim();
                var errorDone = new global::System.Threading.ManualResetEventSlim();
                process.OutputDataReceived += (s, e) => { if (e.Data != null) standardOutput.OnNext(e.Data); else outputDone.Set(); };
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) standardError.OnNext(e.Data); else errorDone.Set(); };
                process.Exited += (s, e) =>
                {
                    // The parameterless WaitForExit also waits for the redirected output events to
                    // be handled; the 5-second waits bound how long the end markers are awaited
                    // before the code goes out anyway.
                    process.WaitForExit();
                    outputDone.Wait(global::System.TimeSpan.FromSeconds(5));
                    errorDone.Wait(global::System.TimeSpan.FromSeconds(5));
                    var code = process.ExitCode;
                    lock (gate)
                    {
                        // Dispose may have cleared current and a later Update started another
                        // process; the check keeps that newer one.
                        if (current == process)
                            current = null;
                        process.Dispose();
                        StartNext();
                    }
                    // Pushed outside the gate so subscribers do not block Update; the next run may
                    // already be running.
                    exitCode.OnNext(code);
                };
                try
                {
                    process.Start();
                }
                catch (global::System.Exception e)
                {
                    // A run that fails to start reports the message on Standard Error and pushes
                    // no exit code; the loop then tries the next start info.
                    standardError.OnNext(e.Message);
                    process.Dispose();
                    continue;
                }
                current = process;
                id = process.Id;
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static Executor_RtZZ4FyuI4GMMxV2NAEzhf CreateDefault()
        {
            return new Executor_RtZZ4FyuI4GMMxV2NAEzhf(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
        }

        public void Dispose()
        {
            lock (gate)
            {
                queue.Clear();
                try
                {
                    // The process can exit between the check and Kill; the
                    // InvalidOperationException that follows is ignored. A killed process still
                    // raises Exited, whose handler disposes it.
                    if (current != null && !current.HasExited)
                        current.Kill();
                }
                catch (global::System.InvalidOperationException)
                {
                }
                current = null;
            }
        }
    }
}
