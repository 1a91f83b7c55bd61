/*
 * Runs an external program with standard output and standard error redirected and decoded as
 * UTF-8, and returns both texts plus the exit code as a result object ready for JSON. The four
 * public overloads take either a separate executable and arguments or one command line, which
 * ParseCommandLine splits. When ShellOpen is set, TranslateToShellOpenCommand rewrites the pair
 * through the open command for the file's extension, taken from a built-in table or, on Windows,
 * from the registry. Each overload then builds the process with CreateProcess and runs it with
 * RunProcess (blocking) or RunProcessAsync (cancellable). The `using` in each overload disposes
 * the process after the result is built.
 */
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace Evtanix.DesktopAssistant.Core.Helpers;

public static class CommandLineHelper
{
	/// <summary>
	/// Serialized with the keys stdout, stderr and exitCode.
	/// </summary>
	public class CommandLineResult
	{
		[JsonProperty("stdout")]
		public string StandardOutput { get; set; }

		[JsonProperty("stderr")]
		public string StandardError { get; set; }

		[JsonProperty("exitCode")]
		public int ExitCode { get; set; }
	}

	/// <summary>
	/// The shell-open rewrite runs before CreateProcess, so the working-directory lookup there
	/// applies to the rewritten executable, not the original file.
	/// </summary>
	public static CommandLineResult Execute(string ExecutablePath, string Arguments, string WorkingDirectory = "",
		IDictionary<string, string>? Environment = null, bool ShellOpen = false)
	{
		if (ShellOpen)
		{
			TranslateToShellOpenCommand(ref ExecutablePath, ref Arguments);
		}
		using var process = CreateProcess(ExecutablePath, Arguments, WorkingDirectory, Environment);
		return RunProcess(process);
	}

	/// <summary>
	/// For example, "\"C:\\a b\\x.exe\" -v" is split into the executable C:\a b\x.exe and the
	/// arguments "-v" before running.
	/// </summary>
	public static CommandLineResult Execute(string CommandLine, string WorkingDirectory = "",
		IDictionary<string, string>? Environment = null, bool ShellOpen = false)
	{
		var (ExecutablePath, Arguments) = ParseCommandLine(CommandLine);
		if (ShellOpen)
		{
			TranslateToShellOpenCommand(ref ExecutablePath, ref Arguments);
		}
		using var process = CreateProcess(ExecutablePath, Arguments, WorkingDirectory, Environment);
		return RunProcess(process);
	}

	/// <summary>
	/// On cancellation the process is killed if still running and OperationCanceledException is
	/// thrown instead of returning a result.
	/// </summary>
	public static async Task<CommandLineResult> ExecuteAsync(string ExecutablePath, string Arguments,
		string WorkingDirectory = "", IDictionary<string, string>? Environment = null,
		CancellationToken CancellationToken = default, bool ShellOpen = false)
	{
		if (ShellOpen)
		{
			TranslateToShellOpenCommand(ref ExecutablePath, ref Arguments);
		}
		using var process = CreateProcess(ExecutablePath, Arguments, WorkingDirectory, Environment);
		return await RunProcessAsync(process, CancellationToken);
	}

	public static async Task<CommandLineResult> ExecuteAsync(string CommandLine, string WorkingDirectory = "",
		IDictionary<string, string>? Environment = null, CancellationToken CancellationToken = default, bool ShellOpen = false)
	{
		var (ExecutablePath, Arguments) = ParseCommandLine(CommandLine);
		if (ShellOpen)
		{
			TranslateToShellOpenCommand(ref ExecutablePath, ref Arguments);
		}
		using var process = CreateProcess(ExecutablePath, Arguments, WorkingDirectory, Environment);
		return await RunProcessAsync(process, CancellationToken);
	}

