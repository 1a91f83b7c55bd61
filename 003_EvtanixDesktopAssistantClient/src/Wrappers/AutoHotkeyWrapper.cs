using Evtanix.DesktopAssistant.Core.Helpers;
using NLog;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Wrappers;

/// <summary>
/// Runs AutoHotkey v1 scripts. AutoHotkey is not installed by the application: it is found through
/// the AUTOHOTKEY_PATH environment variable, else at the location of its Windows installer.
/// </summary>
public static class AutoHotkeyWrapper
{
	private static readonly Logger AnotarLogger =
		LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Wrappers.AutoHotkeyWrapper");

	private const string PATH_VARIABLE = "AUTOHOTKEY_PATH";

	// A script waiting for a window that never comes would otherwise block the agent forever.
	private static readonly TimeSpan TIMEOUT = TimeSpan.FromMinutes(2);

	public static string GetExePath()
	{
		var path = Environment.GetEnvironmentVariable(PATH_VARIABLE);
		if (!string.IsNullOrWhiteSpace(path))
		{
			return path.Trim().Trim('"');
		}

		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "AutoHotkey", "AutoHotkey.exe");
	}

	public static bool IsInstalled()
	{
		return File.Exists(GetExePath());
	}

	/// <summary>
	/// Writes the script to a temporary .ahk file, runs it and returns its standard output; when
	/// the script fails, its standard error follows the output. The file is deleted afterwards
	/// unless KeepFile is set.
	/// </summary>
	public static async Task<string> RunAsync(string Script, string WorkingDirectory, bool keepFile = false)
	{
		var exePath = GetExePath();
		if (!File.Exists(exePath))
		{
			throw new Exception($"AutoHotkey is not installed: '{exePath}' not found (set the {PATH_VARIABLE} environment variable to the AutoHotkey executable)");
		}

		var scriptPath = Path.Combine(AppUtils.GetTempPath(), $"script_{Guid.NewGuid():N}.ahk");
		// AutoHotkey v1 reads a script as UTF-8 only when it starts with a byte order mark.
		await File.WriteAllTextAsync(scriptPath, Script, new UTF8Encoding(true));

		try
		{
			AnotarLogger.Info($"running AutoHotkey script: '{scriptPath}'");

			CommandLineHelper.CommandLineResult res;
			using (var timeout = new CancellationTokenSource(TIMEOUT))
			{
				try
				{
					res = await CommandLineHelper.ExecuteAsync(exePath, $"/ErrorStdOut \"{scriptPath}\"", WorkingDirectory ?? "",
						CancellationToken: timeout.Token);
				}
				catch (OperationCanceledException)
				{
					throw new TimeoutException($"The AutoHotkey script did not finish within {TIMEOUT.TotalSeconds} seconds");
				}
			}

			var output = res.StandardOutput ?? "";
			if (res.ExitCode != 0)
			{
				AnotarLogger.Warn($"AutoHotkey script failed: exitCode='{res.ExitCode}', stderr='{res.StandardError}'");
				return (output + "\n" + res.StandardError).Trim();
			}

			return output;
		}
		finally
		{
			if (keepFile)
			{
				AnotarLogger.Debug($"keeping AutoHotkey script file: '{scriptPath}'");
			}
			else
			{
				File.Delete(scriptPath);
			}
		}
	}
}
