/*
 * Backs a dialog that edits one chat room configuration. The constructor wraps the configuration
 * in a nested ChatRoomConfigurationViewModel and logs its JSON as the starting state. Cancel and
 * Ok both navigate back to the caller, returning false or true as the result. The editor itself
 * neither copies nor saves the configuration; on Ok it only logs the configuration object's
 * current JSON. Dispose releases the nested view model.
 */
using Newtonsoft.Json;

using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;

using ReactiveUI;
using NLog;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Uno.Extensions;
using Uno.Extensions.Navigation;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels
{
    public class ChatRoomConfigurationEditorViewModel : ViewModelBase, IDisposable
    {
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.ChatRoomConfigurationEditorViewModel");

        private readonly INavigator _navigator;
        private readonly ChatRoomConfiguration _chatRoomConfiguration;
        private bool disposedValue;

        public ChatRoomConfigurationEditorViewModel(INavigator Navigator, IDispatcher Dispatcher, RealmWrapper RealmWrapper, ChatRoomConfiguration ChatRoomConfiguration, EventBroker EventBroker, ContextAggregator ContextAggregator, DocumentRepository DocumentRepository, ToolRegistry ToolRegistry)
        {
            _navigator = Navigator;
            _chatRoomConfiguration = ChatRoomConfiguration;

            // Gets the same configuration instance that OkAsync later serializes, so the "new" log
            // shows whatever was changed through this nested view model.
            ChatRoomConfigurationViewModel = new ChatRoomConfigurationViewModel(Dispatcher, RealmWrapper, ChatRoomConfiguration, DocumentRepository, ContextAggregator, EventBroker, ToolRegistry, IsDefault: false);

            string logMessage = JsonHelper.Serialize(ChatRoomConfiguration, Formatting.Indented, null);
            AnotarLogger.Debug("editing chat room configuration: " + logMessage);

            // ReactiveCommand keeps a command from running again while its task is still
            // executing, so a double click does not navigate back twice.
            CancelCommand = ReactiveCommand.CreateFromTask(CancelAsync);
            OkCommand = ReactiveCommand.CreateFromTask(OkAsync);
        }

        #region Properties

        public ChatRoomConfigurationViewModel ChatRoomConfigurationViewModel { get; }

        #endregion Properties

        #region Commands

        public ReactiveCommand<Unit, Unit> CancelCommand { get; }
        public async Task CancelAsync()
        {
            AnotarLogger.Info("user clicked on 'Cancel'");

            // The false result tells the caller the edit was cancelled; the empty qualifier keeps
            // the default back navigation, and ConfigureAwait(true) resumes on the captured
            // context.
            await _navigator.NavigateBackWithResultAsync(this, "", false).ConfigureAwait(true);
        }

        public ReactiveCommand<Unit, Unit> OkCommand { get; }
        public async Task OkAsync()
        {
            AnotarLogger.Info("user clicked on 'Ok'");
            // The constructor does not check the configuration for null, so this guard keeps the
            // serializer from being handed null.
            if (_chatRoomConfiguration is not null)
            {
                string logMessage = JsonHelper.Serialize(_chatRoomConfiguration, Formatting.Indented, null);
                AnotarLogger.Debug("new chat room configuration: " + logMessage);
            }

            // A true result tells the caller the user confirmed the edit.
            await _navigator.NavigateBackWithResultAsync(this, "", true).ConfigureAwait(true);
        }

        #endregion Commands

        #region Dispose

        /// <summary>
        /// The nested view model is disposed only once, guarded by disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    ChatRoomConfigurationViewModel.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose
    }
}
