// Local stand-in for the vendor backend API (the app's ApiEndpoint, here https://{host}/api/). Every call needs the
// bearer access token issued by the sign-in part (401 otherwise) whose oid is the {userId} of the path (403 otherwise).
//   GET  /api/{userId}/GetUser                       the account (id, Email, Subscription, Quota, billing ids)
//   ANY  /api/{userId}/semantic/{provider}/{**path}  model proxy, answered by the stand-in models (Models.cs), with the
//                                                    X-Quota header; each served call counts used credits up
// Billing: every user has NO active subscription. Only a test's own call in its own process (Subscribe) changes that.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;

namespace StandInServer;

public static class Backend
{
    public class Account
    {
        public string Id, Email, Name, ProductId;
        public bool IsActive;
        public DateTimeOffset StartDate;
        public long Used;
    }

    const long CreditsPerUsd = 1_000_000_000;
    /// <summary>Credits a model call uses per token ($1 per million tokens).</summary>
    const long CreditsPerToken = 1_000;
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
        app.Map("/api/{userId}/semantic/{provider}/{**path}", async (HttpContext c, string userId, string provider, string path) =>
        {
            var (a, error) = Caller(c, userId);
            if (error != null) return error;
            c.Response.Headers["X-Quota"] = QuotaHeader(a);
            // Models.cs answers; each served call counts its tokens up (CreditsPerToken each) before the reply starts.
            return await Models.Serve(c, path, provider, tokens =>
            {
                lock (a) a.Used += tokens * CreditsPerToken;
                c.Response.Headers["X-Quota"] = QuotaHeader(a);
            });
        });
    }

    /// <summary>For tests only, called in their own process (no HTTP route leads here): marks the user subscribed.</summary>
    public static void Subscribe(string user, string productId = "prod_PLAN1_PROD_PLACEHOLDER")
    {
        var a = Find(user);
        lock (a) { a.IsActive = true; a.ProductId = productId; a.StartDate = DateTimeOffset.UtcNow; }
    }

    /// <summary>For tests only, in their own process: sets the credits the user has used.</summary>
    public static void SetUsed(string user, long used)
    {
        var a = Find(user);
        lock (a) a.Used = used;
    }
}
