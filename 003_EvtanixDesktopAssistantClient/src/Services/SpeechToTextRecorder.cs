/*
 * Records one spoken input to a temporary WAV file and returns its transcription.
 * GetVoiceInputAsync starts the recorder, which ends after three seconds of silence, after thirty
 * seconds in total, or when StopRecordingAsync is called. It then passes the file to
 * MediaTranscriber and deletes it afterwards. IsRecording and IsTranscribing are ReactiveUI
 * properties that raise change notifications for these two phases, and only one recording may run
 * at a time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Evtanix.DesktopAssistant.Client.Helpers;
using Evtanix.DesktopAssistant.Client.Services;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System.IO;
using System.Reactive;
using Drastic.AudioRecorder;
using System.Reactive.Linq;
using Microsoft.Win32;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public partial class SpeechToTextRecorder : ReactiveObject
    {
        private static NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.SpeechToTextRecorder");

        private readonly MediaTranscriber _mediaTranscriber;

        private AudioRecorderService? _recorder;

        [Reactive]
        public partial bool IsRecording { get; private set; } = false;

        [Reactive]
        public partial bool IsTranscribing { get; private set; } = false;

        public SpeechToTextRecorder(MediaTranscriber MediaTranscriber)
        {
            _mediaTranscriber = MediaTranscriber;

            _recorder = new AudioRecorderService
            {
                StopRecordingOnSilence = true,
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(30.0),
                AudioSilenceTimeout = TimeSpan.FromSeconds(3.0),
            };
        }
        /// <summary>
        /// Throws if a recording is already running. Returns an empty string when the recorder
        /// gives no file path, and otherwise the transcriber's result; the language code and prompt
        /// are passed on unchanged.
        /// </summary>
        public async Task<string> GetVoiceInputAsync(string? LanguageThowLetterIsoCode = null, string? Prompt = null)
        {
            if (IsRecording)
            {
                throw new InvalidOperationException("Already recording");
            }
            var FilePath = null as string;
            try
            {
                // Play the start recording sound
                AudioFileHelper.PlayWavFileAsync(AppUtils.GetSoundsAssetsPath() + "StartRecording.wav");

                // Start recording
                _recorder!.FilePath = AppUtils.GetTempPath() + $"{Guid.NewGuid().ToString()}.wav";
                var Log = $"recording audio to '{_recorder.FilePath}'";
				AnotarLogger.Debug($"{Log}");

				// The first await gives the task for the recording itself, and IsRecording is set
				// before that task is awaited, so StopRecordingAsync is accepted while capture
				// runs.
				var RecordingTask = await _recorder!.StartRecording();
                IsRecording = true;

                // While the recording does not stop
                FilePath = await RecordingTask;

                // if no recording has been made
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    Log = "no audio recorded";
                    AnotarLogger.Debug($"{Log}");
                    AudioFileHelper.PlayWavFileAsync(AppUtils.GetSoundsAssetsPath() + "NothingRecorded.wav");
                    // The finally block still runs on this return and resets both flags.
                    return string.Empty;
                }

                IsRecording = false;
                IsTranscribing = true;

                // Play the something recorded sound
                AudioFileHelper.PlayWavFileAsync(AppUtils.GetSoundsAssetsPath() + "SomethingRecorded.wav");

                Log = $"transcribing audio from '{FilePath}'";
                AnotarLogger.Debug($"{Log}");
				// Transcribe the audio
				var Result = await _mediaTranscriber.ReadWaveMediaAsync(
                    FilePath, 
                    LanguageThowLetterIsoCode, 
                    Prompt);
                return Result;
            }
            finally
            {
                // Runs on success, on an empty recording and on exceptions. A failed delete is
                // only logged as a warning, so it replaces neither the result nor an earlier
                // exception.
                if (!string.IsNullOrWhiteSpace(FilePath) && File.Exists(FilePath))
                {
                    try
                    {
                        File.Delete(FilePath);
                    }
                    catch (Exception Exception)
                    {
                        var Log = $"failed to delete temporary audio file: path='{FilePath}', reason='{Exception.Message}'";
                        AnotarLogger.Warn($"{Log}");
                    }
                }
                IsRecording = false;
                IsTranscribing = false;
            }
		}
        /// <summary>
        /// Throws unless a recording is running; stopping the recorder lets GetVoiceInputAsync
        /// continue past its await on the recording.
        /// </summary>
        public Task StopRecordingAsync()
        {
            if (!IsRecording)
            {
                throw new InvalidOperationException("Not recording");
            }
            return _recorder!.StopRecording(true);
        }
    }
}
