/*
 * Downloads, unpacks and runs the FFmpeg command-line tools. InstallAsync saves a zip to the temp
 * folder, extracts it under the third-party path and renames the extracted folder to the versioned
 * install folder. RunAsync uses IsInstalled to check for the executable at EXE_PATH, which the
 * FFMPEG_PATH variable can override. It installs on demand and then launches ffmpeg or ffprobe
 * through CommandLineHelper. The static _isInstalling flag links the two: RunAsync refuses to
 * start while InstallAsync has it set.
 */
using Evtanix.DesktopAssistant.Core.Helpers;
using NLog;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Wrappers;

public static class FfMpegWrapper
{
	private const string DOWNLOAD_URL =
		$"https://github.com/GyanD/codexffmpeg/releases/download/6.1.1/ffmpeg-6.1.1-essentials_build.zip";

	private static readonly Logger AnotarLogger =
		LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Wrappers.FfMpegWrapper");

	/// <summary>
	/// Folder that extraction is expected to produce; InstallAsync moves it to INSTALL_PATH, so
	/// this name must match the archive's top-level folder.
	/// </summary>
	private static readonly string TMP_INSTALL_PATH =
		$"{AppUtils.GetThirdPartyPath()}ffmpeg-6.1.1-essentials_build\\";

	private static readonly string INSTALL_PATH = $"{AppUtils.GetThirdPartyPath()}ffmpeg_v6.1.1\\";
	private static readonly string BIN_PATH = $"{INSTALL_PATH}bin\\";
	// FFMPEG_PATH names another ffmpeg program (e.g. Debian's /usr/bin/ffmpeg); ffprobe is beside it.
	private static string EXE_PATH => Environment.GetEnvironmentVariable("FFMPEG_PATH") is { Length: > 0 } path ? path : $"{BIN_PATH}ffmpeg.exe";
	/// <summary>
	/// Only these names are accepted as Tool by RunAsync; Contains uses default string equality, so
	/// "FFmpeg" or "ffmpeg.exe" are rejected.
	/// </summary>
	private static readonly string[] _ALLOWED_TOOLS = ["ffmpeg", "ffprobe"];

	/// <summary>
	/// Set for the whole of InstallAsync and cleared in finally, so a failed install does not block
	/// later RunAsync calls.
	/// </summary>
	private static bool _isInstalling = false;

	public static async Task InstallAsync()
	{
		try
		{
			_isInstalling = true;

			var tempPath = Path.GetTempPath();
			var tempZip = Path.Combine(tempPath, "ffmpeg.zip");

			AnotarLogger.Info($"downloading FFmpeg from '{DOWNLOAD_URL}' to '{tempZip}'");
			using var client = new HttpClient();
			var response = await client.GetAsync(DOWNLOAD_URL);
			response.EnsureSuccessStatusCode();
			using (var fileStream = new FileStream(tempZip, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				await response.Content.CopyToAsync(fileStream);
			}

			AnotarLogger.Info($"extracting FFmpeg from '{tempZip}' to '{AppUtils.GetThirdPartyPath()}'");

			// overwriteFiles lets a repeated extraction replace files already left in the
			// third-party folder.
			await Task.Run(() => ZipFile.ExtractToDirectory(tempZip, AppUtils.GetThirdPartyPath(), overwriteFiles: true));
			AnotarLogger.Info($"renaming installation directory '{TMP_INSTALL_PATH}' to '{INSTALL_PATH}'");
			Directory.Move(TMP_INSTALL_PATH, INSTALL_PATH);

			AnotarLogger.Info($"deleting temporary file '{tempZip}'");
			File.Delete(tempZip);

			AnotarLogger.Info($"FFmpeg installed successfully");
		}
		catch (Exception ex)
		{
			AnotarLogger.Error(ex, "failed to install FFmpeg");
			throw;
		}
		finally
		{
			_isInstalling = false;
		}
	}

	/// <summary>
	/// Turns any install failure into false; the exception has already been logged by InstallAsync
	/// before it was rethrown.
	/// </summary>
	public static async Task<bool> TryInstallAsync()
	{
		try
		{
			await InstallAsync();
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Checks only that a file exists at EXE_PATH, so an override pointing at any existing file
	/// counts as installed.
	/// </summary>
	public static bool IsInstalled()
	{
		return File.Exists(EXE_PATH);
	}

	public static async Task<string> RunAsync(string Tool, string Arguments, string WorkingDirectory = "",
		bool InstallIfNeeded = true)
	{
		if (_isInstalling)
		{
			throw new Exception("FFmpeg is currently being installed");
		}

		if (!IsInstalled())
		{
			if (InstallIfNeeded)
			{
				await InstallAsync();
			}

			// Reached both after an install attempt and directly when InstallIfNeeded is false, in
			// which case a missing executable fails here.
			if (!IsInstalled())
			{
				throw new Exception("FFmpeg is not installed");
			}
		}

		if (!_ALLOWED_TOOLS.Contains(Tool))
		{
			throw new ArgumentException($"Invalid FFmpeg tool: '{Tool}'");
		}

		var fullCommand = $"{Tool} {Arguments}";
		// Puts the tool beside EXE_PATH with EXE_PATH's extension: by default "ffprobe" becomes
		// BIN_PATH plus "ffprobe.exe"; with an override of /usr/bin/ffmpeg it becomes
		// /usr/bin/ffprobe.
		var fullExePath = Path.Combine(Path.GetDirectoryName(EXE_PATH)!, Tool + Path.GetExtension(EXE_PATH));
		AnotarLogger.Info($"running FFmpeg command: '{fullCommand}'");

		var res =
			await CommandLineHelper.ExecuteAsync(fullExePath, Arguments, WorkingDirectory);
		// Any non-zero exit code becomes an exception carrying standard error; on success, a null
		// standard output is returned as an empty string.
		if (res.ExitCode != 0)
		{
			throw new Exception($"Failed to run FFmpeg: {res.StandardError}");
		}

		return res.StandardOutput ?? "";
	}
}
