/*
 * Answers requests for named context subjects with JSON strings, from a fixed table of subjects.
 * The constructor registers the instance with the ContextAggregator, which can then route requests
 * here. GetContext maps each subject to a serializer or builder; most read live state from the
 * realm wrapper, the aggregator, the event broker or the tool registry. The keys of DESCRIPTIONS
 * are the advertised subjects and must match the case labels in GetContext, since a listed subject
 * with no case returns null. Null also comes back for an unknown subject, for the file system
 * subject without a chat room, and for an empty sandbox.
 */
using MongoDB.Bson;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using Evtanix.DesktopAssistant.Core.Services;
using System.Collections.Generic;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services {
    /// <summary>
    /// Context subjects are retrieved on demand and can be dynamic.
    /// </summary>
    public class DynamicContextProvider : IContextProvider {
        /// <summary>
        /// Public and used both as a DESCRIPTIONS key and as a case label, so the advertised
        /// subject and the handled subject cannot drift apart.
        /// </summary>
        public const string FILE_SYSTEM_CONTEXT_SUBJECT = "FileSystem";
        /// <summary>
        /// Passed to Folder as MaxObjects when the sandbox listing is built.
        /// </summary>
        private const int MAX_FILE_SYSTEM_OBJECTS = 100;

        private readonly ContextAggregator _contextAggregator;
        private readonly RealmWrapper _realmWrapper;
        private readonly EventBroker _eventBroker;
        private readonly ToolRegistry _toolRegistry;
        private readonly IFileDescriptor _fileDescriptor;

        /// <summary>
        /// The getter builds a new dictionary on every read, so Subjects and Descriptions each get
        /// a fresh copy.
        /// </summary>
        public IDictionary<string, string> DESCRIPTIONS => new Dictionary<string, string> {
            { "LocalHost", "Facts about the computer running BrainSoup" },
            { "BrainSoup.Version", "Knowledge of the BrainSoup version" },
            { "BrainSoup.Agents", "Knowledge about all the agents" },
            { "BrainSoup.ContextSubjects", "Knowledge of all available context subjects" },
            { "BrainSoup.EventSubjects", "Knowledge of all available event subjects" },
            { "BrainSoup.Tools", "Knowledge of all available tools" },
            { "BrainSoup.Paths", "Knowledge of all BrainSoup folder paths" },
            { FILE_SYSTEM_CONTEXT_SUBJECT, $"Knowledge of what's in the chat room's sandboxed file system" },
        };

        /// <summary>
        /// Created once per provider and serialized again on every LocalHost request.
        /// </summary>
        private readonly LocalHostContext _localHostContext = new();

        public DynamicContextProvider(ContextAggregator ContextAggregator,
                                      RealmWrapper RealmWrapper,
                                      EventBroker EventBroker,
                                      ToolRegistry ToolRegistry,
                                      IFileDescriptor FileDescriptor) {
            _contextAggregator = ContextAggregator;
            _realmWrapper = RealmWrapper;
            _eventBroker = EventBroker;
            _toolRegistry = ToolRegistry;
            _fileDescriptor = FileDescriptor;

            // Registration comes after all fields are assigned, so the aggregator never sees a
            // half-built provider.
            ContextAggregator.Register(this);
        }

        public IEnumerable<string> Subjects => DESCRIPTIONS.Keys;

        public IDictionary<string, string> Descriptions => DESCRIPTIONS;

        /// <summary>
        /// Only the file system subject reads ChatRoomId; the other subjects ignore it.
        /// </summary>
        public string GetContext(string Subject, ObjectId? ChatRoomId = default) {
            switch (Subject) {
                case "LocalHost":
                    return JsonHelper.Serialize(_localHostContext);
                case "BrainSoup.Version":
                    // The literal already carries its quotes, so callers get a JSON string value
                    // like the other, serialized results.
                    return "\"1.32.0\"";
                case "BrainSoup.Agents":
                    return JsonHelper.Serialize(_realmWrapper.Agents.Select(a => a.DecoratedName));
                case "BrainSoup.ContextSubjects":
                    // Reports the subjects of the aggregator as a whole, not just this provider's
                    // keys.
                    return JsonHelper.Serialize(_contextAggregator.Subjects);
                case "BrainSoup.EventSubjects":
                    return JsonHelper.Serialize(_eventBroker.Subjects);
                case "BrainSoup.Tools":
                    return BuildToolsContext();
                case "BrainSoup.Paths":
                    return BuildPathsContext();
                case FILE_SYSTEM_CONTEXT_SUBJECT:
                    return BuildFileSystemContext(ChatRoomId);
                default:
                    return null;
            }
        }

        private string BuildPathsContext() {
            // The sandbox entry is built for an empty chat room id and has a literal
            // "<ChatRoomId>" appended, so it shows the path pattern rather than one room's folder.
            Dictionary<string, string> paths = new() {
                {"Documents", AppUtils.GetDocumentsPath(false) },
                {"Context", AppUtils.GetContextPath(false) },
                {"Events", AppUtils.GetEventsPath(false) },
                {"Tools", AppUtils.GetToolsPath(false) },
                {"Hooks", AppUtils.GetHooksPath(false) },
                {"Logs", AppUtils.GetLogsPath(false) },
                {"SandboxedFileSystem", $"{AppUtils.GetSandboxedFileSystemPath("", false, false)}<ChatRoomId>" },
            };
            return JsonHelper.Serialize(paths);
        }

        private string BuildToolsContext() {
            Dictionary<string, IEnumerable<string>> tools = new();
            foreach (var tool in _toolRegistry) {
                // Each registry key maps to the names of its functions; the Select is lazy and
                // runs when JsonHelper serializes the dictionary.
                tools[tool.Key] = tool.Value.GetFunctionsMetadata().Select(f => f.Name);
            }
            return JsonHelper.Serialize(tools);
        }

        private string BuildFileSystemContext(ObjectId? ChatRoomId) {
            // Without a chat room there is no sandbox to describe.
            if (ChatRoomId == null) {
                return null;
            }
            // createIfNotExists: true means the first request for a room creates its sandbox
            // folder before it is listed.
            Folder sandboxedFolder = new(Path: AppUtils.GetSandboxedFileSystemPath(ChatRoomId.ToString(),
                                                                                  createIfNotExists: true,
                                                                                  fullPath: false),
                                         Recursive: true,
                                         IsRoot: true,
                                         MaxObjects: MAX_FILE_SYSTEM_OBJECTS,
                                         FileDescriptor: _fileDescriptor);
            // An empty sandbox is treated like no context at all and returns null.
            if (sandboxedFolder.IsEmpty()) {
                return null;
            }
            // The root is renamed to "./" just before serializing, so the output shows a relative
            // root rather than the real folder name.
            sandboxedFolder.Name = "./";
            return JsonHelper.Serialize(sandboxedFolder);
        }
    }
}
