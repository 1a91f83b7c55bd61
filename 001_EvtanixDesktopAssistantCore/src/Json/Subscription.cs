using Newtonsoft.Json;

namespace Evtanix.DesktopAssistant.Core.Json;

/// <summary>
/// Holds a subscription's state. RecurringQuota and FeatureLevel are looked up by ProductId in
/// Constants, are 0 for unknown products, and are excluded from JSON. Equality and hashing cover
/// only the five stored fields.
/// </summary>
public class Subscription
{
    public bool IsActive { get; set; }

    public string ProductId { get; set; } = string.Empty;

    public DateTimeOffset StartDate { get; set; }

    public DateTimeOffset CurrentPeriodStart { get; set; }

    public DateTimeOffset CurrentPeriodEnd { get; set; }

    [JsonIgnore] 
    public long RecurringQuota => Constants.PRODUCT_RECCURING_QUOTA.TryGetValue(ProductId, out var quota) ? quota : 0;

    [JsonIgnore]
    public int FeatureLevel => Constants.PRODUCT_FEATURE_LEVEL.TryGetValue(ProductId, out var level) ? level : 0;

    public override bool Equals(object? obj)
    {
        // Requires the same runtime type, so a derived instance never equals a base instance.
        if (obj == null || this.GetType() != obj.GetType()) return false;
        var subscription = (Subscription)obj;
        return this.IsActive == subscription.IsActive 
            && this.ProductId == subscription.ProductId
            && this.StartDate == subscription.StartDate 
            && this.CurrentPeriodStart == subscription.CurrentPeriodStart
            && this.CurrentPeriodEnd == subscription.CurrentPeriodEnd;
    }

    /// <summary>
    /// Hashes exactly the fields Equals compares, so equal subscriptions hash alike.
    /// </summary>
    public override int GetHashCode() =>
        HashCode.Combine(this.IsActive, this.ProductId, this.StartDate, this.CurrentPeriodStart, this.CurrentPeriodEnd);
}
