/*
 * Keeps a UI-visible queue of running workloads. Add appends a workload and attaches a
 * continuation that logs how its task ended, removes the workload from the queue and disposes it.
 * CancelCommand only asks a workload to cancel, and the workload leaves the queue when its task
 * finishes. The queue is exposed read-only, so only this class changes it.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using System.Threading.Tasks;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using ReactiveUI;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public class WorkExecutorViewModel : IWorkExecutor
{
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.WorkExecutorViewModel");

    ObservableCollection<IWorkload> _queuedWorkloads;

    public ReadOnlyObservableCollection<IWorkload> QueuedWorkloads { get; }

    public WorkExecutorViewModel()
    {
        _queuedWorkloads = new ObservableCollection<IWorkload>();
        QueuedWorkloads = new ReadOnlyObservableCollection<IWorkload>(_queuedWorkloads);
        CancelCommand = ReactiveCommand.Create<IWorkload>(Cancel);
    }

    public void Add(IWorkload Workload)
    {
        _queuedWorkloads.Add(Workload);
        AnotarLogger.Info($"workload added: Title='{Workload.Title}', Status='{Workload.Status}'");

        // FromCurrentSynchronizationContext captures the context at the time Add is called, so
        // removal from the ObservableCollection runs there. Calling Add on a thread without a
        // context makes it throw an InvalidOperationException.
        Workload.Task.ContinueWith(t =>
        {
            // A finished task is in exactly one of these three states, so exactly one line is
            // logged.
            if (t.IsCompletedSuccessfully)
                AnotarLogger.Info($"workload completed: Title='{Workload.Title}', Status='{Workload.Status}'");
            if (t.IsCanceled)
                AnotarLogger.Info($"workload canceled: Title='{Workload.Title}', Status='{Workload.Status}', Progress={Workload.Progress}");
            if (t.IsFaulted)
                AnotarLogger.Error(t.Exception, $"workload failed: Title='{Workload.Title}', Status='{Workload.Status}', Progress={Workload.Progress}");
            // The workload is removed from the queue before it is disposed, so the list never
            // holds a disposed workload.
            _queuedWorkloads.Remove(Workload);
            Workload.Dispose();
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public ReactiveCommand<IWorkload, Unit> CancelCommand { get; }

    public void Cancel(IWorkload Workload)
    {
        // Only signals cancellation. Removal and disposal happen later, in the continuation set up
        // by Add.
        Workload.Cancel();
    }
}
