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
		process.StartInfo.Arguments = $"-Command \"{command}\"";
		process.StartInfo.RedirectStandardOutput = true;
		process.StartInfo.RedirectStandardError = true;
		process.StartInfo.UseShellExecute = false;
		process.StartInfo.CreateNoWindow = true;

		process.Start();

		string output = process.StandardOutput.ReadToEnd();
		string error = process.StandardError.ReadToEnd();
		process.WaitForExit();

		if (!string.IsNullOrEmpty(error))
			return error.Trim();

		return output.Trim();
	}
}
