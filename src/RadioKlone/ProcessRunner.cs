/*
 * Worker-based process monitor like the playback runner, except that each run ends by turning the
 * exit code into a typed result. The worker thread asks the derived class for the command, starts
 * the process with redirected output, raises ProcessStarted and waits for exit. It then calls
 * ProduceResult, and RunWorkerCompleted hands that value to ProcessCompleted, or the exception to
 * ProcessErrored. StopProcess cancels the loop and closes or kills the live process from a
 * separate thread. A reset event gates this so it never targets a process between restarts.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;

namespace Radio2MP3Project
{
    public abstract class ProcessRunner<TprocInfo, TResult>
    {
        #region Constants

        private const short WAIT_FOR_PROCESS_DEATH_MS = 3000;

        #endregion

        #region Events

        /// <summary>
        /// Invoked on the worker thread itself, not marshaled like the output and completion
        /// events.
        /// </summary>
        public event Action<int> ProcessStarted = delegate { };

        public event Action<string> OutputReceived = delegate { };

        public event Action<TResult> ProcessCompleted = delegate { };

        public event Action<Exception> ProcessErrored = delegate { };
        #endregion


        #region Fields

        private Process _process;

        private BackgroundWorker _worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };

        /// <summary>
        /// Open only while a launched process is being waited on or after the loop has finished;
        /// EndProcess blocks on it.
        /// </summary>
        private ManualResetEvent _processWillNotLaunchAgain = new ManualResetEvent(false);

        private TprocInfo _procInfo;

        private int _startCount;

        #endregion

        #region Public methods

        public ProcessRunner()
        {
            _worker.DoWork += RunProcess;
            _worker.ProgressChanged += (sender, e) => OutputReceived((string)e.UserState);
            _worker.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error == null)
                {
                    // _result was written on the worker thread by MonitoredProcessEnded before
                    // DoWork returned. When the worker ends with an error, this event is skipped
                    // and ProcessErrored fires instead.
                    ProcessCompleted(_result);
                }
                else
                {
                    ProcessErrored(e.Error);
                }
            };
        }

        public void RunProcess(TprocInfo procInfo)
        {
            // Returns silently while a run is in progress, keeping the earlier procInfo.
            if (Running)
            {
                return;
            }

            _procInfo = procInfo;

            _processWillNotLaunchAgain.Reset();
            _worker.RunWorkerAsync();
        }

        private void RunProcess(object sender, DoWorkEventArgs e)
        {
            // Cleared per run so a result from a previous run is not reported again if this one
            // fails before producing one.
            _result = default(TResult);

            _startCount = 0;

            OnBeforeProcessInitialStart(_procInfo);

            if (KeepProcessAlive)
            {
                KeepProcessAliveMonitor();
            }
            else
            {
                WaitForProcessExitMonitor();
            }
        }

        private void WaitForProcessExitMonitor()
        {
            StartMonitoredProcess();

            ProcessStarted(0);

            _processWillNotLaunchAgain.Set();

            _process.WaitForExit();

            MonitoredProcessEnded();
        }


        private void KeepProcessAliveMonitor()
        {
            while (!_worker.CancellationPending)
            {
                StartMonitoredProcess();

                // The first launch reports 0, and each restart reports one more.
                ProcessStarted(_startCount++);

                _processWillNotLaunchAgain.Set();

                _process.WaitForExit();

                // Closed during the gap between exit and relaunch; the loop condition is checked
                // next, so a pending cancel leaves the loop here.
                _processWillNotLaunchAgain.Reset();
            }

            _processWillNotLaunchAgain.Set();

            // In keep-alive mode only the final process's exit code reaches ProduceResult.
            MonitoredProcessEnded();
        }

        private void StartMonitoredProcess()
        {
            string path;
            string args;
            GetCommandFromProcInfo(_procInfo, out path, out args);
            StartMonitoredProcess(path, args);

        }

        private void MonitoredProcessEnded()
        {
            int exitCode = _process.ExitCode;
            if (exitCode != 0)
            {
                ReportProgress("Warning - process exited with non zero ExitCode: " + exitCode);
            }
            // The derived class decides what the exit code means; a nonzero code has already gone
            // out as a warning line above.
            _result = ProduceResult(exitCode);
            _process.Close();
        }

        protected abstract void GetCommandFromProcInfo(TprocInfo procInfo, out string path, out string args);

        protected abstract TResult ProduceResult(int exitCode);

        public void StopProcess()
        {
            if (!_worker.IsBusy)
            {
                return;
            }

            _worker.CancelAsync();

            // Non-background so the application does not exit before the process is dealt with.
            new Thread(EndProcess)
            {
                IsBackground = false
            }.Start();
        }

        private void EndProcess()
        {
            _processWillNotLaunchAgain.WaitOne();
            CloseOrKillProcess();
        }

        public bool KeepProcessAlive { get; set; }

        #endregion

        #region Private methods

        private void StartMonitoredProcess(string path, string args)
        {
            if (string.IsNullOrEmpty(path))
            {
                // Thrown on the worker thread; it ends DoWork and surfaces through ProcessErrored.
                throw new ArgumentException("No path specified for process");
            }

            _process = new Process()
            {
                EnableRaisingEvents = true,
                StartInfo =
                    {
                        FileName = path,
                        Arguments = args,
                        UseShellExecute = false,
                        RedirectStandardError = true,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true
                    }
            };
            _process.OutputDataReceived += (sender, e) => ReportProgress(e.Data);
            _process.ErrorDataReceived += (sender, e) => ReportProgress(e.Data);

            _process.Start();
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        private void CloseOrKillProcess()
        {
            // Failures here, such as the process having already exited, are ignored.
            try
            {
                // CloseMainWindow returns false when the process has no main window to message,
                // and Kill then follows at once; otherwise the process is allowed up to 3000 ms to
                // exit.
                if (!_process.CloseMainWindow() || !_process.WaitForExit(WAIT_FOR_PROCESS_DEATH_MS))
                {
                    _process.Kill();
                }
            }
            catch { }
        }

        #endregion

        #region Protected methods
        protected void ReportProgress(string str)
        {
            // The percentage is fixed at 0; the ProgressChanged handler uses only the string in
            // UserState.
            _worker.ReportProgress(0, str);
        }
        #endregion

        public bool Running
        {
            get
            {
                return _worker.IsBusy;
            }
        }

        #region Private properties

        /// <summary>
        /// Carries the value from ProduceResult from the worker thread to the completion handler.
        /// </summary>
        private TResult _result { get; set; }

        #endregion

        #region Static methods

        public static string Quote(string str)
        {
            // No escaping: inner quotes pass through unchanged.
            return "\"" + str + "\"";
        }

        #endregion

        #region Virtual methods

        /// <summary>
        /// Runs once per RunProcess, on the worker thread, before the first launch only.
        /// </summary>
        protected virtual void OnBeforeProcessInitialStart(TprocInfo procInfo)
        {
        }

        #endregion
    }
}
