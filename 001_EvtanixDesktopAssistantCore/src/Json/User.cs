using Newtonsoft.Json;

namespace Evtanix.DesktopAssistant.Core.Json;

/// <summary>
/// Account record in which every member may be null. Id is serialized as "id" and the rest under
/// their default names.
/// </summary>
public class User
{
    [JsonProperty("id")]
    public string? Id { get; set; }

    public string? Email { get; set; }

    public LemonSqueezyId? LemonSqueezyId { get; set; }

    public StripeId? StripeId { get; set; }

    public Subscription? Subscription { get; set; }

    public Quota? Quota { get; set; }
}
