/*
 * Transcribes audio files from the chat room sandbox for the agent. Both tools map the input path
 * through Helper.GetSandboxedPath before anything is read. Convert returns a stored transcription
 * from RealmWrapper when a media record with the same file hash has a non-blank one; otherwise it
 * calls MediaTranscriber.ReadAudioMediaAsync. TranscribeToFile also sandboxes the output path and
 * returns true once the text is written.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Client.Wrappers;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Convert speech to text")]
public class SpeechToText(RealmWrapper RealmWrapper, MediaTranscriber MediaTranscriber)
{
	private readonly RealmWrapper _realmWrapper = RealmWrapper;
	private readonly MediaTranscriber _mediaTranscriber = MediaTranscriber;

    [KernelFunction]
	[Description("Take an audio file containing speech and return its transcription. Supported input formats are WAV, FLAC, MP3, MPGA, M4A, OGG.")]
	public async Task<string> Transcribe
	(
		[Description("Input audio file. Path must be in double quotes and start with \"./\"")]
		string inputAudioFilePath,
		[Description("Leave this field blank")]
		string chatroomId=""
    )
	{
		string audioPath = Helper.GetSandboxedPath(inputAudioFilePath, chatroomId);
		return await Convert(audioPath);
	}

    [KernelFunction]
	[Description("Take an audio file containing speech and save its transcription to a text file. Supported input formats are WAV, FLAC, MP3, MPGA, M4A, OGG.")]
	public async Task<bool> TranscribeToFile
	(
		[Description("Input audio file. Path must be in double quotes and start with \"./\"")]
		string inputAudioFilePath,
		[Description("Output text file. Path must be in double quotes and start with \"./\"")]
		string outputTextFilePath,
		[Description("Leave this field blank")]
		string chatroomId=""
    )
	{
		string audioPath = Helper.GetSandboxedPath(inputAudioFilePath, chatroomId);
		string text = await Convert(audioPath);
			// The output path is checked only after transcribing, so an invalid output path throws
			// after the audio has already been processed.
			await File.WriteAllTextAsync(Helper.GetSandboxedPath(outputTextFilePath, chatroomId), text);
		return true;
	}

	private async Task<string> Convert(string AudioFilePath)
	{
		// If the file is already in the database, return the transcription
        if(_realmWrapper.Medias is not null)
        {
            // The lookup is skipped when the Medias store is null. The file hash is the key, so
            // identical audio under another name still matches.
            string hash = FileHelper.ComputeHash(AudioFilePath);
            var media = _realmWrapper.FindMedia(hash);

            if(media is not null && !string.IsNullOrWhiteSpace(media.Transcription))
                return media.Transcription;
        }

        // Convert the speech to text
		return await _mediaTranscriber.ReadAudioMediaAsync(AudioFilePath);
    }
}
