/*
 * Publishes operating-system events to an EventBroker. Session lock and unlock become
 * user-presence events, and suspend and resume become power-mode events. The constructor registers
 * both subjects and starts a thread that subscribes the two handlers to SystemEvents and then
 * returns. Dispose reverses this: it unsubscribes the handlers, unregisters both subjects and
 * joins that thread.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using Evtanix.DesktopAssistant.Client.Wrappers;
using NLog;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class OperatingSystemEventSource : IDisposable
    {
        /// <summary>
        /// The subject strings are the keys used for Register, AddEvent and Unregister; both
        /// subjects share the display name 'Operating System'.
        /// </summary>
        const string USER_PRESENCE_SUBJECT = "OperatingSystem.UserPresence";
        const string USER_PRESENCE_DISPLAY_NAME = "Operating System";
        const string POWER_MODE_SUBJECT = "OperatingSystem.PowerMode";
        const string POWER_MODE_DISPLAY_NAME = "Operating System";
        private readonly EventBroker _eventBroker;
        private readonly RealmWrapper _realmWrapper;
        private Thread _eventListenerThread;
        private bool disposedValue;
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.OperatingSystemEventSource");
        public OperatingSystemEventSource(EventBroker EventBroker, RealmWrapper RealmWrapper)
        {
            var beginMessage = $"initializing operating system event source";
            AnotarLogger.Info($"{beginMessage}");
            _eventBroker = EventBroker;
            _realmWrapper = RealmWrapper;
            _eventBroker.Register(USER_PRESENCE_SUBJECT, "When the user locks or unlocks the computer");
            _eventBroker.Register(POWER_MODE_SUBJECT, "When the computer goes to sleep or wakes up");
            _eventListenerThread = new Thread(EventListenerThread);
            _eventListenerThread.Start();
        }

        /// <summary>
        /// Only attaches the handlers and returns, so the thread ends right after; the handlers
        /// stay attached until Dispose detaches them.
        /// </summary>
        private void EventListenerThread()
        {
            SystemEvents.SessionSwitch += OnSessionSwitch;
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
        }

        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Without a user id there is no name to report, so the switch is dropped and no event
            // is raised.
            if (_realmWrapper.UserId == null)
                return;
            // A transient Realm instance looks up the user by id to build the text, for example
            // '<name> is away from his computer'.
            var realm = _realmWrapper.GetTransientInstance();

            var user = realm.Find<Core.Data.User>(_realmWrapper.UserId);
            string username = user.Name;

            // Only lock and unlock produce events; other reasons, such as logon or remote connect,
            // fall through silently.
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, USER_PRESENCE_SUBJECT, USER_PRESENCE_DISPLAY_NAME, username + " is away from his computer", "");
                    break;
                case SessionSwitchReason.SessionUnlock:
                    _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, USER_PRESENCE_SUBJECT, USER_PRESENCE_DISPLAY_NAME, username + " is back at his computer", "");
                    break;
            }
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Suspend and Resume produce events; StatusChange and any other mode are ignored.
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, POWER_MODE_SUBJECT, POWER_MODE_DISPLAY_NAME, "The host computer is waking up", "");
                    break;
                case PowerModes.Suspend:
                    _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, POWER_MODE_SUBJECT, POWER_MODE_DISPLAY_NAME, "The host computer is going to sleep", "");
                    break;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    SystemEvents.SessionSwitch -= OnSessionSwitch;
                    SystemEvents.PowerModeChanged -= OnPowerModeChanged;
                    _eventBroker.Unregister(USER_PRESENCE_SUBJECT);
                    _eventBroker.Unregister(POWER_MODE_SUBJECT);
                    // Waits for the listener thread to end after the handlers are detached and
                    // both subjects are unregistered.
                    _eventListenerThread.Join();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
