/*
 * Describes images, or answers a question about one, through MediaTranscriber's vision call. All
 * three tools go through Convert. Inputs starting with "http" are downloaded to a temporary file
 * that is always deleted afterwards; other inputs are mapped into the chat room sandbox with
 * Helper.GetSandboxedPath. ConvertLocalImage returns a stored transcription from RealmWrapper when
 * there is no question and a media record with the file's hash has one; otherwise it calls the
 * transcriber. TranscribeToFile writes the text to a sandboxed path and returns true.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Convert images to detailed text descriptions")]
public class ImageToText(RealmWrapper RealmWrapper, MediaTranscriber MediaTranscriber)
{
    private readonly RealmWrapper _realmWrapper = RealmWrapper;
    private readonly MediaTranscriber _mediaTranscriber = MediaTranscriber;

    [KernelFunction]
    [Description("""
                 Take an image file and return its detailed text description. Supported input formats are JPG, JPEG, PNG, BMP, GIF.
                 """)]
    public async Task<string> Transcribe
    (
    [Description("Path or URL of the input image. Path must be in double quotes and start with \"./\"")]
        string inputImageFilePathOrUrl,
    [Description("Leave this field blank")]
        string chatroomId=""
    )
        => await Convert(inputImageFilePathOrUrl, chatroomId);

    [KernelFunction]
    [Description("""
                 Take an image file and save its detailed description to a text file. Supported input formats are JPG, JPEG, PNG, BMP, GIF.
                 """)]
    public async Task<bool> TranscribeToFile
    (
    [Description("Path or URL of the input image. Path must be in double quotes and start with \"./\"")]
        string inputImageFilePathOrUrl,
    [Description("Output text file. Path must be in double quotes and start with \"./\"")]
        string outputTextFilePath,
    [Description("Leave this field blank")]
        string chatroomId=""
    )
    {
        string text = await Convert(inputImageFilePathOrUrl, chatroomId);
        // The output path gets the same sandbox check. A path with a colon, a leading slash or
        // ".." throws UnauthorizedAccessException, but only after the transcription has already
        // run.
        await File.WriteAllTextAsync(Helper.GetSandboxedPath(outputTextFilePath, chatroomId), text);
        return true;
    }

    [KernelFunction]
    [Description("""
                 Take an image file and ask a question about it. Supported input formats are JPG, JPEG, PNG, BMP, GIF.
                 """)]
    public async Task<string> Ask
    (
    [Description("""The question to ask about the image""")]
        string question,
    [Description("Path or URL of the input image. Path must be in double quotes and start with \"./\"")]
        string inputImageFilePathOrUrl,
    [Description("Leave this field blank")]
        string chatroomId=""
    )
        => await Convert(inputImageFilePathOrUrl, chatroomId, question);


    /// <summary>
    /// A null Question means a plain description. A non-empty one also bypasses the
    /// stored-transcription lookup.
    /// </summary>
    private async Task<string> Convert
    (
        string ImageFilePathOrUrl,
        string ChatroomId,
        string Question = null
    )
    {
        string result;
        // Any string beginning with "http", including "https", is treated as a URL. The Uri
        // constructor throws if it is not a valid absolute URI.
        if (ImageFilePathOrUrl.StartsWith("http"))
        {
            // The temporary file keeps the extension of the URL path: ".png" for ".../cat.png", or
            // an empty string when the path has none.
            string extension = Path.GetExtension(new Uri(ImageFilePathOrUrl).AbsolutePath);
            string tmpFilePath = Path.Combine(AppUtils.GetTempPath(), Guid.NewGuid().ToString() + extension);
            try
            {
                await FileHelper.DownloadFileAsync(ImageFilePathOrUrl, tmpFilePath);
                // The return sits inside try, so finally deletes the temporary file both after a
                // successful transcription and after a failed download or transcription.
                return await ConvertLocalImage(tmpFilePath, Question);
            }
            finally
            {
                File.Delete(tmpFilePath);
            }
        }
        else
        {
            // Local paths must be relative, sandbox-style paths; anything else throws before any
            // file is read.
            string imagePath = Helper.GetSandboxedPath(ImageFilePathOrUrl, ChatroomId);
            result = await ConvertLocalImage(imagePath, Question);
        }

        return result;
    }

    private async Task<string> ConvertLocalImage
    (
        string ImageFilePath,
        string Question = null
    )
    {
        // If the file is already in the database, return the transcription
        if (string.IsNullOrWhiteSpace(Question) && _realmWrapper.Medias is not null)
        {
            // The lookup runs only when there is no question and the Medias store exists. The key
            // is the hash of the file that FileHelper.ComputeHash produces.
            string hash = FileHelper.ComputeHash(ImageFilePath);
            var media = _realmWrapper.FindMedia(hash);

            // A record whose transcription is empty or whitespace counts as a miss and falls
            // through to the vision model.
            if (media is not null && !string.IsNullOrWhiteSpace(media.Transcription))
                return media.Transcription;
        }

        // Transcribe the image with a vision AI model
        return await _mediaTranscriber.ReadImageMediaAsync(ImageFilePath, Question);
    }

}
