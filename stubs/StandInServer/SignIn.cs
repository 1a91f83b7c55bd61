// Local stand-in for the sign-in authority (OAuth2 / OpenID Connect with per-policy authorities at
// https://{host}/tfp/{tenant}/{policy}), enough for the app's identity library to finish its real interactive and
// silent flows on this machine. Users are whoever types a name and an e-mail address; no passwords.
//   GET      /tfp/{tenant}/{policy}/v2.0/.well-known/openid-configuration   discovery document
//   GET      /tfp/{tenant}/{policy}/discovery/v2.0/keys                      empty key set (tokens are HS256)
//   GET/POST /tfp/{tenant}/{policy}/oauth2/v2.0/authorize                    sign-in page; its form (or a query with
//            email=/login_hint= [&name=]) redirects to redirect_uri?code=…&state=…; action=forgot answers the
//            "forgotten password" error (AADB2C90118), action=cancel a user-cancelled error
//   POST     /tfp/{tenant}/{policy}/oauth2/v2.0/token                        authorization_code (PKCE) and refresh_token grants
//   GET      /tfp/{tenant}/{policy}/oauth2/v2.0/logout                       signs nothing out, redirects back
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer;

static class SignIn
{
    record Pending(string Tenant, string Policy, string ClientId, string RedirectUri, string Scope, string Nonce,
        string Challenge, string ChallengeMethod, string Email, string Name, DateTimeOffset Expires);

    static readonly ConcurrentDictionary<string, Pending> Codes = new();
    static readonly string[] OidcScopes = ["openid", "profile", "offline_access"];

    public static void Map(WebApplication app)
    {
        var g = app.MapGroup("/tfp/{tenant}/{policy}");
        g.MapGet("/v2.0/.well-known/openid-configuration", (HttpContext c, string tenant, string policy) => Results.Json(Discovery(c, tenant, policy)));
        g.MapGet("/discovery/v2.0/keys", () => Results.Json(new { keys = Array.Empty<object>() }));
        g.MapMethods("/oauth2/v2.0/authorize", ["GET", "POST"], Authorize);
        g.MapPost("/oauth2/v2.0/token", Token).DisableAntiforgery();
        g.MapGet("/oauth2/v2.0/logout", (HttpContext c) => c.Request.Query["post_logout_redirect_uri"] is { Count: > 0 } r
            ? Results.Redirect(r.ToString()) : Results.Content("<html><body>Signed out.</body></html>", "text/html"));
    }

    static string Base(HttpContext c, string tenant, string policy) => $"{c.Request.Scheme}://{c.Request.Host}/tfp/{tenant}/{policy}";
    static string Issuer(HttpContext c, string tenant) => $"{c.Request.Scheme}://{c.Request.Host}/{Tokens.TenantId(tenant)}/v2.0/";

    static object Discovery(HttpContext c, string tenant, string policy)
    {
        var b = Base(c, tenant, policy);
        return new Dictionary<string, object>
        {
            ["issuer"] = Issuer(c, tenant),
            ["authorization_endpoint"] = b + "/oauth2/v2.0/authorize",
            ["token_endpoint"] = b + "/oauth2/v2.0/token",
            ["end_session_endpoint"] = b + "/oauth2/v2.0/logout",
            ["jwks_uri"] = b + "/discovery/v2.0/keys",
            ["response_modes_supported"] = new[] { "query", "fragment", "form_post" },
            ["response_types_supported"] = new[] { "code" },
            ["grant_types_supported"] = new[] { "authorization_code", "refresh_token" },
            ["scopes_supported"] = new[] { "openid", "offline_access" },
            ["subject_types_supported"] = new[] { "pairwise" },
            ["id_token_signing_alg_values_supported"] = new[] { "HS256" },
            ["token_endpoint_auth_methods_supported"] = new[] { "none", "client_secret_post" },
            ["code_challenge_methods_supported"] = new[] { "S256", "plain" },
            ["claims_supported"] = new[] { "oid", "sub", "name", "emails", "tfp", "aud", "iss", "exp", "iat", "nbf", "nonce", "auth_time", "ver" },
        };
    }

