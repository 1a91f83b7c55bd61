/*
 * Downloads, unpacks and runs the portable ImageMagick command-line tools. It follows the same
 * path as the FFmpeg wrapper. InstallAsync fetches the zip from DOWNLOAD_URL into the temp folder,
 * extracts it and renames the extracted folder to INSTALL_PATH. RunAsync checks for the executable
 * at EXE_PATH, which the IMAGEMAGICK_PATH variable can override, and installs on demand. It then
 * runs a permitted tool through CommandLineHelper. GetDownloadLink separately scrapes the binaries
 * index page for portable zip names and builds an absolute link to the highest-sorting one. The
 * static _isInstalling flag makes RunAsync fail while an install is in progress.
 */
using Evtanix.DesktopAssistant.Core.Helpers;
using NLog;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Wrappers;

public static class ImageMagickWrapper
{
	private const string DOWNLOAD_BASE_URL =
		$"https://imagemagick.org/archive/binaries/";

	/// <summary>
	/// Matches portable 64-bit Q16 zip names and captures the dotted version; GetDownloadLink uses
	/// the whole match, not the captured group.
	/// </summary>
	private const string FILE_NAME_REGEX =
		@"ImageMagick-(\d+\.\d+\.\d+)-\d+-portable-Q16-x64\.zip";

	private const string DOWNLOAD_URL =
		$"https://downloads.example/download/ImageMagick-7.1.1-33-portable-Q16-x64.zip";

	private static readonly Logger AnotarLogger =
		LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Wrappers.ImageMagickWrapper");

	/// <summary>
	/// Folder name the extracted archive must produce for the Directory.Move in InstallAsync to
	/// succeed.
	/// </summary>
	private static readonly string TMP_INSTALL_PATH =
		$"{AppUtils.GetThirdPartyPath()}ImageMagick-7.1.1-33-portable-Q16-x64\\";

	private static readonly string INSTALL_PATH =
		$"{AppUtils.GetThirdPartyPath()}ImageMagick_v7.1.1-33\\";

	// IMAGEMAGICK_PATH names another ImageMagick program (e.g. Debian's /usr/bin/convert); the other tools are beside it.
	private static string EXE_PATH => Environment.GetEnvironmentVariable("IMAGEMAGICK_PATH") is { Length: > 0 } path ? path : $"{INSTALL_PATH}magick.exe";

	/// <summary>
	/// Each name is resolved to a file of that name beside EXE_PATH, so the install folder must
	/// contain a matching executable for every tool used.
	/// </summary>
	private static readonly string[] _ALLOWED_TOOLS =
		["compare", "composite", "conjure", "convert", "identify", "magick", "mogrify", "montage", "stream"];

	/// <summary>
	/// True only while InstallAsync runs; the finally block clears it even when the install throws.
	/// </summary>
	private static bool _isInstalling = false;

	/// <summary>
	/// Downloads and installs ImageMagick.
	/// </summary>
	public static async Task InstallAsync()
	{
		try
		{
			_isInstalling = true;

			var tempPath = Path.GetTempPath();
			var tempZip = Path.Combine(tempPath, "ImageMagick.zip");

			AnotarLogger.Info($"downloading ImageMagick from '{DOWNLOAD_URL}' to '{tempZip}'");
			using var client = new HttpClient();
			// Sends an explicit User-Agent header; HttpClient sends none by default.
			client.DefaultRequestHeaders.UserAgent.ParseAdd("BrainSoup/1.32.0");
			var response = await client.GetAsync(DOWNLOAD_URL);
			response.EnsureSuccessStatusCode();
			using (var fileStream = new FileStream(tempZip, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				await response.Content.CopyToAsync(fileStream);
			}

			AnotarLogger.Info($"extracting ImageMagick from '{tempZip}' to '{AppUtils.GetThirdPartyPath()}'");

			// Without overwriteFiles this throws if any extracted file already exists; the catch
			// below logs the error and rethrows it.
			await Task.Run(() => ZipFile.ExtractToDirectory(tempZip, AppUtils.GetThirdPartyPath()));
			AnotarLogger.Info($"renaming installation directory '{TMP_INSTALL_PATH}' to '{INSTALL_PATH}'");
			// Directory.Move throws if INSTALL_PATH already exists, so a repeat install over a
			// present folder fails at this step.
			Directory.Move(TMP_INSTALL_PATH, INSTALL_PATH);

			AnotarLogger.Info($"deleting temporary file '{tempZip}'");
			File.Delete(tempZip);

			AnotarLogger.Info($"ImageMagick installed successfully");
		}
		catch (Exception ex)
		{
			AnotarLogger.Error(ex, "failed to install ImageMagick");
			throw;
		}
		finally
		{
			_isInstalling = false;
		}
	}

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

	public static bool IsInstalled()
	{
		return File.Exists(EXE_PATH);
	}

	public static async Task<string> RunAsync(string Tool, string Arguments, string WorkingDirectory = "",
		bool InstallIfNeeded = true)
	{
		if (_isInstalling)
		{
			throw new Exception("ImageMagick is currently being installed, please try again later");
		}

		if (!IsInstalled())
		{
			if (InstallIfNeeded)
			{
				await InstallAsync();
			}

			// Reached after an install attempt, or directly when InstallIfNeeded is false.
			if (!IsInstalled())
			{
				throw new Exception("ImageMagick is not installed");
			}
		}

		if (!_ALLOWED_TOOLS.Contains(Tool))
		{
			throw new ArgumentException($"Invalid ImageMagick tool: '{Tool}'");
		}

		var fullCommand = $"{Tool} {Arguments}";
		// With the default EXE_PATH, "convert" resolves to INSTALL_PATH plus "convert.exe"; an
		// override of /usr/bin/convert turns "identify" into /usr/bin/identify.
		var fullExePath = Path.Combine(Path.GetDirectoryName(EXE_PATH)!, Tool + Path.GetExtension(EXE_PATH));
		AnotarLogger.Info($"running ImageMagick command: '{fullCommand}'");
		var response =
			await CommandLineHelper.ExecuteAsync(fullExePath, Arguments, WorkingDirectory);
		// A non-zero exit raises an exception carrying standard error; otherwise standard output
		// is returned, with null mapped to an empty string.
		if (response.ExitCode != 0)
		{
			throw new Exception($"Error running ImageMagick command: {response.StandardError}");
		}

		return response.StandardOutput ?? "";
	}

	/// <summary>
	/// Downloads the index page as plain text and finds file names by regex rather than by parsing
	/// the HTML.
	/// </summary>
	private static async Task<string> GetDownloadLink()
	{
		using var client = new HttpClient();
		var content = await client.GetStringAsync(DOWNLOAD_BASE_URL);

		var matches = Regex.Matches(content, FILE_NAME_REGEX);
		// A page with no matching names throws instead of falling back to DOWNLOAD_URL.
		if (matches.Count == 0)
		{
			throw new Exception("No matching links found.");
		}

		// the latest version should be the highest
		var latestLink = matches.Cast<Match>()
			.Select(m => m.Value)
			.OrderByDescending(link => link)
			.First();

		// Resolves the file name against the base, which ends in a slash, so the result is the
		// base URL followed by the matched zip name.
		return new Uri(new Uri(DOWNLOAD_BASE_URL), latestLink).ToString();
	}
}
