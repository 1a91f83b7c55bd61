/*
 * Runs the 7za command-line program with the given arguments and returns its standard output. The
 * program path comes from the SEVENZIP_PATH environment variable when that is non-empty, and
 * otherwise from the bundled assets folder. The path is read again on every call, so a changed
 * variable takes effect on the next run.
 */
using Evtanix.DesktopAssistant.Core.Helpers;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Wrappers;

public class SevenZipWrapper
{
    private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Wrappers.SevenZipWrapper");

    private static readonly string INSTALL_PATH = AppUtils.GetThirdPartyAssetsPath() + @"7-Zip_v24.06\";
    // SEVENZIP_PATH names another 7za program (e.g. Debian's /usr/bin/7za).
    private static string EXE_PATH => Environment.GetEnvironmentVariable("SEVENZIP_PATH") is { Length: > 0 } path ? path : INSTALL_PATH + "7za.exe";

    public static async Task<string> Run(string Arguments, string WorkingDirectory = "")
    {
        // The process name only feeds the log line; the full path is what gets executed.
        var processName = Path.GetFileNameWithoutExtension(EXE_PATH);
        var commandLine = processName + " " + Arguments;

        AnotarLogger.Info($"running 7-Zip command: '{commandLine}'");
        var result = await CommandLineHelper.ExecuteAsync(EXE_PATH, Arguments, WorkingDirectory);
        // Any non-zero exit code throws with the standard error text, and missing output is
        // returned as an empty string.
        if (result.ExitCode != 0)
        {
            throw new Exception("Failed to run 7-Zip: " + result.StandardError);
        }

        return result.StandardOutput ?? "";
    }
}
