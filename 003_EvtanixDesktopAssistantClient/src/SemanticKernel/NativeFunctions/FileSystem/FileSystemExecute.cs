/*
 * Exposes a kernel function that runs an executable inside the chatroom's sandbox and returns the
 * outcome as JSON. The executable path and the working directory are both resolved with
 * Helper.GetSandboxedPath for the same chatroomId. The arguments pass through
 * Helper.SanitizeCommandLine before CommandLineHelper.ExecuteAsync runs the program. The resulting
 * CommandLineResult is serialized after the call is logged.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.SemanticKernel;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Core.Helpers;
using System.Runtime.Versioning;
using static Evtanix.DesktopAssistant.Core.Helpers.CommandLineHelper;
using Evtanix.DesktopAssistant.Core.Services;
using Evtanix.DesktopAssistant.Core.Json;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions.FileSystem
{
    [Description("Execute programs")]
    public class FileSystemExecute
    {
        private static NLog.Logger AnotarLogger = NLog.LogManager.GetCurrentClassLogger();

        [KernelFunction]
        [Description("Run a program and return its output")]
        public async Task<string> Run
        (
            [Description("Executable path, must start with \"./\"")] string executablePath,
            [Description("Arguments")] string arguments = "",
            [Description("Leave this field blank")] string chatroomId = ""
            )
        {
            // The working directory is the sandbox root, obtained by resolving an empty path for
            // the same chatroomId.
            CommandLineResult output = await CommandLineHelper.ExecuteAsync(Helper.GetSandboxedPath(executablePath, chatroomId),
                                                                            Helper.SanitizeCommandLine(arguments, chatroomId),
                                                                            Helper.GetSandboxedPath("", chatroomId));

            // Logs the path as the caller gave it, not its sandboxed form.
            var text = $"tool 'FileSystem' ran program '{executablePath}'";
            AnotarLogger.Info(text);
            return JsonHelper.Serialize(output);
        }
    }
}
