/*
 * Backs a settings screen: it keeps a nested chat-room configuration view model in step with the
 * logged-in user, asks for a restart when theme, transparency or log level change, and exposes
 * commands for update checks, switching Ollama on or off, and adding, editing and deleting
 * external model providers and their models inside InstanceConfiguration. Add and edit open a
 * dialog through the navigator and treat only a true result as confirmation. The code reads the
 * passed object's fields after the dialog closes, so it relies on the dialog editing that object
 * in place. Both reactive subscriptions live in _cleanup and end when the view model is disposed.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using System.Linq;
using NLog;
using Uno.Extensions.Navigation;
using Uno.Extensions.Navigation.Regions;
using Uno.Extensions;
using ReactiveUI;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Wrappers;
using System.Reactive.Subjects;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels;

public class ConfigurationViewModel : ViewModelBase, IDisposable
{
    private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.ConfigurationViewModel");

    private readonly INavigator _navigator;
    private readonly IAbstractApplication _abstractApplication;
    private readonly IInfoDisplay _infoDisplay;
    public ChatRoomConfigurationViewModel ChatRoomConfigurationViewModel
    {
        get => _ChatRoomVM;
        private set
        {
            // Skipping equal assignments avoids a redundant change notification, for example when
            // null is assigned again after a second logout.
            if (Equals(_ChatRoomVM, value)) return;
            _ChatRoomVM = value;
            this.RaisePropertyChanged(nameof(ChatRoomConfigurationViewModel));
        }
    }
    /// <summary>
    /// Owned by this view model: it is disposed before being replaced on a user change, and again
    /// in Dispose.
    /// </summary>
    private ChatRoomConfigurationViewModel _ChatRoomVM;
    public RealmWrapper RealmWrapper { get; }
    public InstanceConfiguration InstanceConfiguration { get; }
    public ApplicationUpdater ApplicationUpdater { get; }
    public OllamaClient OllamaClient { get; }
    /// <summary>
    /// Computed on each read, so it raises no change notification of its own; the Ollama enable and
    /// disable methods raise it by hand. Keys "a" and "b" give "a\nb".
    /// </summary>
    public string OllamaModels => String.Join('\n', OllamaClient.LanguageModels.Keys);
    private bool disposedValue;

    private readonly CompositeDisposable _cleanup = new();

    public ConfigurationViewModel(
        INavigator Navigator,
        IDispatcher Dispatcher,
        IAbstractApplication AbstractApplication,
        IInfoDisplay InfoDisplay,
        
        RealmWrapper RealmWrapper,
        InstanceConfiguration InstanceConfiguration,
        ApplicationUpdater ApplicationUpdater,
        DocumentRepository DocumentRepository,
        ContextAggregator ContextAggregator,
        EventBroker EventBroker,
        ToolRegistry ToolRegistry,
        OllamaClient OllamaClient)
    {
        _navigator = Navigator;
        _abstractApplication = AbstractApplication;
        _infoDisplay = InfoDisplay;
        
        this.RealmWrapper = RealmWrapper;
        this.InstanceConfiguration = InstanceConfiguration;
        this.ApplicationUpdater = ApplicationUpdater;
        this.OllamaClient = OllamaClient;
        
        // WhenAnyValue emits the current value on subscription, so a user already logged in when
        // this is built gets a nested view model right away. ObserveOn moves the swap onto the UI
        // thread, because the property is bound to the view.
        RealmWrapper.WhenAnyValue(x => x.CurrentUser).
            ObserveOn(RxApp.MainThreadScheduler).
            Subscribe((User currentUser) => {
                // A null user means logged out, so the nested view model is released and left
                // empty.
                if (currentUser == null)
                {
                    // User is logged out
                    ChatRoomConfigurationViewModel?.Dispose();
                    ChatRoomConfigurationViewModel = null;
                    return;
                }
                
                // User just logged in, we need to instantiate ChatRoomVM; another user's is disposed first.
                ChatRoomConfigurationViewModel?.Dispose();
                // The configuration is read from RealmWrapper.CurrentUser at the moment the
                // handler runs, not from the emitted value.
                ChatRoomConfigurationViewModel = new ChatRoomConfigurationViewModel(
                    Dispatcher,
                    RealmWrapper,
                    RealmWrapper.CurrentUser?.DefaultChatRoomConfiguration,
                    DocumentRepository,
                    ContextAggregator,
                    EventBroker,
                    ToolRegistry,
                    true);
            }).DisposeWith(_cleanup);
        
        // Any change to any of the three settings produces one emission and therefore one restart
        // prompt.
        this.WhenAnyValue
        (
            x => x.InstanceConfiguration.VisualTheme,
            x => x.InstanceConfiguration.TransparentBackground,
            x => x.InstanceConfiguration.LogLevel
        ).
        Skip(1).ObserveOn(RxApp.MainThreadScheduler).
        Subscribe(x =>
        {
            AskForRestart();
        }).DisposeWith(_cleanup);
    }
    
    private void AskForRestart()
    {
        // A warning with a "Restart now" action; the restart runs only if the user presses that
        // button.
        _infoDisplay.DisplayInformation(
            "Changes will take effect after application restart.",
            "Apply changes",
            InfoSeverity.Warning,
            "Restart now",
            () => { _abstractApplication.Restart(); });
    }
    
    public void Refresh()
    {
        // Does nothing while no user is logged in, because the nested view model is then null.
        ChatRoomConfigurationViewModel?.Refresh();
    }

    /// <summary>
    /// The expression-bodied property builds a new command instance on every read.
    /// </summary>
    public ReactiveCommand<Unit, Unit> CheckForUpdatesCommand => ReactiveCommand.CreateFromTask(CheckForUpdatesAsync);
    public async Task CheckForUpdatesAsync()
    {
        AnotarLogger.Info($"user clicked on 'Check for updates'");
        // Both flags are true so the user gets feedback whether or not an update exists.
        await ApplicationUpdater.CheckForUpdatesAsync(NotifyUserIfUpdateAvailable: true, NotifyUserIfUpToDate: true);
    }

    public ReactiveCommand<Unit, Unit> UpdateCommand => ReactiveCommand.Create(Update);
    public void Update()
    {
        AnotarLogger.Info($"user clicked on 'Update now'");
        ApplicationUpdater.DownloadUpdate();
    }
    
    public ReactiveCommand<Unit, Unit> EnableOllamaCommand => ReactiveCommand.CreateFromTask(EnableOllamaAsync);
    public async Task EnableOllamaAsync()
    {
        AnotarLogger.Info($"user clicked on 'Enable Ollama'");
        // The flag is set before the model list is refreshed, and OllamaModels is announced only
        // after the refresh completes, so the view shows the updated keys.
        InstanceConfiguration.IsOllamaEnabled = true;
        await OllamaClient.RefreshLanguageModelsAsync();
        this.RaisePropertyChanged(nameof(OllamaModels));
    }
    
    public ReactiveCommand<Unit, Unit> DisableOllamaCommand => ReactiveCommand.CreateFromTask(DisableOllamaAsync);
    public async Task DisableOllamaAsync()
    {
        AnotarLogger.Info($"user clicked on 'Disable Ollama'");
        InstanceConfiguration.IsOllamaEnabled = false;
        await OllamaClient.RefreshLanguageModelsAsync();
        this.RaisePropertyChanged(nameof(OllamaModels));
    }

    public ReactiveCommand<Unit, bool> AddProviderCommand => ReactiveCommand.CreateFromTask(AddProviderAsync);
    public async Task<bool> AddProviderAsync()
    {
        AnotarLogger.Info($"user clicked on 'Add provider'");

        // Placeholder values that prefill the dialog; the user replaces them there.
        var newProvider = new ExternalModelProvider()
        {
            Name = "new_provider",
            Url = String.Empty,
            ApiKey = String.Empty
        };

        // A cancelled dialog or a missing result collapses to false through SomeOrDefault(false),
        // so nothing is added.
        if ((await _navigator.NavigateViewModelForResultAsync<ExternalModelProviderEditorViewModel, bool>(this, Qualifiers.Dialog, data: newProvider).AsResult())
            .SomeOrDefault(false) == false)
        {
            return false;
        }

        // Names act as the key for edit and delete lookups, so the edited name is checked after
        // the dialog. If "openai" already exists and the user confirms "openai", a warning is
        // shown, false is returned and the new provider is dropped.
        if (InstanceConfiguration.ExternalModelProviders.Any(p => p.Name == newProvider.Name))
        {
            _infoDisplay.DisplayInformation($"A provider with the name '{newProvider.Name}' already exists.", "Failed to add provider:", InfoSeverity.Warning);
            return false;
        }
        
        InstanceConfiguration.ExternalModelProviders.Add(newProvider);
        AnotarLogger.Info($"added provider new: Name='{newProvider.Name}', Url='{newProvider.Url}'");
        
        return true;
    }
        
    public ReactiveCommand<string, Unit> EditProviderCommand => ReactiveCommand.CreateFromTask<string>(EditProviderAsync);
    public async Task EditProviderAsync(string ExternalModelProviderName)
    {
        AnotarLogger.Info($"user clicked on 'Edit provider'");
            
        // The lookup takes the first provider with a matching name. An unknown name throws instead
        // of being ignored.
        var provider = InstanceConfiguration.ExternalModelProviders.FirstOrDefault(p => p.Name == ExternalModelProviderName);
        if (provider == null)
        {
            throw new InvalidOperationException($"Failed to edit provider: provider '{ExternalModelProviderName}' not found");
        }
            
        // The provider is edited in place by the dialog; a true result only adds a log entry here.
        if ((await _navigator.NavigateViewModelForResultAsync<ExternalModelProviderEditorViewModel, bool>(this, Qualifiers.Dialog, data: provider).AsResult())
            .SomeOrDefault(false) == true)
        {
            AnotarLogger.Info($"edited provider: OldName='{ExternalModelProviderName}', NewName='{provider.Name}', Url='{provider.Url}'");
        }
    }
        
    public ReactiveCommand<string, Unit> DeleteProviderCommand => ReactiveCommand.Create<string>(DeleteProvider);
    public void DeleteProvider(string ExternalModelProviderName)
    {
        AnotarLogger.Info($"user clicked on 'Delete provider'");
            
        var provider = InstanceConfiguration.ExternalModelProviders.FirstOrDefault(p => p.Name == ExternalModelProviderName);
        if (provider == null)
        {
            throw new InvalidOperationException($"Failed to delete provider: provider '{ExternalModelProviderName}' not found");
        }
        // Removing the provider also removes every model held in its Models collection from the
        // configuration.
        InstanceConfiguration.ExternalModelProviders.Remove(provider);
        AnotarLogger.Info($"deleted provider: Name='{ExternalModelProviderName}'");
    }
        
    public ReactiveCommand<string, bool> AddModelCommand => ReactiveCommand.CreateFromTask<string, bool>(AddModelAsync);
    public async Task<bool> AddModelAsync(string ExternalModelProviderName)
    {
        AnotarLogger.Info($"user clicked on 'Add model'");
            
        var provider = InstanceConfiguration.ExternalModelProviders.FirstOrDefault(p => p.Name == ExternalModelProviderName);
        if (provider == null)
        {
            throw new InvalidOperationException($"Failed to add model: provider '{ExternalModelProviderName}' not found");
        }
            
        // Arbitrary pre-defined model to be edited within the dialog
        var newModel = new ExternalModel()
        {
            Name = "new_model"
        };
            
        if ((await _navigator.NavigateViewModelForResultAsync<ExternalModelEditorViewModel, bool>(this, Qualifiers.Dialog, data: newModel).AsResult())
            .SomeOrDefault(false) == false)
        {
            return false;
        }

        // The check runs on the name chosen in the dialog, after it closes.
        if (provider.Models.Any(m => m.Name == newModel.Name))
        {
            _infoDisplay.DisplayInformation($"A model with the name '{newModel.Name}' already exists.", "Failed to add model:", InfoSeverity.Warning);
            return false;
        }
        
        provider.Models.Add(newModel);
        AnotarLogger.Info($"added model: Provider='{ExternalModelProviderName}', Name='{newModel.Name}', MaxTokens='{newModel.MaxTokens}'");
            
        return true;
    }
        
    public ReactiveCommand<(string ExternalModelProviderName, string ExternalModelName), Unit> EditModelCommand => ReactiveCommand.CreateFromTask<(string ExternalModelProviderName, string ExternalModelName)>(EditModelAsync);
    public async Task EditModelAsync((string ExternalModelProviderName, string ExternalModelName) Arg)
    {
        AnotarLogger.Info($"user clicked on 'Edit model'");
            
        var provider = InstanceConfiguration.ExternalModelProviders.FirstOrDefault(p => p.Name == Arg.ExternalModelProviderName);
        if (provider == null)
        {
            throw new InvalidOperationException($"Failed to edit model: provider '{Arg.ExternalModelProviderName}' not found");
        }
            
        // The model must exist under the given provider; the same name under another provider does
        // not count.
        var model = provider.Models.FirstOrDefault(m => m.Name == Arg.ExternalModelName);
        if (model == null)
        {
            throw new InvalidOperationException($"Failed to edit model: model '{Arg.ExternalModelName}' not found");
        }
            
        // As with providers, the model object is changed by the dialog itself, and this branch
        // only logs the result.
        if ((await _navigator.NavigateViewModelForResultAsync<ExternalModelEditorViewModel, bool>(this, Qualifiers.Dialog, data: model).AsResult())
            .SomeOrDefault(false) == true)
        {
            AnotarLogger.Info($"edited model: Provider='{Arg.ExternalModelProviderName}', OldName='{Arg.ExternalModelName}', NewName='{model.Name}', MaxTokens='{model.MaxTokens}'");
        }
    }

    public ReactiveCommand<string, Unit> DeleteModelCommand => ReactiveCommand.Create<string>(DeleteModel);
    /// <summary>
    /// Only a model name is given, so the search runs through every provider in order. If "gpt"
    /// exists under providers A and B, only A's entry is removed.
    /// </summary>
    public void DeleteModel(string ExternalModelName)
    {
        AnotarLogger.Info($"user clicked on 'Delete model'");

        foreach (var provider in InstanceConfiguration.ExternalModelProviders)
        {
            foreach (var model in provider.Models)
            {
                if (model.Name == ExternalModelName)
                {
                    // Returning right after Remove ends both loops before the modified collection
                    // is enumerated again.
                    provider.Models.Remove(model);
                    AnotarLogger.Info($"deleted model: Name='{ExternalModelName}'");
                    return;
                }
            }
        }
        // Reached only when no provider holds a model with that name.
        throw new InvalidOperationException($"Failed to delete model: model '{ExternalModelName}' not found");
    }
    
    
    /// <summary>
    /// The disposedValue guard makes repeated calls harmless. _cleanup is disposed first so that a
    /// late user change cannot create a new nested view model, and the current nested view model is
    /// disposed after that.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                _cleanup.Dispose();
                ChatRoomConfigurationViewModel?.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        // Suppressing finalization follows the standard dispose pattern once managed resources
        // have been released.
        GC.SuppressFinalize(this);
    }
}
