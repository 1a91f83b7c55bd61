/*
 * Runs user-provided hook programs for broker event subjects. Each subject maps to a directory
 * OnEvent/<subject> under the hooks path: RegisterEventHook creates it, and CallEventHooksAsync
 * starts every file in it concurrently and waits for all of them. Each hook gets the message as
 * one quoted command-line argument, SENDER, MESSAGE and DATA as environment variables, its own
 * directory as the working directory, and a 30-second timeout token. Errors and non-zero exit
 * codes are logged and shown through the info display rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.Services;

public class HookManager
{
    #region Public static fields

    public static readonly string EventHooksPath;

    #endregion

    #region Logger

    private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.HookManager");

    #endregion

    #region Constants

    /// <summary>
    /// Seconds each hook may run, turned into a fresh cancellation token per call.
    /// </summary>
    private const int TIMEOUT = 30;

    #endregion

    #region Private fields

    private readonly IInfoDisplay _infoDisplay;

    #endregion

    #region Constructors

    static HookManager()
    {
        // Computed once per process; it ends with a separator so subject names can be appended
        // directly.
        EventHooksPath = AppUtils.GetHooksPath(true) + "OnEvent" + Path.DirectorySeparatorChar;
    }

    public HookManager(IInfoDisplay InfoDisplay)
    {
        _infoDisplay = InfoDisplay;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Subject becomes a directory name as is; if the directory already exists nothing happens, so
    /// repeated calls have no effect.
    /// </summary>
    public void RegisterEventHook(string Subject)
    {
        var hookDirectoryPath = EventHooksPath + Subject + Path.DirectorySeparatorChar;
        if (!Directory.Exists(hookDirectoryPath))
        {
            var logMsg = $"creating event hook directory: path='{hookDirectoryPath}'";
            AnotarLogger.Info($"{logMsg}"); // NOTE: Do not force culture here.

            Directory.CreateDirectory(hookDirectoryPath);
        }
    }

    public async Task CallEventHooksAsync(string Subject, string Sender, string Message, string Data = "")
    {
        var hookDirectoryPath = EventHooksPath + Subject + Path.DirectorySeparatorChar;
        // With no directory for the subject, the call completes without running anything.
        if (Directory.Exists(hookDirectoryPath))
        {
            var tasks = new List<Task>();
            // Only files directly in the directory are taken, whatever their extension, and they
            // all run at once rather than in name order.
            var hookFiles = Directory.GetFiles(hookDirectoryPath);
            foreach (var hookFile in hookFiles)
            {
                tasks.Add(CallEventHookAsync(hookFile, Sender, Message, Data));
            }
            if (tasks.Count > 0)
                await Task.WhenAll(tasks);
        }
    }

    #endregion

    #region Private methods

    private async Task CallEventHookAsync(string HookFilePath, string Sender, string Message, string Data)
    {
        // Path shown to the user, e.g. 'OnEvent/FileSystem.Created/notify.sh', built from the
        // hook's parent folder name and its file name with forward slashes.
        var hookFileRelativePath = $"OnEvent/{Path.GetFileName(Path.GetDirectoryName(HookFilePath))}/{Path.GetFileName(HookFilePath)}";

        try
        {
            var logMsg = $"calling event hook: file='{HookFilePath}'";
            AnotarLogger.Info($"{logMsg}"); // NOTE: Do not force culture here.

            var arguments = QuoteArgument(Message);
            var environmentVariables = new Dictionary<string, string>
            {
                { "SENDER", Sender },
                { "MESSAGE", Message },
                { "DATA", Data },
            };

            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(TIMEOUT));
            // What happens when the timeout fires depends on ExecuteAsync; anything it throws
            // lands in the catch below.
            var result = await CommandLineHelper.ExecuteAsync(HookFilePath, arguments, Path.GetDirectoryName(HookFilePath), environmentVariables, timeout.Token);

            if (result.ExitCode != 0)
            {
                logMsg = $"hook returned non-zero exit code: hookFile='{HookFilePath}', exitCode='{result.ExitCode}', stdout='{result.StandardOutput}', stderr='{result.StandardError}'";
                AnotarLogger.Error($"{logMsg}"); // NOTE: Do not force culture here.

                _infoDisplay?.DisplayInformation($"The hook '{hookFileRelativePath}' returned non-zero exit code. Please consult the logs for more details.", "Hook failed:", InfoSeverity.Error);
            }
        }
        catch (Exception ioex)
        {
            // Catching every exception here keeps one failing hook from faulting the Task.WhenAll
            // that waits for the others.
            var logMsg = $"error calling hook: hookFile='{HookFilePath}', error='{ioex.Message}'";
            AnotarLogger.Error($"{logMsg}"); // NOTE: Do not force culture here.

            _infoDisplay?.DisplayInformation($"Error calling the hook '{hookFileRelativePath}'. Please consult the logs for more details.", "Hook failed:", InfoSeverity.Error);
        }
    }

    /// <summary>
    /// Uses the usual Windows command-line rules, where backslashes are literal unless they precede
    /// a quote. Example: he said "hi" becomes "he said \"hi\"", and a\"b has its backslash doubled
    /// and the quote escaped, giving a\\\"b inside the quotes. A null value gives "".
    /// </summary>
    private static string QuoteArgument(string Value)
    {
        // Escapes quotes and the backslashes preceding them so the value stays a single argument.
        var escaped = Regex.Replace(Value ?? string.Empty, @"(\\*)""", @"$1$1\""");
        // Trailing backslashes are doubled so they don't escape the closing quote: C:\dir\ becomes
        // "C:\dir\\".
        escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
        return $"\"{escaped}\"";
    }

    #endregion
}
