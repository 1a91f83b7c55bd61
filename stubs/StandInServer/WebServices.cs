// Stand-in for the three web services the tools call, served beside the other hosts:
//   /nominatim/search, /nominatim/reverse   stand-in for the Nominatim geocoder (jsonv2 answers), computed from the small
//                                           gazetteer below: a place is found by its name in the query, and coordinates
//                                           give the nearest place within 50 km (else Nominatim's "Unable to geocode").
//   /kroki/mermaid/png/{diagram}            stand-in for the Kroki diagram renderer: the diagram (deflated, base64url) is
//                                           read as a Mermaid graph and drawn as a plain PNG, one box per node, one row per
//                                           step from the first nodes, one line per edge; dark when the diagram asks for it.
//   /youtube/watch?v={id}, /youtube/api/timedtext   stand-in for the video site the YouTube tool reads: a watch page with the
//                                           title and caption tracks of a video of the small catalogue below, and its
//                                           timed-text XML, each line timed by its words (a video not in it has no captions).
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace StandInServer;

static class WebServices
{
    record Place(string City, string State, string Country, string CountryCode, double Lat, double Lon);

    static readonly Place[] Gazetteer =
    [
        new("Paris", "Île-de-France", "France", "fr", 48.8566, 2.3522),
        new("Lyon", "Auvergne-Rhône-Alpes", "France", "fr", 45.7640, 4.8357),
        new("Berlin", "Berlin", "Germany", "de", 52.5200, 13.4050),
        new("Munich", "Bavaria", "Germany", "de", 48.1351, 11.5820),
        new("London", "England", "United Kingdom", "gb", 51.5074, -0.1278),
        new("Madrid", "Community of Madrid", "Spain", "es", 40.4168, -3.7038),
        new("Rome", "Lazio", "Italy", "it", 41.9028, 12.4964),
        new("New York", "New York", "United States", "us", 40.7128, -74.0060),
        new("Tokyo", "Tokyo", "Japan", "jp", 35.6762, 139.6503),
        new("Sydney", "New South Wales", "Australia", "au", -33.8688, 151.2093),
    ];

    record Video(string Title, string Language, string[] Lines);

    static readonly Dictionary<string, Video> Videos = new()
    {
        ["dQw4w9WgXcQ"] = new("Baking bread at home", "en", ["Today we bake a simple loaf.", "Mix flour, water, salt & yeast.", "Let it rise for two hours, then bake at 230 degrees."]),
        ["9bZkp7q19f0"] = new("Le vélo en ville", "fr", ["Bonjour à tous.", "Aujourd'hui, on parle du vélo en ville."]),
    };

