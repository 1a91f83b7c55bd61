/*
 * Captures one frame of the screen with ffmpeg and passes the PNG to MediaTranscriber for a
 * description or an answer to a question. Describe and Ask both call CaptureAndTranscribeImage.
 * With no output path it writes to a temporary file, which finally deletes even if capture or
 * transcription fails. A caller-given path is mapped into the sandbox, given a .png extension and
 * kept.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Capture screenshots and extract information")]
public class Screenshot(MediaTranscriber MediaTranscriber)
{
	private readonly MediaTranscriber _mediaTranscriber = MediaTranscriber;

    [KernelFunction]
	[Description("Take a screenshot and return its detailed text description")]
	public async Task<string> Describe
	(
		[Description("Optional: The path to save the image to. If not specified, no image will be saved and only the description will be returned. Path must be in double quotes and start with \"./\"")]
		string outputPngPath = "",
		[Description("Leave this field blank")]
		string chatroomId=""
    )
		=> await CaptureAndTranscribeImage(outputPngPath, chatroomId);

    [KernelFunction]
	[Description("Take a screenshot and ask a question about it")]
    public async Task<string> Ask
	(
	[Description("""The question to ask about the image""")]
		string question,
		[Description("Optional: The path to save the image to. If not specified, no image will be saved and only the description will be returned. Path must be in double quotes and start with \"./\"")]
		string outputPngPath = "",
		[Description("Leave this field blank")]
		string chatroomId=""
    )
		=> await CaptureAndTranscribeImage(outputPngPath, chatroomId, question);

    private async Task<string> CaptureAndTranscribeImage(string outputPath, string chatroomId, string question = null)
	{
		// Determine the full path where the image will be saved, in any case, a temporary or definitive one
    	string imagePath;
    	bool isTemporary;
    	if (string.IsNullOrWhiteSpace(outputPath))
		{
		    imagePath = Path.Combine(AppUtils.GetTempPath(), Guid.NewGuid().ToString() + ".png");
		    isTemporary = true;
    	}
		else
		{
		    imagePath = Helper.GetSandboxedPath(outputPath, chatroomId);
		    // The extension is forced to .png. For example, "./shots/a.jpg" becomes "a.png" in the
		    // sandboxed "shots" folder.
		    imagePath = Path.Combine(Path.GetDirectoryName(imagePath)!, Path.GetFileNameWithoutExtension(imagePath) + ".png");
		    isTemporary = false;
		}

		try
		{
			// Capture the image with ffmpeg; SCREEN_INPUT gives it another screen input (e.g. "-f x11grab -i :99")
			var input = Environment.GetEnvironmentVariable("SCREEN_INPUT") is { Length: > 0 } setting ? setting : "-f gdigrab -framerate 1 -i desktop";
			// "-y" overwrites an existing file, and "-frames:v 1" stops after a single frame. The
			// path is quoted so that spaces survive.
			await FfMpegWrapper.RunAsync("ffmpeg", $"-y {input} -frames:v 1 \"{imagePath}\"", InstallIfNeeded: true);
			// The wrapper's output is not examined, so a missing file is the only sign that the
			// capture failed.
			if (!File.Exists(imagePath))
			    throw new Exception("Failed to capture a screenshot with FFmpeg");

			// Transcribe the image
			return await _mediaTranscriber.ReadImageMediaAsync(imagePath, question);
		}
		finally
		{
    	    // Delete the image if it was temporary
    	    if (isTemporary)
    	        File.Delete(imagePath);
    	}
	}
}
