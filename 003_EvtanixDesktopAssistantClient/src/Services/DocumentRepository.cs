/*
 * Keeps a tree of directory and file entries for a set of named folders, each watched by a file
 * system watcher, and turns each listed file into a searchable "<hash>.bsm1" memory collection
 * plus a stored media record. Watcher events go into a subject that is throttled and then calls
 * UpdateAsync. UpdateAsync rebuilds the tree from disk, reusing the hashes of unchanged files. It
 * then processes every file that lacks an index file or a media record: first the non-system
 * folders with visible progress, then all folders silently. The query methods read the tree, and
 * GetMemorySnippetsAsync searches the semantic memory by collection name.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using ReactiveUI;
using Evtanix.DesktopAssistant.Client.Exceptions;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Core.Data;
using Microsoft.SemanticKernel;
using Media = Evtanix.DesktopAssistant.Core.Data.Media;
using Evtanix.DesktopAssistant.Core.Helpers;
using Newtonsoft.Json;
using Microsoft.SemanticKernel.Memory;
using Evtanix.DesktopAssistant.Client.Model;

namespace Evtanix.DesktopAssistant.Client.Services;

public class DocumentRepository : IDisposable
{
    /// <summary>
    /// Index files are written here first and only moved into the store folder once complete, so
    /// the store never holds a partly written collection.
    /// </summary>
    private readonly string _memoryGenerationPath;
    /// <summary>
    /// Holds one "&lt;hash&gt;.bsm1" file per processed file; any file here whose name matches no
    /// hash in the current tree is removed by CleanupMemoryCollections.
    /// </summary>
    private readonly string _memoryStorePath;
    private readonly RealmWrapper _realmWrapper;
    private readonly InstanceData _instanceData;
    private readonly MediaTranscriber _mediaTranscriber;
    private readonly MediaSummarizer _mediaSummarizer;
    private readonly SemanticMediaIndexer _semanticMediaIndexer;
    private readonly IInfoDisplay _infoDisplay;
    private readonly IWorkExecutor _workExecutor;
    private readonly ISemanticTextMemory? _semanticMemory;
    /// <summary>
    /// Keyed by repository name, which also becomes the name of that repository's top-level node in
    /// the tree; add and remove lock on this dictionary.
    /// </summary>
    private Dictionary<string, FileSystemWatcherEx> _fileSystemWatchers = new();
    /// <summary>
    /// Names only; UpdateMapAsync copies membership onto the top-level nodes at each rebuild, and
    /// the file queries prune there.
    /// </summary>
    private ISet<string> _hiddenRepositories = new HashSet<string>();
    private ISet<string> _systemRepositories = new HashSet<string>();
    private readonly Subject<FileSystemEventArgs> _onFileSystemChanged = new();
    private readonly IDisposable _onFileSystemChangedSubscription;
    /// <summary>
    /// One permit; UpdateAsync tries it without waiting, so at most one rebuild runs at a time.
    /// </summary>
    private SemaphoreSlim _updateMapLock = new (1, 1);
    /// <summary>
    /// Set by an UpdateAsync call that found the lock taken, so the running call makes one more
    /// pass instead of the request being lost.
    /// </summary>
    private bool _mapUpdateNeeded = false;

    /// <summary>
    /// The root node has an empty name, so "/" splits into two empty segments, which
    /// GetDirectoryMapFromPath resolves to the root itself.
    /// </summary>
    public const string ROOT = "/";
    /// <summary>
    /// Compared by exact file name, so the check is case-sensitive.
    /// </summary>
    public static readonly string[] ExcludedFiles = { "readme.txt" };

    /// <summary>
    /// Does not recurse; UpdateMapAsync walks subfolders itself. Unreadable entries are skipped
    /// instead of throwing.
    /// </summary>
    private static readonly EnumerationOptions _enumerationOptions = new()
    {
        IgnoreInaccessible = true,
        AttributesToSkip = FileAttributes.Hidden | FileAttributes.System
    };

    private static Logger AnotarLogger = LogManager.GetLogger(typeof(DocumentRepository).FullName);

    /// <summary>
    /// Registers each repository without rebuilding, so no tree exists until the first UpdateAsync
    /// or watcher event. Wait() returns at once because AddRepositoryAsync awaits nothing when
    /// UpdateMap is false. A duplicate name or path is skipped, and its false result is ignored.
    /// </summary>
    public DocumentRepository(
        List<RepositoryDefition> Repositories,
        string MemoryGenerationPath,
        string MemoryStorePath,
        RealmWrapper RealmWrapper,
        InstanceData InstanceData,
        MediaTranscriber MediaTranscriber,
        MediaSummarizer MediaSummarizer,
        SemanticMediaIndexer SemanticMediaIndexer,
        IInfoDisplay InfoDisplay,
        IWorkExecutor WorkExecutor,
        ISemanticTextMemory? SemanticMemory = null)
    {
        {
            var message = $"initializing document repository: memoryGenerationPath='{ MemoryGenerationPath }', memoryStorePath='{ MemoryStorePath }'";
            AnotarLogger.Info(message);
        }

        _memoryGenerationPath = MemoryGenerationPath;
        _memoryStorePath = MemoryStorePath;
        _realmWrapper = RealmWrapper;
        _instanceData = InstanceData;
        _mediaTranscriber = MediaTranscriber;
        _mediaSummarizer = MediaSummarizer;
        _semanticMediaIndexer = SemanticMediaIndexer;
        _infoDisplay = InfoDisplay;
        _workExecutor = WorkExecutor;
        _semanticMemory = SemanticMemory;
        // A burst of events yields one UpdateAsync, five seconds after the last event, and only
        // that last event is logged; the subscriber starts the update but the stream does not wait
        // for it.
        _onFileSystemChangedSubscription = _onFileSystemChanged
            .Throttle(TimeSpan.FromSeconds(5), RxApp.MainThreadScheduler)
            .Subscribe(async e =>
            {
                var message = $"change detected in document repository: ChangeType='{ e.ChangeType }', FullPath='{ e.FullPath }'";
                AnotarLogger.Info(message);

                await UpdateAsync();
            });

        foreach (var repository in Repositories)
            AddRepositoryAsync(repository, false).Wait();
    }

    public DocumentRepository(
        DocumentRepositoryConfiguration Configuration,
        RealmWrapper RealmWrapper,
        InstanceData InstanceData,
        MediaTranscriber MediaTranscriber,
        MediaSummarizer MediaSummarizer,
        SemanticMediaIndexer SemanticMediaIndexer,
        IInfoDisplay InfoDisplay,
        IWorkExecutor WorkExecutor,
        ISemanticTextMemory? SemanticMemory = null) : this(
        Configuration.Repositories,
        Configuration.MemoryGenerationPath,
        Configuration.MemoryStorePath,
        RealmWrapper,
        InstanceData,
        MediaTranscriber,
        MediaSummarizer,
        SemanticMediaIndexer,
        InfoDisplay,
        WorkExecutor,
        SemanticMemory)
    {
    }

    /// <summary>
    /// Collection is the name that was searched, and TokenCount is the language model's count for
    /// Text.
    /// </summary>
    public record MemorySnippet(string Collection, string Text, string? Description, int TokenCount);

    /// <summary>
    /// The document sections nearest to the query in the given collections, most relevant first.
    /// </summary>
    public async Task<List<MemorySnippet>> GetMemorySnippetsAsync(string Query, IEnumerable<string> Collections, ILanguageModel LanguageModel, int Limit = Core.Constants.MAX_DOCUMENT_MEMORIES)
    {
        var results = new List<(double Relevance, MemorySnippet Snippet)>();
        // No memory service or a blank query gives an empty list without touching the store.
        if (_semanticMemory is null || string.IsNullOrWhiteSpace(Query)) return [];
        var existing = await _semanticMemory.GetCollectionsAsync();
        // Repeated names are searched once and names unknown to the memory are skipped; each
        // search returns at most Limit hits with relevance of at least 0.3.
        foreach (var collection in Collections.Distinct().Where(existing.Contains))
            await foreach (var result in _semanticMemory.SearchAsync(collection, Query, Limit, 0.3))
                results.Add((result.Relevance, new MemorySnippet(collection, result.Metadata.Text, result.Metadata.Description, LanguageModel.ComputeTokenCount(result.Metadata.Text))));
        // Hits from all collections are merged before the cut, so three collections with Limit 5
        // give up to 15 candidates, of which the 5 most relevant are kept.
        return results.OrderByDescending(x => x.Relevance).Take(Limit).Select(x => x.Snippet).ToList();
    }

    /// <summary>
    /// A path ending in a separator names a folder and returns every file beneath it, with hidden
    /// and system repositories pruned per the flags. Any other final segment is taken as a file
    /// name in its parent folder, and no flag is applied. Paths must start at the root: "Docs/"
    /// finds nothing because the root's name is empty.
    /// </summary>
    public IEnumerable<FileMap> GetAllFiles(
        string Path = DocumentRepository.ROOT,
        bool IncludeSystem = true,
        bool IncludeHidden = false)
    {
        Path = Path.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
        // A folder given by its full path under the data folder (a room's sandbox) is taken in the map's form.
        Path = Path.Replace(AppUtils.GetAppDataPath().Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar), $"{System.IO.Path.DirectorySeparatorChar}");
        // Example: "/Docs/a.pdf" becomes "", "Docs", "a.pdf"; "a.pdf" is kept as the file name and
        // the segments end with "" so the lookup stops at "Docs".
        var pathSegments = Path.Split(System.IO.Path.DirectorySeparatorChar);
        var fileName = pathSegments.Last();
        if (!string.IsNullOrEmpty(fileName)) pathSegments[pathSegments.Length - 1] = string.Empty;
        var directoryMap = GetDirectoryMapFromPath(pathSegments, _instanceData.DocumentRepositoryMap);

        // A missing folder or an unbuilt tree gives an empty result rather than null.
        if (directoryMap == null)
            return Enumerable.Empty<FileMap>();

        return fileName == string.Empty ?
            GetAllFilesInDirectoryInternal(directoryMap, IncludeSystem, IncludeHidden) :
            directoryMap.Files.Where(f => f.Name == fileName);
    }

    /// <summary>
    /// Collection names are file hashes; identical files in two places give the same hash twice.
    /// </summary>
    public IEnumerable<string> GetAllCollections(string Path = DocumentRepository.ROOT)
    {
        return GetAllFiles(Path).Select(f => f.Hash);
    }

    /// <summary>
    /// Hidden repositories and their contents are left out, system ones are kept.
    /// </summary>
    public IEnumerable<string> GetAllPaths()
    {
        return GetAllPathsInternal(ROOT, _instanceData.DocumentRepositoryMap);
    }

    public async Task UpdateAsync()
    {

        if (disposedValue) throw new ObjectDisposedException(nameof(DocumentRepository));

        // A zero timeout makes this a try-lock: a second caller only sets the flag and returns
        // without waiting for the running rebuild.
        if (!await _updateMapLock.WaitAsync(0))
        {
            var message = "map update already in progress, deferring update";
            AnotarLogger.Info(message);
            _mapUpdateNeeded = true;
            return;
        }

        try
        {
            do
            {
                // Cleared at the start of each pass so that any request arriving during the pass
                // causes another pass.
                _mapUpdateNeeded = false;

                var message = $"updating document repository map";
                AnotarLogger.Info(message);

                var data = _instanceData;
                // The old tree is passed in so unchanged files keep their hash, and readers keep
                // seeing the old tree until the new one is complete.
                var map = await UpdateMapAsync(string.Empty, _instanceData.DocumentRepositoryMap);
                data.DocumentRepositoryMap = map;

                // The visible pass skips system repositories. Files it processes successfully then
                // have both an index file and a media record, so the silent pass after it picks up
                // the system files. That silent pass also retries any file that failed in the
                // visible pass.
                var workload = TaskWorkload.Create(
                    "Knowledge base update:",
                    UpdateWithProgressAsync);

                _workExecutor.Add(workload);
                await workload.Task;

                await UpdateSilentlyAsync();

            } while (_mapUpdateNeeded);
        }
        catch (Exception e) when (e is RealmWrapperException or IOException or UnauthorizedAccessException)
        {
            var message = $"failed to update document repository map: reason='{ e.Message }'";
            AnotarLogger.Warn(message);
        }
        finally
        {
            _updateMapLock.Release();
        }
    }

    public async Task<bool> AddRepositoryAsync(RepositoryDefition Repository, bool UpdateMap = true)
    {
        lock (_fileSystemWatchers)
        {
            // Separators are normalised and a trailing one is removed before the duplicate check,
            // so "C:/Docs/" and "C:\Docs" count as the same path.
            var path = Repository.Path.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar);
            path = path.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            var message = $"adding document repository: name='{ Repository.Name }', path='{ path }'";
            AnotarLogger.Info(message);

            // Both duplicate checks run before a watcher is created, so a rejected repository
            // leaves nothing behind.
            if (_fileSystemWatchers.ContainsKey(Repository.Name)) return false;
            if (_fileSystemWatchers.Values.Any(r => r.Path == path)) return false;

            var fileSystemWatcher = new FileSystemWatcherEx(path);
            fileSystemWatcher.Created += OnFileSystemChanged;
            fileSystemWatcher.Deleted += OnFileSystemChanged;
            fileSystemWatcher.Renamed += OnFileSystemChanged;
            fileSystemWatcher.Changed += OnFileSystemChanged;
            fileSystemWatcher.EnableRaisingEvents = true;
            _fileSystemWatchers.Add(Repository.Name, fileSystemWatcher);

            if (Repository.IsHidden) _hiddenRepositories.Add(Repository.Name);
            if (Repository.IsSystem) _systemRepositories.Add(Repository.Name);
        }

        // The rebuild runs after the lock is released, since an await cannot occur inside a lock
        // block.
        if (UpdateMap) await UpdateAsync();

        return true;
    }

    /// <summary>
    /// The entry is taken out under the lock and the watcher is unhooked and disposed outside it.
    /// The repository's index files stay in the store until CleanupMemoryCollections runs after a
    /// rebuild.
    /// </summary>
    public async Task<bool> RemoveRepositoryAsync(string Name, bool UpdateMap = true)
    {
        FileSystemWatcherEx p;
        lock (_fileSystemWatchers)
        {
            var message = $"removing document repository: name='{ Name }'";
            AnotarLogger.Info(message);

            if (!_fileSystemWatchers.ContainsKey(Name)) return false;

            p = _fileSystemWatchers[Name];
            _fileSystemWatchers.Remove(Name);
        }
        p.Created -= OnFileSystemChanged;
        p.Deleted -= OnFileSystemChanged;
        p.Renamed -= OnFileSystemChanged;
        p.Changed -= OnFileSystemChanged;
        p.Dispose();

        _hiddenRepositories.Remove(Name);
        _systemRepositories.Remove(Name);

        if (UpdateMap) await UpdateAsync();

        return true;
    }

    /// <summary>
    /// Returns the number of files deleted from the store. Run it only once the tree is built: with
    /// no tree, no hash is known and every file in the store is deleted.
    /// </summary>
    public int CleanupMemoryCollections()
    {
        string message;
        {
            message = $"cleaning up memory collections";
            AnotarLogger.Info(message);
        }

        // Hidden repositories are counted too, so their index files are kept.
        var knownHashes = GetAllFiles(IncludeHidden: true).Select(f => f.Hash);
        // Any store entry not named exactly "<known hash>.bsm1" is deleted, whatever its type.
        var unknownHashes = Directory
            .GetFiles(_memoryStorePath)
            .Select(f => Path.GetFileName(f))
            .Except(knownHashes.Select(h => h + ".bsm1"));
        var deletedCount = 0;
        foreach (var hash in unknownHashes)
        {
            {
                message = $"deleting memory collection: '{ hash }'";
                AnotarLogger.Info(message);
            }

            File.Delete(Path.Combine(_memoryStorePath, hash));
            deletedCount++;
        }

        return deletedCount;
    }

    /// <summary>
    /// Runs on the watcher's thread; the subject's throttle moves the work to the main thread
    /// scheduler.
    /// </summary>
    private void OnFileSystemChanged(object sender, FileSystemEventArgs e)
    {
        _onFileSystemChanged.OnNext(e);
    }

    /// <summary>
    /// Walks one segment per level: the first segment must equal this node's name. When exactly two
    /// segments remain and the last is empty, this node is the target; otherwise each child is
    /// tried with the rest. An empty sequence, or a lone "" segment as from an empty path, ends in
    /// null.
    /// </summary>
    private DirectoryMap? GetDirectoryMapFromPath(IEnumerable<string> DirectoryPath, DirectoryMap? DirectoryMap)
    {
        var name = DirectoryPath.FirstOrDefault();
        if (name == null) return null;

        if (DirectoryMap == null) return null;
        if (DirectoryMap.Name != name) return null;

        if (DirectoryPath.Count() == 2 && DirectoryPath.Last() == string.Empty)
            return DirectoryMap;

        foreach (var childDirectoryMap in DirectoryMap.Directories)
        {
            var map = GetDirectoryMapFromPath(DirectoryPath.Skip(1), childDirectoryMap);
            if (map != null) return map;
        }

        return null;
    }

    /// <summary>
    /// Lazy and depth-first, yielding this node's files before its subfolders'. The flags are
    /// checked only on subfolders, so the starting folder's own files are returned even if it is
    /// hidden.
    /// </summary>
    private IEnumerable<FileMap> GetAllFilesInDirectoryInternal(
        DirectoryMap DirectoryMap,
        bool IncludeSystem,
        bool IncludeHidden)
    {
        foreach (var file in DirectoryMap.Files)
            yield return file;

        foreach (var directory in DirectoryMap.Directories)
        {
            if (!IncludeHidden && directory.IsHidden) continue;
            if (!IncludeSystem && directory.IsSystem) continue;

            foreach (var file in GetAllFilesInDirectoryInternal(directory, IncludeSystem, IncludeHidden))
                yield return file;
        }
    }

    /// <summary>
    /// Example: a root holding repository "Docs" with a.pdf gives "/", "/Docs/" and "/Docs/a.pdf";
    /// folder paths end in '/'.
    /// </summary>
    private IEnumerable<string> GetAllPathsInternal(
        string Path,
        DirectoryMap DirectoryMap)
    {
        var res = new List<string>() { Path };
        foreach (var file in DirectoryMap.Files)
        {
            var filepath = Path + file.Name;
            res.Add(filepath);
        }
        foreach (var directory in DirectoryMap.Directories.Where(x => !x.IsHidden))
        {
            var directorypath = Path + directory.Name + '/';
            res.AddRange(GetAllPathsInternal(directorypath, directory));
        }

        return res;
    }

    /// <summary>
    /// An empty name means the root: one child is built per repository, named by its key. Any other
    /// call scans the folder at DirectoryPath, matching against the old node to reuse entries.
    /// Path.GetFileName of an empty string is empty, so UpdateAsync's string.Empty selects the
    /// root.
    /// </summary>
    private async Task<DirectoryMap> UpdateMapAsync(string? DirectoryPath, DirectoryMap? DirectoryMap, string? DirectoryName = null)
    {
        var map = new DirectoryMap { Name = DirectoryName ?? Path.GetFileName(DirectoryPath) ?? string.Empty };

        if (map.Name == string.Empty)
        {
            // A snapshot, so a repository added or removed during the awaits below cannot break
            // the loop.
            foreach (var fileSystemWatcher in _fileSystemWatchers.ToArray())
            {
                var childDirectoryMap = DirectoryMap?.Directories.FirstOrDefault(d => d.Name == fileSystemWatcher.Key);
                var directoryMap = await UpdateMapAsync(fileSystemWatcher.Value.Path, childDirectoryMap, fileSystemWatcher.Key);
                // Flags are set only on top-level nodes; the file queries prune there, which
                // covers a repository's whole subtree.
                directoryMap.IsHidden = _hiddenRepositories.Contains(directoryMap.Name);
                directoryMap.IsSystem = _systemRepositories.Contains(directoryMap.Name);
                map.Directories.AddLast(directoryMap);
            }

            return map;
        }

        // Beyond the hidden and system attributes skipped by the enumeration options, a file must
        // have a supported extension, compared in lower case. Excluded names, names starting with
        // "." and ignore-listed paths are dropped.
        foreach (var file in Directory
            .GetFiles(DirectoryPath, "*", _enumerationOptions)
            .Where(f => !ExcludedFiles.Contains(Path.GetFileName(f)))
            .Where(f => MediaTranscriber.SupportedExtensions.Contains(System.IO.Path.GetExtension(f).ToLower()))
            .Where(p => !Path.GetFileName(p).StartsWith("."))
            .Where(p => !FileHelper.IsOnIgnoreList(p)))
        {
            var fileInfo = new FileInfo(file);
            // Empty files are never hashed, listed or indexed.
            if (fileInfo.Length == 0) continue;

            // An existing entry is reused, keeping its hash, only when name and size match and the
            // stored modification time is within one second of the file's; otherwise the file is
            // hashed again.
            var f = DirectoryMap?.Files.FirstOrDefault(f =>
                f.Name == fileInfo.Name &&
                (ulong)f.Size == (ulong)fileInfo.Length &&
                (f.Modification - fileInfo.LastWriteTime.ToUniversalTime()).Duration() < TimeSpan.FromSeconds(1));

            if (f == null)
            {
                // The file may still be being written, so this waits for it to unlock, and the
                // info is read again afterwards since size and time may have changed.
                await AppUtils.WaitForFileUnlockAsync(file, 1000);

                fileInfo = new(file);
                var fileMap = new FileMap
                {
                    Name = fileInfo.Name,
                    FullName = fileInfo.FullName,
                    Modification = fileInfo.LastWriteTime.ToUniversalTime(),
                    Size = (ulong)fileInfo.Length,
                    Hash = FileHelper.ComputeHash(file)
                };

                {
                    var message = $"new file added to document repository: path='{ file }', hash='{ fileMap.Hash }'";
                    AnotarLogger.Debug(message);
                }

                map.Files.AddLast(fileMap);
                continue;
            }

            {
                var message = $"file already exists in document repository: path='{ file }', hash='{ f.Hash }'";
                AnotarLogger.Trace(message);
            }

            // The old entry object is kept as a whole, including its FullName and hash.
            map.Files.AddLast(f);
        }

        foreach (var subDirectoryPath in Directory
            .GetDirectories(DirectoryPath, "*", _enumerationOptions)
            .Where(p => !Path.GetFileName(p).StartsWith("."))
            .Where(p => !FileHelper.IsOnIgnoreList(p)))
        {
            var directoryInfo = new DirectoryInfo(subDirectoryPath);
            // Old subfolder nodes are matched by name only, so a renamed folder is rebuilt and its
            // files hashed again.
            var directory = DirectoryMap?.Directories.FirstOrDefault(d => d.Name == directoryInfo.Name);
            var directoryMap = await UpdateMapAsync(subDirectoryPath, directory);
            map.Directories.AddLast(directoryMap);
        }

        return map;
    }

    /// <summary>
    /// Selects every file, hidden ones included, that lacks either its store file or its media
    /// record. Each one is transcribed, summarised, indexed into the generation folder, moved into
    /// the store, and its media record is saved. Each stage is a third of that file's share of
    /// progress. With 4 files and processedFiles at 1, progress is 0.333 after transcription and
    /// 0.417 after summarising; indexing at half gives 0.458.
    /// </summary>
    private async Task UpdateMemoryCollectionsAsync(
        bool IncludeSystem,
        IProgress<float>? Progress,
        IProgress<string>? Status)
    {
        // Materialised first so the selection is fixed before any file is processed.
        var files = GetAllFiles(ROOT, IncludeSystem, true)
            .Where(f =>
                !File.Exists(Path.Combine(_memoryStorePath, f.Hash + ".bsm1")) ||
                _realmWrapper.FindMedia(f.Hash) == null)
            .ToList();

        // With no files the loop never runs, so the zero count is never divided by.
        var fileCount = files.Count();
        var processedFiles = 0;
        foreach (var file in files)
        {
            var simpleFilePath = SimplifyPath(file.FullName);

            string message;
            Status?.Report("Processing file '" + simpleFilePath + "'.");

            var fileTempMemoryPath = Path.Combine(_memoryGenerationPath, file.Hash + ".bsm1");
            var fileFinalMemoryPath = Path.Combine(_memoryStorePath, file.Hash + ".bsm1");

            try
            {
                Status?.Report("Extracting knowledge from file '" + simpleFilePath + "'.");

                var media = await _mediaTranscriber.TranscribeAsync(file.FullName, file.Hash);

                Progress?.Report((processedFiles + (1.0f / 3.0f)) / fileCount);

                Status?.Report("Consolidating knowledge from file '" + simpleFilePath + "'.");

                await _mediaSummarizer.SummarizeAsync(media);

                Progress?.Report((processedFiles + (2.0f / 3.0f)) / fileCount);

                Status?.Report("Indexing knowledge from file '" + simpleFilePath + "'.");

                await _semanticMediaIndexer.CreateMemoryCollectionAsync(
                    media,
                    fileTempMemoryPath,
                    new Progress<float>(p => Progress?.Report((processedFiles + ((1.0f / 3.0f) * 2.0f) + (p / 3.0f)) / fileCount)));

                // File.Move does not overwrite here, so a stale store file is removed first.
                if (File.Exists(fileFinalMemoryPath)) File.Delete(fileFinalMemoryPath);
                File.Move(fileTempMemoryPath, fileFinalMemoryPath);

                // Saved last; if any earlier step fails, the file still lacks its record or index
                // and is selected again by the next pass.
                _realmWrapper.Write(realm => realm.Add(media, update: true));

            }
            catch (HttpOperationException e)
            {
                message = $"failed to process file '{ file.FullName }'";
                AnotarLogger.ErrorException(message, e);

                // Only the visible pass passes reporters, so the silent pass logs failures without
                // showing them.
                if (Progress != null || Status != null)
                    _infoDisplay.DisplayInformation(
                        "The remote AI service failed to respond, the file will be processed again later.",
                        $"Failed to process file '{ file.FullName }':",
                        InfoSeverity.Warning);
            }
            catch (Exception e)
            {
                message = $"failed to process file '{ file.FullName }'";
                AnotarLogger.ErrorException(message, e);

                if (Progress != null || Status != null)
                    _infoDisplay.DisplayInformation(
                        "Please check that the file is valid and that it is not locked by another process.",
                        $"Failed to process file '{ file.FullName }':",
                        InfoSeverity.Error);
            }

            // Counted whether or not processing succeeded, so progress still advances past a
            // failed file.
            processedFiles++;
        }
    }

    private async Task UpdateSilentlyAsync()
    {
        if (disposedValue) throw new ObjectDisposedException(nameof(DocumentRepository));

        {
            var message = $"updating system memory collections";
            AnotarLogger.Info(message);
        }

        // Includes system repositories and passes no reporters, so nothing is shown to the user.
        await UpdateMemoryCollectionsAsync(true, null, null);
    }

    private async Task UpdateWithProgressAsync(IProgress<float>? Progress, IProgress<string>? Status)
    {
        if (disposedValue) throw new ObjectDisposedException(nameof(DocumentRepository));

        {
            var message = $"updating user memory collections";
            AnotarLogger.Info(message);
        }

        Status?.Report("Checking for new documents.");

        // System repositories are skipped here and left to the silent pass.
        await UpdateMemoryCollectionsAsync(false, Progress, Status);

        // Reported even when files failed, so the workload always ends at full progress.
        Progress?.Report(1.0f);
    }

    /// <summary>
    /// Example: for repository "Docs" at "C:\Data\Docs", "C:\Data\Docs\x\a.pdf" becomes
    /// "\Docs\x\a.pdf". The prefix test is case-sensitive and the first matching repository wins.
    /// Hidden repositories are not considered, so their files show only the file name.
    /// </summary>
    private string SimplifyPath(string path)
    {
        var nameAndPaths = _fileSystemWatchers
                .Where(kv => !_hiddenRepositories.Contains(kv.Key))
                .Select(kv => new KeyValuePair<string, string>(kv.Key, kv.Value.Path))
                .ToList();

        foreach (var nameAndRepathKvp in nameAndPaths)
        {
            if (path.StartsWith(nameAndRepathKvp.Value))
            {
                return path.Replace(nameAndRepathKvp.Value, @"\" + nameAndRepathKvp.Key);
            }
        }

        return Path.GetFileName(path);
    }

    #region IDisposable
    /// <summary>
    /// Checked by UpdateAsync and both update passes, which throw ObjectDisposedException once set.
    /// </summary>
    private bool disposedValue;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // A throttled update still pending is dropped with the subscription.
                _onFileSystemChangedSubscription.Dispose();
                // Keys are copied because removal changes the dictionary. Wait() returns at once
                // since no rebuild is requested, so nothing awaits.
                foreach (var repository in _fileSystemWatchers.Keys.ToArray())
                    RemoveRepositoryAsync(repository, false).Wait();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
