using System.Text.RegularExpressions;
using NLog;
using Evtanix.DesktopAssistant.Core;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

public static class Helper
{
    private static readonly NLog.Logger AnotarLogger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Maps a "./"-style path into the chatroom's sandbox folder with forward slashes. Any colon,
    /// any "../" segment or a leading slash throws UnauthorizedAccessException. Example:
    /// "./out/a.txt" becomes "&lt;sandbox&gt;/out/a.txt".
    /// </summary>
    public static string GetSandboxedPath(string Path, string ChatroomId)
    {
        Path = Path.Replace('\\', '/');
        // Appending "/" makes a trailing ".." with no slash after it, as in "a/..", match too.
        if (Path.Contains(':') || (Path + "/").Contains("../") || Path.StartsWith('/'))
        {
            string logmessage = "a tool tryed to access a file outside of the sandbox: " + Path;
            AnotarLogger.Warn($"{logmessage}");
            throw new UnauthorizedAccessException("File system access is not allowed outside of the sandbox: " + Path);
        }

        // Only a leading "./" is stripped, so Combine receives a plain relative path.
        Path = Path.RemoveIfStartWith("./");
        return System.IO.Path.Combine(AppUtils.GetSandboxedFileSystemPath(ChatroomId), Path).Replace('\\', '/');
    }

    /// <summary>
    /// The checks run in order: traversal, then absolute paths, then rewriting "./" paths to
    /// sandbox paths. The first violation throws.
    /// </summary>
    public static string SanitizeCommandLine(string CommandLine, string ChatroomId)
    {
        // Do not allow accessing files outside the sandbox
        // Do not allow directory traversal
        if (Regex.IsMatch(CommandLine, @"(^|[\s""'=\\/])\.\.([\\/\s""']|$)"))
        {
            string logmessage = "a command line tool tryed to access a file outside of the sandbox: " + CommandLine;
            AnotarLogger.Warn($"{logmessage}");
            throw new UnauthorizedAccessException("Directory traversal is not allowed");
        }

        if(ExtractAbsolutePaths(CommandLine).Count()>0)
        {
            string logmessage = "a command line tool tryed to access a file outside of the sandbox: " + CommandLine;
            AnotarLogger.Warn($"{logmessage}");
            throw new UnauthorizedAccessException("File system access is not allowed outside of the sandbox");
        }

        foreach(var path in ExtractVirtualSandboxedPaths(CommandLine))
        {
            if(!IsVirtualSandboxedPathValid(path))
            {
                string logmessage = "a command line tool tryed to use an invalid path: " + CommandLine;
                AnotarLogger.Warn($"{logmessage}");
                throw new UnauthorizedAccessException("Invalid path");
            }

            var sandboxedPath = GetSandboxedPath(path, ChatroomId);
            // Replace substitutes every occurrence of this text in the command line, not just the
            // matched one.
            CommandLine = CommandLine.Replace(path, sandboxedPath);
        }

        return CommandLine;
    }

    private static IEnumerable<string> ExtractVirtualSandboxedPaths(string CommandLine)
    {
        // Match well-quoted paths that are in the sandbox
        string quotePattern = @"([""']?)(" + Regex.Escape(@"./") + @"[^\s""']*)(\1)";
        var matches = Regex.Matches(CommandLine, quotePattern);
        foreach (Match match in matches)
        {
            string pathCandidate = match.Value.Trim('"', '\'');
            pathCandidate = pathCandidate.Replace("\\", "/"); // Convert backslashes to forward slashes because of the AI inability to escape correctly
            yield return pathCandidate;
        }
    }

    private static IEnumerable<string> ExtractAbsolutePaths(string commandLine)
    {
        // Match POSIX absolute paths and Windows absolute paths:
        // - Windows absolute path starts with a drive letter, followed by a colon, followed by a backslash, followed by anything that is not a quote, with either a double quote or a single quote around it
        // - Windows absolute paths without whitespace can be without quotes
        string windowsAbsolutePathPatternWithQuotes = @"([""'])([a-zA-Z]:\\[^""']*)\1";
        string windowsAbsolutePathPatternWithoutQuotes = @"([a-zA-Z]:\\\S+)";
        // - POSIX absolute path is a path that starts with a forward slash or a tilde (for home directory), followed by anything that is not a whitespace, with either a double quote or a single quote around it
        // - Exclude paths starting with a dot ("./" is the sandbox) as they have another meaning (decoy for jailbreaking attempts)
        // - URL without a scheme can be mistaken by a POSIX absolute path when using sub_domains/...=value format
        string posixAbsolutePathPatternWithQuotes = @"([""'])([~\.]?/[^""']*)\1";
        string posixAbsolutePathPatternWithoutQuotes = @"([~\.]?/[^""'\s]+)";

        // The group numbers depend on this order: 1-2 quoted Windows, 3 unquoted Windows, 4-5
        // quoted POSIX, 6 unquoted POSIX. Reordering the patterns renumbers them.
        string combinedPattern = windowsAbsolutePathPatternWithQuotes + "|" + windowsAbsolutePathPatternWithoutQuotes + "|" + posixAbsolutePathPatternWithQuotes + "|" + posixAbsolutePathPatternWithoutQuotes;
        var matches = Regex.Matches(commandLine, combinedPattern);

        foreach (Match match in matches)
        {
            if (match.Groups[2].Success)
            {  // Windows path with quotes
                yield return match.Groups[2].Value;
            }
            else if (match.Groups[3].Success)
            {  // Windows path without quotes
                yield return match.Groups[3].Value;
            }
            else if (match.Groups[5].Success)
            {  // POSIX path with quotes
                yield return match.Groups[5].Value;
            }
            else if (match.Groups[6].Success && !match.Groups[6].Value.StartsWith("."))
            {  // POSIX path without quotes
                yield return match.Groups[6].Value;
            }
        }
    }

    private static bool IsVirtualSandboxedPathValid(string Path)
        => !Path.Contains("../");
}
