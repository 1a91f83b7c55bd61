// Local stand-in for the vendor backend API (the app's ApiEndpoint, here https://{host}/api/). Every call needs the
// bearer access token issued by the sign-in part (401 otherwise) whose oid is the {userId} of the path (403 otherwise).
//   GET  /api/{userId}/GetUser                       the account (id, Email, Subscription, Quota, billing ids)
//   ANY  /api/{userId}/semantic/{provider}/{**path}  model proxy: 501 for now, with the X-Quota header
// Billing: every user has NO active subscription. Only a test's own call can change that, and only from loopback:
//   POST /test/subscribe/{userId or e-mail}[?productId=…]   (tests only) marks the user subscribed (default plan 1)
//   POST /test/unsubscribe/{userId or e-mail}               (tests only) ends it again
//   POST /test/quota/{userId or e-mail}?used=N              (tests only) sets the used credits
//   GET  /test/user-id?email=…                              (tests only) the user id the sign-in part gives an e-mail
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;

namespace StandInServer;

static class Backend
{
    public class Account
    {
        public string Id, Email, Name, ProductId;
        public bool IsActive;
        public DateTimeOffset StartDate;
        public long Used;
    }

    const long CreditsPerUsd = 1_000_000_000;
    /// <summary>Property names as declared (PascalCase), like the app's own JSON.</summary>
    static readonly JsonSerializerOptions AsDeclared = new();

    /// <summary>Product ids of the app's Constants with their recurring quota in credits ($4, $14, $34 plans) and
    /// whether they belong to the card billing provider (StripeId) or the other one (LemonSqueezyId).</summary>
    static readonly Dictionary<string, (long Quota, bool Card)> Products = new();

    static Backend()
    {
        foreach (var (plan, usd) in new[] { (1, 4L), (2, 14L), (3, 34L) })
            foreach (var stage in new[] { "TEST", "PROD" })
            {
                Products[$"prod_PLAN{plan}_{stage}_PLACEHOLDER"] = (usd * CreditsPerUsd, true);
                Products[$"LEMONSQUEEZY_PLAN{plan}_{stage}_PLACEHOLDER"] = (usd * CreditsPerUsd, false);
            }
    }

    public static readonly ConcurrentDictionary<string, Account> Accounts = new();

    /// <summary>Records (or updates) a user who signed in or presented a token.</summary>
    public static Account Touch(string id, string email, string name)
    {
        var a = Accounts.GetOrAdd(id, _ => new Account { Id = id });
        lock (a) { a.Email = email ?? a.Email; a.Name = name ?? a.Name; }
        return a;
    }

    public static long QuotaMax(Account a) => a.IsActive && Products.TryGetValue(a.ProductId ?? "", out var p) ? p.Quota : 0;

    /// <summary>Value of the X-Quota response header: base64 of the quota JSON {"Max":…,"Used":…}.</summary>
    public static string QuotaHeader(Account a) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { Max = QuotaMax(a), a.Used }, AsDeclared)));

    public static object UserJson(Account a)
    {
        object sub = null, card = null, ls = null;
        if (a.ProductId != null)
        {
            var start = a.StartDate;
            var periods = 0;
            while (start.AddMonths(periods + 1) <= DateTimeOffset.UtcNow) periods++;
            sub = new
            {
                a.IsActive, a.ProductId, StartDate = start,
                CurrentPeriodStart = start.AddMonths(periods), CurrentPeriodEnd = start.AddMonths(periods + 1),
            };
            var ids = new { Customer = "cus_" + a.Id[..8], Subscription = "sub_" + a.Id[..8], a.Email };
            if (Products[a.ProductId].Card) card = ids; else ls = ids;
        }
        return new Dictionary<string, object>
        {
            ["id"] = a.Id, ["Email"] = a.Email, ["LemonSqueezyId"] = ls, ["StripeId"] = card, ["Subscription"] = sub,
            ["Quota"] = new { Max = QuotaMax(a), a.Used },
        };
    }

    /// <summary>The caller's account if its bearer token is valid and belongs to {userId}; else the error to answer.</summary>
    static (Account, IResult) Caller(HttpContext c, string userId)
    {
        var claims = Tokens.Bearer(c.Request);
        if (claims is null)
        {
            c.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
            return (null, Results.Json(new { error = "unauthorized", message = "A valid bearer access token from the sign-in service is required." }, statusCode: 401));
        }
        if (!string.Equals((string)claims["oid"], userId, StringComparison.OrdinalIgnoreCase))
            return (null, Results.Json(new { error = "forbidden", message = "The token belongs to another user." }, statusCode: 403));
        var email = claims["emails"]?.AsArray().FirstOrDefault()?.ToString();
        return (Touch((string)claims["oid"], email, (string)claims["name"]), null);
    }

    static Account Find(string idOrEmail) =>
        Touch(idOrEmail.Contains('@') ? Tokens.UserId(idOrEmail) : idOrEmail.ToLowerInvariant(), idOrEmail.Contains('@') ? idOrEmail : null, null);

    public static void Map(WebApplication app)
    {
        app.MapGet("/api/{userId}/GetUser", (HttpContext c, string userId) =>
        {
            var (a, error) = Caller(c, userId);
            if (error != null) return error;
            lock (a) return Results.Json(UserJson(a), AsDeclared);
        });
        app.Map("/api/{userId}/semantic/{provider}/{**path}", (HttpContext c, string userId, string provider, string path) =>
        {
            var (a, error) = Caller(c, userId);
            if (error != null) return error;
            c.Response.Headers["X-Quota"] = QuotaHeader(a);
            return Results.Json(new { error = new { message = $"The local stand-in does not serve models yet ({provider}/{path}).", type = "not_implemented", code = "not_implemented" } }, statusCode: 501);
        });

        app.MapPost("/test/subscribe/{user}", Loopback.Only(c =>
        {
            var product = c.Request.Query["productId"] is { Count: > 0 } q ? q.ToString() : "prod_PLAN1_PROD_PLACEHOLDER";
            if (!Products.ContainsKey(product)) return Task.FromResult(Results.BadRequest(new { error = "unknown productId", known = Products.Keys }));
            var a = Find((string)c.Request.RouteValues["user"]);
            lock (a) { a.IsActive = true; a.ProductId = product; a.StartDate = DateTimeOffset.UtcNow; return Task.FromResult(Results.Json(UserJson(a), AsDeclared)); }
        }));
        app.MapPost("/test/unsubscribe/{user}", Loopback.Only(c =>
        {
            var a = Find((string)c.Request.RouteValues["user"]);
            lock (a) { a.IsActive = false; return Task.FromResult(Results.Json(UserJson(a), AsDeclared)); }
        }));
        app.MapPost("/test/quota/{user}", Loopback.Only(c =>
        {
            if (!long.TryParse(c.Request.Query["used"], out var used) || used < 0) return Task.FromResult(Results.BadRequest(new { error = "used=N required" }));
            var a = Find((string)c.Request.RouteValues["user"]);
            lock (a) { a.Used = used; return Task.FromResult(Results.Json(UserJson(a), AsDeclared)); }
        }));
        app.MapGet("/test/user-id", Loopback.Only(c => Task.FromResult(
            c.Request.Query["email"] is { Count: > 0 } e ? Results.Text(Tokens.UserId(e.ToString())) : Results.BadRequest(new { error = "email= required" }))));
    }
}
