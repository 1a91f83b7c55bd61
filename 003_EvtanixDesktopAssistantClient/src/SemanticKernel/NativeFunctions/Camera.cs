/*
 * Takes one webcam frame with ffmpeg and hands the picture to MediaTranscriber for a description
 * or an answer. Describe and Ask both go through CaptureAndTranscribeImage and differ only in
 * whether a question is passed. The image lands either in a throwaway temp file that is deleted
 * afterward, or in a room-sandboxed .jpg that is kept.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Capture images from a camera and extract information")]
public class Camera(MediaTranscriber MediaTranscriber)
{
    private readonly MediaTranscriber _mediaTranscriber = MediaTranscriber;

    [KernelFunction]
    [Description("Take a snapshot from the webcam and return its detailed text description")]
    public async Task<string> Describe(
        [Description("Optional: The path to save the image to. If not specified, no image will be saved and only the description will be returned. Path must be in double quotes and start with \"./\"")]
        string outputJpegPath = "",
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        // No question is passed, so the transcriber receives null.
        return await CaptureAndTranscribeImage(outputJpegPath, chatroomId);
    }

    [KernelFunction]
    [Description("Take a snapshot from the webcam and ask a question about it")]
    public async Task<string> Ask(
        [Description("The question to ask about the image")]
        string question,
        [Description("Optional: The path to save the image to. If not specified, no image will be saved and only the description will be returned. Path must be in double quotes and start with \"./\"")]
        string outputJpegPath = "",
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        return await CaptureAndTranscribeImage(outputJpegPath, chatroomId, question);
    }

    /// <summary>
    /// Captures into imagePath, checks that the file exists, then transcribes it; the finally block
    /// removes the picture only when it was a temp file, even if capture or transcription throws.
    /// </summary>
    private async Task<string> CaptureAndTranscribeImage(string outputJpegPath, string chatroomId, string? question = null)
    {
        // Create a temporary file path for the captured image
        string imagePath;
        bool isTemporary;
        if (string.IsNullOrWhiteSpace(outputJpegPath))
        {
            // A fresh GUID name keeps concurrent captures from sharing one temp file.
            imagePath = Path.Combine(AppUtils.GetTempPath(), Guid.NewGuid().ToString() + ".jpg");
            isTemporary = true;
        }
        else
        {
            imagePath = Helper.GetSandboxedPath(outputJpegPath, chatroomId);
            // The extension is replaced rather than checked, so "./shot.png" is saved as shot.jpg
            // in the same sandboxed folder.
            imagePath = Path.Combine(Path.GetDirectoryName(imagePath)!, Path.GetFileNameWithoutExtension(imagePath) + ".jpg"); // Force .jpg extension
            isTemporary = false;
        }

        try
        {
            // Capture the image; CAMERA_INPUT gives ffmpeg another camera input (e.g. "-f v4l2 -i /dev/video0")
            var input = Environment.GetEnvironmentVariable("CAMERA_INPUT") is { Length: > 0 } setting ? setting : "-f vfwcap -i 0";
            // -y lets ffmpeg overwrite an existing file and -frames:v 1 stops after one frame;
            // double quotes are stripped from the path so it stays a single quoted argument. The
            // wrapper's return value is not used here.
            await FfMpegWrapper.RunAsync("ffmpeg", $"-y {input} -frames:v 1 \"{imagePath.Replace("\"", "")}\"", "", true);

            // Success is judged by the output file, so a run that writes nothing ends in this
            // exception.
            if (!File.Exists(imagePath))
            {
                throw new Exception("Failed to capture an image from the camera with FFmpeg");
            }

            // Transcribe the image
            return await _mediaTranscriber.ReadImageMediaAsync(imagePath, question);
        }
        finally
        {
            // Clean up the temporary file
            if (isTemporary)
            {
                File.Delete(imagePath);
            }
        }
    }
}
