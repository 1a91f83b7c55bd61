/*
 * Runs a command string through "powershell.exe -Command" in a hidden window and returns the
 * trimmed result. If anything was written to standard error, the trimmed error text is returned
 * instead of standard output.
 */
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.SemanticKernel;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Execute PowerShell commands and get the results")]
public class PowerShell
{
	[KernelFunction]
	[Description("Run a PowerShell command or script on the user's machine and return the standard output")]
	public string Run
	(
		[Description("PowerShell command or script to execute")]
		string command
	)
	{
		using var process = new Process();
		process.StartInfo.FileName = "powershell.exe";
		process.StartInfo.ArgumentList.Add("-Command");
		process.StartInfo.ArgumentList.Add(command);
		process.StartInfo.RedirectStandardOutput = true;
		process.StartInfo.RedirectStandardError = true;
		process.StartInfo.UseShellExecute = false;
		process.StartInfo.CreateNoWindow = true;

		process.Start();

		// Standard error is read asynchronously while standard output is read synchronously. This
		// drains both pipes at once, so a child process that fills one pipe cannot stall while the
		// other is being read.
		var errorTask = process.StandardError.ReadToEndAsync();
		string output = process.StandardOutput.ReadToEnd();
		string error = errorTask.Result;
		process.WaitForExit();

		if (!string.IsNullOrEmpty(error))
			return error.Trim();

		return output.Trim();
	}
}
