/*
 * Runs an external executable with its standard input, output and error redirected, and reports
 * each output line through OutputReceived, flagged when it came from standard error. Three
 * manual-reset events track the process exit and the end of each output stream. They are reset at
 * launch, and ProcessExited is raised by whichever callback finds all three set. Start launches
 * and returns, while Run also waits and returns the exit code. Subscribing and raising share one
 * static lock, common to every instance.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace SelroVel.Joob.Internals.Utility
{
    public class ProcessExitedEventArgs : EventArgs
    {
        private readonly int _exitCode;

        internal ProcessExitedEventArgs (int exitCode)
        {
            _exitCode = exitCode;
        }

        public int ExitCode => _exitCode;
    }

    public sealed class ProcessOutputEventArgs : EventArgs
    {
        private readonly bool   _error;
        private readonly string _data;

        internal ProcessOutputEventArgs (string output, bool error)
        {
            _data = output;
            _error = error;
        }

        public string Data  => _data;
        public bool   Error => _error;
    }

    public class ProcessLauncher : IDisposable
    {
        private readonly string  _exeName;
        private readonly string  _argString;

        private          Process                                _process;
        private          TextWriter                             _stdIn;
        /// <summary>
        /// Volatile because the Exited callback writes it on another thread while callers read it
        /// after waiting.
        /// </summary>
        private          volatile int                           _exitCode;
        private          bool                                   _disposed;

        public string     WorkingDirectory { get; set; }
        public string     ArgumentString   => _argString;
        public TextWriter StandardInput    => _stdIn;

        public bool IsRunning
        {
            get
            {
                try
                {
                    // HasExited throws InvalidOperationException when no process is associated
                    // with the object, and that case is read as not running.
                    return _process != null && _process.HasExited == false;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
        }

        public int ExitCode
        {
            get
            {
                // Blocks without a time limit until exit and the end of both streams, so the value
                // is final; before any start it returns 0 at once because every event begins
                // signalled.
                WaitForExit();
                return _exitCode;
            }
        }

        public event EventHandler<ProcessOutputEventArgs> OutputReceived
        {
            add    { lock (_locker) { _outputEventHandler += value; } }
            remove { lock (_locker) { _outputEventHandler -= value; } }
        }

        public event EventHandler<ProcessExitedEventArgs> ProcessExited
        {
            add    { lock (_locker) { _procExitedEventHandler += value; } }
            remove { lock (_locker) { _procExitedEventHandler -= value; } }
        }

        public ProcessLauncher(string executable) : this()
        {
            _exeName = executable;
        }

        public ProcessLauncher (string executable, params string[] arguments) : this (executable)
        {
            // Arguments are joined with single spaces and no quoting, so ("a", "b c") gives the
            // command line a b c.
            _argString = string.Join(" ", arguments);
        }

        public ProcessLauncher (string executable, string commandLine) : this(executable)
        {
            _argString = commandLine;
        }

        /// <summary>
        /// These start signalled, so waiting on a launcher that was never started returns
        /// immediately; StartProcess resets them, and the exit and end-of-stream callbacks set them
        /// again.
        /// </summary>
        private readonly ManualResetEvent _eventProcessExit = new ManualResetEvent(true);
        private readonly ManualResetEvent _eventOutputDone  = new ManualResetEvent(true);
        private readonly ManualResetEvent _eventErrorDone   = new ManualResetEvent(true);

        private event EventHandler<ProcessOutputEventArgs>  _outputEventHandler;
        private event EventHandler<ProcessExitedEventArgs>  _procExitedEventHandler;

        /// <summary>
        /// Static, so all instances share it: handlers of different launchers never run at the same
        /// time.
        /// </summary>
        private static readonly object _locker = new object();

        private ProcessLauncher()
        {
            _exitCode  = 0;
            _process   = null;
            _stdIn     = null;
        }

        public int Run()
        {
            StartProcess();
            WaitForExit();
            return ExitCode;
        }

        public void Start()
        {
            StartProcess();
        }

        public void CloseMainWindow()
        {
            if (IsRunning)
            {
                // The process can exit between the IsRunning check and this call, so the
                // InvalidOperationException that follows is ignored.
                try
                {
                    _process.CloseMainWindow();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public void Kill()
        {
            if (IsRunning)
            {
                try
                {
                    _process.Kill();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public void WaitForExit()
        {
            // A timeout of -1 makes WaitHandle.WaitAll wait without limit.
            WaitForExit(-1);
        }

        public bool WaitForExit(int timeout)
        {
            // Closing standard input first lets a child that reads until end of input finish, so
            // the wait can complete.
            if (_stdIn != null)
            {
                _stdIn.Close();
                _stdIn = null;
            }

            // Returns true only if the exit event and both end-of-stream events are set within the
            // timeout.
            return     WaitHandle.WaitAll(
                           new WaitHandle[] {_eventErrorDone, _eventOutputDone, _eventProcessExit},
                           timeout, false
                       );
        }

        private void StartProcess()
        {
            if (IsRunning)
            {
                throw new InvalidOperationException("Current process is still active");
            }

            // These are reset before launch, so a WaitForExit called right after Start blocks
            // until this run has ended.
            _eventProcessExit.Reset();
            _eventOutputDone .Reset();
            _eventErrorDone  .Reset();

            _exitCode  = 0;
            _stdIn     = null;

            _process = new Process();
            // A null or empty WorkingDirectory falls back to the current directory as read at
            // launch; redirection needs UseShellExecute set to false.
            _process.StartInfo = new ProcessStartInfo(_exeName, _argString)
            {
                WorkingDirectory       = string.IsNullOrEmpty(WorkingDirectory) ? Environment.CurrentDirectory : WorkingDirectory,
                RedirectStandardInput  = true,
                RedirectStandardError  = true,
                RedirectStandardOutput = true,
                CreateNoWindow         = true,
                UseShellExecute        = false,
                ErrorDialog            = false,
            };

            _process.Exited               += OnProcessExited;
            _process.OutputDataReceived   += OnOutputDataReceived;
            _process.ErrorDataReceived    += OnErrorDataReceived;
            // Without EnableRaisingEvents the Exited event does not fire, so the exit event would
            // never be set.
            _process.EnableRaisingEvents   = true;

            _process.Start();

            _stdIn = _process.StandardInput;

            // Asynchronous reading can only begin after Start; lines then arrive through the data
            // callbacks.
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        private void RaiseOutputEvent(ProcessOutputEventArgs args)
        {
            lock (_locker)
            {
                if (_outputEventHandler != null)
                {
                    _outputEventHandler(this, args);
                }
            }
        }

        private void TryRaiseExitedEvent()
        {
            lock (_locker)
            {
                // The zero-timeout checks hold the exit notice back until both streams have ended.
                // With no subscriber at that moment, nothing is raised or kept for later.
                if (   _procExitedEventHandler != null
                    && _eventProcessExit.WaitOne(0, false)
                    && _eventOutputDone. WaitOne(0, false)
                    && _eventErrorDone.  WaitOne(0, false)
                )
                {
                    _procExitedEventHandler(this, new ProcessExitedEventArgs(_exitCode));
                }
            }
        }

        private void OnProcessExited(object o, EventArgs e)
        {
            // The code is stored before the event is set, so a waiter that the event releases
            // reads the final value.
            _exitCode = _process.ExitCode;
            _eventProcessExit.Set();
            TryRaiseExitedEvent();
        }

        private void OnOutputDataReceived(object o, DataReceivedEventArgs e)
        {
            // A null Data marks the end of the stream; empty lines arrive as empty strings and are
            // forwarded.
            if (e.Data != null)
            {
                RaiseOutputEvent(new ProcessOutputEventArgs(e.Data, error: false));
            }
            else
            {
                _eventOutputDone.Set();
                TryRaiseExitedEvent();
            }
        }

        private void OnErrorDataReceived(object o, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                RaiseOutputEvent(new ProcessOutputEventArgs(e.Data, error: true));
            }
            else
            {
                _eventErrorDone.Set();
                TryRaiseExitedEvent();
            }
        }

        private void Dispose(bool disposing)
        {
            // Later calls return here, so the wait handles and the process are released only once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _eventProcessExit.Dispose();
            _eventOutputDone.Dispose();
            _eventErrorDone.Dispose();
            _process?.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize (this);
        }
    }
}
