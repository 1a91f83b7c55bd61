/*
 * Gives the model a 7-Zip (7za) function tied to the chat room's folder.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Wrappers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Archive or extract files in various formats")]
public class FileArchiver
{
    [KernelFunction]
    [Description("Run a 7za (7-Zip) command and return the standard output")]
    public async Task<string> SevenZip(
        [Description("Arguments for the 7-Zip command. Use the 7za command line syntax. Every path must be in double quotes and start with \"./\". Wildcards are allowed")]
        string Arguments = "",
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        // Arguments are rewritten by Helper.SanitizeCommandLine with the room id, and the room
        // folder from AppUtils is passed to SevenZipWrapper along with them.
        return await SevenZipWrapper.Run(Helper.SanitizeCommandLine(Arguments, chatroomId), AppUtils.GetSandboxedFileSystemPath(chatroomId));
    }
}