    static async Task<IResult> Authorize(HttpContext c, string tenant, string policy)
    {
        var p = c.Request.Query.ToDictionary(x => x.Key, x => x.Value.ToString());
        if (c.Request.HasFormContentType)
            foreach (var x in await c.Request.ReadFormAsync()) p[x.Key] = x.Value.ToString();
        string Get(string k) => p.TryGetValue(k, out var v) && v.Length > 0 ? v : null;

        var redirect = Get("redirect_uri");
        // Any client_id and any absolute redirect_uri pass this check; the real authority rejects
        // a client that is not registered or a redirect URI that is not registered for that
        // client.
        if (Get("client_id") is null || !Uri.TryCreate(redirect, UriKind.Absolute, out _))
            return Results.Content(Page("Bad request", "<p>client_id and an absolute redirect_uri are required.</p>"), "text/html", null, 400);
        if (Get("response_type") is { } rt && rt != "code")
            return Back(redirect, ("error", "unsupported_response_type"), ("error_description", "Only response_type=code is supported."), ("state", Get("state")));
        switch (Get("action"))
        {
            case "cancel": return Back(redirect, ("error", "access_denied"), ("error_description", "The user cancelled the sign-in."), ("state", Get("state")));
            case "forgot": return Back(redirect, ("error", "access_denied"), ("error_description", "AADB2C90118: The user has forgotten their password."), ("state", Get("state")));
        }

        var email = Get("email") ?? Get("login_hint");
        if (email is null || !email.Contains('@'))
            return Results.Content(Form(policy, p, email), "text/html");
        var code = Tokens.B64(RandomNumberGenerator.GetBytes(32));
        Codes[code] = new Pending(tenant, policy, Get("client_id"), redirect, Get("scope") ?? "openid", Get("nonce"),
            Get("code_challenge"), Get("code_challenge_method") ?? "plain", email.Trim(), Get("name") ?? email.Trim().Split('@')[0],
            DateTimeOffset.UtcNow.AddMinutes(10));
        return Back(redirect, ("code", code), ("state", Get("state")));
    }

