/*
 * Connects one agent to one chat room as a two-way IsParticipant flag for the UI. Reading the flag
 * checks whether the agent is in the room's Agents list. Setting it adds or removes the agent
 * inside a realm write and logs the change. A subscription on the agent count raises the flag's
 * change notification again on the main thread, so bindings also follow membership edits made
 * elsewhere. Dispose ends that subscription.
 */
using DynamicData;

using NLog;

using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;

using ReactiveUI;

using System;
using System.Linq;
using System.Reactive.Linq;

namespace Evtanix.DesktopAssistant.Client.Gui.ViewModels
{
    public class AgentViewModel : ViewModelBase, IDisposable
    {
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.ViewModels.AgentViewModel");

        private readonly ChatRoom _chatRoom;
        private readonly RealmWrapper _realmWrapper;
        private IDisposable _agentsSubscription = default!;
        private bool disposedValue;

        public AgentViewModel(Agent Agent, ChatRoom ChatRoom, RealmWrapper RealmWrapper)
        {
            this.Agent = Agent;
            _chatRoom = ChatRoom;
            _realmWrapper = RealmWrapper;

            // Any change in the number of agents raises IsParticipant again, whichever agent was
            // added or removed; the handle is kept so Dispose can end the subscription.
            _agentsSubscription = _chatRoom
                .WhenAnyValue(chatRoom => chatRoom.Agents.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ =>
                {
                    this.RaisePropertyChanged(nameof(IsParticipant));
                });
        }

        #region Properties

        public Agent Agent { get; }
        public bool IsParticipant
        {
            get
            {
                // With no room, the agent counts as not participating.
                if (_chatRoom is null)
                {
                    return false;
                }

                return _chatRoom.Agents.Contains(Agent);
            }

            set
            {
                // Compares against the current membership, so setting the same value writes
                // nothing and raises no notification.
                if (this.IsParticipant == value)
                {
                    return; // Nothing to do
                }

                if (_chatRoom is not null)
                {
                    if (value)
                    {
                        // Add
                        if (!_chatRoom.Agents.Contains(Agent))
                        {
                            // The list change happens inside a realm write transaction, and the
                            // log line is only reached after Write returns.
                            _realmWrapper.Write((realm) => _chatRoom.Agents.Add(Agent));

                            string logMessage = $"participant added to chat room: Agent.Name='{Agent.Name}', Agent.Id='{Agent.Id}', ChatRoom.Id='{_chatRoom.Id}'";
                            AnotarLogger.Info(logMessage);
                        }
                    }
                    else
                    {
                        // Remove
                        if (_chatRoom.Agents.Contains(Agent))
                        {
                            _realmWrapper.Write((realm) => _chatRoom.Agents.Remove(Agent));

                            string logMessage = $"participant removed from chat room: Agent.Name='{Agent.Name}', Agent.Id='{Agent.Id}', ChatRoom.Id='{_chatRoom.Id}'";
                            AnotarLogger.Info(logMessage);
                        }
                    }
                }

                // Raised even when _chatRoom is null: setting true there passes the early check,
                // changes nothing, and makes bindings re-read false, so a checkbox snaps back.
                this.RaisePropertyChanged(nameof(IsParticipant));
            }
        }

        #endregion Properties

        #region Dispose

        /// <summary>
        /// disposedValue makes repeated calls no-ops; the subscription is the only resource
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _agentsSubscription?.Dispose();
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
