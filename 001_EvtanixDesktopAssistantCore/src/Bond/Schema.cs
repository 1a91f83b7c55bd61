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

/// <summary>Settings the settings screen observes: PropertyChanged.Fody makes every setter raise PropertyChanged.</summary>
public abstract class NotifyingSettings : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
}

[Schema]
public class ExternalModel : NotifyingSettings
{
    [Id(0)] public string Name { get; set; } = "";
    [Id(1)] public int MaxTokens { get; set; }
    [Id(2)] public int MaxCompletionTokens { get; set; }
    [Id(3)] public bool SupportsFunctionCall { get; set; }
}

[Schema]
public class ExternalModelProvider : NotifyingSettings
{
    [Id(0)] public string Name { get; set; } = "";
    [Id(1)] public string Url { get; set; } = "";
    [Id(2)] public string ApiKey { get; set; } = "";
    [Id(3)] public ObservableCollection<ExternalModel> Models { get; set; } = new();
}

/// <summary>User settings; every setter raises PropertyChanged so the settings screen can observe them.</summary>
[Schema]
public class InstanceConfiguration : NotifyingSettings
{
    [Id(0)] public VisualTheme VisualTheme { get; set; } = VisualTheme.Auto;
    [Id(1)] public bool TransparentBackground { get; set; } = true;
    [Id(2)] public LogLevel LogLevel { get; set; } = LogLevel.Info;
    [Id(3)] public bool AutoUpdate { get; set; } = true;
    [Id(4)] public bool IsOllamaEnabled { get; set; }
    [Id(5)] public string OllamaServerUrl { get; set; } = "http://localhost:11434";
    [Id(6)] public MappedDrive MappedDrive { get; set; } = MappedDrive.None;
    [Id(7)] public ObservableCollection<ExternalModelProvider> ExternalModelProviders { get; set; } = new();
}
