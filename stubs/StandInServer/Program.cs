// Local stand-in for the hosts the desktop app talks to, served by one HTTPS program on this machine:
//   /tfp/{tenant}/{policy}/...   the sign-in authority (OAuth2 / OpenID Connect, authorization code + PKCE)  -> SignIn.cs
//   /api/...                     the vendor backend API (GetUser, quota header, model proxy)                 -> Backend.cs
//   /update/...                  the update server (version document, installer download)                    -> Updates.cs
//   /ollama/..., /external/...   a local model runner and an external OpenAI-compatible provider (+ /images/) -> Models.cs
// Environment: STANDIN_URLS (default https://127.0.0.1:7443; `--urls` wins), STANDIN_DATA (default $TMPDIR/standin:
// certificate, token signing key), STANDIN_CERT_NAMES (extra DNS names for the certificate, comma separated),
// STANDIN_TOKEN_SECONDS (access/id token lifetime, default 3600), STANDIN_LATEST_VERSION (announced version, default 0.0.0).
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using StandInServer;

StandInHost.Create(args).Run();

namespace StandInServer
{
    public static class StandInHost
    {
        /// <summary>The server with its three hosts mapped; Run or StartAsync it.</summary>
        public static WebApplication Create(string[] args)
        {
            var data = Environment.GetEnvironmentVariable("STANDIN_DATA") is { Length: > 0 } d ? d : Path.Combine(Path.GetTempPath(), "standin");
            Directory.CreateDirectory(data);
            var cert = Certificates.LoadOrCreate(data);
            Tokens.Init(data);

            var builder = WebApplication.CreateBuilder(args);
            if (!args.Any(a => a.StartsWith("--urls")) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
                builder.WebHost.UseUrls(Environment.GetEnvironmentVariable("STANDIN_URLS") is { Length: > 0 } u ? u : "https://127.0.0.1:7443");
            builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = cert));
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();

            app.Use(async (ctx, next) =>
            {
                await next();
                app.Logger.LogInformation("{Method} {Path} -> {Status}", ctx.Request.Method, ctx.Request.Path, ctx.Response.StatusCode);
            });
            SignIn.Map(app);
            Backend.Map(app);
            Updates.Map(app);
            Models.Map(app);
            WebServices.Map(app);
            app.Logger.LogInformation("data folder {Data}; trust {Crt} to reach this server over https", data, Path.Combine(data, "standin.crt"));
            return app;
        }
    }

    static class Certificates
    {
        /// <summary>Self-signed server certificate for 127.0.0.1/::1/localhost (+ STANDIN_CERT_NAMES), kept in the data
        /// folder as standin.pfx and, for the system trust store, as PEM standin.crt.</summary>
        public static X509Certificate2 LoadOrCreate(string dir)
        {
            string pfx = Path.Combine(dir, "standin.pfx"), crt = Path.Combine(dir, "standin.crt"), namesFile = Path.Combine(dir, "standin.names");
            var names = (Environment.GetEnvironmentVariable("STANDIN_CERT_NAMES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Prepend("localhost").Distinct().ToArray();
            if (File.Exists(pfx) && File.Exists(namesFile) && File.ReadAllText(namesFile) == string.Join(",", names))
            {
                var existing = X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
                if (existing.NotAfter > DateTime.Now.AddDays(7))
                {
                    if (!File.Exists(crt)) File.WriteAllText(crt, existing.ExportCertificatePem());
                    return existing;
                }
            }
            using var rsa = RSA.Create(2048);
            // A unique subject: two trusted certificates with one subject name make .NET's chain building on Linux pick the wrong one.
            var req = new CertificateRequest($"CN=Local stand-in server {DateTime.UtcNow:yyyyMMddHHmmss}-{Convert.ToHexString(RandomNumberGenerator.GetBytes(3))}", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddIpAddress(IPAddress.Loopback);
            san.AddIpAddress(IPAddress.IPv6Loopback);
            foreach (var n in names) san.AddDnsName(n);
            req.CertificateExtensions.Add(san.Build());
            req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
            req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
            req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
            using var created = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
            File.WriteAllBytes(pfx, created.Export(X509ContentType.Pfx));
            File.WriteAllText(crt, created.ExportCertificatePem());
            File.WriteAllText(namesFile, string.Join(",", names));
            return X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
        }
    }
}
