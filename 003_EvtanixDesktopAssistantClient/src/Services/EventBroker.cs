/*
 * Checks, stores and dispatches events, and keeps track of which event subjects exist. Register
 * records a subject with an optional description and registers a hook for it with HookManager;
 * Unregister drops it from the local table only. AddEvent does not require a registered subject:
 * any valid one is written as an Event to a transient realm, and the hooks for it are called after
 * the write. Subjects and Descriptions merge the registered table with the subjects found in
 * stored events.
 */
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Client.Exceptions;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Data;
using NLog;
using Realms;
using Realms.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Evtanix.DesktopAssistant.Client.Services {
    public class EventBroker {
        private static Logger AnotarLogger = LogManager.GetLogger(typeof(EventBroker).FullName);

        private readonly RealmWrapper _realmWrapper;
        private readonly HookManager _hookManager;
        /// <summary>
        /// Union of registered subjects and distinct stored subjects; the outer Distinct drops a
        /// subject that appears in both, and only registered subjects are returned when Events is
        /// null.
        /// </summary>
        public IEnumerable<string> Subjects => _realmWrapper.Events is not null ?
                                               _registeredSubjects.Keys.Concat(_realmWrapper.Events.Select(e => e.Subject).Distinct()).Distinct() :
                                               _registeredSubjects.Keys;

        /// <summary>
        /// Registered subjects with a blank description are left out, and stored subjects that are
        /// not registered get "Custom event". Example: registered "Timer.Tick" with no description,
        /// plus stored events for "Timer.Tick" and "My.Custom", gives only {"My.Custom": "Custom
        /// event"}.
        /// </summary>
        public IDictionary<string, string> Descriptions =>
            _registeredSubjects.Where(kvp => !string.IsNullOrWhiteSpace(kvp.Value))
                                .Concat((_realmWrapper.Events?.Select(e => e.Subject) ?? [])
                                                            .Where(s => !_registeredSubjects.ContainsKey(s))
                                                            .Distinct()
                                                            .Select(s => new KeyValuePair<string, string>(s, "Custom event")))
                                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        /// <summary>
        /// Values may be null, because Register defaults Description to null.
        /// </summary>
        private readonly IDictionary<string, string> _registeredSubjects = new Dictionary<string, string>();

        public EventBroker(RealmWrapper RealmWrapper, HookManager HookManager) {
            string logMsg = "initializing event broker";
            AnotarLogger.Info($"{logMsg}");

            _realmWrapper = RealmWrapper;
            _hookManager = HookManager;
        }

        /// <summary>
        /// A repeated subject is a silent no-op, so the first description stays and the hook is
        /// registered only once.
        /// </summary>
        public void Register(string Subject, string Description = null) {
            if (!IsSubjectValid(Subject)) {
                throw new ArgumentException("invalid subject");
            }
            if (_registeredSubjects.ContainsKey(Subject)) {
                return;
            }
            string logMsg = $"registering subject '{Subject}': Description='{Description}'";
            AnotarLogger.Info($"{logMsg}");

            _registeredSubjects.Add(Subject, Description);
            _hookManager.RegisterEventHook(Subject);
        }

        /// <summary>
        /// Stored events with this subject still make it show up in Subjects after removal.
        /// </summary>
        public void Unregister(string Subject) {
            if (!IsSubjectValid(Subject)) {
                throw new ArgumentException("invalid subject");
            }
            if (!_registeredSubjects.ContainsKey(Subject)) {
                return;
            }
            string logMsg = $"unregistering subject '{Subject}'";
            AnotarLogger.Info($"{logMsg}");

            _registeredSubjects.Remove(Subject);
        }

        /// <summary>
        /// Sender must be non-null, because its type name is read for logging and for the hook
        /// call.
        /// </summary>
        public void AddEvent(object Sender,
                             DateTimeOffset Timestamp,
                             string Subject,
                             string DisplayName,
                             string Message,
                             string Data = "",
                             ObjectId? ChatRoomId = default) {
            if (!IsSubjectValid(Subject)) {
                throw new ArgumentException("invalid subject");
            }
            string logMsg;
            try {
                Realm realm = _realmWrapper.GetTransientInstance();

                ObjectId objId = ObjectId.GenerateNewId();

                // Subjects starting with "Timer." or "Clock." skip all three log lines but are
                // still stored and dispatched.
                if (!Subject.StartsWith("Timer.") && !Subject.StartsWith("Clock.")) {
                    logMsg = $"new event received: Id='{objId}', Subject='{Subject}', Source='{Sender.GetType().Name}'";
                    AnotarLogger.Info($"{logMsg}");
                    logMsg = $"event Message: '{Message}'";
                    AnotarLogger.Debug($"{logMsg}");
                    logMsg = $"event Data: {Data}";
                    AnotarLogger.Trace($"{logMsg}");
                }

                // Hooks are called only after the write returns, so a failed write never triggers
                // them.
                realm.Write(() => {
                    realm.Add(new Event {
                        Id = objId,
                        Timestamp = Timestamp,
                        ChatRoomId = ChatRoomId,
                        Subject = Subject,
                        DisplayName = DisplayName,
                        Message = Message,
                        Data = Data,
                    });
                });
                _hookManager.CallEventHooksAsync(Subject, Sender.GetType().Name, Message, Data);
            } catch (Exception e) when (e is RealmException or RealmWrapperException) {
                logMsg = "event not added to database";
                AnotarLogger.WarnException($"{logMsg}", e);
            }
        }

        /// <summary>
        /// Accepts dot-separated alphanumeric segments: "Timer.Tick" passes, while "Timer..Tick",
        /// ".x", "a-b" and "" fail. A null subject makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        private static bool IsSubjectValid(string Subject) {
            return Regex.IsMatch(Subject, @"^[a-zA-Z0-9]+(\.[a-zA-Z0-9]+)*$");
        }
    }

    /// <summary>
    /// Plain pair of subject and description; Description defaults to an empty string.
    /// </summary>
    public class EventSubject {
        public string Subject { get; set; }
        public string Description { get; set; }

        public EventSubject(string Subject, string Description = "") {
            this.Subject = Subject;
            this.Description = Description;
        }
    }
}
