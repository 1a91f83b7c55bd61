/*
 * Keeps a host's registry of plugin files in step with one directory, using callbacks the owner
 * supplies. The constructor starts an initial scan and a FileSystemWatcher whose events feed a
 * subject. That subject is throttled to five seconds on the UI scheduler, so a burst of events
 * causes one rescan once the directory has been quiet. Each rescan compares the filtered file list
 * with _registeredFiles, unregisters removed and modified files, then registers new and modified
 * ones. After the first completed scan, each rescan reports a summary to the info display. Content
 * changes are collected separately in _modifiedFiles under a lock because watcher events arrive on
 * another thread.
 */
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using NLog;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class PluginCollectionWatcher : IDisposable
    {
        private bool _initialized;

        /// <summary>
        /// Full paths whose register callback succeeded. The scan comparison and
        /// Register/Unregister treat this set as what the host currently holds, and the set keeps
        /// one entry per path.
        /// </summary>
        private readonly ISet<string> _registeredFiles = new SortedSet<string>();
        /// <summary>
        /// Paths from Changed events that pass the filter, waiting for the next refresh to reload
        /// them. The watcher thread and RefreshAsync both use it, so it is only touched under its
        /// own lock.
        /// </summary>
        private readonly ISet<string> _modifiedFiles = new SortedSet<string>();
        private readonly IInfoDisplay _infoDisplay;

        private readonly string _watchedDirectory;
        private readonly bool _recursive;
        private readonly string _collectionName;
        /// <summary>
        /// Owner-supplied callbacks: naming items for messages, deciding which paths count, and
        /// register/unregister, where a false result leaves _registeredFiles unchanged.
        /// </summary>
        private readonly Func<string, string> _filePathToItemName;
        private readonly Func<string, bool> _filterFile;
        private readonly Func<string, Task<bool>> _registerFile;
        private readonly Func<string, bool> _unregisterFile;

        /// <summary>
        /// Every raw watcher event is pushed here; only the throttled subscription below acts on
        /// them.
        /// </summary>
        private readonly Subject<FileSystemEventArgs> _onFileSystemChanged = new();
        private readonly FileSystemWatcher _fileSystemWatcher;
        private readonly IDisposable _onFileSystemChangedSubscription;

        public PluginCollectionWatcher(string WatchedDirectory, bool Recursive, string CollectionName, Func<string, string> FilePathToItemName, Func<string, bool> FilterFile, Func<string, Task<bool>> RegisterFile, Func<string, bool> UnregisterFile, IInfoDisplay InfoDisplay)
        {
            _watchedDirectory = WatchedDirectory;
            _recursive = Recursive;
            _collectionName = CollectionName;
            _filePathToItemName = FilePathToItemName;
            _filterFile = FilterFile;
            _registerFile = RegisterFile;
            _unregisterFile = UnregisterFile;
            _infoDisplay = InfoDisplay;

            // The first scan runs without being awaited and a failure is only logged. _initialized
            // stays false until a scan completes, so the first completed refresh shows no message.
            RefreshAsync().ContinueWith(t => AnotarLogger.Error(t.Exception, $"failed to scan '{WatchedDirectory}'"), TaskContinuationOptions.OnlyOnFaulted);

            // Throttle emits only after five seconds with no further event. For example, events at
            // 0s, 2s and 4s lead to a single refresh at about 9s.
            _onFileSystemChangedSubscription = _onFileSystemChanged.Throttle(TimeSpan.FromSeconds(5), RxApp.MainThreadScheduler).Subscribe(async e =>
            {
                AnotarLogger.Info($"change detected in '{WatchedDirectory}'");
                await RefreshAsync();
            });

            // IncludeSubdirectories follows the recursive scan mode, so events and scans cover the
            // same tree. Raising events is enabled only after all handlers are attached.
            _fileSystemWatcher = new FileSystemWatcher(WatchedDirectory);
            _fileSystemWatcher.Created += OnFileSystemChanged;
            _fileSystemWatcher.Deleted += OnFileSystemChanged;
            _fileSystemWatcher.Renamed += OnFileSystemChanged;
            _fileSystemWatcher.Changed += OnFileSystemChanged;
            _fileSystemWatcher.IncludeSubdirectories = Recursive;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void OnFileSystemChanged(object sender, FileSystemEventArgs e)
        {
            // Only Changed events are recorded as modifications. Created, Deleted and Renamed show
            // up in the directory comparison on the next refresh, so they need no entry here.
            if (e.ChangeType == WatcherChangeTypes.Changed && _filterFile(e.FullPath))
            {
                lock (_modifiedFiles) _modifiedFiles.Add(e.FullPath);
            }
            _onFileSystemChanged.OnNext(e);
        }

        private async Task<bool> RegisterAsync(string FilePath)
        {
            // A path that is already registered is not registered again; callers count false as
            // discarded.
            if (_registeredFiles.Contains(FilePath))
            {
                return false;
            }
            // The path enters the set only after the callback returns true. A rejected file stays
            // unregistered, so a later refresh sees it as added again and retries it.
            return await _registerFile(FilePath) && _registeredFiles.Add(FilePath);
        }

        private bool Unregister(string FilePath)
        {
            if (!_registeredFiles.Contains(FilePath))
            {
                return false;
            }
            // The path leaves the set only when the unregister callback succeeds.
            return _unregisterFile(FilePath) && _registeredFiles.Remove(FilePath);
        }

        private async Task RefreshAsync()
        {
            // Recursive mode walks all subdirectories, otherwise only the top level is listed;
            // both keep just the paths the filter accepts.
            var files = _recursive
                ? Directory.EnumerateFiles(_watchedDirectory, "*", SearchOption.AllDirectories).Where(f => _filterFile(f)).ToList()
                : Directory.GetFiles(_watchedDirectory).Where(f => _filterFile(f)).ToList();
            // Example: registered {a, b} and on disk {b, c} give removed {a} and added {c}.
            var removedFiles = _registeredFiles.Where(f => !files.Contains(f)).ToList();
            var addedFiles = files.Where(f => !_registeredFiles.Contains(f)).ToList();
            List<string> modifiedFiles;
            // Cleared before the awaits below, so Changed events that arrive during this refresh
            // are kept for the next one; the watcher's thread adds under the same lock.
            lock (_modifiedFiles)
            {
                // A modified path that was also removed or added is dropped here, because
                // unregistering or registering it already covers that case.
                modifiedFiles = _modifiedFiles.Where(f => !removedFiles.Contains(f) && !addedFiles.Contains(f)).ToList();
                _modifiedFiles.Clear();
            }

            int removedCount = 0;
            // Modified files are unregistered first, so the RegisterAsync calls below find them
            // absent and load them again.
            foreach (var file in removedFiles.Union(modifiedFiles))
            {
                if (Unregister(file))
                {
                    ++removedCount;
                }
            }
            // Collects files from both the added and modified lists whose registration returned
            // false, for the report.
            List<string> discardedFiles = new();
            int addedCount = 0;
            foreach (var file in addedFiles)
            {
                if (await RegisterAsync(file))
                {
                    ++addedCount;
                }
                else
                {
                    discardedFiles.Add(file);
                }
            }
            int modifiedCount = 0;
            foreach (var file in modifiedFiles)
            {
                if (await RegisterAsync(file))
                {
                    ++modifiedCount;
                }
                else
                {
                    discardedFiles.Add(file);
                }
            }

            // Discarded files are taken out of the added and modified lists so that each one is
            // reported only once, as discarded.
            addedFiles = addedFiles.Except(discardedFiles).ToList();
            modifiedFiles = modifiedFiles.Except(discardedFiles).ToList();

            int discardedCount = discardedFiles.Count;

            // Nothing is shown on the first completed scan or when there is no info display, but
            // the registered set is still updated.
            if (_initialized && _infoDisplay is not null)
            {
                if (removedCount > 0 || addedCount > 0 || modifiedCount > 0 || discardedCount > 0)
                {
                    // Builds one comma-separated line, such as "'A' removed, 'B' added."; any
                    // discarded file raises the severity to Warning.
                    string message = "";
                    if (removedCount > 0)
                    {
                        foreach (var file in removedFiles)
                        {
                            message += (message.Length > 0 ? ", " : "") + "'" + _filePathToItemName(file) + "' removed";
                        }
                    }
                    if (addedCount > 0)
                    {
                        foreach (var file in addedFiles)
                        {
                            message += (message.Length > 0 ? ", " : "") + "'" + _filePathToItemName(file) + "' added";
                        }
                    }
                    if (modifiedCount > 0)
                    {
                        foreach (var file in modifiedFiles)
                        {
                            message += (message.Length > 0 ? ", " : "") + "'" + _filePathToItemName(file) + "' modified";
                        }
                    }
                    if (discardedCount > 0)
                    {
                        foreach (var file in discardedFiles)
                        {
                            message += (message.Length > 0 ? ", " : "") + "'" + _filePathToItemName(file) + "' discarded";
                        }
                    }
                    message += ".";
                    _infoDisplay.DisplayInformation(message, Title: _collectionName + " changed:", Severity: discardedCount == 0 ? InfoSeverity.Informational : InfoSeverity.Warning);
                }
            }

            _initialized = true;
        }

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Handlers are detached before the watcher is disposed, and then the throttled
        /// subscription ends so no later event starts a refresh. The flag makes repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _fileSystemWatcher.Created -= OnFileSystemChanged;
                    _fileSystemWatcher.Deleted -= OnFileSystemChanged;
                    _fileSystemWatcher.Renamed -= OnFileSystemChanged;
                    _fileSystemWatcher.Changed -= OnFileSystemChanged;
                    _fileSystemWatcher.Dispose();
                    _onFileSystemChangedSubscription.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The <see cref="NLog.Logger"/> instance to use for logging.
        /// </summary>
        private static Logger AnotarLogger = LogManager.GetLogger(typeof(PluginCollectionWatcher).FullName);

        #endregion
    }
}
