// Local stand-in for the update server the app's ApplicationUpdater polls.
//   GET      /update/version/{app}      the version document: the bare version text (STANDIN_LATEST_VERSION, default 0.0.0)
//   GET/HEAD /update/download/{file}    a placeholder installer (bytes generated at start; HEAD gives its Content-Length)
using System.Text;
using System.Text.RegularExpressions;

namespace StandInServer;

public static class Updates
{
    /// <summary>The announced version; tests set it in their own process.</summary>
    public static string Latest = Environment.GetEnvironmentVariable("STANDIN_LATEST_VERSION") is { Length: > 0 } v ? v.Trim() : "0.0.0";

    /// <summary>256 KiB starting with the compound-file signature an installer package has, then a note and filler.</summary>
    static readonly byte[] Installer = Build();

    static byte[] Build()
    {
        var bytes = new byte[256 * 1024];
        new Random(7443).NextBytes(bytes);
        byte[] magic = [0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1];
        magic.CopyTo(bytes, 0);
        Encoding.ASCII.GetBytes("Placeholder installer from the local update stand-in; it installs nothing.").CopyTo(bytes, 512);
        return bytes;
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("/update/version/{app}", (string app) => Results.Text(Latest, "text/plain"));
        app.MapMethods("/update/download/{file}", ["GET", "HEAD"], (HttpContext c, string file) =>
        {
            c.Response.ContentLength = Installer.Length;
            if (HttpMethods.IsHead(c.Request.Method)) { c.Response.ContentType = "application/x-msi"; return Results.Empty; }
            return Results.File(Installer, "application/x-msi", file);
        });
    }
}
