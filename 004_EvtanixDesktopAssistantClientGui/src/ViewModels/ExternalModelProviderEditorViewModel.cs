/*
 * Lets the user edit an external model provider's name, URL and API key in a dialog. Values are
 * copied from the provider into reactive properties, and the Ok command stays enabled only while
 * the name is not blank and the URL is not blank and passes IsUrl. OkAsync writes the values back
 * into the same provider object and navigates back with true; CancelAsync navigates back with
 * false. CanOk tracks the command's CanExecute until Dispose.
 */
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public partial class ExternalModelProviderEditorViewModel : ViewModelBase, IDisposable
{
    private readonly INavigator _navigator;
    private readonly ExternalModelProvider _externalModelProvider;

    private readonly System.Reactive.Disposables.CompositeDisposable _cleanup = new();
    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.ExternalModelProviderEditorViewModel");

    [Reactive] public partial string ExternalModelProviderName { get; set; }
    [Reactive] public partial string ExternalModelProviderUrl { get; set; }
    [Reactive] public partial string ExternalModelProviderApiKey { get; set; }
    [Reactive] public partial bool CanOk { get; private set; } = true;

    public ExternalModelProviderEditorViewModel(INavigator Navigator, ExternalModelProvider ExternalModelProvider)
    {
        _navigator = Navigator;
        _externalModelProvider = ExternalModelProvider;

        ExternalModelProviderName = _externalModelProvider.Name;
        ExternalModelProviderUrl = _externalModelProvider.Url;
        ExternalModelProviderApiKey = _externalModelProvider.ApiKey;

        // Only name and URL are watched, so the API key may be left empty without disabling Ok.
        OkCommand = ReactiveCommand.CreateFromTask(OkAsync, this.WhenAnyValue(x => x.ExternalModelProviderName, x => x.ExternalModelProviderUrl).Select(values =>
        {
            if (string.IsNullOrWhiteSpace(values.Item1))
            {
                return false;
            }
            // Checked before IsUrl so that method is never reached with a null or blank value.
            if (string.IsNullOrWhiteSpace(values.Item2))
            {
                return false;
            }
            if (!values.Item2.IsUrl())
            {
                return false;
            }

            return true;
        }));

        // Subscription kept in _cleanup so disposing the view model stops updates to CanOk.
        OkCommand.CanExecute.Subscribe(canExecute => CanOk = canExecute)
                            .DisposeWith(_cleanup);
    }

    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> CancelCommand => ReactiveCommand.CreateFromTask(CancelAsync);

    public async Task CancelAsync()
    {
        string message = $"user clicked on 'Cancel'";
        AnotarLogger.Info(message);

        // False signals cancellation; the provider object has not been modified at this point.
        _ = await _navigator.NavigateBackWithResultAsync(this, data: false);
    }

    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> OkCommand { get; }

    public async Task OkAsync()
    {
        string message = $"user clicked on 'Ok'";
        AnotarLogger.Info(message);

        _externalModelProvider.Name = ExternalModelProviderName;
        // Validation ran on the unmodified text; the stored URL is the result of RemoveIfEndWith
        // with "/".
        _externalModelProvider.Url = ExternalModelProviderUrl.RemoveIfEndWith(@"/");
        _externalModelProvider.ApiKey = ExternalModelProviderApiKey;

        _ = await _navigator.NavigateBackWithResultAsync(this, data: true);
    }

    #region IDisposable Support
    private bool disposedValue = false;

    /// <summary>
    /// disposedValue ensures _cleanup is disposed at most once.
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
