// Small local replacement of the NAudio.Lame package (not available here): LameMP3FileWriter is a
// write-only Stream that pipes the PCM written to it into an ffmpeg process encoding the MP3 file.
// The ffmpeg program is taken from the FFMPEG_PATH environment variable (default "ffmpeg"); it is
// started on construction and waited for on Dispose, which throws if the encoding failed.
using System.Diagnostics;
using System.Globalization;
using NAudio.Wave;

namespace NAudio.Lame;

public enum LAMEPreset
{
    // The value is the LAME VBR quality level handed to ffmpeg's -q:a (0 best .. 9 smallest).
    VBR_10 = 9,
}

public class LameMP3FileWriter : Stream
{
    private readonly Process _ffmpeg;
    private readonly Stream _input;
    private readonly Task<string> _stderr;
    private bool _disposed;

    public LameMP3FileWriter(string outFileName, WaveFormat format, LAMEPreset quality)
    {
        var sampleFormat = (format.Encoding, format.BitsPerSample) switch
        {
            (WaveFormatEncoding.Pcm, 8) => "u8",
            (WaveFormatEncoding.Pcm, 16) => "s16le",
            (WaveFormatEncoding.Pcm, 24) => "s24le",
            (WaveFormatEncoding.Pcm, 32) => "s32le",
            (WaveFormatEncoding.IeeeFloat, 32) => "f32le",
            _ => throw new ArgumentException($"Unsupported wave format: {format}", nameof(format)),
        };
        var program = Environment.GetEnvironmentVariable("FFMPEG_PATH");
        var psi = new ProcessStartInfo(string.IsNullOrWhiteSpace(program) ? "ffmpeg" : program)
        {
            RedirectStandardInput = true,
            RedirectStandardError = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        foreach (var arg in new[] { "-hide_banner", "-loglevel", "error", "-y", "-f", sampleFormat,
                     "-ar", format.SampleRate.ToString(CultureInfo.InvariantCulture),
                     "-ac", format.Channels.ToString(CultureInfo.InvariantCulture), "-i", "pipe:0",
                     "-codec:a", "libmp3lame", "-q:a", ((int)quality).ToString(CultureInfo.InvariantCulture), "-f", "mp3", outFileName })
            psi.ArgumentList.Add(arg);

        _ffmpeg = Process.Start(psi) ?? throw new IOException("Could not start ffmpeg");
        _input = _ffmpeg.StandardInput.BaseStream;
        _stderr = _ffmpeg.StandardError.ReadToEndAsync();
        _ = _ffmpeg.StandardOutput.ReadToEndAsync();
    }

    public override bool CanRead => false;
    public override bool CanSeek => false;
    public override bool CanWrite => !_disposed;
    public override long Length => throw new NotSupportedException();
    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

    public override void Write(byte[] buffer, int offset, int count) => _input.Write(buffer, offset, count);
    public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default) => _input.WriteAsync(buffer, cancellationToken);
    public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => _input.WriteAsync(buffer, offset, count, cancellationToken);
    public override void Flush() => _input.Flush();
    public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        if (disposing && !_disposed)
        {
            _disposed = true;
            try { _input.Dispose(); } catch (IOException) { } // ffmpeg may already have exited on an error
            _ffmpeg.WaitForExit();
            var exitCode = _ffmpeg.ExitCode;
            var errors = _stderr.Result;
            _ffmpeg.Dispose();
            if (exitCode != 0)
                throw new IOException($"ffmpeg failed with exit code {exitCode}: {errors.Trim()}");
        }
        base.Dispose(disposing);
    }
}
