using MongoDB.Bson;

namespace Evtanix.DesktopAssistant.Client;

/// <summary>
/// Where the program keeps its files. Every folder path ends with a directory separator, so
/// callers can append file names to it.
/// </summary>
public static class AppUtils
{
	private const string APP_NAME = "EvtanixDesktopAssistant";

	private static string Folder(string Path, bool CreateIfNotExists)
	{
		Path = System.IO.Path.TrimEndingDirectorySeparator(Path) + System.IO.Path.DirectorySeparatorChar;
		if (CreateIfNotExists) Directory.CreateDirectory(Path);
		return Path;
	}

	/// <summary>
	/// The user's data folder; the environment variable EVTANIX_APPDATA puts it elsewhere.
	/// </summary>
	public static string GetAppDataPath(bool CreateIfNotExists = false) => Folder(
		Environment.GetEnvironmentVariable("EVTANIX_APPDATA") is { Length: > 0 } path ? path
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), APP_NAME),
		CreateIfNotExists);

	public static string GetRealmPath(bool CreateIfNotExists = false) => GetAppDataPath(CreateIfNotExists) + APP_NAME + ".realm";
	public static string GetAvatarsPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "Avatars", CreateIfNotExists);
	public static string GetContextPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "Context", CreateIfNotExists);
	public static string GetDocumentsPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "Documents", CreateIfNotExists);
	public static string GetEventsPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "Events", CreateIfNotExists);
	public static string GetHooksPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "Hooks", CreateIfNotExists);
	public static string GetLogsPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "logs", CreateIfNotExists);
	public static string GetMemoryGenerationPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + Path.Combine("Memory", "Generation"), CreateIfNotExists);
	public static string GetMemoryStorePath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + Path.Combine("Memory", "Store"), CreateIfNotExists);
	public static string GetOpenAiPluginsPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "OpenAiPlugins", CreateIfNotExists);
	public static string GetThirdPartyPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "ThirdParty", CreateIfNotExists);
	public static string GetToolsPath(bool CreateIfNotExists = false) => Folder(GetAppDataPath() + "Tools", CreateIfNotExists);

	/// <summary>
	/// Custom tools live in Tools/Custom; with backwards compatibility, an older CustomTools folder
	/// is used while it exists. The folder is created.
	/// </summary>
	public static string GetCustomToolsPath(bool useBackwardsPathCompatibility = false)
		=> useBackwardsPathCompatibility && Directory.Exists(GetAppDataPath() + "CustomTools")
			? Folder(GetAppDataPath() + "CustomTools", false)
			: Folder(GetToolsPath() + "Custom", true);

	/// <summary>
	/// The sandbox of a chat room, or the root of all sandboxes for an empty id. A room whose
	/// sandbox was moved has a link there; fullPath gives the folder it points to.
	/// </summary>
	public static string GetSandboxedFileSystemPath(string chatroomId = "", bool createIfNotExists = true, bool fullPath = true)
	{
		var path = Folder(Path.Combine(GetAppDataPath() + "SandboxedFileSystem", chatroomId), createIfNotExists);
		if (fullPath && chatroomId != "" && new DirectoryInfo(Path.TrimEndingDirectorySeparator(path)).LinkTarget is { } target)
			return Folder(Path.GetFullPath(target, Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(path))!), false);
		return path;
	}

	public static string GetTempPath() => Folder(Path.Combine(Path.GetTempPath(), APP_NAME), true);

	public static string GetAssetsPath() => Folder(Path.Combine(AppContext.BaseDirectory, "Assets"), false);
	public static string GetAvatarsAssetsPath() => Folder(GetAssetsPath() + "Avatars", false);
	public static string GetContextAssetsPath() => Folder(GetAssetsPath() + "Context", false);
	public static string GetCustomToolsAssetsPath() => Folder(GetAssetsPath() + "CustomTools", false);
	public static string GetDocumentsAssetsPath() => Folder(GetAssetsPath() + "Documents", false);
	public static string GetOpenAiPluginsAssetsPath() => Folder(GetAssetsPath() + "OpenAiPlugins", false);
	public static string GetReadmeFilesAssetsPath() => Folder(GetAssetsPath() + "Readme", false);
	public static string GetSoundsAssetsPath() => Folder(GetAssetsPath() + "Sounds", false);
	public static string GetThirdPartyAssetsPath() => Folder(GetAssetsPath() + "ThirdParty", false);

	public static int DaysSinceEpoch(DateTime Date) => (int)(Date - DateTime.UnixEpoch).TotalDays;

	/// <summary>
	/// The avatar picture of an agent or user as an address; the avatar folder without one.
	/// </summary>
	public static Uri GetOnlineAvatarUrl(ObjectId? AvatarId) => new(GetAvatarsPath() + AvatarId);

	/// <summary>
	/// Waits until the file can be opened for writing, at most Timeout milliseconds.
	/// </summary>
	public static async Task<bool> WaitForFileUnlockAsync(string FilePath, int Timeout)
	{
		var end = DateTime.UtcNow.AddMilliseconds(Timeout);
		while (true)
		{
			try
			{
				using (File.Open(FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) return true;
			}
			catch (IOException) when (DateTime.UtcNow < end)
			{
				await Task.Delay(50);
			}
			catch (IOException)
			{
				return false;
			}
		}
	}
}
