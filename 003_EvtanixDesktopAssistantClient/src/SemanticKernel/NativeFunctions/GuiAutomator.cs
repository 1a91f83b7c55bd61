/*
 * Lets the agent run AutoHotkey v1 scripts on the desktop after a textual rewrite. Sanitize first
 * rejects any script that contains a listed command name anywhere, compared case-insensitively. It
 * then applies the replacement table, turns MsgBox lines into writes to standard output, and wraps
 * the result between two directives and ExitApp. The rewritten script goes to AutoHotkeyWrapper,
 * whose output becomes the tool's answer.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Wrappers;
using NLog;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Interact with the Windows desktop")]
public class GuiAutomator
{
    private static readonly NLog.Logger AnotarLogger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Names are matched as case-insensitive substrings, so a listed name inside a comment or a
    /// string literal also rejects the script.
    /// </summary>
    private static readonly string[] _forbiddenCommands =
    {
        "FileDelete", "FileRemoveDir", "FileAppend", "FileCopy", "FileMove",
        "RegWrite", "RegDelete",
        "URLDownloadToFile", "InetGet",
        "DllCall",
        "RunAs"
    };

    /// <summary>
    /// Each key is swapped for its value with an ordinal, case-sensitive Replace.
    /// </summary>
    private static readonly Dictionary<string, string> _replacedCommands = new()
    {
        { "DetectHiddenWindows, On", "DetectHiddenWindows, Off" },
    };

    [KernelFunction]
    [Description("Run an AutoHotkey v1 script on the user's machine and return the standard output")]
    public async Task<string> AutoHotKey
    (
        [Description("AutoHotkey script to execute. MsgBox commands will be redirected to the standard output and can be used to retrieve information from the GUI")]
        string script
    ) =>
                await AutoHotkeyWrapper.RunAsync(Sanitize(script), "", keepFile: true);

    private static string Sanitize(string Script)
    {
        // Rejection runs before any rewriting, so the checks see the script exactly as the agent
        // sent it.
        foreach (var command in _forbiddenCommands)
            if (Script.Contains(command, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(@"Invalid AutoHotkey script: forbidden command '" + command + @"'");

        foreach (var replacedCommand in _replacedCommands)
        {
            Script = Script.Replace(replacedCommand.Key, replacedCommand.Value);
            const string warningMessage = @"replaced unsafe AutoHotkey command '" + @"{0}" + @"' by '" + @"{1}" + @"'";
            // This warning is logged for every table entry on every call, whether or not the key
            // appeared in the script.
            AnotarLogger.Warn($"{string.Format(warningMessage, replacedCommand.Key, replacedCommand.Value)}");
        }

        Script = ReplaceMsgBoxWithFileAppend(Script);

        // ExitApp is appended so the script ends after its last line instead of staying resident.
        return "#NoEnv\n#NoTrayIcon" + '\n'
            + Script
            + '\n' + "ExitApp";
    }

    private static string ReplaceMsgBoxWithFileAppend(string Script)
    {
        // Dynamically replace, on the go, any need of getting the output to replace it with a FileAppend to STD OUT
        string pattern = @"^\s*MsgBox[,|\s+]\s*(.+)\s*$";
        // Runs once per matching line; RegexOptions.Multiline makes ^ and $ match at line
        // boundaries.
        MatchEvaluator replacement = match =>
        {
            const string debugMessage = @"redirecting AutoHotkey 'MsgBox' command to standard output: "
                + @"old='" + @"{0}" + @"', "
                + @"new='" + @"{1}" + @"'";
            var content = match.Groups[1].Value.Trim(); // Do not use the trim from the matching since it ignore ignore spaces only if they are in the regex (and not the real thing)
            // Three commas not escaped by a backtick, together with a leading "MsgBox,", mean the
            // multi-parameter form, which is left as it is. For example, "MsgBox, 4, Title, Text,
            // 5" is kept, while "MsgBox Hello" becomes "FileAppend, Hello, *".
            if (Regex.Matches(content, @"(?<!`),").Count == 3 && match.Value.TrimStart().StartsWith(@"MsgBox,")) // https://www.autohotkey.com/boards/viewtopic.php?t=13834
                return match.Value; // Already a native msgbox
            AnotarLogger.Debug($"{string.Format(debugMessage, match.Value, "FileAppend, " + content + ", *")}");
            // In AutoHotkey, the "*" target makes FileAppend write to standard output.
            return "FileAppend, " + content + ", *";
        };
        var newScript = Regex.Replace(Script, pattern, replacement, RegexOptions.Multiline);
        return newScript;
    }
}
