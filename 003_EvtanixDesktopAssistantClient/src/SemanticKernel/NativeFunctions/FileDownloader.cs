/*
 * Downloads a URL to a file path that is first mapped into the chat room's folder.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Download files from internet")]
public class FileDownloader
{
    [KernelFunction]
    [Description("Download a file")]
    public async Task Download(
        [Description("URL of the file to download")]
        string sourceUrl,
        [Description("Path where the file will be saved. Path must be in double quotes and start with \"./\"")]
        string destinationPath,
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        // Helper.GetSandboxedPath maps the ./ path into the room; the URL goes to FileHelper
        // unchanged, and nothing is returned to the model.
        string sandboxedPath = Helper.GetSandboxedPath(destinationPath, chatroomId);
        await FileHelper.DownloadFileAsync(sourceUrl, sandboxedPath);
    }
}