    public static void Map(WebApplication app)
    {
        app.MapGet("/youtube/watch", (string v) => Results.Content(Videos.TryGetValue(v ?? "", out var video)
            ? $"<html><head><title>{System.Net.WebUtility.HtmlEncode(video.Title)} - YouTube</title></head><body><script>var ytInitialPlayerResponse = "
              + $"{{\"captions\":{{\"playerCaptionsTracklistRenderer\":{{\"captionTracks\":[{{\"baseUrl\":\"/youtube/api/timedtext?v={v}&lang={video.Language}&fmt=srv3\",\"languageCode\":\"{video.Language}\",\"kind\":\"asr\"}}]}}}}}};</script></body></html>"
            : "<html><head><title>YouTube</title></head><body>This video isn't available.</body></html>", "text/html"));
        app.MapGet("/youtube/api/timedtext", (string v, string lang) =>
        {
            if (!Videos.TryGetValue(v ?? "", out var video) || video.Language != lang) return Results.Content("", "text/xml");
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\" ?><transcript>");
            var start = 0.0;
            foreach (var line in video.Lines)
            {
                var seconds = 0.4 * line.Split(' ').Length;
                xml.Append(CultureInfo.InvariantCulture, $"<text start=\"{start:0.##}\" dur=\"{seconds:0.##}\">{System.Net.WebUtility.HtmlEncode(line)}</text>");
                start += seconds;
            }
            return Results.Content(xml.Append("</transcript>").ToString(), "text/xml");
        });
        app.MapGet("/nominatim/search", (string q) => Results.Json(Gazetteer
            .Where(p => Regex.IsMatch(q ?? "", $@"\b{Regex.Escape(p.City)}\b", RegexOptions.IgnoreCase)
                && (!q.Contains(',') || q.Split(',').Skip(1).All(part => part.Trim().Length == 0 || (p.Country + " " + p.State + " " + p.CountryCode).Contains(part.Trim(), StringComparison.OrdinalIgnoreCase))))
            .Select(Answer)));
        app.MapGet("/nominatim/reverse", (double lat, double lon) => Gazetteer.MinBy(p => Km(lat, lon, p.Lat, p.Lon)) is { } p && Km(lat, lon, p.Lat, p.Lon) <= 50
            ? Results.Json(Answer(p)) : Results.Json(new { error = "Unable to geocode" }));
        app.MapGet("/kroki/mermaid/png/{diagram}", (string diagram) =>
        {
            string text;
            try
            {
                var packed = Convert.FromBase64String(diagram.Replace('-', '+').Replace('_', '/').PadRight((diagram.Length + 3) / 4 * 4, '='));
                using var zlib = new ZLibStream(new MemoryStream(packed), CompressionMode.Decompress);
                text = new StreamReader(zlib, Encoding.UTF8).ReadToEnd();
            }
            catch (Exception e) when (e is FormatException or InvalidDataException)
            {
                return Results.BadRequest("Error 400: the diagram is not deflated base64url text");
            }
            var (nodes, edges) = Graph(text);
            return nodes.Count == 0 ? Results.BadRequest("Error 400: Syntax error in graph: no nodes") : Results.File(Draw(nodes, edges, text.Contains("'dark'")), "image/png");
        });
    }

    static object Answer(Place p) => new
    {
        place_id = Array.IndexOf(Gazetteer, p) + 1, osm_type = "relation", category = "boundary", type = "administrative",
        lat = p.Lat.ToString(CultureInfo.InvariantCulture), lon = p.Lon.ToString(CultureInfo.InvariantCulture),
        display_name = $"{p.City}, {p.State}, {p.Country}",
        address = new { city = p.City, state = p.State, country = p.Country, country_code = p.CountryCode },
    };

    static double Km(double lat1, double lon1, double lat2, double lon2)
    {
        double r(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(r(lat2 - lat1) / 2), 2) + Math.Cos(r(lat1)) * Math.Cos(r(lat2)) * Math.Pow(Math.Sin(r(lon2 - lon1) / 2), 2);
        return 2 * 6371 * Math.Asin(Math.Sqrt(a));
    }

    /// <summary>The nodes (in order of appearance) and edges of a Mermaid graph: "A[label] --> B", "A --- B", "A -.-> B" ...</summary>
    static (List<string> Nodes, List<(string From, string To)> Edges) Graph(string text)
    {
        var nodes = new List<string>();
        var edges = new List<(string, string)>();
        foreach (var raw in text.Split('\n'))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("%%") || Regex.IsMatch(line, @"^(graph|flowchart)\b")) continue;
            var ids = Regex.Split(line, @"\s*(?:-->>|-->|---|-\.->|==>|->>|->)(?:\|[^|]*\|)?\s*")
                .Select(part => Regex.Match(part, @"^[A-Za-z0-9_]+").Value).Where(id => id.Length > 0).ToList();
            foreach (var id in ids.Where(id => !nodes.Contains(id))) nodes.Add(id);
            for (var i = 1; i < ids.Count; i++) edges.Add((ids[i - 1], ids[i]));
        }
        return (nodes, edges);
    }

    static byte[] Draw(List<string> nodes, List<(string From, string To)> edges, bool dark)
    {
        // Row of a node: the longest chain of edges leading to it (cycles stop at the node count).
        var row = nodes.ToDictionary(n => n, _ => 0);
        for (var pass = 0; pass < nodes.Count; pass++)
            foreach (var (from, to) in edges) row[to] = Math.Max(row[to], Math.Min(row[from] + 1, nodes.Count - 1));
        var rows = nodes.GroupBy(n => row[n]).OrderBy(g => g.Key).ToList();
        const int boxW = 80, boxH = 30, gap = 30;
        int w = rows.Max(g => g.Count()) * (boxW + gap) + gap, h = (rows.Last().Key + 1) * (boxH + gap) + gap;
        var at = nodes.ToDictionary(n => n, n => (X: gap + rows.First(g => g.Key == row[n]).ToList().IndexOf(n) * (boxW + gap), Y: gap + row[n] * (boxH + gap)));

        byte back = (byte)(dark ? 0x33 : 0xFF), ink = (byte)(dark ? 0xDD : 0x33);
        var pixels = new byte[w * h];
        Array.Fill(pixels, back);
        void Dot(int x, int y) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = ink; }
        void Line(int x0, int y0, int x1, int y1)
        {
            var steps = Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0));
            for (var i = 0; i <= steps; i++) Dot(x0 + (x1 - x0) * i / Math.Max(steps, 1), y0 + (y1 - y0) * i / Math.Max(steps, 1));
        }
        foreach (var (x, y) in at.Values)
        {
            Line(x, y, x + boxW, y); Line(x, y + boxH, x + boxW, y + boxH); Line(x, y, x, y + boxH); Line(x + boxW, y, x + boxW, y + boxH);
        }
        foreach (var (from, to) in edges) Line(at[from].X + boxW / 2, at[from].Y + boxH, at[to].X + boxW / 2, at[to].Y);
        return Png(pixels, w, h);
    }

    /// <summary>An 8-bit greyscale PNG of the pixels, rows unfiltered.</summary>
    static byte[] Png(byte[] pixels, int w, int h)
    {
        var raw = new MemoryStream();
        using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            for (var y = 0; y < h; y++) { zlib.WriteByte(0); zlib.Write(pixels, y * w, w); }
        var png = new MemoryStream();
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        void Chunk(string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian((uint)data.Length));
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            png.Write(BigEndian(~crc));
        }
        Chunk("IHDR", [.. BigEndian((uint)w), .. BigEndian((uint)h), 8, 0, 0, 0, 0]);
        Chunk("IDAT", raw.ToArray());
        Chunk("IEND", []);
        return png.ToArray();
    }

    static byte[] BigEndian(uint value) => [(byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value];
}
