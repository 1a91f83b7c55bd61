/*
 * Builds a JSON-ready tree of a directory listing. It skips dot-named, hidden, system and
 * inaccessible entries, and entries matched by ignore rules from parent folders plus this folder's
 * own. MaxObjects is a budget: when a level's files or subfolders exceed what remains, only their
 * count is stored instead of a list. A path that does not exist yields a folder holding only its
 * name, and a root folder is always named "/".
 */
using Evtanix.DesktopAssistant.Core.Services;

namespace Evtanix.DesktopAssistant.Core.Json;

public class Folder
{
	public Folder()
	{
	}

	public Folder(string Path, bool Recursive, bool IsRoot, int MaxObjects = int.MaxValue,
		IFileDescriptor? FileDescriptor = null, AggregatedIgnoreList? IgnoreList = null)
	{
		this.Name = IsRoot ? "/" : System.IO.Path.GetFileName(Path);
		if (!System.IO.Directory.Exists(Path))
		{
			return;
		}
		var ignoreList = IgnoreList is null ? new AggregatedIgnoreList() : IgnoreList.Clone();
		ignoreList.AddRulesFromDirectory(Path);
		var files = System.IO.Directory.GetFiles(Path, "*", EnumerationOptions)
			.Where(p => !System.IO.Path.GetFileName(p).StartsWith("."))
			.Where(p => !ignoreList.IsIgnored(p, false));
		if (files.Count() > 0)
		{
			// For example, with MaxObjects 10 and 12 files, FileCount becomes 12 and Files stays
			// null.
			if (files.Count() > MaxObjects)
			{
				this.FileCount = files.Count();
			}
			else
			{
				this.Files = files.Select(path => new File
				{
					Name = System.IO.Path.GetFileName(path),
					ContentSummary = FileDescriptor?.GetDescription(path)
				}).ToArray();
			}
		}
		// The budget drops by the file count even when files were only counted, and it can go
		// negative. For example, 10 - 12 = -2, after which any non-empty set of subfolders is only
		// counted.
		MaxObjects -= files.Count();
		var directories = System.IO.Directory.GetDirectories(Path, "*", EnumerationOptions)
			.Where(p => !System.IO.Path.GetFileName(p).StartsWith("."))
			.Where(p => !ignoreList.IsIgnored(p, true));
		if (directories.Count() > 0)
		{
			if (directories.Count() > MaxObjects)
			{
				this.FolderCount = directories.Count();
				return;
			}
			else
			{
				// When not recursive, children get a budget of 0. Each child with any visible
				// files or subfolders then records only counts for them.
				MaxObjects = Recursive ? MaxObjects - directories.Count() : 0;
				this.Folders = new Folder[directories.Count()];
				for (int i = 0; i < directories.Count(); i++)
				{
					this.Folders[i] = new Folder(directories.ElementAt(i), Recursive, false, MaxObjects,
						FileDescriptor, ignoreList);
					// Charges the budget for the child's listed Files length or, if it has none,
					// its Folders length, not for all of its descendants.
					MaxObjects -= this.Folders[i].Files?.Length ?? this.Folders[i].Folders?.Length ?? 0;
				}
			}
		}
	}

	/// <summary>
	/// True only when nothing is listed or counted for either files or folders.
	/// </summary>
	public bool IsEmpty()
	{
		return (this.Files is null || this.Files.Length == 0) && this.FileCount is null
			&& (this.Folders is null || this.Folders.Length == 0) && this.FolderCount is null;
	}

	public class File
	{
		public string Name { get; set; } = "";

		public string? ContentSummary { get; set; }
	}

	public string Name { get; set; } = "/";

	public File[]? Files { get; set; }

	public Folder[]? Folders { get; set; }

	public int? FileCount { get; set; }

	public int? FolderCount { get; set; }

	/// <summary>
	/// Lists one level only and skips hidden and system entries and entries that cannot be
	/// accessed.
	/// </summary>
	private static readonly System.IO.EnumerationOptions EnumerationOptions = new()
	{
		IgnoreInaccessible = true,
		AttributesToSkip = System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System
	};
}
