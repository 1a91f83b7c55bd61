/*
 * Wraps a task started by a factory so a view can bind to its title, status text, progress and
 * cancel state. Create hands the function two Progress reporters that set Status and Progress,
 * each raising PropertyChanged; because Progress captures the synchronization context current at
 * construction, those updates are posted to the thread that called Create when it has one. Only
 * the overload taking a CancellationToken makes the workload cancellable.
 */
using Fody;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Model
{
    [ConfigureAwait(false)]
    public class TaskWorkload : IWorkload, INotifyPropertyChanged, IDisposable
    {
        private string status;
        /// <summary>
        /// NaN until the first progress report; since NaN never equals itself, setting NaN again
        /// still raises PropertyChanged.
        /// </summary>
        private float progress = float.NaN;
        private Task task = Task.CompletedTask;
        private IProgress<float>? _ProgressToken;
        private IProgress<string>? _statusToken;
        private CancellationTokenSource? _cancellationTokenSource;

        public event PropertyChangedEventHandler? PropertyChanged;

        public string Title { get; }

        public string Status
        {
            get => status;
            private set
            {
                if (string.Equals(status, value, StringComparison.Ordinal)) return;
                status = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        /// <summary>
        /// Any read of Icon throws NotSupportedException.
        /// </summary>
        public string Icon => throw new NotSupportedException();

        public float Progress
        {
            get => progress;
            private set
            {
                if (progress == value) return;
                progress = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Progress)));
            }
        }

        public Task Task
        {
            get => task;
            private set
            {
                if (Equals(task, value)) return;
                task = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Task)));
            }
        }

        public bool CanCancel => _cancellationTokenSource is not null;

        public static TaskWorkload Create(
            string Title,
            Func<IProgress<float>, IProgress<string>, Task> Function)
        {
            var workload = new TaskWorkload(Title);
            workload._ProgressToken = new Progress<float>(p => workload.Progress = p);
            workload._statusToken = new Progress<string>(s => workload.Status = s);
            // Function runs synchronously here up to its first await, so an exception it throws
            // before returning a task escapes from Create; the Task change notification fires
            // before anyone can subscribe.
            workload.Task = Function(workload._ProgressToken, workload._statusToken);
            return workload;
        }

        public static TaskWorkload Create(
            string Title,
            Func<IProgress<float>, IProgress<string>, CancellationToken, Task> Function)
        {
            var workload = new TaskWorkload(Title);
            workload._ProgressToken = new Progress<float>(p => workload.Progress = p);
            workload._statusToken = new Progress<string>(s => workload.Status = s);
            // The source is owned by the workload and disposed with it; the function only gets its
            // token.
            workload._cancellationTokenSource = new CancellationTokenSource();
            workload.Task = Function(workload._ProgressToken, workload._statusToken, workload._cancellationTokenSource.Token);
            return workload;
        }

        private TaskWorkload(string Title, string InitialStatus = "")
        {
            this.Title = Title;
            // Status starts null, so setting the initial value raises PropertyChanged before any
            // handler can be attached.
            Status = InitialStatus;
        }

        public void Cancel()
        {
            // Throws ApplicationException for workloads built without a token; after Dispose,
            // cancelling the disposed source throws ObjectDisposedException.
            if (!CanCancel) throw new ApplicationException("task not cancelable");
            _cancellationTokenSource!.Cancel();
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs EventArgs)
        {
            PropertyChanged?.Invoke(this, EventArgs);
        }

        #region IDisposable
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _cancellationTokenSource?.Dispose();
                    // Task.Dispose throws unless the task has completed; a running one is left to the collector.
                    if (Task?.IsCompleted == true) Task.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ne changez pas ce code. Placez le code de nettoyage dans la méthode 'Dispose(bool disposing)'
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