    static IResult Back(string redirect, params (string Name, string Value)[] q) =>
        Results.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") +
            string.Join("&", q.Where(x => x.Value != null).Select(x => $"{x.Name}={Uri.EscapeDataString(x.Value)}")));

    static string Form(string policy, Dictionary<string, string> p, string email)
    {
        string E(string s) => WebUtility.HtmlEncode(s ?? "");
        var hidden = string.Concat(p.Where(x => x.Key is not ("email" or "name" or "action" or "login_hint"))
            .Select(x => $"<input type=\"hidden\" name=\"{E(x.Key)}\" value=\"{E(x.Value)}\">"));
        var again = string.Join("&", p.Where(x => x.Key != "action").Select(x => $"{Uri.EscapeDataString(x.Key)}={Uri.EscapeDataString(x.Value)}"));
        var title = policy.Contains("reset") ? "Reset password" : policy.Contains("edit") ? "Edit profile" : "Sign in";
        return Page(title, $"""
            <form id="signin" method="post">{hidden}
            <p><label>Name <input id="name" name="name" value=""></label></p>
            <p><label>E-mail <input id="email" name="email" type="email" value="{E(email)}" required></label></p>
            <p><button id="next" type="submit">Continue</button></p></form>
            {(policy.Contains("reset") ? "" : $"<p><a id=\"forgotPassword\" href=\"?{E(again)}&amp;action=forgot\">Forgot your password?</a></p>")}
            <p><a id="cancel" href="?{E(again)}&amp;action=cancel">Cancel</a></p>
            """);
    }

    static string Page(string title, string body) =>
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>";

    static async Task<IResult> Token(HttpContext c, string tenant, string policy)
    {
        // No client_secret is ever read here, so a confidential client passes with any secret or
        // none; the real authority checks the secret of a client that has one.
        if (!c.Request.HasFormContentType) return Error("invalid_request", "Expected a form body.");
        var f = await c.Request.ReadFormAsync();
        string clientId = f["client_id"], email, name;
        string nonce = null, scope = f["scope"];
        switch (f["grant_type"].ToString())
        {
            case "authorization_code":
                if (!Codes.TryRemove(f["code"].ToString(), out var pc) || pc.Expires < DateTimeOffset.UtcNow)
                    return Error("invalid_grant", "The authorization code is unknown, used or expired.");
                if (pc.ClientId != clientId || pc.RedirectUri != f["redirect_uri"].ToString() || pc.Tenant != tenant || pc.Policy != policy)
                    return Error("invalid_grant", "client_id, redirect_uri or authority do not match the authorization request.");
                if (pc.Challenge != null)
                {
                    var verifier = f["code_verifier"].ToString();
                    var computed = pc.ChallengeMethod == "S256" ? Tokens.B64(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) : verifier;
                    if (computed != pc.Challenge) return Error("invalid_grant", "The code_verifier does not match the code_challenge.");
                }
                (email, name, nonce) = (pc.Email, pc.Name, pc.Nonce);
                if (string.IsNullOrEmpty(scope)) scope = pc.Scope;
                break;
            case "refresh_token":
                var rt = Tokens.Verify(f["refresh_token"], "refresh");
                // Refresh tokens are this server's own HS256 tokens and are checked only by
                // signature, kind, expiry, client and tenant. Redeeming one here never revokes it,
                // so the same refresh token works again until its fourteen days run out.
                if (rt is null || (string)rt["aud"] != clientId || (string)rt["tenant"] != tenant)
                    return Error("invalid_grant", "The refresh token is invalid, expired or was issued to another client.");
                (email, name) = ((string)rt["email"], (string)rt["name"]);
                break;
            default:
                return Error("unsupported_grant_type", "Only authorization_code and refresh_token are supported.");
        }

        var oid = Tokens.UserId(email);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), exp = now + Tokens.Lifetime;
        var apiScopes = string.Join(" ", (scope ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(s => !OidcScopes.Contains(s)));
        JsonObject Common(string kind, string aud, long expires) => new()
        {
            ["kind"] = kind, ["ver"] = "1.0", ["iss"] = Issuer(c, tenant), ["sub"] = oid, ["aud"] = aud,
            ["exp"] = expires, ["iat"] = now, ["nbf"] = now, ["jti"] = Guid.NewGuid().ToString(), ["oid"] = oid, ["name"] = name, ["tfp"] = policy,
        };
        var id = Common("id", clientId, exp);
        id["auth_time"] = now;
        id["emails"] = new JsonArray(email);
        if (nonce != null) id["nonce"] = nonce;
        var access = Common("access", clientId, exp);
        access["emails"] = new JsonArray(email);
        access["scp"] = apiScopes;
        var refresh = new JsonObject { ["kind"] = "refresh", ["aud"] = clientId, ["tenant"] = tenant, ["email"] = email, ["name"] = name,
            ["jti"] = Guid.NewGuid().ToString(), ["exp"] = now + 14 * 86400 };
        Backend.Touch(oid, email, name);
        return Results.Json(new Dictionary<string, object>
        {
            ["token_type"] = "Bearer",
            ["scope"] = apiScopes.Length > 0 ? apiScopes : scope,
            ["expires_in"] = Tokens.Lifetime,
            ["ext_expires_in"] = Tokens.Lifetime,
            ["not_before"] = now,
            ["expires_on"] = exp,
            ["access_token"] = Tokens.Sign(access),
            ["id_token"] = Tokens.Sign(id),
            ["id_token_expires_in"] = Tokens.Lifetime,
            ["refresh_token"] = Tokens.Sign(refresh),
            ["refresh_token_expires_in"] = 14 * 86400,
            ["client_info"] = Tokens.B64(new JsonObject { ["uid"] = $"{oid}-{policy.ToLowerInvariant()}", ["utid"] = Tokens.TenantId(tenant) }.ToJsonString()),
        });
    }

    static IResult Error(string error, string description) =>
        Results.Json(new { error, error_description = description }, statusCode: 400);
}
