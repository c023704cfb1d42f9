/*
 * Wraps one reusable System.Diagnostics.Process behind a polling Update call. Each call reapplies
 * the start settings only when the file, arguments or working directory changed, starts the
 * process when Execute_In is true, and reports id, exit code and running state. Output and error
 * lines are exposed as Rx observables over the process events, so they only emit once asynchronous
 * reading has begun. The exit code arrives on the Exited event and reaches Update through a
 * lock-guarded flag that Update consumes.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;

namespace _CoreLibBasics_.System
{
    public class Executor : IDisposable
    {
        /// <summary>
        /// Redirection must be on and shell execution off for BeginOutputReadLine and
        /// BeginErrorReadLine to work; the constructor copies these values into the start info.
        /// </summary>
        public static readonly bool RedirectStandardOutput = true; 
        public static readonly bool RedirectStandardError = true;
        public static readonly bool EnableRaisingEvents = true;
        public static readonly bool CreateNoWindow = true;
        public static readonly bool UseShellExecute = false;

        public readonly Process Process;
        public readonly ProcessStartInfo StartInfo;
        /// <summary>
        /// Update rewrites these fields on every call; later calls copy them back, so after an exit
        /// they stay at -1 and false until the next start.
        /// </summary>
        public int Id;
        public bool IsRunning;

        private readonly IObservable<string> _output;
        private readonly IObservable<string> _error;
        private readonly IDisposable _exitSubscription;
        private readonly object _exitLock = new object();
        /// <summary>
        /// The exit code is never reset, so Exit_Code_Out keeps the last run's code even while a
        /// new run is active.
        /// </summary>
        private int _exitCode;
        private bool _exitReceived;

        private bool _isFirstUpdate = true;
        private string _lastFileName;
        private string _lastArguments;
        private string _lastWorkingDirectory;
        private bool _lastCreateNoWindow;
        /// <summary>
        /// The first Update always applies the settings, so this is true from that call on.
        /// </summary>
        private bool _startInfoApplied;

        public Executor()
        {
            Process = new Process();
            StartInfo = Process.StartInfo;
            StartInfo.RedirectStandardOutput = RedirectStandardOutput;
            StartInfo.RedirectStandardError = RedirectStandardError;
            Process.EnableRaisingEvents = EnableRaisingEvents;
            StartInfo.UseShellExecute = UseShellExecute;

            // Each subscriber attaches its own handler by event name; Data is null when the stream
            // closes.
            _output = Observable.FromEventPattern<DataReceivedEventArgs>(Process, "OutputDataReceived").Select(_ => _.EventArgs.Data);
            _error = Observable.FromEventPattern<DataReceivedEventArgs>(Process, "ErrorDataReceived").Select(_ => _.EventArgs.Data);
            // Exited is raised only because EnableRaisingEvents was set above; the handler runs on
            // another thread, hence the lock.
            _exitSubscription = Observable.FromEventPattern(Process, "Exited")
                .Select(_ => Process.ExitCode)
                .Subscribe(code =>
                {
                    lock (_exitLock)
                    {
                        _exitCode = code;
                        _exitReceived = true;
                    }
                });
        }

        #region Process

        /// <summary>
        /// Run an executable.
        /// </summary>
        /// <param name="File_Name_In">Executable name. Can be an absolute, or relative to the built in process path. </param>
        /// <param name="Arguments_In">arguments to start the executable with.</param>
        /// <param name="Working_Directory_In">working Directory. Must exists!</param>
        /// <param name="Execute_In">Execute cycle.</param>
        /// <param name="Output_Out">Standard Output Stream.</param>
        /// <param name="Error_Out">Standard Error Output Stream.</param>
        /// <param name="Id_Out">Process Id, -1 if process not running.</param>
        /// <param name="Exit_Code_Out">Exit Code...</param>
        /// <param name="IsRunning_Out">Indicates wether the process is actually exited or running.</param>
        public void Update(string File_Name_In, string Arguments_In, string Working_Directory_In, int Time_to_Wait_For_Exit_In, bool Execute_In, out IObservable<string> Output_Out, out IObservable<string> Error_Out, out int Id_Out, out int Exit_Code_Out, out bool IsRunning_Out)
        {
            // Repeating the previous file, arguments and directory gives false and leaves the
            // start info alone; CreateNoWindow is constant, so that term only differs on the first
            // call.
            var Apply_Progress_Info_CI = _isFirstUpdate
                || File_Name_In != _lastFileName
                || Arguments_In != _lastArguments
                || CreateNoWindow != _lastCreateNoWindow
                || Working_Directory_In != _lastWorkingDirectory;
            _isFirstUpdate = false;
            _lastFileName = File_Name_In;
            _lastArguments = Arguments_In;
            _lastCreateNoWindow = CreateNoWindow;
            _lastWorkingDirectory = Working_Directory_In;

            if (Apply_Progress_Info_CI)
            {
                StartInfo.FileName = File_Name_In;
                // A blank directory keeps whatever working directory was set before.
                if (!string.IsNullOrWhiteSpace(Working_Directory_In))
                    StartInfo.WorkingDirectory = Working_Directory_In;
                StartInfo.Arguments = Arguments_In;
                StartInfo.CreateNoWindow = CreateNoWindow;
                _startInfoApplied = true;
            }

            var Start_CI = Execute_In && _startInfoApplied;
            var Is_Running = IsRunning;
            var PID = Id;
            if (Start_CI)
            {
                try
                {
                    // Cancelling throws when no asynchronous read is active, as before the first
                    // start; the empty catch lets that case through.
                    Process.CancelOutputRead();
                    Process.CancelErrorRead();
                }
                catch (Exception)
                {
                }

                lock (_exitLock)
                {
                    // Clearing before Start keeps an earlier exit from being reported as this
                    // run's.
                    _exitReceived = false;
                }
                Is_Running = Process.Start();
                PID = Process.Id;

                Process.BeginOutputReadLine();
                Process.BeginErrorReadLine();

                // With a positive timeout, the call blocks up to that many milliseconds, so a
                // quick process can already be reported as exited by this same call.
                if (Time_to_Wait_For_Exit_In > 0)
                    Process.WaitForExit(Time_to_Wait_For_Exit_In);
            }

            int Exit_Code;
            bool Exited;
            // Reading and clearing together reports each exit once; for example, an exit with code
            // 3 yields Id -1, IsRunning false and code 3.
            lock (_exitLock)
            {
                Exit_Code = _exitCode;
                Exited = _exitReceived;
                _exitReceived = false;
            }

            Id = Exited ? -1 : PID;
            IsRunning = Exited ? false : Is_Running;

            // The same observable instances are returned on every call.
            Output_Out = _output;
            Error_Out = _error;
            Id_Out = Id;
            Exit_Code_Out = Exit_Code;
            IsRunning_Out = IsRunning;
        }
        #endregion

        public void Dispose()
        {
            // Only the exit subscription is released here.
            _exitSubscription.Dispose();
        }
     }
}
