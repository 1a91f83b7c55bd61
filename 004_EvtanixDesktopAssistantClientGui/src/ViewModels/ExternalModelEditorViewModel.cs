/*
 * Lets the user edit an external model's name, token limits and function-call flag in a dialog.
 * The constructor copies the model's values into reactive properties, and the Ok command is
 * enabled only while the name is not blank, both token limits are at least 1 and the completion
 * limit does not exceed the max. OkAsync writes the values back into the same model object and
 * navigates back with true. CancelAsync navigates back with false without touching the model.
 * CanOk mirrors the command's CanExecute through a subscription that Dispose ends.
 */
using Evtanix.DesktopAssistant.Bond;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class ExternalModelEditorViewModel : ViewModelBase, IDisposable
{
    private readonly INavigator _navigator;
    private readonly ExternalModel _externalModel;

    private readonly System.Reactive.Disposables.CompositeDisposable _cleanup = new();
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.ExternalModelEditorViewModel");

    [Reactive] public partial string ExternalModelName { get; set; }
    [Reactive] public partial int ExternalModelMaxTokens { get; set; }
    [Reactive] public partial int ExternalModelMaxCompletionTokens { get; set; }
    [Reactive] public partial bool ExternalModelSupportsFunctionCall { get; set; }
    [Reactive] public partial bool CanOk { get; private set; } = true;

    public ExternalModelEditorViewModel(INavigator Navigator, ExternalModel ExternalModel)
    {
        _navigator = Navigator;
        _externalModel = ExternalModel;

        ExternalModelName = _externalModel.Name;
        ExternalModelMaxTokens = _externalModel.MaxTokens;
        // Clamped so the dialog opens in a state that passes the completion ≤ max check, e.g.
        // MaxTokens 4096 with MaxCompletionTokens 8192 shows 4096.
        ExternalModelMaxCompletionTokens = Math.Min(_externalModel.MaxTokens, _externalModel.MaxCompletionTokens);
        ExternalModelSupportsFunctionCall = _externalModel.SupportsFunctionCall;

        // WhenAnyValue emits whenever any of the three watched properties changes; the selector
        // ignores the tuple and reads the current properties. SupportsFunctionCall is not watched
        // because it never affects validity.
        OkCommand = ReactiveCommand.CreateFromTask(OkAsync, this.WhenAnyValue(x => x.ExternalModelName, x => x.ExternalModelMaxTokens, x => x.ExternalModelMaxCompletionTokens).Select(_ =>
        {
            if (string.IsNullOrWhiteSpace(ExternalModelName))
            {
                return false;
            }
            if (ExternalModelMaxTokens < 1)
            {
                return false;
            }
            if (ExternalModelMaxCompletionTokens < 1)
            {
                return false;
            }
            // E.g. max 4096 with completion 5000 disables Ok until one of them is changed.
            if (ExternalModelMaxCompletionTokens > ExternalModelMaxTokens)
            {
                return false;
            }

            return true;
        }));

        // Exposes the command's enabled state as a plain bindable bool; the subscription is held
        // in _cleanup so Dispose stops it.
        OkCommand.CanExecute.Subscribe(canExecute => CanOk = canExecute)
                            .DisposeWith(_cleanup);
    }

    /// <summary>
    /// Expression-bodied, so every read of this property builds a new command instance.
    /// </summary>
    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> CancelCommand => ReactiveCommand.CreateFromTask(CancelAsync);

    public async Task CancelAsync()
    {
        string message = $"user clicked on 'Cancel'";
        AnotarLogger.Info(message);

        // False tells the caller the edit was abandoned; no edited value has been copied into the
        // model.
        _ = await _navigator.NavigateBackWithResultAsync(this, data: false);
    }

    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> OkCommand { get; }

    public async Task OkAsync()
    {
        string message = $"user clicked on 'Ok'";
        AnotarLogger.Info(message);

        // Mutates the instance passed to the constructor, so the caller sees the edits through its
        // own reference.
        _externalModel.Name = ExternalModelName;
        _externalModel.MaxTokens = ExternalModelMaxTokens;
        // Repeats the clamp even though CanExecute already blocks completion > max.
        _externalModel.MaxCompletionTokens = Math.Min(ExternalModelMaxTokens, ExternalModelMaxCompletionTokens);
        _externalModel.SupportsFunctionCall = ExternalModelSupportsFunctionCall;

        _ = await _navigator.NavigateBackWithResultAsync(this, data: true);
    }

    #region IDisposable Support
    private bool disposedValue = false;

    /// <summary>
    /// The disposedValue flag makes repeated Dispose calls do nothing after the first.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _cleanup.Dispose();
            }

            disposedValue = true;
        }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
