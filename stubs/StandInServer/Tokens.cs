// Local stand-in for the sign-in authority's token format: HS256 JWTs signed with a key kept in the data folder,
// shared by the sign-in part (issues tokens) and the backend part (checks bearer tokens).
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandInServer;

static class Tokens
{
    static byte[] _key;

    public static int Lifetime => int.TryParse(Environment.GetEnvironmentVariable("STANDIN_TOKEN_SECONDS"), out var s) && s > 0 ? s : 3600;

    public static void Init(string dir)
    {
        var file = Path.Combine(dir, "signing.key");
        if (!File.Exists(file)) File.WriteAllBytes(file, RandomNumberGenerator.GetBytes(32));
        _key = File.ReadAllBytes(file);
    }

    public static string B64(byte[] bytes) => Base64Url.EncodeToString(bytes);
    public static string B64(string text) => B64(Encoding.UTF8.GetBytes(text));

    /// <summary>Stable user id (oid) for an e-mail address: a GUID made from its SHA-256.</summary>
    public static string UserId(string email) =>
        new Guid(SHA256.HashData(Encoding.UTF8.GetBytes("user:" + email.Trim().ToLowerInvariant()))[..16]).ToString();

    /// <summary>Stable tenant id for a tenant name such as "{name}.onmicrosoft.com".</summary>
    public static string TenantId(string tenant) =>
        new Guid(SHA256.HashData(Encoding.UTF8.GetBytes("tenant:" + tenant.ToLowerInvariant()))[..16]).ToString();

    public static string Sign(JsonObject claims)
    {
        var head = B64("""{"alg":"HS256","typ":"JWT","kid":"standin"}""");
        var body = B64(claims.ToJsonString());
        return $"{head}.{body}.{B64(HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(head + "." + body)))}";
    }

    /// <summary>Payload of a token this server signed, of the given kind ("access", "refresh"), if unexpired; else null.</summary>
    public static JsonObject Verify(string token, string kind)
    {
        var parts = (token ?? "").Split('.');
        if (parts.Length != 3) return null;
        try
        {
            var expected = HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
            if (!CryptographicOperations.FixedTimeEquals(expected, Base64Url.DecodeFromChars(parts[2]))) return null;
            var claims = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1])).AsObject();
            if ((string)claims["kind"] != kind || (long)claims["exp"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
            return claims;
        }
        catch (Exception e) when (e is FormatException or JsonException or InvalidOperationException) { return null; }
    }

    /// <summary>Claims of the bearer access token of a request, or null.</summary>
    public static JsonObject Bearer(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? Verify(header[7..].Trim(), "access") : null;
    }
}
