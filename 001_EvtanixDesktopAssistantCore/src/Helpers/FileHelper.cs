/*
 * Filesystem utilities: recursive directory copy and delete, a SHA-256 file digest, a file
 * download, the list of a path's ancestor directories, and an ignore check. The ignore check
 * collects rules from every ancestor into an AggregatedIgnoreList and tests the path relative to
 * the outermost directory that contributed rules.
 */
using Evtanix.DesktopAssistant.Core.Services;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace Evtanix.DesktopAssistant.Core.Helpers;

public static class FileHelper
{
	/// <summary>
	/// The destination is created if missing, and files are copied before subdirectories are
	/// recursed into. With Overwrite false, CopyTo throws on an existing destination file.
	/// </summary>
	public static void CopyDirectory(string SourceDirPath, string DestDirPath, bool Overwrite = false)
	{
		var directory = new DirectoryInfo(SourceDirPath);
		if (!directory.Exists)
		{
			throw new DirectoryNotFoundException("source directory does not exist: " + directory.FullName);
		}
		var destDir = new DirectoryInfo(DestDirPath);
		if (!destDir.Exists)
		{
			destDir.Create();
		}
		foreach (var file in directory.GetFiles())
		{
			var destFilePath = System.IO.Path.Combine(DestDirPath, file.Name);
			file.CopyTo(destFilePath, Overwrite);
		}
		foreach (var subDir in directory.GetDirectories())
		{
			var destSubDir = System.IO.Path.Combine(DestDirPath, subDir.Name);
			CopyDirectory(subDir.FullName, destSubDir, Overwrite);
		}
	}

	/// <summary>
	/// Empties each directory bottom-up before deleting it, because the non-recursive Delete fails
	/// on a directory that still has contents. Throws if the directory is missing.
	/// </summary>
	public static void DeleteDirectory(string DirPath)
	{
		var directory = new DirectoryInfo(DirPath);
		if (!directory.Exists)
		{
			throw new DirectoryNotFoundException("directory does not exist: " + directory.FullName);
		}
		foreach (var file in directory.GetFiles())
		{
			file.Delete();
		}
		foreach (var subDir in directory.GetDirectories())
		{
			DeleteDirectory(subDir.FullName);
		}
		directory.Delete();
	}

	public static string ComputeHash(string FilePath)
	{
		using (SHA256 sha256 = SHA256.Create())
		{
			using (FileStream stream = File.OpenRead(FilePath))
			{
				byte[] hashBytes = sha256.ComputeHash(stream);
				// Yields 64 lowercase hex characters with the separators removed.
				string hash = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
				return hash;
			}
		}
	}

	public static Task DownloadFileAsync(string inputAudioFilePathOrUrl, string tempPath)
	{
		using (var client = new WebClient())
		{
			return client.DownloadFileTaskAsync(inputAudioFilePathOrUrl, tempPath);
		}
	}

	/// <summary>
	/// Returns the full path and each of its ancestors, root first. For example, "C:\a\b" gives
	/// ["C:\", "C:\a", "C:\a\b"].
	/// </summary>
	public static IEnumerable<string> GetParentDirectories(string Path)
	{
		List<string> folders = new List<string>();
		Path = System.IO.Path.GetFullPath(Path);
		// Without this trim, "C:\a\b\" would be listed and then "C:\a\b" again, because
		// GetDirectoryName strips only the trailing separator.
		if (Path.EndsWith(System.IO.Path.DirectorySeparatorChar))
		{
			Path = Path.Substring(0, Path.Length - 1);
		}
		while (!string.IsNullOrEmpty(Path))
		{
			folders.Insert(0, Path);
			Path = System.IO.Path.GetDirectoryName(Path);
		}
		return folders;
	}

	/// <summary>
	/// Walks from the root down, adding rules from every directory including the path itself. The
	/// first directory whose rules are new, which is the outermost one, becomes the base for the
	/// relative path. Returns false when no directory added rules.
	/// </summary>
	public static bool IsOnIgnoreList(string Path)
	{
		AggregatedIgnoreList ignoreList = new AggregatedIgnoreList();
		IEnumerable<string> parentDirectories = GetParentDirectories(Path);
		string recentIgnoreFileParent = "";
		foreach (string parentDirectory in parentDirectories)
		{
			bool isNewRule = ignoreList.AddRulesFromDirectory(parentDirectory);
			if (isNewRule && string.IsNullOrEmpty(recentIgnoreFileParent))
			{
				recentIgnoreFileParent = parentDirectory;
			}
		}
		if (string.IsNullOrEmpty(recentIgnoreFileParent))
		{
			return false;
		}
		string relativePath = System.IO.Path.GetRelativePath(recentIgnoreFileParent, Path);
		return ignoreList.IsIgnored(relativePath, System.IO.Directory.Exists(Path));
	}
}
