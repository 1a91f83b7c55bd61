// Small local replacement of the Drastic.AudioRecorder package (not available here). There is no
// microphone: if the AUDIO_RECORDER_INPUT environment variable names a WAV file, "recording" copies
// it to FilePath and ends at once; otherwise a WAV of silence (16 kHz, mono, 16-bit) lasting until
// StopRecording or the timeout is written. The inner task gives the file path (null when stopped
// with continueProcessing = false).
namespace Drastic.AudioRecorder;

public class AudioRecorderService
{
    private const int SampleRate = 16000;
    private TaskCompletionSource<string> _recording;
    private CancellationTokenSource _timeout;
    private DateTime _startedAt;
    private string _path;

    public bool StopRecordingOnSilence { get; set; } = true;
    public bool StopRecordingAfterTimeout { get; set; } = true;
    public TimeSpan TotalAudioTimeout { get; set; } = TimeSpan.FromSeconds(30);
    public TimeSpan AudioSilenceTimeout { get; set; } = TimeSpan.FromSeconds(2);
    public string FilePath { get; set; }

    /// <summary>Starts recording; the returned task completes once recording has begun and yields
    /// the task that completes with the recorded file's path.</summary>
    public Task<Task<string>> StartRecording()
    {
        if (_recording is { Task.IsCompleted: false })
            throw new InvalidOperationException("Already recording");

        var recording = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        _path = FilePath ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
        _startedAt = DateTime.UtcNow;
        _recording = recording;

        var input = Environment.GetEnvironmentVariable("AUDIO_RECORDER_INPUT");
        if (!string.IsNullOrWhiteSpace(input))
        {
            File.Copy(input, _path, true);
            _recording = null;
            recording.SetResult(_path);
            return Task.FromResult(recording.Task);
        }

        // All input is silence, so silence detection ends the recording first when enabled.
        var limit = Timeout.InfiniteTimeSpan;
        if (StopRecordingAfterTimeout) limit = TotalAudioTimeout;
        if (StopRecordingOnSilence && (limit == Timeout.InfiniteTimeSpan || AudioSilenceTimeout < limit)) limit = AudioSilenceTimeout;
        _timeout = new CancellationTokenSource();
        Task.Delay(limit, _timeout.Token).ContinueWith(t => { if (!t.IsCanceled) Finish(true); }, TaskScheduler.Default);
        return Task.FromResult(recording.Task);
    }

    public Task StopRecording(bool continueProcessing = true)
    {
        _timeout?.Cancel();
        Finish(continueProcessing);
        return Task.CompletedTask;
    }

    private void Finish(bool continueProcessing)
    {
        var recording = Interlocked.Exchange(ref _recording, null);
        if (recording is null) return;
        try
        {
            WriteSilence(_path, DateTime.UtcNow - _startedAt);
            recording.SetResult(continueProcessing ? _path : null);
        }
        catch (Exception ex)
        {
            recording.SetException(ex);
        }
    }

    private static void WriteSilence(string path, TimeSpan duration)
    {
        int dataBytes = (int)(duration.TotalSeconds * SampleRate) * 2;
        using var w = new BinaryWriter(File.Create(path));
        w.Write("RIFF"u8); w.Write(36 + dataBytes); w.Write("WAVEfmt "u8);
        w.Write(16); w.Write((short)1); w.Write((short)1); // PCM, mono
        w.Write(SampleRate); w.Write(SampleRate * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data"u8); w.Write(dataBytes); w.Write(new byte[dataBytes]);
    }
}
