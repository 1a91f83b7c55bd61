/*
 * Watches the sandboxed file system folder and turns its file and directory events into chat
 * messages that it posts to the EventBroker under four registered subjects. The watcher thread
 * calls OnFileSystemChanged. That method drops ignored paths and paths outside a chat room folder,
 * records each remaining path per room in one of four sets, and pushes the event into a subject.
 * The subject is throttled, so ProcessChanges runs on the main-thread scheduler once events have
 * been quiet for a second; it builds one message per room and kind, posts it and empties the sets.
 * The lock on _changedItems guards all four dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Win32;
using MongoDB.Bson;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.Helpers;
using ReactiveUI;

namespace Evtanix.DesktopAssistant.Client.Services;

public class FileSystemEventSource : IDisposable
{
    #region Logger

    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.FileSystemEventSource");

    #endregion

    #region Constants

    /// <summary>
    /// Subject keys registered with the broker in the constructor and passed to AddEvent; all four
    /// display names are the same text.
    /// </summary>
    private const string CREATED_SUBJECT = "FileSystem.Created";
    private const string CREATED_DISPLAY_NAME = "File System";
    private const string DELETED_SUBJECT = "FileSystem.Deleted";
    private const string DELETED_DISPLAY_NAME = "File System";
    private const string RENAMED_SUBJECT = "FileSystem.Renamed";
    private const string RENAMED_DISPLAY_NAME = "File System";
    private const string CHANGED_SUBJECT = "FileSystem.Changed";
    private const string CHANGED_DISPLAY_NAME = "File System";

    #endregion

    #region Fields

    private readonly EventBroker _eventBroker;

    /// <summary>
    /// Root that is watched; the first path segment under it is read as a chat room ObjectId, and
    /// ToChatRoomId and ToSandboxedPath cut this prefix off full paths.
    /// </summary>
    private readonly string _sandboxedFileSystemPath = AppUtils.GetSandboxedFileSystemPath("", true, false);

    /// <summary>
    /// Only used to restart the throttle; the subscriber does not read the event argument and works
    /// from the four sets instead.
    /// </summary>
    private readonly Subject<FileSystemEventArgs> _onFileSystemChanged = new();
    private readonly IDisposable _onFileSystemChangedSubscription;
    private readonly FileSystemWatcherEx _fileSystemWatcher;

    /// <summary>
    /// Pending paths per chat room, filled by OnFileSystemChanged and emptied by ProcessChanges; a
    /// HashSet keeps a path once even when the watcher reports it several times in one batch.
    /// </summary>
    private readonly IDictionary<ObjectId, ISet<string>> _createdItems = new Dictionary<ObjectId, ISet<string>>();
    private readonly IDictionary<ObjectId, ISet<string>> _deletedItems = new Dictionary<ObjectId, ISet<string>>();
    /// <summary>
    /// Renames are stored as (old path, new path) pairs; Tuple equality compares both items, so the
    /// same rename reported twice is kept once.
    /// </summary>
    private readonly IDictionary<ObjectId, ISet<Tuple<string, string>>> _renamedItems = new Dictionary<ObjectId, ISet<Tuple<string, string>>>();
    private readonly IDictionary<ObjectId, ISet<string>> _changedItems = new Dictionary<ObjectId, ISet<string>>();

    #endregion

    #region Constructors

    public FileSystemEventSource(EventBroker EventBroker)
    {
        var logMsg = "initializing file system event source";
        AnotarLogger.Info($"{logMsg}"); // NOTE: Do not force culture here.

        _eventBroker = EventBroker;

        // Subjects are registered before the watcher starts, so they exist before any AddEvent can
        // use them.
        _eventBroker.Register(CREATED_SUBJECT, "When files or directories have been created");
        _eventBroker.Register(DELETED_SUBJECT, "When files or directories have been deleted");
        _eventBroker.Register(RENAMED_SUBJECT, "When files or directories have been renamed");
        _eventBroker.Register(CHANGED_SUBJECT, "When files or directories contents have changed");

        // We aggregate events to avoid unnecessary notifications:
        _onFileSystemChangedSubscription = _onFileSystemChanged.Throttle(TimeSpan.FromSeconds(1.0), RxApp.MainThreadScheduler).Subscribe(e =>
        {
            // Runs once per burst: with events arriving 0.2 s apart, Throttle waits until one
            // second after the last one, so ten quick saves lead to a single call.
            var logMsg = "change detected in the sandboxed file system";
            AnotarLogger.Info($"{logMsg}"); // NOTE: Do not force culture here.

            // The watcher's thread fills the sets meanwhile; both sides hold the same lock.
            lock (_changedItems) ProcessChanges();
        });

        // The watcher is created and started last, after the subscription that OnFileSystemChanged
        // feeds already exists.
        _fileSystemWatcher = new FileSystemWatcherEx(_sandboxedFileSystemPath);
        _fileSystemWatcher.Created += OnFileSystemChanged;
        _fileSystemWatcher.Deleted += OnFileSystemChanged;
        _fileSystemWatcher.Renamed += OnFileSystemChanged;
        _fileSystemWatcher.Changed += OnFileSystemChanged;
        _fileSystemWatcher.EnableRaisingEvents = true;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Must run under the _changedItems lock. The sections keep a fixed order: content changes are
    /// filtered against the same room's created and deleted sets, so those sets must be read before
    /// they are cleared further down. Each dictionary is cleared after its loop, so a recorded path
    /// is reported at most once.
    /// </summary>
    private void ProcessChanges()
    {
        // Handle "content changes" first and avoid redundancy:
        foreach (var chatRoomChangedItem in _changedItems)
        {
            var chatRoomId = chatRoomChangedItem.Key;
            // Keeps only paths that are still existing files, which drops directories and files
            // removed since the event. It also drops paths the same room created or deleted in
            // this batch. The query is deferred and runs again, with its File.Exists calls, for
            // each Count, First, Any and foreach below.
            var changedItems = from p in chatRoomChangedItem.Value
                               where File.Exists(p)
                               where !_createdItems.ContainsKey(chatRoomId) || !_createdItems[chatRoomId].Contains(p) // Avoid redundancy with creation
                               where !_deletedItems.ContainsKey(chatRoomId) || !_deletedItems[chatRoomId].Contains(p) // Avoid redundancy with deletion
                               select p;

            var text = "";

            // Single change:
            if (changedItems.Count() == 1)
            {
                text = $"File changed: `{ToSandboxedPath(changedItems.First())}`";
            }
            // More than one change:
            else if (changedItems.Count() > 1)
            {
                int i = 1;
                text = $"Files changed:\n\n";
                foreach (var changedItem in changedItems)
                {
                    // With two paths the text is 'Files changed:' followed by '1. `…`' and '2.
                    // `…`', each with a blank line after it; TrimEnd later removes the trailing
                    // newlines.
                    text += $"{i++}. `{ToSandboxedPath(changedItem)}`\n\n";
                }
            }

            // This guard lets rooms whose changes were all filtered out post nothing. The
            // deletion and rename sections have no such guard and can post an empty text.
            if (changedItems.Any())
                _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, CHANGED_SUBJECT, CHANGED_DISPLAY_NAME, text.TrimEnd(), ChatRoomId: chatRoomId);
        }
        _changedItems.Clear();

        // Handle deletions:
        foreach (var chatRoomDeletedItem in _deletedItems)
        {
            var chatRoomId = chatRoomDeletedItem.Key;

            var text = "";

            // Single deletion:
            if (chatRoomDeletedItem.Value.Count() == 1)
            {
                // Deleted paths can no longer be checked on disk, so files and directories share
                // one wording.
                text = $"File or directory deleted: `{ToSandboxedPath(chatRoomDeletedItem.Value.First())}`";
            }
            // More than one deletion:
            else if (chatRoomDeletedItem.Value.Count() > 1)
            {
                text = $"File(s) and/or directorie(s) deleted:\n\n";
                int i = 1;
                foreach (var deletedItem in chatRoomDeletedItem.Value)
                {
                    text += $"{i++}. `{ToSandboxedPath(deletedItem)}`\n\n";
                }
            }

            _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, DELETED_SUBJECT, DELETED_DISPLAY_NAME, text.TrimEnd(), ChatRoomId: chatRoomId);
        }
        _deletedItems.Clear();

        // Handle creations:
        foreach (var chatRoomCreationDescription in _createdItems)
        {
            var chatRoomId = chatRoomCreationDescription.Key;
            // Any path that is not an existing file is listed as a directory. The second filter
            // drops the room's own folder: for the folder sandbox root + room id itself,
            // ToSandboxedPath strips everything and returns an empty string.
            var createdDirectories = from p in chatRoomCreationDescription.Value where !File.Exists(p) where ToSandboxedPath(p) != "" select p;

            var distinctText = "";

            // Single creation:
            if (createdDirectories.Count() == 1)
            {
                distinctText = $"Directory created: `{ToSandboxedPath(createdDirectories.First())}`";
            }
            // More than one creation:
            else if (createdDirectories.Count() > 1)
            {
                int i = 1;
                distinctText = $"Directories created:\n\n";
                foreach (var createdDirectory in createdDirectories)
                {
                    distinctText += $"{i++}. `{ToSandboxedPath(createdDirectory)}`\n\n";
                }
            }

            // The complementary split: paths that exist as files, listed in a second block.
            var createdFiles = from p in chatRoomCreationDescription.Value where File.Exists(p) select p;
            var filesText = "";

            // Single creation:
            if (createdFiles.Count() == 1)
            {
                filesText = $"File created: `{ToSandboxedPath(createdFiles.First())}`";
            }
            // More than one creation:
            else if (createdFiles.Count() > 1)
            {
                int i = 1;
                filesText = $"Files created:\n\n";
                foreach (var createdItem in createdFiles)
                {
                    filesText += $"{i++}. `{ToSandboxedPath(createdItem)}`\n\n";
                }
            }

            var text = "";

            // Directories come first, then files, separated by a blank line when both are present.
            if (createdDirectories.Any())
            {
                text += distinctText;
            }

            if (createdFiles.Any())
            {
                if (text != "")
                    text += "\n\n";
                text += filesText;
            }

            // Only the room's own folder was created: nothing to tell.
            if (text == "") continue;

            _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, CREATED_SUBJECT, CREATED_DISPLAY_NAME, text.TrimEnd(), ChatRoomId: chatRoomId);
        }
        _createdItems.Clear();

        // Handle renames:
        foreach (var chatRoomId in _renamedItems)
        {
            // Renames are split by the new path: if it is an existing file the pair is listed as a
            // file rename, otherwise as a directory rename.
            var chatRoomRenamedItemDescriptions = from p in chatRoomId.Value where !File.Exists(p.Item2) select p;

            var distinctText = "";

            // Single rename:
            if (chatRoomRenamedItemDescriptions.Count() == 1)
            {
                distinctText = $"Directory renamed: `{ToSandboxedPath(chatRoomRenamedItemDescriptions.First().Item1)}` ➔ `{ToSandboxedPath(chatRoomRenamedItemDescriptions.First().Item2)}`";
            }
            // More than one rename:
            else if (chatRoomRenamedItemDescriptions.Count() > 1)
            {
                int i = 1;
                distinctText = $"Directories renamed:\n\n";
                foreach (var desc in chatRoomRenamedItemDescriptions)
                {
                    distinctText += $"{i++}. `{ToSandboxedPath(desc.Item1)}` ➔ `{ToSandboxedPath(desc.Item2)}`\n\n";
                }
            }

            var chatRoomRenamedItemDescriptions2 = from p in chatRoomId.Value where File.Exists(p.Item2) select p;
            var filesText = "";

            // Single rename:
            if (chatRoomRenamedItemDescriptions2.Count() == 1)
            {
                filesText = $"File renamed: `{ToSandboxedPath(chatRoomRenamedItemDescriptions2.First().Item1)}` ➔ `{ToSandboxedPath(chatRoomRenamedItemDescriptions2.First().Item2)}`";
            }
            // More than one rename:
            else if (chatRoomRenamedItemDescriptions2.Count() > 1)
            {
                int i = 1;
                filesText = $"Files renamed:\n\n";
                foreach (var desc in chatRoomRenamedItemDescriptions2)
                {
                    filesText += $"{i++}. `{ToSandboxedPath(desc.Item1)}` ➔ `{ToSandboxedPath(desc.Item2)}`\n\n";
                }
            }

            var text = "";

            if (chatRoomRenamedItemDescriptions.Any())
            {
                text += distinctText;
            }

            if (chatRoomRenamedItemDescriptions2.Any())
            {
                if (text != "")
                    text += "\n\n";
                text += filesText;
            }

            _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, RENAMED_SUBJECT, RENAMED_DISPLAY_NAME, text.TrimEnd(), ChatRoomId: chatRoomId.Key);
        }
        _renamedItems.Clear();
    }

    /// <summary>
    /// Runs on the watcher's thread for all four event kinds. Ignored paths, and paths whose first
    /// segment under the root is not an ObjectId, are dropped before taking the lock. The rest go
    /// into the set for their room and kind. The subject is signalled after the lock is released,
    /// so each accepted event pushes the throttled ProcessChanges back by another second.
    /// </summary>
    private void OnFileSystemChanged(object sender, FileSystemEventArgs e)
    {
        if (IgnorePath(e.FullPath))
            return;

        var chatRoomId = ToChatRoomId(e.FullPath);
        if (chatRoomId == null)
            return;

        lock (_changedItems)
        {
            if (e.ChangeType == WatcherChangeTypes.Created)
            {
                if (!_createdItems.ContainsKey(chatRoomId.Value))
                    _createdItems[chatRoomId.Value] = new HashSet<string>();
                _createdItems[chatRoomId.Value].Add(e.FullPath);
            }
            else if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                if (!_deletedItems.ContainsKey(chatRoomId.Value))
                    _deletedItems[chatRoomId.Value] = new HashSet<string>();
                _deletedItems[chatRoomId.Value].Add(e.FullPath);
            }
            else if (e.ChangeType == WatcherChangeTypes.Renamed)
            {
                // Renamed events arrive as RenamedEventArgs, which also carry the old path needed
                // for the pair.
                var re = e as RenamedEventArgs;
                if (!_renamedItems.ContainsKey(chatRoomId.Value))
                    _renamedItems[chatRoomId.Value] = new HashSet<Tuple<string, string>>();
                _renamedItems[chatRoomId.Value].Add(Tuple.Create(re.OldFullPath, re.FullPath));
            }
            else if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                if (!_changedItems.ContainsKey(chatRoomId.Value))
                    _changedItems[chatRoomId.Value] = new HashSet<string>();
                _changedItems[chatRoomId.Value].Add(e.FullPath);
            }
        }

        _onFileSystemChanged.OnNext(e);
    }

    /// <summary>
    /// Returns true for names starting with a dot and for hidden or system entries. It also returns
    /// true for paths whose attributes cannot be read for a reason other than having vanished. In
    /// every other case it returns whatever FileHelper.IsOnIgnoreList reports.
    /// </summary>
    private bool IgnorePath(string Path)
    {
        if (System.IO.Path.GetFileName(Path).StartsWith("."))
            return true; // Hidden files and directories on UNIX systems

        // A path that is gone already, for example after a deletion, has no attributes to read;
        // its event is kept.
        try
        {
            if ((File.GetAttributes(Path) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                return true;
        }
        catch (IOException) when (!File.Exists(Path) && !Directory.Exists(Path))
        {
        }
        catch
        {
            // Any other failure, for example denied access, is logged and the path ignored.
            var logMsg = $"failed to get attributes of '{Path}'";
            AnotarLogger.Warn($"{logMsg}"); // NOTE: Do not force culture here.

            return true;
        }

        return FileHelper.IsOnIgnoreList(Path);
    }

    private string ToSandboxedPath(string FullPath)
    {
        // Removes the sandbox root and the room id, leaving the path inside the room with a
        // leading separator; for example, root + room id + separator + 'docs' + separator +
        // 'a.txt' becomes separator + 'docs' + separator + 'a.txt'.
        return FullPath.Replace(_sandboxedFileSystemPath + ToChatRoomId(FullPath), string.Empty);
    }

    private ObjectId? ToChatRoomId(string FullPath)
    {
        // Example: for root + R + separator + 'docs' + separator + 'a.txt', the first segment is
        // R, which parses when it is a valid ObjectId. A file such as 'notes.txt' placed directly
        // in the root gives 'notes.txt' as its segment, which does not parse, so the result is
        // null.
        if (ObjectId.TryParse(FullPath.Replace(_sandboxedFileSystemPath, string.Empty).TrimStart(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar)[0], out ObjectId chatRoomObjectId))
        {
            return chatRoomObjectId;
        }
        return null;
    }

    #endregion

    #region IDisposable Support

    private bool disposedValue = false;

    /// <summary>
    /// Detaches the handlers before disposing the watcher, then ends the throttle subscription so
    /// no later ProcessChanges run is scheduled; disposedValue turns repeated calls into no-ops.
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

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
