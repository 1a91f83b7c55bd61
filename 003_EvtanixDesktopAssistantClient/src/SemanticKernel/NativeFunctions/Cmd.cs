using Microsoft.SemanticKernel;
using System.ComponentModel;
using System.Diagnostics;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Execute CMD commands and get the results")]
public class CMD
{
    [KernelFunction]
    [Description("Run a CMD command or script on the user's machine and return the standard output")]
    public string Run(
        [Description("CMD command or script to execute")]
        string command
        )
    {
        using var p = new Process();
        p.StartInfo.FileName = "cmd.exe";
        p.StartInfo.Arguments = "/C " + command;
        p.StartInfo.RedirectStandardOutput = true;
        p.StartInfo.RedirectStandardError = true;
        p.StartInfo.UseShellExecute = false;
        p.StartInfo.CreateNoWindow = true;
        p.Start();

        // Stderr is drained in the background while stdout is read, so a full stderr pipe cannot
        // stall the process while this waits on stdout.
        var errorTask = p.StandardError.ReadToEndAsync(); // error console output, read meanwhile
        var output = p.StandardOutput.ReadToEnd();  // standard console output
        var error = errorTask.Result;

        p.WaitForExit();

        // Any stderr text replaces the whole output, even a warning from a command that succeeded.
        // The exit code is not checked.
        if (!string.IsNullOrEmpty(error)) // if the error console is not empty, there is an error to return
        {
            return error.Trim();
        }
        else                         // and if it is empty, the standard console output must be returned
        {
            return output.Trim();
        }
    }
}
