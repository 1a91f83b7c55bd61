// Schema types of the instance files (<app>.data, <app>.conf), written as the Bond schema
// compiler would generate them. Field ids must never be reused or changed, only added.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Bond;

namespace Evtanix.DesktopAssistant.Bond;

public enum VisualTheme { Auto, Light, Dark }

public enum LogLevel { Trace, Debug, Info, Warn, Error, Fatal, Off }

/// <summary>Drive letter for the sandboxed file system; C and D are left out.</summary>
public enum MappedDrive { None, A, B, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

[Schema]
public class FileMap
{
    [Id(0)] public string Name { get; set; } = "";
    [Id(1)] public string FullName { get; set; } = "";
    /// <summary>Last write time, UTC.</summary>
    [Id(2)] public DateTime Modification { get; set; }
    [Id(3)] public ulong Size { get; set; }
    /// <summary>SHA-256 of the content, lowercase hex.</summary>
    [Id(4)] public string Hash { get; set; } = "";
}

[Schema]
public class DirectoryMap
{
    [Id(0)] public string Name { get; set; } = "";
    [Id(1)] public bool IsHidden { get; set; }
    [Id(2)] public bool IsSystem { get; set; }
    [Id(3)] public LinkedList<FileMap> Files { get; set; } = new();
    [Id(4)] public LinkedList<DirectoryMap> Directories { get; set; } = new();
}

[Schema]
public class InstanceData
{
    /// <summary>Install day as days since the epoch; 0 means not set yet.</summary>
    [Id(0)] public int Installed { get; set; }
    [Id(1)] public string Instance { get; set; } = "";
    [Id(2)] public ArraySegment<byte> AuthenticationToken { get; set; } = new(Array.Empty<byte>());
    [Id(3)] public DirectoryMap DocumentRepositoryMap { get; set; } = new();
}

/// <summary>Raises PropertyChanged from every setter that goes through Set, so the settings screen can observe it.</summary>
public abstract class NotifyingSettings : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

[Schema]
public class ExternalModel : NotifyingSettings
{
    string _name = "";
    int _maxTokens;
    int _maxCompletionTokens;
    bool _supportsFunctionCall;

    [Id(0)] public string Name { get => _name; set => Set(ref _name, value); }
    [Id(1)] public int MaxTokens { get => _maxTokens; set => Set(ref _maxTokens, value); }
    [Id(2)] public int MaxCompletionTokens { get => _maxCompletionTokens; set => Set(ref _maxCompletionTokens, value); }
    [Id(3)] public bool SupportsFunctionCall { get => _supportsFunctionCall; set => Set(ref _supportsFunctionCall, value); }
}

[Schema]
public class ExternalModelProvider : NotifyingSettings
{
    string _name = "";
    string _url = "";
    string _apiKey = "";
    ObservableCollection<ExternalModel> _models = new();

    [Id(0)] public string Name { get => _name; set => Set(ref _name, value); }
    [Id(1)] public string Url { get => _url; set => Set(ref _url, value); }
    [Id(2)] public string ApiKey { get => _apiKey; set => Set(ref _apiKey, value); }
    [Id(3)] public ObservableCollection<ExternalModel> Models { get => _models; set => Set(ref _models, value); }
}

/// <summary>User settings; every setter raises PropertyChanged so the settings screen can observe them.</summary>
[Schema]
public class InstanceConfiguration : NotifyingSettings
{
    VisualTheme _visualTheme = VisualTheme.Auto;
    bool _transparentBackground = true;
    LogLevel _logLevel = LogLevel.Info;
    bool _autoUpdate = true;
    bool _isOllamaEnabled;
    string _ollamaServerUrl = "http://localhost:11434";
    MappedDrive _mappedDrive = MappedDrive.None;
    ObservableCollection<ExternalModelProvider> _externalModelProviders = new();

    [Id(0)] public VisualTheme VisualTheme { get => _visualTheme; set => Set(ref _visualTheme, value); }
    [Id(1)] public bool TransparentBackground { get => _transparentBackground; set => Set(ref _transparentBackground, value); }
    [Id(2)] public LogLevel LogLevel { get => _logLevel; set => Set(ref _logLevel, value); }
    [Id(3)] public bool AutoUpdate { get => _autoUpdate; set => Set(ref _autoUpdate, value); }
    [Id(4)] public bool IsOllamaEnabled { get => _isOllamaEnabled; set => Set(ref _isOllamaEnabled, value); }
    [Id(5)] public string OllamaServerUrl { get => _ollamaServerUrl; set => Set(ref _ollamaServerUrl, value); }
    [Id(6)] public MappedDrive MappedDrive { get => _mappedDrive; set => Set(ref _mappedDrive, value); }
    [Id(7)] public ObservableCollection<ExternalModelProvider> ExternalModelProviders { get => _externalModelProviders; set => Set(ref _externalModelProviders, value); }
}
