/*
 * Converts WAV files to MP3 through LAME and plays WAV files through the default output device,
 * each call opening and disposing its own reader and writer or player.
 */
using NAudio.Lame;
using NAudio.Wave;
using System;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Helpers
{
    public static class AudioFileHelper
    {
        public static async Task<bool> ConvertWavToMp3Async(string WavFileName, string Mp3FileName)
        {
            try
            {
                using (var reader = new WaveFileReader(WavFileName))
                using (var writer = new LameMP3FileWriter(Mp3FileName, reader.WaveFormat, LAMEPreset.VBR_10))
                {
                    // The reader yields the PCM samples after the WAV header, and the MP3 writer
                    // encodes whatever is written to it, so copying one into the other converts
                    // the whole file.
                    await reader.CopyToAsync(writer);
                }
            }
            catch
            {
                // Any failure, including a missing or invalid input file, is reported only as
                // false.
                return false;
            }

            return true;
        }

        public static async Task PlayWavFileAsync(string WavFileName)
        {
            await Task.Run(() =>
            {
                using (var reader = new WaveFileReader(WavFileName))
                using (var output = new WaveOutEvent())
                {
                    output.Init(reader);
                    output.Play();
                    // Polls every 10 ms on a pool thread, so the returned task completes only
                    // after playback stops.
                    while (output.PlaybackState == PlaybackState.Playing)
                    {
                        Task.Delay(10).Wait();
                    }
                }
            });
        }
    }
}
