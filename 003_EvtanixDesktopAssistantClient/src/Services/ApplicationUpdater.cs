/*
 * Checks a version URL for a newer release, downloads the installer package to a temporary file
 * and launches it. The constructor derives the local file name from the update URL and schedules a
 * check straight away and then once a day, each gated by the instance's AutoUpdate flag.
 * CheckForUpdatesAsync sets LatestVersion and IsUpdateAvailable and can offer a Download action,
 * which leads to DownloadUpdate. DownloadUpdate queues DownloadUpdateAsync on the work executor;
 * once the file is fully written to OutputFilePath, a Restart action is offered that calls
 * InstallUpdate. InstallUpdate runs msiexec on that same path, so it depends on a completed
 * download.
 */
using NLog;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client.Model;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Evtanix.DesktopAssistant.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services
{
    /// <summary>
    /// Service that checks for application updates and installs them if needed.
    /// </summary>
    public partial class ApplicationUpdater : ReactiveObject
    {
        private static Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.ApplicationUpdater");


        /// <summary>
        /// One client serves the version check, the HEAD size request and the download, so the
        /// User-Agent added in the constructor applies to all three.
        /// </summary>
        private HttpClient _httpClient = new HttpClient();
        private readonly InstanceConfiguration _instanceConfiguration;
        private readonly IInfoDisplay _infoDisplay;
        private readonly IWorkExecutor _workExecutor;
        private string _outputFileName;
        private string _outputFilePath;


        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public ApplicationUpdaterConfiguration Configuration { get; }

        /// <summary>
        /// Gets the name of the output file.
        /// </summary>
        public string OutputFileName
        {
            get => _outputFileName;
            private set
            {
                // Ordinal equality skips the assignment and the change notification when the value
                // is unchanged.
                if (string.Equals(_outputFileName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _outputFileName = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the path of the output file.
        /// </summary>
        public string OutputFilePath
        {
            get => _outputFilePath;
            private set
            {
                if (string.Equals(_outputFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                _outputFilePath = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        public string CurrentVersion => Configuration.CurrentVersion;

        /// <summary>
        /// Gets the latest version.
        /// </summary>
        [Reactive] public partial string LatestVersion { get; private set; }

        /// <summary>
        /// Gets a value indicating whether an update is available.
        /// </summary>
        [Reactive] public partial bool IsUpdateAvailable { get; private set; } = false;

        /// <summary>
        /// Gets a value indicating whether the update is being downloaded.
        /// </summary>
        [Reactive] public partial bool IsDownloadingUpdate { get; private set; } = false;

        public ApplicationUpdater(ApplicationUpdaterConfiguration Configuration, InstanceConfiguration InstanceConfiguration, IInfoDisplay InfoDisplay, IWorkExecutor WorkExecutor)
        {
            LatestVersion = string.Empty;

            this.Configuration = Configuration;
            _instanceConfiguration = InstanceConfiguration;
            _infoDisplay = InfoDisplay;
            _workExecutor = WorkExecutor;
            // Takes the last path segment of the update URL, so a URL ending in /dl/setup.msi
            // gives "setup.msi"; a relative or malformed URL makes the Uri constructor throw here.
            OutputFileName = GetFileNameFromUrl(Configuration.UpdateUrl);
            // Plain string concatenation, so the file lands directly under whatever GetTempPath
            // returns.
            OutputFilePath = AppUtils.GetTempPath() + OutputFileName;

            // Sends "ApplicationName/CurrentVersion", e.g. "App/1.2.0", with every request.
            _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(Configuration.ApplicationName + "/" + CurrentVersion);

            // Interval fires first after one day, so StartWith(0) adds an immediate tick at
            // construction; AutoUpdate is read on each tick, so changing it takes effect from the
            // next tick.
            _ = Observable.Interval(TimeSpan.FromDays(1))
                .StartWith(0)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(async _ =>
                {
                    if (_instanceConfiguration.AutoUpdate)
                    {
                        string message = "automatically checking for updates";
                        AnotarLogger.Info(message);
                        await CheckForUpdatesAsync(NotifyUserIfUpdateAvailable: true);
                    }
                });
        }

        /// <summary>
        /// Checks for updates.
        /// </summary>
        public async Task<bool> CheckForUpdatesAsync(bool NotifyUserIfUpdateAvailable = false, bool NotifyUserIfUpToDate = false)
        {
            try
            {
                // Appending the current tick count makes every request URL unique, so a cached
                // response is not reused.
                string remoteUrl = Configuration.VersionUrl + "?z=" + DateTime.Now.Ticks;
                // The response body is used verbatim as the version, so it must be only digits and
                // dots for CompareVersions to accept it.
                LatestVersion = await _httpClient.GetStringAsync(remoteUrl);

                string message = "retrieved version information from the server: CurrentVersion=" + CurrentVersion + ", LatestVersion=" + LatestVersion;
                AnotarLogger.Debug(message);
            }
            catch (Exception ex)
            {
                // On failure LatestVersion keeps its earlier value, IsUpdateAvailable is left as
                // it was, and false is returned.
                _infoDisplay.DisplayInformation("Failed to get version information from the server.", "Network error:", InfoSeverity.Error);

                string errorMessage = "failed to get version information from the server";
                AnotarLogger.ErrorException(errorMessage, ex);
                return false;
            }

            // True only when the server version is strictly newer; e.g. current "1.2.0" and latest
            // "1.10" compare 1 = 1, then 2 < 10, giving -1.
            IsUpdateAvailable = CompareVersions(Configuration.CurrentVersion, LatestVersion) < 0;

            if (IsUpdateAvailable)
            {
                if (NotifyUserIfUpdateAvailable)
                {
                    // The Download button routes through DownloadUpdate, so a download already in
                    // progress is not queued again.
                    _infoDisplay.DisplayInformation("Version " + LatestVersion + " of BrainSoup is available.", "Software update:", InfoSeverity.Warning, "Download", () => DownloadUpdate());
                }
            }
            else if (NotifyUserIfUpToDate)
            {
                _infoDisplay.DisplayInformation("You already have the latest version of BrainSoup.", "Software update:", InfoSeverity.Success);
            }
            return IsUpdateAvailable;
        }

        /// <summary>
        /// Downloads the update.
        /// </summary>
        public void DownloadUpdate()
        {
            // IsDownloadingUpdate is set only once DownloadUpdateAsync actually runs.
            if (IsDownloadingUpdate) return;
            // The executor supplies the progress, status and cancellation arguments that
            // DownloadUpdateAsync reports to.
            _workExecutor.Add(TaskWorkload.Create("Software update:", DownloadUpdateAsync));
        }

        /// <summary>
        /// Downloads the update.
        /// </summary>
        private async Task DownloadUpdateAsync(IProgress<float> Progress, IProgress<string> Status, CancellationToken CancellationToken)
        {
            Status.Report("Downloading version " + LatestVersion + " of BrainSoup from the server.");

            string message = "downloading latest application version from the server: CurrentVersion=" + CurrentVersion + ", LatestVersion=" + LatestVersion;
            AnotarLogger.Debug(message);

            try
            {
                // Set inside the try so that the finally block clears it on success, error and
                // cancellation alike.
                IsDownloadingUpdate = true;

                string url;

                url = Configuration.UpdateUrl + "?z=" + DateTime.Now.Ticks;

                // A HEAD request to the same cache-busted URL; a non-success status throws and
                // lands in the catch below.
                long fileSize = await GetRemoteFileSize(url);

                // FileMode.Create overwrites any earlier download at the same path.
                using (Stream remoteStream = await _httpClient.GetStreamAsync(url))
                using (FileStream localStream = new FileStream(OutputFilePath, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[81920];
                    long totalBytesRead = 0;
                    int bytesRead;

                    // Reads until the stream returns 0 bytes; the token is passed to both read and
                    // write so cancellation stops the copy mid-file.
                    while ((bytesRead = await remoteStream.ReadAsync(buffer, 0, buffer.Length, CancellationToken)) > 0)
                    {
                        await localStream.WriteAsync(buffer, 0, bytesRead, CancellationToken);
                        totalBytesRead += bytesRead;
                        // Without a known size (-1) no progress can be told.
                        if (fileSize > 0) Progress.Report((float)totalBytesRead / fileSize);
                    }
                }
            }
            catch (Exception ex)
            {
                // When cancellation was requested, this throws OperationCanceledException instead
                // of showing a network error; the finally block still resets the flag.
                CancellationToken.ThrowIfCancellationRequested();

                _infoDisplay.DisplayInformation("Failed to download latest version from the server.", "Network error:", InfoSeverity.Error);

                string errorMessage = "failed to download latest application version from the server";
                AnotarLogger.ErrorException(errorMessage, ex);
                return;
            }
            finally
            {
                IsDownloadingUpdate = false;
            }

            // Reached only after the whole stream was copied without an exception.
            _infoDisplay.DisplayInformation("Version " + LatestVersion + " of BrainSoup is ready to install.", "Software update:", InfoSeverity.Success, "Restart now", () => InstallUpdate());
        }

        /// <summary>
        /// Installs the update.
        /// </summary>
        public void InstallUpdate()
        {
            string message = "installing new application version";
            AnotarLogger.Info(message);

            try
            {
                // Runs msiexec with /passive and /i on the quoted download path, so a path with
                // spaces stays a single argument.
                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    FileName = "msiexec.exe",
                    Arguments = "/passive /i \"" + OutputFilePath + "\"",
                    UseShellExecute = true
                };
                Process? process = Process.Start(processStartInfo);

                // A null process is treated as a failure and reported through the catch below.
                if (process == null)
                {
                    throw new Exception("failed to start the installer");
                }

                message = "closing the application";
                AnotarLogger.Info(message);

                // The application exits right after the installer starts; the error path is
                // reached only if the start fails.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                _infoDisplay.DisplayInformation("Failed to install latest version.", "Software update:", InfoSeverity.Error);

                string errorMessage = "failed to install latest version";
                AnotarLogger.ErrorException(errorMessage, ex);
            }
        }


        /// <summary>
        /// Logs at debug level and runs a check that offers the download, without reading the
        /// AutoUpdate flag.
        /// </summary>
        private async Task Timer()
        {
            string message = "checking for updates";
            AnotarLogger.Debug(message);
            await CheckForUpdatesAsync(NotifyUserIfUpdateAvailable: true);
        }

        private async Task<long> GetRemoteFileSize(string Url)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, Url);
            HttpResponseMessage response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            // Returns -1 when the response has no Content-Length, which turns off progress
            // reporting in DownloadUpdateAsync.
            return response.Content.Headers.ContentLength ?? -1;
        }

        /// <summary>
        /// Returns 1, -1 or 0 by comparing dot-separated parts as integers from left to right; it
        /// throws ArgumentException for null, empty or non-numeric input.
        /// </summary>
        private int CompareVersions(string Version1, string Version2)
        {
            if (string.IsNullOrEmpty(Version1) || string.IsNullOrEmpty(Version2))
            {
                throw new ArgumentException("Versions cannot be null or empty");
            }

            // Because the parts are compared as integers, "1.10" counts as newer than "1.9".
            string[] version1Parts = Version1.Split('.');
            string[] version2Parts = Version2.Split('.');

            for (int i = 0; i < version1Parts.Length; i++)
            {
                // This check comes before parsing, so once Version2 runs out the remaining parts
                // of Version1 are never parsed.
                if (i >= version2Parts.Length)
                {
                    return 1; // Version1 is greater (e.g., "1.0.0" vs "1.0")
                }

                // Both parts are parsed at each index, so a part such as "2-beta" on either side
                // throws.
                if (!int.TryParse(version1Parts[i], out int v1) || !int.TryParse(version2Parts[i], out int v2))
                {
                    throw new ArgumentException("Versions must contain only numbers and dots");
                }

                if (v1 > v2)
                {
                    return 1; // Version1 is greater
                }
                else if (v1 < v2)
                {
                    return -1; // Version1 is smaller
                }
            }

            // E.g. "1.0" against "1.0.1": every shared part is equal and Version2 is longer, so
            // the result is -1; "1.0" against "1.0.0" also gives -1.
            if (version2Parts.Length > version1Parts.Length)
            {
                return -1; // Version1 is smaller
            }
            return 0; // Versions are equal
        }

        private string GetFileNameFromUrl(string Url)
        {
            Uri uri = new Uri(Url);
            // Segments keeps the leading slash only on earlier segments, so the last one is the
            // bare file name.
            return uri.Segments[uri.Segments.Length - 1];
        }
    }
}
