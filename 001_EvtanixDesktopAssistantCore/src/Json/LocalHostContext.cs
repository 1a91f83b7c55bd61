/*
 * Captures, once at construction, the OS version string and the interpreters from a fixed list
 * whose executables are found on PATH.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evtanix.DesktopAssistant.Core.Json;

public class LocalHostContext
{
	public LocalHostContext()
	{
		OS = Environment.OSVersion.VersionString;
		// ".exe" is appended only when the version string contains "Windows". For example,
		// "python" is looked up as "python.exe" there and as "python" elsewhere.
		var extension = OS.Contains("Windows") ? ".exe" : string.Empty;
		CodeInterpretors = CODE_INTERPRETORS.Where(file => IsFileInPath(file + extension)).ToList();
	}

	private readonly string[] CODE_INTERPRETORS = { "cmd", "powershell", "python", "python3", "ruby", "perl", "php",
		"node", "lua", "groovy", "r", "julia", "elixir", "bash", "zsh", "fish", "tcl", "conda", "kotlin", "scala",
		"swift", "erlang", "racket", "clojure", "ocaml", "scheme", "swipl", "awk", "coffee", "tsc", "dart",
		"smalltalk", "clisp", "ghci" };

	public readonly string OS;
	public readonly List<string> CodeInterpretors;

	/// <summary>
	/// Tests each trimmed PATH entry joined with the file name, and stops at the first match.
	/// Returns false when PATH is unset or empty. An entry that makes Path.Combine or File.Exists
	/// throw is skipped.
	/// </summary>
	public static bool IsFileInPath(string fileName)
	{
		var values = Environment.GetEnvironmentVariable("PATH");
		if (string.IsNullOrEmpty(values))
		{
			return false;
		}
		foreach (var path in values.Split(Path.PathSeparator))
		{
			try
			{
				if (File.Exists(Path.Combine(path.Trim(), fileName)))
				{
					return true;
				}
			}
			catch
			{
				// ignored
			}
		}
		return false;
	}
}
