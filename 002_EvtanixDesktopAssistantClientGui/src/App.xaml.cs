/*
 * Starts, runs and shuts down the desktop client. The constructor loads or creates the instance
 * data and configuration files, fills in a missing install day and instance id, sets up file
 * logging, copies bundled assets into the user folders and applies the configured theme.
 * OnLaunched opens the realm wrapper, builds a host that registers the services as singletons,
 * navigates to the shell, and then resolves event sources, context providers and tool providers so
 * they register themselves. Closing the window and Restart both dispose the application event
 * source and the drive mapper, then write both files back. OnUnhandledException turns AI service
 * failures into on-screen messages and shows any other crash in a dialog.
 */
using System.IO;
using Azure;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client.Gui.ViewModels;
using Evtanix.DesktopAssistant.Client.Gui.Uno.Views;
using Evtanix.DesktopAssistant.Client.Gui.Services;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Bond;
using Evtanix.DesktopAssistant.Core.Data;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Identity.Client.Extensibility;
using Microsoft.SemanticKernel;
using Microsoft.SemanticKernel.Embeddings;
using Microsoft.SemanticKernel.Memory;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Windowing;
using NLog;
using Uno.Extensions.Configuration;
using Uno.Extensions.Navigation;
using Uno.Extensions.Navigation.UI;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using System.Net.Http;
using Microsoft.Extensions.Hosting;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno
{
    public partial class App : Application, IAbstractApplication
    {
        // Receives current class name to specifically target in NLog configuration - see 'targets' element in NLog.config in the 'Assets' folder for more information
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Gui.Uno.App");

        /// <summary>
        /// Gets the <see cref="IHost"/> instance.
        /// </summary>
        public static IHost? Host
        {
            // Assigned only in OnLaunched, after navigation to the shell completes; before that it
            // is null, which CleanUp and OnUnhandledException check for.
            get;
            private set;
        }

        /// <summary>
        /// Gets the main app window
        /// </summary>
        public new static Window? MainWindow;
        /// <summary>
        /// The same object is registered as a singleton in OnLaunched, so changes made through the
        /// container are what SaveConfiguration writes out on exit.
        /// </summary>
        private InstanceData _instanceData;
        /// <summary>
        /// Shared with the container in the same way; its LogLevel, VisualTheme and
        /// TransparentBackground values are read during startup.
        /// </summary>
        private InstanceConfiguration _instanceConfiguration;
        /// <summary>
        /// Maps the application's requested theme onto the app's own enum, and any value other than
        /// Light reports Dark.
        /// </summary>
        public VisualTheme CurrentTheme
        {
            get
            {
                // RequestedTheme is only set in the constructor, when the configuration says Dark
                // or Light; for any other setting it keeps the platform default.
                if (Current.RequestedTheme == ApplicationTheme.Light)
                {
                    return VisualTheme.Light;
                }
                else
                {
                    return VisualTheme.Dark;
                }
            }
        }

        /// <summary>
        /// Initializes the singleton application object
        /// </summary>
        public App()
        {
            // Loads the XAML resources declared for the application before any setting is applied.
            this.InitializeComponent();
            // Initialize needed singletons objects
            _instanceData = BondUtils.LoadOrCreate<InstanceData>(AppUtils.GetAppDataPath(true) + "BrainSoup.data");
            // Both files are loaded from the app data folder, with the file name appended directly
            // to the folder path; the same paths are used again when saving.
            _instanceConfiguration = BondUtils.LoadOrCreate<InstanceConfiguration>(AppUtils.GetAppDataPath(true) + "BrainSoup.conf");

            // The flag collects both checks below, so the data file is written at most once even
            // when both fields were empty.
            bool needToSaveInstanceData = false;
            // Zero means the install day was never recorded, so the first run stores the current
            // UTC day as a day count.
            if (_instanceData.Installed == 0)
            {
                _instanceData.Installed = AppUtils.DaysSinceEpoch(DateTime.UtcNow);
                needToSaveInstanceData = true;
            }
            // The instance id is generated once and persisted, so every later run reuses the same
            // GUID.
            if (String.IsNullOrEmpty(_instanceData.Instance))
            {
                _instanceData.Instance = Guid.NewGuid().ToString();
                needToSaveInstanceData = true;
            }
            // The file is only rewritten when a field was filled in; a normal start leaves it
            // untouched.
            if (needToSaveInstanceData == true)
            {
                BondUtils.Save(AppUtils.GetAppDataPath(true) + "BrainSoup.data", _instanceData);
            }
            // The configured level goes to NLog by its name, so the enum member names have to
            // match NLog level names such as Info or Debug, or FromString throws.
            SetLogLevel(NLog.LogLevel.FromString(_instanceConfiguration.LogLevel.ToString()));
            // Called after SetLogLevel so the dump goes to the newly configured log file.
            LogConfiguration(_instanceData, _instanceConfiguration);
            // From here on, exceptions that reach the UI thread unhandled are routed to
            // OnUnhandledException.
            this.UnhandledException += OnUnhandledException;
            // The three import steps copy bundled items only where the user copy is missing, while
            // ImportReadmeFiles overwrites its targets on every start.
            ImportDefaultAvatars();
            ImportDefaultCustomTools();
            ImportDefaultOpenAiPlugins();
            ImportReadmeFiles();
            // Initialize visual theme: set it here to make sure the later 'FindResource' calls return the correct values
            if (_instanceConfiguration.VisualTheme == VisualTheme.Dark)
            {
                // Setting the theme in the constructor matters because RequestedTheme can only be
                // set before the first window exists.
                this.RequestedTheme = ApplicationTheme.Dark;
            }
            else if (_instanceConfiguration.VisualTheme == VisualTheme.Light)
            {
                this.RequestedTheme = ApplicationTheme.Light;
            }
        }

        /// <summary>
        /// The realm is opened before the host is built so the already-open wrapper instance can be
        /// registered directly as a singleton.
        /// </summary>
        protected override async void OnLaunched(LaunchActivatedEventArgs args)
        {
            RealmWrapper realmWrapper = new(AppUtils.GetRealmPath(true));
            await realmWrapper.OpenAsync();

            // The host reads its settings from the embedded appsettings source, registers all
            // services, and wires navigation to the routes from RegisterRoutes.
            var builder = this.CreateBuilder(args)
                .Configure(host => host
                .UseConfiguration(configure: configBuilder =>
                    configBuilder.EmbeddedSource<App>(null)
                )
                .ConfigureServices((context, services) =>
                {
                    // Instance configuration
                    services.AddSingleton(_instanceData);
                    // Registering the existing instances rather than types means services share
                    // the exact objects the App saves on exit.
                    services.AddSingleton(_instanceConfiguration);

                    // The version and update addresses come from the ApplicationUpdater section of
                    // the configuration.
                    services.AddSingleton(new ApplicationUpdaterConfiguration("BrainSoup", "1.32.0", context.Configuration["ApplicationUpdater:VersionUrl"], context.Configuration["ApplicationUpdater:UpdateUrl"]));
                    // Three repositories are declared: the user documents folder, the bundled
                    // document assets and the sandboxed file system root. They are followed by the
                    // memory generation and memory store paths.
                    services.AddSingleton<DocumentRepositoryConfiguration>(new DocumentRepositoryConfiguration(
                        new List<RepositoryDefition> { new RepositoryDefition("Documents", AppUtils.GetDocumentsPath(true), false, false),
                                                       new RepositoryDefition("BrainSoup", AppUtils.GetDocumentsAssetsPath(), false, true),
                                                       new RepositoryDefition("SandboxedFileSystem", AppUtils.GetSandboxedFileSystemPath("", true, false), true, false) },
                        AppUtils.GetMemoryGenerationPath(true),
                        AppUtils.GetMemoryStorePath(true)));
                    // Uses the same memory store path that the document repository configuration
                    // receives.
                    services.AddSingleton(new PersistantMemoryStoreConfiguration(AppUtils.GetMemoryStorePath(true), true));
                    // The tenant, the sign-in host and the backend address are settings (appsettings.json).
                    services.AddSingleton(context.Configuration.GetSection(nameof(AzureAdB2cApiEndpointConfiguration)).Get<AzureAdB2cApiEndpointConfiguration>());

                    // Clients / Factories
                    services.AddHttpClient();

                    // Services
                    services.AddSingleton(realmWrapper);
                    // Type registrations are only constructed by the container on first request;
                    // several of them are forced into existence right after navigation.
                    services.AddSingleton<TokenCacheHelper>();
                    services.AddSingleton<ApplicationUpdater>();
                    services.AddSingleton<DocumentRepository>();
                    services.AddSingleton<SpeechToTextRecorder>();
                    services.AddSingleton<MediaTranscriber>();
                    services.AddSingleton<SemanticMediaIndexer>();
                    services.AddSingleton<MediaSummarizer>();
                    services.AddSingleton<AvatarCollection>();
                    services.AddSingleton<HookManager>();
                    services.AddSingleton<EventBroker>();
                    services.AddSingleton<ApplicationEventSource>();
                    services.AddSingleton<OperatingSystemEventSource>();
                    services.AddSingleton<TimerEventSource>();
                    services.AddSingleton<FileSystemEventSource>();
                    services.AddSingleton<CustomEventSource>();
                    services.AddSingleton<ContextAggregator>();
                    services.AddSingleton<StaticContextProvider>();
                    services.AddSingleton<DynamicContextProvider>();
                    services.AddSingleton<CustomContextProvider>();
                    services.AddSingleton<ToolRegistry>();
                    services.AddSingleton<BuiltInToolProvider>();
                    services.AddSingleton<CustomToolProvider>();
                    services.AddSingleton<OpenAiToolProvider>();
                    services.AddSingleton<ChatRoomWrapperManager>();
                    services.AddSingleton<AgentCostCalculator>();
                    services.AddSingleton<LanguageModelFactory>();
                    services.AddSingleton<PromptExecutionSettingsFactory>();
                    services.AddSingleton<OllamaClient>();
                    services.AddSingleton<ExternalLanguageModelClient>();
                    services.AddSingleton<SandboxedFileSystem>();
                    services.AddSingleton<SandboxedFileSystemDriveMapper>();

                    // Singletons services required by the semantic kernel
                    services.AddSingleton<IAbstractApplication>(this);
                    // Support both the Microsoft custom web ui and our home made custom web ui
                    services.AddSingleton<CustomWebUi>();
                    // Forwarding registrations like this make the interface resolve to the same
                    // concrete singleton instead of creating a second instance.
                    services.AddSingleton<Microsoft.Identity.Client.Extensibility.ICustomWebUi>(sp => sp.GetRequiredService<CustomWebUi>());
                    services.AddSingleton<PersistantMemoryStore>();
                    // Consumers of IMemoryStore get the one PersistantMemoryStore object.
                    services.AddSingleton<IMemoryStore>(sp => sp.GetRequiredService<PersistantMemoryStore>());
                    services.AddSingleton<CachedTextEmbeddingGenerationServiceFactory>();
                    // The embedding service is built once by the factory's Create and then reused
                    // for every request.
                    services.AddSingleton<ITextEmbeddingGenerationService>(sp => sp.GetRequiredService<CachedTextEmbeddingGenerationServiceFactory>().Create());
                    services.AddSingleton<CustomUrlDelegatingHandler>();
                    // Anything asking for a DelegatingHandler gets the CustomUrlDelegatingHandler
                    // singleton.
                    services.AddSingleton<DelegatingHandler>(sp => sp.GetRequiredService<CustomUrlDelegatingHandler>());
                    services.AddSingleton<SemanticKernelFactory>();
                    // The kernel is registered under the type returned by the factory's Create and
                    // is built lazily on first resolution.
                    services.AddSingleton(sp => sp.GetRequiredService<SemanticKernelFactory>().Create());
                    services.AddSingleton<SemanticMemoryFactory>();
                    // Semantic memory is also created once through its factory.
                    services.AddSingleton<ISemanticTextMemory>(sp => sp.GetRequiredService<SemanticMemoryFactory>().Create());

                    // Singletons services that implement API endpoints interfaces.
                    // Add new ones here and adapt 'ConfigurationViewModel' to where needed
                    services.AddSingleton<AzureAdB2cApiEndpoint>();
                    // One AzureAdB2cApiEndpoint object serves both as IApiEndpoint and, on the
                    // next line, as IUserAuthentication.
                    services.AddSingleton<IApiEndpoint>(sp => sp.GetRequiredService<AzureAdB2cApiEndpoint>());
                    services.AddSingleton<IUserAuthentication>(sp => sp.GetRequiredService<AzureAdB2cApiEndpoint>());
                    services.AddSingleton<ApiClient>();
                    // ApiClient likewise backs both ICustomerSubscription and IUserQuota with a
                    // single instance.
                    services.AddSingleton<ICustomerSubscription>(sp => sp.GetRequiredService<ApiClient>());
                    services.AddSingleton<IUserQuota>(sp => sp.GetRequiredService<ApiClient>());

                    // Singletons services used for user interactions
                    services.AddSingleton<InfoDisplayViewModel>();
                    // View models double as services here, so non-UI code can show information or
                    // run work through interfaces.
                    services.AddSingleton<IInfoDisplay>(sp => sp.GetRequiredService<InfoDisplayViewModel>());
                    services.AddSingleton<WorkExecutorViewModel>();
                    services.AddSingleton<IWorkExecutor>(sp => sp.GetRequiredService<WorkExecutorViewModel>());
                    services.AddSingleton<FileDescriptor>();
                    services.AddSingleton<IFileDescriptor>(sp => sp.GetRequiredService<FileDescriptor>());
                    // LoginViewModel takes a plain IStringLocalizer.
                    services.AddLocalization();
                    // The plain IStringLocalizer is created for the App type, so lookups use the
                    // resources keyed to App.
                    services.AddSingleton<Microsoft.Extensions.Localization.IStringLocalizer>(sp => sp.GetRequiredService<Microsoft.Extensions.Localization.IStringLocalizerFactory>().Create(typeof(App)));
                })
                .UseNavigation(RegisterRoutes)
            );
            // The static window reference is set before navigation so the handlers and the
            // backdrop code below can reach it.
            MainWindow = builder.Window;

            builder.Window.Title = "BrainSoup";
            // Content is drawn into the title bar area, which is why the title bar grid is resized
            // further down.
            builder.Window.ExtendsContentIntoTitleBar = true;

            // NavigateAsync shows the shell and returns the built host; this is the only place
            // Host is assigned.
            Host = await builder.NavigateAsync<Shell>();
            // These register themselves with their broker, aggregator or registry when created. The
            // operating system's session and power events exist only on Windows.
            if (OperatingSystem.IsWindows()) Host.Services.GetRequiredService<OperatingSystemEventSource>();
            // Each GetRequiredService call constructs the singleton and the result is discarded;
            // per the comment above, construction alone registers it with its broker, aggregator
            // or registry.
            foreach (var type in new[] { typeof(ApplicationEventSource), typeof(TimerEventSource), typeof(FileSystemEventSource), typeof(CustomEventSource),
                typeof(StaticContextProvider), typeof(DynamicContextProvider), typeof(CustomContextProvider), typeof(BuiltInToolProvider), typeof(CustomToolProvider), typeof(OpenAiToolProvider), typeof(SandboxedFileSystem) })
                Host.Services.GetRequiredService(type);
            // The model refresh is started without awaiting it, so the window opens while the
            // Ollama models load.
            _ = Host.Services.GetRequiredService<OllamaClient>().RefreshLanguageModelsAsync();


            // Configure icons.
            // See https://learn.microsoft.com/en-us/windows/apps/design/style/iconography/app-icon-design
            var appWindow = MainWindow.AppWindow;

            // Taskbar icon - this will be top-left and in the task switcher tool
            appWindow.SetIcon("Assets/BrainSoup_Icon1.ico");
            // Assumes the window content is a Grid whose first child is the title bar grid; any other
            // content has no title bar to adjust.
            Grid titleBar = (MainWindow.Content as Grid)?.Children[0] as Grid;
            // Without a matching grid nothing is resized and the default title bar height stays.
            if (titleBar != null)
            {
                titleBar.Height = 48;
            }
            // On close the same sequence as Restart runs: dispose resources first, then save both
            // files.
            MainWindow.Closed += (sender, e) =>
            {
                string message = "closing the application";
                AnotarLogger.Info("" + message);
                this.CleanUp();
                this.SaveConfiguration();
                message = "application exited";
                AnotarLogger.Info("" + message);
            };
            // Acrylic is only tried when the user enabled transparency, and
            // TrySetDesktopAcrylicBackdrop leaves the backdrop alone where it is unsupported.
            if (_instanceConfiguration.TransparentBackground) TrySetDesktopAcrylicBackdrop();
            // Activate shows the window; everything above runs before it becomes visible.
            MainWindow.Activate();
        }

        /// <summary>
        /// Restarts by cleaning up and saving, launching a new process from the current executable
        /// path, then ending this one.
        /// </summary>
        public void Restart()
        {
            string message = "restarting the application";
            AnotarLogger.Info("" + message);
            this.CleanUp();
            this.SaveConfiguration();
            // The new copy starts while this process is still alive; UseShellExecute false
            // launches the file directly.
            Process.Start(new ProcessStartInfo
            {
                FileName = Process.GetCurrentProcess().MainModule?.FileName,
                UseShellExecute = false
            });
            message = "application exited";
            AnotarLogger.Info("" + message);
            // Environment.Exit ends the process at once with code 0, so nothing after this line
            // runs.
            Environment.Exit(0);
        }

        /// <summary>
        /// If the window closes before Host is built, both checks fail and nothing is disposed.
        /// </summary>
        private void CleanUp()
        {
            string message = "cleaning up resources";
            AnotarLogger.Info("" + message);
            if (Host != null)
            {
                // Dispose the event source to force the timer event to be stopped
                Host.Services.GetRequiredService<ApplicationEventSource>().Dispose();
            }
            // Dispose of sandboxed file system drive mapper to unregister it
            if (Host != null)
            {
                // Disposing the mapper unregisters the mapped drive of the sandboxed file system.
                Host.Services.GetRequiredService<SandboxedFileSystemDriveMapper>().Dispose();
            }
        }

        /// <summary>
        /// Writes both objects back to the same paths the constructor loaded them from, so runtime
        /// changes persist.
        /// </summary>
        private void SaveConfiguration()
        {
            string message = "saving configuration";
            AnotarLogger.Info("" + message);

            // The instance data is updated at the same time...
            BondUtils.Save(AppUtils.GetAppDataPath(true) + "BrainSoup.data", _instanceData);
            BondUtils.Save(AppUtils.GetAppDataPath(true) + "BrainSoup.conf", _instanceConfiguration);
        }

        private void OnUnhandledException(object sender, Microsoft.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            // Any exception thrown while handling the error lands in the catch below, which exits
            // the application.
            try
            {
                // Before Host exists this is null, so the messages below are skipped, although the
                // exception is still marked handled.
                IInfoDisplay? infoDisplay = Host?.Services.GetRequiredService<IInfoDisplay>();
                // Checks run in order and the first match wins. For example, an AggregateException
                // whose first inner exception is an HttpOperationException takes this branch,
                // because GetNestedException follows InnerException.
                if (GetNestedException<HttpOperationException>(e.Exception) is HttpOperationException httpOperationException)
                {
                    e.Handled = true;

                    // The response body is matched by substring, so these two texts decide which
                    // message the user sees.
                    if (httpOperationException.ResponseContent != null && httpOperationException.ResponseContent.Contains("account not credited"))
                    {
                        infoDisplay?.DisplayInformation("Your account no longer has sufficient credits to make calls to the service.", "AI request failed:", InfoSeverity.Error);
                        string errorMessage = "AI request failed: account not credited";
                        AnotarLogger.Error("" + errorMessage);
                    }
                    else if (httpOperationException.ResponseContent != null && httpOperationException.ResponseContent.Contains("no active subscription"))
                    {
                        infoDisplay?.DisplayInformation("Your account has no active subscription.", "AI request failed:", InfoSeverity.Error);
                        string errorMessage = "AI request failed: no active subscription";
                        AnotarLogger.Error("" + errorMessage);
                    }
                    else
                    {
                        // The nested HTTP failure found above, so a wrapped one shows its body too.
                        var exception = httpOperationException;
                        // Newlines become spaces and double quotes are removed, so a body of
                        // {"error":"x"} is shown as {error:x}.
                        string? message = exception?.ResponseContent?.Replace("\n", " ").Replace("\"", "");
                        // A null or empty body falls back to a generic failure text.
                        infoDisplay?.DisplayInformation(!String.IsNullOrEmpty(message) ? message : "The remote AI service failed to respond.", "AI request failed:", InfoSeverity.Error);
                        string errorMessage = "AI request failed: " + e.Message;
                        AnotarLogger.Error("" + errorMessage);
                    }
                }
                else if (GetNestedException<TaskCanceledException>(e.Exception) != null)
                {
                    // A cancelled task anywhere in the chain is reported as a timeout of the
                    // remote service.
                    e.Handled = true;
                    infoDisplay?.DisplayInformation("The remote AI service failed to respond in time.", "AI request failed:", InfoSeverity.Error);
                    string errorMessage = "AI request failed: " + e.Message;
                    AnotarLogger.Error("" + errorMessage);
                }
                else if (GetNestedException<AggregateException>(e.Exception) is AggregateException aggregateException)
                {
                    bool isHandled = false;
                    // Flatten merges nested AggregateExceptions so the predicate below sees only
                    // leaf exceptions.
                    aggregateException = aggregateException.Flatten();
                    // Handle calls the predicate for each inner exception and throws a new
                    // AggregateException holding those it returned false for; such a throw goes to
                    // the catch below.
                    aggregateException.Handle(ex =>
                    {
                        // RequestFailedException is the Azure SDK's error for a failed service
                        // request.
                        if (ex is RequestFailedException)
                        {
                            infoDisplay?.DisplayInformation("The remote AI service failed to respond.", "AI request failed:", InfoSeverity.Error);
                            string errorMessage = "AI request failed: " + e.Message;
                            AnotarLogger.Error("" + errorMessage);
                            isHandled = true;
                            return true;
                        }

                        return false;
                    });

                    // Only reached without a throw from Handle, so here it tells whether any
                    // RequestFailedException was seen.
                    if (isHandled == true)
                    {
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        string message = "application crashed:";
                        // Logged at fatal level together with the full exception before the dialog
                        // shows.
                        AnotarLogger.FatalException("" + message, e.Exception);
                        e.Handled = true;

                        // The dialog text contains the exception's full ToString, including inner
                        // exceptions and stack traces.
                        FatalErrorDialog dialog = new FatalErrorDialog("An unhandled exception occured:" + "\n\n" + e.Exception.ToString() + "\n");
                        // The dialog is attached to the main window's content root so it appears
                        // inside that window.
                        dialog.XamlRoot = MainWindow.Content.XamlRoot;
                        // Not awaited, so the handler returns while the dialog is still open.
                        dialog.ShowAsync();
                    }
                }
                else
                {
                    // Any other exception is logged as fatal but marked handled, so the
                    // application keeps running behind the error dialog.
                    string message = "application crashed:";
                    AnotarLogger.FatalException("" + message, e.Exception);
                    e.Handled = true;

                    FatalErrorDialog dialog = new FatalErrorDialog("An unhandled exception occured:" + "\n\n" + e.Exception.ToString() + "\n");
                    dialog.XamlRoot = MainWindow.Content.XamlRoot;
                    dialog.ShowAsync();
                }
            }
            catch
            {
                // Crash the application
                Current.Exit();
            }
        }

        /// <summary>
        /// Walks the InnerException chain recursively and returns the first exception assignable to
        /// TException, or null at the end. For example, X wrapping HttpRequestException wrapping
        /// TaskCanceledException returns the third one after two steps. For an AggregateException
        /// only its first inner exception is followed.
        /// </summary>
        private static TException? GetNestedException<TException>(Exception e) where TException : Exception
        {
            if (e is TException nestedException)
            {
                return nestedException;
            }
            else if (e.InnerException != null)
            {
                return GetNestedException<TException>(e.InnerException);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a fresh NLog configuration with one file target; assigning it replaces whatever
        /// configuration was active.
        /// </summary>
        private void SetLogLevel(NLog.LogLevel Level)
        {
            // Step 1. Create configuration object
            NLog.Config.LoggingConfiguration config = new NLog.Config.LoggingConfiguration();

            // Step 2. Create targets
            var fileTarget = new NLog.Targets.FileTarget();
            fileTarget.Name = "logfile";
            fileTarget.FileName = AppUtils.GetLogsPath(false) + "BrainSoup.Client.Gui.Uno.Windows.log";
            // Each line has a timestamp, a three-letter uppercase level and the message, plus the
            // full exception on a new line when one is attached.
            fileTarget.Layout = @"${longdate} [${level:format=TriLetter:uppercase=true}] ${message}${onexception:${newline}${exception:format=tostring}}";
            // With rolling numbering the newest archive gets index 00 and older ones shift up; the
            // two-digit placeholder covers all 99 kept archives.
            fileTarget.ArchiveFileName = AppUtils.GetLogsPath(false) + "BrainSoup.Client.Gui.Uno.Windows.log.{##}.zip";
            fileTarget.ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.Rolling;
            fileTarget.MaxArchiveFiles = 99;
            // The current log is archived and compressed once it grows past 1048576 bytes.
            fileTarget.ArchiveAboveSize = 1048576;
            fileTarget.EnableArchiveFileCompression = true;

            // Step 3. Define rules
            config.LoggingRules.Add(new NLog.Config.LoggingRule("*", Level, fileTarget));

            // Step 4. Activate the configuration
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Returns true only when the main window exists and desktop acrylic is supported;
        /// otherwise the backdrop is left unchanged.
        /// </summary>
        private static bool TrySetDesktopAcrylicBackdrop()
        {
            if (MainWindow == null)
            {
                return false;
            }
            if (DesktopAcrylicController.IsSupported())
            {
                MainWindow.SystemBackdrop = new DesktopAcrylicBackdrop();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies each top-level bundled avatar file only if no file of that name exists yet, so
        /// user edits are kept and deleted defaults come back on the next start.
        /// </summary>
        private static void ImportDefaultAvatars()
        {
            string folder = AppUtils.GetAvatarsAssetsPath();
            string avatarsFolder = AppUtils.GetAvatarsPath(true);
            foreach (var file in Directory.GetFiles(folder))
            {
                string name = Path.GetFileName(file);
                if (!File.Exists(avatarsFolder + name))
                {
                    string message = "copying avatar '{0}'";
                    AnotarLogger.Info("" + message, name);
                    File.Copy(file, avatarsFolder + name);
                }
            }
        }

        /// <summary>
        /// Works per subfolder: a tool folder is copied recursively only when it is wholly absent,
        /// and an existing folder is never merged with the bundled one.
        /// </summary>
        private static void ImportDefaultCustomTools()
        {
            string folder = AppUtils.GetCustomToolsAssetsPath();
            string customToolsFolder = AppUtils.GetCustomToolsPath(true);
            foreach (var subfolder in Directory.GetDirectories(folder))
            {
                string name = Path.GetFileName(subfolder);
                if (!Directory.Exists(customToolsFolder + name))
                {
                    string message = "copying custom tool '{0}'";
                    AnotarLogger.Info("" + message, name);
                    FileHelper.CopyDirectory(subfolder, customToolsFolder + name, true);
                }
            }
        }

        /// <summary>
        /// Same rule as avatars: top-level plugin files are copied only when a file of that name is
        /// missing.
        /// </summary>
        private static void ImportDefaultOpenAiPlugins()
        {
            string folder = AppUtils.GetOpenAiPluginsAssetsPath();
            string openAiPluginsFolder = AppUtils.GetOpenAiPluginsPath(true);
            foreach (var file in Directory.GetFiles(folder))
            {
                string name = Path.GetFileName(file);
                if (!File.Exists(openAiPluginsFolder + name))
                {
                    string message = "copying OpenAI plugin '{0}'";
                    AnotarLogger.Info("" + message, name);
                    File.Copy(file, openAiPluginsFolder + name);
                }
            }
        }

        /// <summary>
        /// The overwrite flag is true, so these readme files are replaced on every start and local
        /// edits to them are lost.
        /// </summary>
        private static void ImportReadmeFiles()
        {
            string message = "updating 'readme.txt' files";
            AnotarLogger.Info("" + message);

            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "third_party_readme.txt", AppUtils.GetThirdPartyPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "context_readme.txt", AppUtils.GetContextPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "events_readme.txt", AppUtils.GetEventsPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "documents_readme.txt", AppUtils.GetDocumentsPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "tools_readme.txt", AppUtils.GetToolsPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "custom_tools_readme.txt", AppUtils.GetCustomToolsPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "openai_plugins_readme.txt", AppUtils.GetOpenAiPluginsPath(true) + "readme.txt", true);
            File.Copy(AppUtils.GetReadmeFilesAssetsPath() + "hooks_readme.txt", AppUtils.GetHooksPath(true) + "readme.txt", true);
        }

        private static void LogConfiguration(InstanceData InstanceData, InstanceConfiguration InstanceConfiguration)
        {
            // Configuration is logged at Debug, while the instance data below only appears at the
            // more verbose Trace level.
            string message = "instance configuration:" + "\n" + JsonHelper.Serialize<InstanceConfiguration>(InstanceConfiguration);
            AnotarLogger.Debug("" + message);
            message = "instance data:" + "\n" + JsonHelper.Serialize<InstanceData>(InstanceData);
            AnotarLogger.Trace("" + message);
        }

        /// <summary>
        /// View maps pair each view with its view model, and DataViewMap also names the data type
        /// passed in when navigating. The editor dialogs and controls are mapped as views only and
        /// get no route here.
        /// </summary>
        private static void RegisterRoutes(IViewRegistry views, IRouteRegistry routes)
        {
            views.Register(
                new ViewMap(ViewModel: typeof(ShellViewModel)),
                new ViewMap<LoginPage, LoginViewModel>(),
                new ViewMap<SubscribeDialog, SubscribeViewModel>(),
                new DataViewMap<UserEditorDialog, UserEditorViewModel, User>(),
                new DataViewMap<AgentEditorDialog, AgentEditorViewModel, Agent>(),
                new DataViewMap<ChatRoomConfigurationEditorDialog, ChatRoomConfigurationEditorViewModel, ChatRoomConfiguration>(),
                new DataViewMap<ExternalModelProviderEditorDialog, ExternalModelProviderEditorViewModel, ExternalModelProvider>(),
                new DataViewMap<ExternalModelEditorDialog, ExternalModelEditorViewModel, ExternalModel>(),
                new ViewMap<ChatRoomConfigurationControl, ChatRoomConfigurationViewModel>(),
                new ViewMap<AgentListView, AgentListViewModel>(),
                new ViewMap<ChatRoomView, ChatRoomViewModel>(),
                new ViewMap<ConfigurationView, ConfigurationViewModel>(),
                new ViewMap<ChatView, ChatViewModel>()
            );

            // The root route hosts the shell, with Login, Chat, ChatRoom and Configuration nested
            // under it; Chat contains a MainFrame child that is the default.
            routes.Register(
                new RouteMap("", View: views.FindByViewModel<ShellViewModel>(),
                    Nested: new[]
                    {
                        new RouteMap("Login", View: views.FindByViewModel<LoginViewModel>()),
                        new RouteMap("Chat", View: views.FindByViewModel<ChatViewModel>(),
                            Nested: new RouteMap[]
                            {
                                new RouteMap("MainFrame", IsDefault:true),
                            }),
                        new RouteMap("ChatRoom", View: views.FindByViewModel<ChatRoomViewModel>()),
                        new RouteMap("Configuration", View: views.FindByViewModel<ConfigurationViewModel>())
                    }
                )
            );
        }
    }
}
