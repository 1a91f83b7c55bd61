/*
 * Exposes ffmpeg and ffprobe to the kernel as one function that runs the named tool on rewritten
 * arguments tied to the chat room's own folder.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Wrappers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Edit and convert audio and video files")]
public class AudioVideoEditor
{
    [KernelFunction]
    [Description("Run an ffmpeg command and return the standard output")]
    public async Task<string> FFmpeg(
        [Description("FFmpeg tool to execute. Allowed tools: ffmpeg, ffprobe")]
        string Tool,
        [Description("Arguments for the FFmpeg command. Use the FFmpeg command line syntax. Every path must be in double quotes and start with \"./\". Wildcards are allowed")]
        string Arguments = "",
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        // Arguments are rewritten by Helper.SanitizeCommandLine with the room id, and the room
        // folder from AppUtils goes to the wrapper alongside them; Tool itself passes through
        // unchanged.
        return await FfMpegWrapper.RunAsync(Tool, Helper.SanitizeCommandLine(Arguments, chatroomId), AppUtils.GetSandboxedFileSystemPath(chatroomId), true);
    }
}
