/*
 * Watches a directory tree and forwards its file events through one set of events, using a
 * separate FileSystemWatcher for the root and for each reparse-point directory, such as a junction
 * or symbolic link, found beneath it. All watchers share the filter, notify filter and enable flag
 * held here, and forwarded events carry this object as sender. Created events also pass through an
 * Rx subject delayed by one second, after which a new reparse point gets its own watcher; deleting
 * or renaming a watched link path disposes or moves its watcher. Watchers start disabled, so
 * nothing arrives until EnableRaisingEvents is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.SemanticKernel;
using NLog;

namespace Evtanix.DesktopAssistant.Client.Model
{
    public class FileSystemWatcherEx : IDisposable
    {
        private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Model.FileSystemWatcherEx");

        /// <summary>
        /// Keyed by the exact path string a watcher was created for; deletion and rename events are
        /// matched against these keys.
        /// </summary>
        private Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>();
        private string _path = string.Empty;
        private NotifyFilters _notifyFilter = NotifyFilters.DirectoryName | NotifyFilters.FileName | NotifyFilters.LastWrite;
        private string _filter = "*";
        /// <summary>
        /// False by default and copied into every watcher created later, so the caller must enable
        /// raising events after construction.
        /// </summary>
        private bool _enableRaisingEvents = false;

        public event FileSystemEventHandler Changed = delegate { };
        public event FileSystemEventHandler Created = delegate { };
        public event FileSystemEventHandler Deleted = delegate { };
        public event RenamedEventHandler Renamed = delegate { };
        public event ErrorEventHandler Error = delegate { };

        public string Path
        {
            get { return _path; }
            set
            {
                // Setting Path drops every watcher and rebuilds them for the new path; an empty
                // path leaves none.
                _path = value;
                ResetWatchers();
            }
        }

        public bool EnableRaisingEvents
        {
            get { return _enableRaisingEvents; }
            set
            {
                _enableRaisingEvents = value;
                UpdateWatchers();
            }
        }

        public NotifyFilters NotifyFilter
        {
            get { return _notifyFilter; }
            set
            {
                _notifyFilter = value;
                UpdateWatchers();
            }
        }

        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                UpdateWatchers();
            }
        }

        private readonly Subject<FileSystemEventArgs> _onCreatedSubject = new Subject<FileSystemEventArgs>();

        public FileSystemWatcherEx(string Path)
        {
            _path = Path;
            _onCreatedSubject.Delay(TimeSpan.FromSeconds(1)).Subscribe((e) => OnCreatedDelayed(this, e));
            // The constructor initialises directly, so an empty or invalid path is not rejected
            // here; the failure is only logged as a warning.
            InitializeWatcher(_path);
        }

        private void ResetWatchers()
        {
            DisposeWatchers();
            if (!string.IsNullOrEmpty(_path))
            {
                InitializeWatcher(_path);
            }
        }

        private void UpdateWatchers()
        {
            foreach (var watcher in _watchers.Values)
            {
                // Applies the current settings to existing watchers; a watcher added later reads
                // them in AddWatcher.
                watcher.NotifyFilter = _notifyFilter;
                watcher.Filter = _filter;
                watcher.EnableRaisingEvents = _enableRaisingEvents;
            }
        }

        private void InitializeWatcher(string Path)
        {
            try
            {
                AddWatcher(Path);

                var dir = new DirectoryInfo(Path);
                // Each reparse-point directory under the root gets its own watcher and is scanned
                // again in turn; AddWatcher ignores a path already present, so a link seen twice
                // keeps one watcher.
                foreach (var subDir in dir.GetDirectories("*", SearchOption.AllDirectories).Where(d => d.Attributes.HasFlag(FileAttributes.ReparsePoint)).ToArray())
                {
                    InitializeWatcher(subDir.FullName);
                }
            } catch(Exception ex)
            {
                // An enumeration failure skips the remaining links of this subtree but keeps the
                // watcher already added for Path; failures in nested calls are caught there, so
                // their siblings still get watchers.
                var msg = $"failed to initialize watcher: path='{Path}', reason='{ex.Message}'";
                AnotarLogger.Warn($"{msg}");
            }
        }

        private void AddWatcher(string Path)
        {
            if (_watchers.ContainsKey(Path)) return;

            var watcher = new FileSystemWatcher(Path)
            {
                IncludeSubdirectories = true,
                EnableRaisingEvents = _enableRaisingEvents,
                NotifyFilter = _notifyFilter,
                Filter = _filter
            };
            // Every watcher routes to the same handlers, so events from linked directories look
            // the same as root events to subscribers.
            watcher.Changed += OnChanged;
            watcher.Created += OnCreated;
            watcher.Deleted += OnDeleted;
            watcher.Renamed += OnRenamed;
            watcher.Error += OnError;

            _watchers.Add(Path, watcher);
        }

        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            Created?.Invoke(this, e);
            // Subscribers see the event at once; the reparse-point check follows one second later,
            // outside the watcher's callback.
            _onCreatedSubject.OnNext(e);
        }

        private void OnCreatedDelayed(object sender, FileSystemEventArgs e)
        {
            // A created path that is a reparse point, for example a new junction, gets a watcher
            // keyed by its full path; other paths are ignored.
            if (IsSymbolic(e.FullPath))
            {
                var msg = $"adding watcher for symbolic link: path='{e.FullPath}'";
                AnotarLogger.Debug($"{msg}");

                try
                {
                    AddWatcher(e.FullPath);
                }
                catch (Exception ex)
                {
                    msg = $"failed to add watcher for symbolic link: path='{e.FullPath}', reason='{ex.Message}'";
                    AnotarLogger.Warn($"{msg}");
                }
            }
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Deleted?.Invoke(this, e);

            // Only a deleted path that itself had a watcher, such as a link added earlier, loses
            // it; ordinary deletions just forward the event.
            if (_watchers.ContainsKey(e.FullPath))
            {
                var msg = $"removing watcher for symbolic link: path='{e.FullPath}'";
                AnotarLogger.Debug($"{msg}");

                _watchers[e.FullPath].Dispose();
                _watchers.Remove(e.FullPath);
            }
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            Renamed?.Invoke(this, e);

            // A renamed link keeps being watched: the old watcher is disposed and a new one is
            // created under the new path with the current settings.
            if(_watchers.ContainsKey(e.OldFullPath))
            {
                var msg = $"renaming watcher for symbolic link: oldPath='{e.OldFullPath}', newPath='{e.FullPath}'";
                AnotarLogger.Debug($"{msg}");

                _watchers[e.OldFullPath].Dispose();
                _watchers.Remove(e.OldFullPath);

                try
                {
                    AddWatcher(e.FullPath);
                }
                catch (Exception ex)
                {
                    msg = $"failed to add watcher for symbolic link: path='{e.FullPath}', reason='{ex.Message}'";
                    AnotarLogger.Warn($"{msg}");
                }
            }
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        private bool IsSymbolic(string path)
        {
            return new FileInfo(path).Attributes.HasFlag(FileAttributes.ReparsePoint);
        }

        private void DisposeWatchers()
        {
            foreach (var watcher in _watchers.Values)
            {
                watcher.Dispose();
            }
            _watchers.Clear();
        }

        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _onCreatedSubject?.Dispose();
                    DisposeWatchers();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
