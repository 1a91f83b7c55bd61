// Local stand-in for the update server the app's ApplicationUpdater polls.
//   GET      /update/version/{app}      the version document: the bare version text (STANDIN_LATEST_VERSION, default 0.0.0)
//   GET/HEAD /update/download/{file}    a placeholder installer (bytes generated at start; HEAD gives its Content-Length)
//   POST     /test/latest-version/{v}   (tests only, loopback only) changes the announced version while running
using System.Text;
using System.Text.RegularExpressions;

namespace StandInServer;

static class Updates
{
    static string _latest = Environment.GetEnvironmentVariable("STANDIN_LATEST_VERSION") is { Length: > 0 } v ? v.Trim() : "0.0.0";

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
        app.MapGet("/update/version/{app}", (string app) => Results.Text(_latest, "text/plain"));
        app.MapMethods("/update/download/{file}", ["GET", "HEAD"], (HttpContext c, string file) =>
        {
            c.Response.ContentLength = Installer.Length;
            if (HttpMethods.IsHead(c.Request.Method)) { c.Response.ContentType = "application/x-msi"; return Results.Empty; }
            return Results.File(Installer, "application/x-msi", file);
        });
        app.MapPost("/test/latest-version/{version}", Loopback.Only(c =>
        {
            var version = (string)c.Request.RouteValues["version"];
            if (!Regex.IsMatch(version, @"^\d+(\.\d+)*$")) return Task.FromResult(Results.BadRequest(new { error = "digits and dots only" }));
            _latest = version;
            return Task.FromResult(Results.Text(_latest));
        }));
    }
}
