/*
 * Turns JSON files dropped into the events directory into events on the EventBroker. The
 * constructor first handles files already there, oldest creation time first, then starts a watcher
 * that handles each newly created file. Each .json file is waited on until fully written, read,
 * checked for size and required fields, and passed to the broker with its creation time. The file
 * is deleted whether or not that succeeded, and disposing stops the watcher.
 */
using NLog;

using Evtanix.DesktopAssistant.Core.Helpers;

using Newtonsoft.Json.Linq;

using System.IO;
using Newtonsoft.Json;

namespace Evtanix.DesktopAssistant.Client.Services;

public class CustomEventSource : IDisposable
{
	private readonly EventBroker _eventBroker;

	private readonly FileSystemWatcher _fileSystemWatcher = new(AppUtils.GetEventsPath());

	private bool disposedValue;

	private static readonly Logger AnotarLogger = LogManager.GetCurrentClassLogger();

	public CustomEventSource(EventBroker EventBroker)
	{
		var methodMessage = "initializing custom event source";
		AnotarLogger.Info(methodMessage);

		_eventBroker = EventBroker;

		foreach (var file in Directory.GetFiles(AppUtils.GetEventsPath()).OrderBy(f => File.GetCreationTime(f)))
		{
			ProcessEventFile(file);
		}

		_fileSystemWatcher.Created += OnCreated;
		_fileSystemWatcher.EnableRaisingEvents = true;
	}

	private void OnCreated(object sender, FileSystemEventArgs e)
	{
		ProcessEventFile(e.FullPath);
	}

	private void ProcessEventFile(string FilePath)
	{
		// Files with other extensions return before the try, so they are neither read nor deleted.
		if (Path.GetExtension(FilePath).ToLower() is not ".json") return;

		var fileContent = "";

		try
		{
			// Spins until an exclusive open succeeds, so a file still being written is not read
			// half-done; this never gives up if the file stays locked. Where that open does not hold
			// off a writer (Linux), it also waits until the length stops changing (a second at most
			// for a file that stays empty).
			long length = -1;
			for (var tries = 0; ; tries++)
			{
				try
				{
					using (var file = File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.None))
					{
						// For a 200-byte file, the first pass records 200 (length was -1) and the
						// next pass, 100 ms later, matches and breaks.
						if (file.Length == length && (length > 0 || tries >= 10))
							break;
						length = file.Length;
					}
				}
				catch (IOException) when (File.Exists(FilePath))
				{
					// The when filter lets an IOException escape once the file is gone, which ends
					// the wait through the outer catch.
					var methodMessage = $"waiting for custom event file '{FilePath}' to be fully written";
					AnotarLogger.Trace(methodMessage);
				}
				Thread.Sleep(100);
			}

			// Taken before reading; the UTC DateTime converts to an offset of zero and becomes the
			// event time.
			var creationTime = (DateTimeOffset)File.GetCreationTimeUtc(FilePath);

			fileContent = File.ReadAllText(FilePath);

			if (fileContent.Length > 1024)
				throw new Exception("Custom event file is too big");

			var json = JObject.Parse(fileContent);

			// A missing field throws into the catch below, so the failure is logged and the file
			// is still deleted.
			var subject = json["subject"]?.ToString() ?? throw new Exception("Missing 'subject' field");
			var displayName = json["displayName"]?.ToString() ?? throw new Exception("Missing 'displayName' field");
			var message = json["message"]?.ToString() ?? throw new Exception("Missing 'message' field");

			var data = "";

			// An explicit JSON null is a token, not a C# null, so it renders as "null"; an absent
			// field leaves data empty.
			if (json["data"] is not null)
			{
				data = json["data"].ToString(Formatting.Indented);
			}

			_eventBroker.AddEvent(this, creationTime, subject, displayName, message, data);
		}
		catch (Exception EventIssue)
		{
			var methodMessage = $"failed to process custom event file '{FilePath}': reason='{EventIssue.Message}'";
			AnotarLogger.Error(methodMessage);
			methodMessage = $"file content: {fileContent}";
			AnotarLogger.Trace(methodMessage);
		}
		finally
		{
			File.Delete(FilePath);
		}
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!disposedValue)
		{
			if (disposing)
			{
				_fileSystemWatcher.Dispose();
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
