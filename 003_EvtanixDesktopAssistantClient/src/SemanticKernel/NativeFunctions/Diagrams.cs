/*
 * Renders Mermaid text to a PNG through a Kroki server and saves it in the chat room's folder.
 * Generate optionally prepends a dark theme directive, packs the text with Compress into zlib
 * bytes, encodes them into the request path, downloads the image and returns a ./ relative name
 * for it. The dark-mode flag is fixed per instance by the constructor.
 */
using System.ComponentModel;
using System.IO.Compression;
using System.Net;
using System.Text;
using Microsoft.SemanticKernel;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Generates diagrams with Mermaid-js")]
public class Diagrams
{
    private readonly bool _isDarkMode;

    public Diagrams(bool IsDarkMode)
    {
        _isDarkMode = IsDarkMode;
    }

    [KernelFunction]
    [Description("Generates diagram from text using Mermaid-js and returns the URL of the image on the local disk. Your response to the user MUST always include an image tag in Markdown format using this unmodified URL.")]
    public async Task<string> Generate(
        [Description("The diagram definition in Mermaid synbtax")]
        string diagram,
        [Description("Leave this field blank")]
        string chatroomId = "")
    {
        if (_isDarkMode) // Add dark theme
        {
            // The init directive is put first so Mermaid applies the dark theme to the whole
            // drawing.
            diagram = "%%{init: { 'theme': 'dark' } }%%\r\n" + diagram;
        }

        // Normalize for the Kroki API
        var normalizedDiagram = Convert
            .ToBase64String(Compress(Encoding.UTF8.GetBytes(diagram)))
            .Replace("+", "-").Replace("/", "_").TrimEnd('=');

        // KROKI_URL names another Kroki server (e.g. the local renderer of stubs/StandInServer)
        var kroki = Environment.GetEnvironmentVariable("KROKI_URL") is { Length: > 0 } setting ? setting.TrimEnd('/') : "https://kroki.io";
        // The path carries the whole encoded diagram: base64 with + turned into -, / into _ and
        // trailing = padding removed, so it fits in a URL.
        var url = $"{kroki}/mermaid/png/{normalizedDiagram}";
        string fileExtension = ".png";
        // A millisecond timestamp gives each saved image its own file name.
        var uniqueString = DateTime.Now.ToString("yyyyMMddHHmmssfff");
        var fileName = $"image_mermaid_{uniqueString}{fileExtension}";
        var saveLocation = Path.Combine(AppUtils.GetSandboxedFileSystemPath(chatroomId, fullPath: false), fileName);

        using var wc = new WebClient();
        try
        {
            await wc.DownloadFileTaskAsync(url, saveLocation);
        }
        catch (WebException ex)
        {
            // A failed download can leave a partial file, which is removed before the error is
            // raised.
            if (File.Exists(saveLocation))
            {
                File.Delete(saveLocation);
            }
            // Without an HTTP response, such as when no connection is made, the original exception
            // is rethrown; otherwise the server's error body becomes the message.
            if (ex.Response is not HttpWebResponse response)
            {
                throw;
            }
            var msg = new StreamReader(response.GetResponseStream()).ReadToEnd();
            throw new Exception($"Failed to generate diagram: {msg}");
        }

        return $"./{fileName}";
    }

    /// <summary>
    /// Compress a byte array using the zlib format
    /// </summary>
    private static byte[] Compress(byte[] data, CompressionLevel? level = null)
    {
        byte[] compressedData;

        using (var ms = new MemoryStream())
        {
            // Reference: https://www.ietf.org/rfc/rfc1950.txt
            ms.WriteByte(Convert.ToByte("78", 16));
            // The second header byte follows the requested level; a null level falls to the
            // default branch.
            switch (level)
            {
                case CompressionLevel.NoCompression:
                case CompressionLevel.Fastest:
                    ms.WriteByte(Convert.ToByte("01", 16));
                    break;

                case CompressionLevel.Optimal:
                    ms.WriteByte(Convert.ToByte("DA", 16));
                    break;

                default:
                    ms.WriteByte(Convert.ToByte("9C", 16));
                    break;
            }

            // DeflateStream writes raw deflate data after the two header bytes; disposing it here
            // flushes the last block before ms.ToArray reads the buffer.
            using (var stream = level == null
                ? new DeflateStream(ms, CompressionMode.Compress)
                : new DeflateStream(ms, level.Value))
            {
                stream.Write(data, 0, data.Length);
            }

            compressedData = ms.ToArray();
        }

        // Checksum (Adler32)
        uint s1 = 1; // Initialize s1
        uint s2 = 0; // Initialize s2

        // Adler-32 over the uncompressed input: for the single byte 97, s1 = 98 and s2 = 98, and
        // the appended trailer is 00 62 00 62.
        foreach (byte b in data)
        {
            s1 = (s1 + b) % 65521;
            s2 = (s2 + s1) % 65521;
        }

        // Convert checksum to bytes and append it to the end of the compressed data
        var index = compressedData.Length;
        Array.Resize(ref compressedData, index + 4);
        // s2 goes first, and each half is written high byte first.
        compressedData[index] = (byte)(s2 >> 8);
        compressedData[index + 1] = (byte)s2;
        compressedData[index + 2] = (byte)(s1 >> 8);
        compressedData[index + 3] = (byte)s1;

        return compressedData;
    }
}
