/*
 * Runs an ImageMagick tool for the agent. Its arguments first pass through
 * Helper.SanitizeCommandLine, which rejects ".." traversal and absolute paths and rewrites "./"
 * paths into the chat room's sandbox folder. That folder is also passed to the wrapper. The tool
 * name itself is forwarded unchanged.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Wrappers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Edit and convert images and edit EXIF data")]
public class ImageEditor
{
    [KernelFunction]
    [Description("Run an ImageMagick command and return the standard output")]
    public async Task<string> ImageMagick
    (
        [Description("ImageMagick tool to execute. Allowed tools: compare, composite, conjure, convert, identify, magick, mogrify, montage, stream")]
        string Tool,
        [Description("Arguments for the ImageMagick command. Use the ImageMagick command line syntax. Every path must be in double quotes and start with \"./\". Wildcards are allowed")]
        string Arguments = "",
        [Description("Leave this field blank")]
        string chatroomId = ""
    )
    =>
        await ImageMagickWrapper.RunAsync(Tool, Helper.SanitizeCommandLine(Arguments, chatroomId), AppUtils.GetSandboxedFileSystemPath(chatroomId), InstallIfNeeded: true);
}