	/// <summary>
	/// A relative executable that exists in the working directory, with or without ".exe", is
	/// prefixed with that directory. For example, "tool" with "C:\w" and an existing C:\w\tool.exe
	/// becomes "C:\w\tool". Otherwise the name is left for the system to resolve. With an empty
	/// working directory, Path.Combine returns the name unchanged and the check runs against the
	/// current directory.
	/// </summary>
	private static Process CreateProcess(string ExecutablePath, string Arguments, string? WorkingDirectory,
		IDictionary<string, string>? Environment)
	{
		if (System.IO.Path.IsPathRooted(ExecutablePath) == false
			&& (System.IO.File.Exists(System.IO.Path.Combine(WorkingDirectory, ExecutablePath))
				|| System.IO.File.Exists(System.IO.Path.Combine(WorkingDirectory, ExecutablePath + ".exe"))))
		{
			ExecutablePath = System.IO.Path.Combine(WorkingDirectory, ExecutablePath);
		}
		var startInfo = new ProcessStartInfo
		{
			FileName = ExecutablePath,
			Arguments = Arguments,
			WorkingDirectory = WorkingDirectory,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			CreateNoWindow = true,
			StandardOutputEncoding = System.Text.Encoding.UTF8,
			StandardErrorEncoding = System.Text.Encoding.UTF8
		};
		if (Environment is not null)
		{
			// Each entry adds to or overrides the variables the child would otherwise inherit.
			foreach (var variable in Environment)
			{
				startInfo.Environment[variable.Key] = variable.Value;
			}
		}
		var process = new Process { StartInfo = startInfo };
		return process;
	}

	private static CommandLineResult RunProcess(Process Process)
	{
		// Standard error is read meanwhile standard output is read to the end, so a process that
		// fills the error pipe first does not block.
		Process.Start();
		var errorTask = Process.StandardError.ReadToEndAsync();
		var output = Process.StandardOutput.ReadToEnd();
		var error = errorTask.Result;
		// Both streams are at end here, and ExitCode is only valid after this wait.
		Process.WaitForExit();
		var jsonReadyObject = new CommandLineResult { StandardOutput = output, StandardError = error, ExitCode = Process.ExitCode };
		return jsonReadyObject;
	}

	/// <summary>
	/// Both streams are read concurrently into builders so neither pipe can fill and stall the
	/// child.
	/// </summary>
	private static async Task<CommandLineResult> RunProcessAsync(Process Process, CancellationToken CancellationToken)
	{
		var outputBuilder = new StringBuilder();
		var errorBuilder = new StringBuilder();
		Process.Start();
		var outputTask = ReadOutputAsync(Process.StandardOutput, outputBuilder, CancellationToken);
		var errorTask = ReadOutputAsync(Process.StandardError, errorBuilder, CancellationToken);
		// Waits until both streams finish or the token is cancelled, not for the process
		// itself.
		await Task.WhenAny(Task.WhenAll(outputTask, errorTask), Task.Delay(Timeout.Infinite, CancellationToken));
		if (CancellationToken.IsCancellationRequested && !Process.HasExited)
		{
			// Killing here ends a process left running by cancellation.
			Process.Kill();
		}
		// After a kill, this throws, so cancellation never yields a partial result.
		CancellationToken.ThrowIfCancellationRequested();
		// On the normal path both readers are already done; awaiting them again surfaces any
		// exception they raised.
		await Task.WhenAll(outputTask, errorTask);
		// A process whose streams have closed may not be reaped yet; its exit code is read after it is.
		await Process.WaitForExitAsync();
		var jsonReadyObject = new CommandLineResult { StandardOutput = outputBuilder.ToString(), StandardError = errorBuilder.ToString(),
			ExitCode = Process.ExitCode };
		return jsonReadyObject;
	}

