/*
 * Serves files and folders under the application's context directory as context subjects, and
 * registers itself with the aggregator when constructed. Subjects come from .json file names
 * without extension, other file names minus a trailing .txt (readme.txt excluded), and subfolder
 * names, all read from disk on every access. GetContext maps a subject back to a path, turns that
 * path into an object (parsed JSON, quoted text, or a dictionary for a folder) and serializes it
 * indented.
 */
using System.IO;
using System.Dynamic;
using NLog;
using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Client.Services;

public class CustomContextProvider : IContextProvider
{
	private static readonly Logger AnotarLogger = LogManager.GetCurrentClassLogger();

	public CustomContextProvider(ContextAggregator ContextAggregator)
	{
		ContextAggregator.Register(this);
	}

	public IEnumerable<string> Subjects
	{
		get
		{
			return
				Directory.GetFiles(AppUtils.GetContextPath()).Where(path => Path.GetExtension(path).ToLower() is ".json").Select(
					path => Path.GetFileNameWithoutExtension(path))
				.Concat(
				Directory.GetFiles(AppUtils.GetContextPath()).Where(path => Path.GetExtension(path).ToLower() is not ".json" && Path.GetFileName(path) is not "readme.txt").Select(
					path => Path.GetFileName(path).RemoveIfEndWith(".txt")))
				.Concat(
				Directory.GetDirectories(AppUtils.GetContextPath()).Select(directory => Path.GetFileName(directory)));
		}
	}

	/// <summary>
	/// A subject appearing twice in Subjects is described once.
	/// </summary>
	public IDictionary<string, string> Descriptions
	{
		get
		{
			return Subjects.Distinct().Select(subject => new KeyValuePair<string, string>(subject, "Custom context")).
				ToDictionary(x => x.Key, x => x.Value);
		}
	}

	public string? GetContext(string Subject, ObjectId? ChatRoomId = null)
	{
		var path = GetContextPath(Subject);

		if (path is null) return null;

		// An empty folder gives an empty dictionary, not null, so it still yields context;
		// PathToObject runs twice here, reading the files again.
		if (PathToObject(path) is null) return null;

		var result = JsonHelper.Serialize(PathToObject(path), Formatting.Indented)!;

		// An oversized result throws instead of being cut, and the exception leaves through
		// ContextAggregator.GetContext.
		if (result.Length > 32_768)
			throw new Exception($"Context '{Subject}' is too big");

		return result;
	}

	private static string? GetContextPath(string Subject)
	{
		// The lookup order is .json, then .txt, then the bare name as a file or folder; the
		// subject is appended directly onto GetContextPath's result.
		var contextFilePath = AppUtils.GetContextPath() + Subject + ".json";
		if (File.Exists(contextFilePath)) return contextFilePath;

		contextFilePath = AppUtils.GetContextPath() + Subject + ".txt";
		if (File.Exists(contextFilePath)) return contextFilePath;

		contextFilePath = AppUtils.GetContextPath() + Subject;
		if (File.Exists(contextFilePath) || Directory.Exists(contextFilePath)) return contextFilePath;

		return null;
	}

	private static object? PathToObject(string FullPath)
	{
		Dictionary<string, object> result = new();

		if (File.Exists(FullPath))
		{
			var fileSize = new FileInfo(FullPath).Length;
			// Oversized or empty files give null, which drops them from a folder's dictionary or
			// makes GetContext return null.
			if (fileSize > 32_768)
			{
				var methodMessage = $"File not included in context because it exceeds the maximum size: path='{FullPath}', size='{fileSize}'";
				AnotarLogger.Warn(methodMessage);
				return null;
			}

			var fileContent = File.ReadAllText(FullPath);

			if (string.IsNullOrEmpty(fileContent)) return null;

			// Text content is wrapped in quote marks without any escaping.
			return Path.GetExtension(FullPath).ToLower() is ".json"
				? JsonHelper.Deserialize<object?>(fileContent)
				: $"\"{fileContent}\"" ;
		}
		else if (Directory.Exists(FullPath))
		{
			var directoryName = Path.GetFileName(FullPath);

			var directoryInfo = new DirectoryInfo(FullPath);

			foreach (var file in directoryInfo.GetFiles().Select(file => file.FullName)
				.Concat(directoryInfo.GetDirectories().Select(directory => directory.FullName)))
			{
				var extension = Path.GetExtension(file).ToLower();

				// Entry names drop a .json or .txt extension, so in one folder "a.json", "a.txt"
				// and a subfolder "a" share the key "a". Files are visited before subfolders, and
				// the last entry visited overwrites the rest.
				var variableName = extension is ".json" or ".txt" ? Path.GetFileNameWithoutExtension(file) : Path.GetFileName(file);

				var objectOutput = PathToObject(file);

				if (objectOutput is not null)
					result[variableName] = objectOutput;
			}
		}
		else
		{
			return null;
		}

		return result;
	}
}
