/*
 * Lists CurrentPath in a ListView, rebuilt by Refresh when CurrentPath changes, on load, and on
 * watcher events. Setting RootPath moves CurrentPath to it, and opening an entry only sets
 * CurrentPath, leaving the listing to that property's callback. The public drag handlers are not
 * subscribed here, so the host wires them.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Controls;

/// <summary>
/// Lists the folders and files of CurrentPath, never above RootPath; a double tap opens a folder
/// (or ".." its parent), and files dropped on the host are copied into CurrentPath.
/// </summary>
public sealed partial class FileExplorer : UserControl
{
    private readonly ListView _entries = new() { SelectionMode = ListViewSelectionMode.Single };
    /// <summary>
    /// One watcher at most, on the listed folder; null while unloaded.
    /// </summary>
    private FileSystemWatcher? _watcher;

    public FileExplorer()
    {
        _entries.DoubleTapped += (sender, e) => Open(_entries.SelectedItem as string);
        Content = _entries;
        // Lists CurrentPath when shown, and again whenever an entry appears, goes or is renamed there while shown.
        Loaded += (sender, e) => Refresh();
        // Disposing the watcher stops events from refreshing a control that is no longer shown.
        Unloaded += (sender, e) => Watch(null);
    }

    public string RootPath
    {
        get => (string)GetValue(RootPathProperty);
        set => SetValue(RootPathProperty, value);
    }

    public static readonly DependencyProperty RootPathProperty =
        DependencyProperty.Register(nameof(RootPath), typeof(string), typeof(FileExplorer), new PropertyMetadata(null, (d, e) => ((FileExplorer)d).CurrentPath = (string)e.NewValue));

    public string CurrentPath
    {
        get => (string)GetValue(CurrentPathProperty);
        set => SetValue(CurrentPathProperty, value);
    }

    public static readonly DependencyProperty CurrentPathProperty =
        DependencyProperty.Register(nameof(CurrentPath), typeof(string), typeof(FileExplorer), new PropertyMetadata(null, (d, e) => ((FileExplorer)d).Refresh()));

    /// <summary>
    /// Folders get a trailing separator, which sets them apart from files, and they come first,
    /// after ".." except at the root; a missing CurrentPath gives an empty list.
    /// </summary>
    public void Refresh()
    {
        List<string> entries = new();
        if (!string.IsNullOrEmpty(CurrentPath) && Directory.Exists(CurrentPath))
        {
            if (!IsRoot(CurrentPath))
            {
                entries.Add("..");
            }
            entries.AddRange(Directory.GetDirectories(CurrentPath).Select(d => Path.GetFileName(d) + Path.DirectorySeparatorChar));
            entries.AddRange(Directory.GetFiles(CurrentPath).Select(Path.GetFileName));
        }
        _entries.ItemsSource = entries;
        // No watcher starts before loading; Loaded calls Refresh again and starts it then.
        Watch(IsLoaded && Directory.Exists(CurrentPath) ? CurrentPath : null);
    }

    private void Watch(string? path)
    {
        // Refreshes caused by the watcher's own events pass the same path, so the watcher is kept;
        // two nulls also match.
        if (_watcher?.Path == path)
        {
            return;
        }
        _watcher?.Dispose();
        _watcher = null;
        if (path == null)
        {
            return;
        }
        _watcher = new FileSystemWatcher(path);
        _watcher.Created += OnEntriesChanged;
        _watcher.Deleted += OnEntriesChanged;
        _watcher.Renamed += OnEntriesChanged;
        // Raising only once handled, so that no change in between is lost.
        _watcher.EnableRaisingEvents = true;
    }

    /// <summary>
    /// The watcher raises its events on a background thread, so Refresh is queued to the UI thread
    /// that owns the list.
    /// </summary>
    private void OnEntriesChanged(object sender, FileSystemEventArgs e) => DispatcherQueue.TryEnqueue(Refresh);

    /// <summary>
    /// An empty RootPath makes every folder the root; full paths without a trailing separator are
    /// compared, so "/data/" matches "/data".
    /// </summary>
    private bool IsRoot(string path)
        => string.IsNullOrEmpty(RootPath) || Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) == Path.GetFullPath(RootPath).TrimEnd(Path.DirectorySeparatorChar);

    private void Open(string? entry)
    {
        if (entry == null)
        {
            return;
        }
        // The trailing separator is trimmed first, or GetDirectoryName would return the same
        // folder: "/data/a/" becomes "/data/a", then "/data".
        string path = entry == ".." ? Path.GetDirectoryName(CurrentPath.TrimEnd(Path.DirectorySeparatorChar))! : Path.Combine(CurrentPath, entry);
        if (Directory.Exists(path))
        {
            CurrentPath = path;
        }
    }

    public void OnDragOver(object sender, DragEventArgs e)
    {
        e.AcceptedOperation = e.DataView.Contains(StandardDataFormats.StorageItems) && Directory.Exists(CurrentPath) ? DataPackageOperation.Copy : DataPackageOperation.None;
    }

    public async void OnDrop(object sender, DragEventArgs e)
    {
        if (!e.DataView.Contains(StandardDataFormats.StorageItems) || !Directory.Exists(CurrentPath))
        {
            return;
        }
        foreach (IStorageItem item in await e.DataView.GetStorageItemsAsync())
        {
            if (item is StorageFile file)
            {
                // Only files are copied, and one of the same name is overwritten; dropped folders
                // are skipped.
                File.Copy(file.Path, Path.Combine(CurrentPath, file.Name), true);
            }
        }
        Refresh();
    }
}