	/// <summary>
	/// Appends 4096-character chunks until ReadAsync returns 0 at end of stream. The token is
	/// checked only between chunks, so a pending read is not interrupted by it.
	/// </summary>
	private static async Task ReadOutputAsync(StreamReader Reader, StringBuilder OutputBuilder, CancellationToken CancellationToken)
	{
		var buffer = new char[4096];
		int bytesRead;
		while ((bytesRead = await Reader.ReadAsync(buffer, 0, buffer.Length)) > 0)
		{
			CancellationToken.ThrowIfCancellationRequested();
			OutputBuilder.Append(buffer, 0, bytesRead);
		}
	}

	/// <summary>
	/// The trimmed line is split at the closing quote if it starts with a quote, else at the first
	/// space. "a b c" gives ("a", "b c"), a line with no space gives the whole line and "", and an
	/// unterminated quote has its quotes stripped and no arguments.
	/// </summary>
	private static (string ExecutablePath, string Arguments) ParseCommandLine(string CommandLine)
	{
		CommandLine = CommandLine.Trim();
		if (CommandLine.StartsWith("\""))
		{
			// Handles Executable Path starting with double quotes
			var endQuoteIndex = CommandLine.IndexOf("\"", 1);
			if (endQuoteIndex >= 0)
			{
				var executablePath = CommandLine.Substring(1, endQuoteIndex - 1);
				var arguments = CommandLine.Substring(endQuoteIndex + 1).Trim();
				return (executablePath, arguments);
			}
			else
			{
				return (CommandLine.Trim('"'), "");
			}
		}
		else
		{
			var spaceIndex = CommandLine.IndexOf(' ');
			if (spaceIndex >= 0)
			{
				var executablePath = CommandLine.Substring(0, spaceIndex);
				var arguments = CommandLine.Substring(spaceIndex + 1).Trim();
				return (executablePath, arguments);
			}
			else
			{
				return (CommandLine, "");
			}
		}
	}

	/// <summary>
	/// In these templates %1 is replaced by the file path and %* by the arguments. Lookup uses the
	/// default case-sensitive comparer, so ".EXE" misses the table.
	/// </summary>
	private static readonly Dictionary<string, string> _buildInShellOpenCommands = new()
	{
		{ ".bat", "\"%1\" %*" },
		{ ".exe", "\"%1\" %*" },
		{ ".ps1", "powershell -File \"%1\" %*" },
	};

	/// <summary>
	/// Checks the built-in table first. On Windows it then reads the default value of
	/// HKEY_CLASSES_ROOT\&lt;extension&gt; as a program identifier, and returns the default value
	/// of &lt;identifier&gt;\shell\open\command. Returns null if any step finds nothing.
	/// </summary>
	private static string? GetShellOpenCommand(string FileExtension)
	{
		if (_buildInShellOpenCommands.TryGetValue(FileExtension, out var command))
		{
			return command;
		}
		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			using (var key = Registry.ClassesRoot.OpenSubKey(FileExtension))
			{
				if (key is not null)
				{
					var associatedProg = key.GetValue("") as string;
					if (!string.IsNullOrEmpty(associatedProg))
					{
						using (var commandKey = Registry.ClassesRoot.OpenSubKey(associatedProg + "\\shell\\open\\command"))
						{
							if (commandKey is not null)
							{
								var command2 = commandKey.GetValue("") as string;
								return command2;
							}
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The template is filled in and re-parsed into a new executable and arguments. For example,
	/// "run.ps1" with "-x" becomes "powershell -File \"run.ps1\" -x", then the executable
	/// "powershell" with the arguments "-File \"run.ps1\" -x". With no command found, both values
	/// stay unchanged.
	/// </summary>
	private static void TranslateToShellOpenCommand(ref string ExecutablePath, ref string Arguments)
	{
		var command = GetShellOpenCommand(System.IO.Path.GetExtension(ExecutablePath));
		if (command is not null)
		{
			(ExecutablePath, Arguments) = ParseCommandLine(command
				.Replace("%1", ExecutablePath)
				.Replace("%L", ExecutablePath.Enclose('"'))
				.Replace("%*", Arguments)
			);
		}
	}
}
