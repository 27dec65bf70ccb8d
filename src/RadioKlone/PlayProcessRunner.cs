/*
 * Runs an external program on a BackgroundWorker thread, optionally restarting it whenever it
 * exits, and relays its standard output and error lines as events. A derived class supplies the
 * executable path and arguments from a generic info object. RunProcess stores that object and
 * starts the worker, which launches the process, raises ProcessStarted and blocks until exit.
 * StopProcess cancels the worker and, on a separate thread, closes or kills the current process
 * once a manual reset event shows no launch is in progress. Output and completion events pass
 * through the worker's ProgressChanged and RunWorkerCompleted, so they reach the thread that
 * called RunProcess when it has a synchronization context.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;

namespace Radio2MP3Project
{
    public abstract class PlayProcessRunner<TprocInfo>
    {
        private const short WAIT_FOR_PROCESS_DEATH_MS = 3000;
        /// <summary>
        /// Raised directly on the worker thread with the start count, unlike the other events,
        /// which pass through the BackgroundWorker.
        /// </summary>
        public event Action<int> ProcessStarted = delegate { };

        public event Action<string> OutputReceived = delegate { };

        public event Action<Exception> ProcessErrored = delegate { };

        public event Action ProcessCompleted = delegate { };
        private Process _process;

        private BackgroundWorker _worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };

        /// <summary>
        /// Signaled while a started process is being waited on and after the restart loop ends. It
        /// is reset between a process exit and the next launch, so EndProcess never acts on a
        /// process that is about to be replaced.
        /// </summary>
        private ManualResetEvent _processWillNotLaunchAgain = new ManualResetEvent(false);

        private TprocInfo _procInfo;

        private int _startCount;

        public PlayProcessRunner()
        {
            _worker.DoWork += RunProcess;
            // UserState carries the line; when a redirected stream closes, DataReceived reports
            // null Data, and that null is passed on to OutputReceived.
            _worker.ProgressChanged += (sender, e) => OutputReceived((string)e.UserState);
            _worker.RunWorkerCompleted += (sender, e) =>
            {
                // Exceptions thrown inside DoWork, such as the empty-path ArgumentException,
                // arrive here as e.Error rather than escaping the worker thread.
                if (e.Error == null)
                {
                    ProcessCompleted();
                }
                else
                {
                    ProcessErrored(e.Error);
                }
            };
        }

        public void RunProcess(TprocInfo procInfo)
        {
            // A second call while the worker is busy is ignored, and the new procInfo is dropped.
            if (Running)
            {
                return;
            }

            _procInfo = procInfo;

            // Cleared so that a StopProcess issued before the first launch waits for that launch.
            _processWillNotLaunchAgain.Reset();
            _worker.RunWorkerAsync();
        }

        private void RunProcess(object sender, DoWorkEventArgs e)
        {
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

                // Post-increment reports 0 for the first launch, then 1, 2 and so on for each
                // restart.
                ProcessStarted(_startCount++);

                _processWillNotLaunchAgain.Set();

                _process.WaitForExit();

                // Cleared before the loop condition is rechecked, so a stop arriving now waits
                // until the next launch or the loop exit sets it again.
                _processWillNotLaunchAgain.Reset();
            }

            _processWillNotLaunchAgain.Set();

            // Only the exit code of the last process is read here.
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
            _process.Close();
        }

        protected abstract void GetCommandFromProcInfo(TprocInfo procInfo, out string path, out string args);

        public void StopProcess()
        {
            if (!_worker.IsBusy)
            {
                return;
            }

            _worker.CancelAsync();

            // A foreground thread keeps the application alive until the process has been closed or
            // killed.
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

        private void StartMonitoredProcess(string path, string args)
        {
            if (string.IsNullOrEmpty(path))
            {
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
            // Any exception from closing or killing, for example because the process has already
            // exited, is swallowed.
            try
            {
                // Short-circuits: when CloseMainWindow has no main window to message it returns
                // false and Kill runs at once; otherwise the process gets up to 3000 ms to exit.
                if (!_process.CloseMainWindow() || !_process.WaitForExit(WAIT_FOR_PROCESS_DEATH_MS))
                {
                    _process.Kill();
                }
            }
            catch { }
        }

        protected void ReportProgress(string str)
        {
            _worker.ReportProgress(0, str);
        }

        public bool Running
        {
            get
            {
                return _worker.IsBusy;
            }
        }

        public static string Quote(string str)
        {
            // Adds quotes without escaping, so a string that already contains a quote passes it
            // through unchanged.
            return "\"" + str + "\"";
        }

        /// <summary>
        /// Hook run once per RunProcess on the worker thread, before the first launch and not
        /// before restarts.
        /// </summary>
        protected virtual void OnBeforeProcessInitialStart(TprocInfo procInfo) { }
    }

    /// <summary>
    /// Immutable pair of executable path and argument string; PlayInfo adds the stream URL.
    /// </summary>
    public class SystemCommand
    {
        public SystemCommand(string path, string args)
        {
            Path = path;
            Args = args;
        }

        public string Path { get; private set; }

        public string Args { get; private set; }
    }

    public class PlayInfo : SystemCommand
    {
        public PlayInfo(string path, string args, string url)
            : base(path, args)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
