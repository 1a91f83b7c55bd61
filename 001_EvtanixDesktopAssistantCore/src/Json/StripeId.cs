namespace Evtanix.DesktopAssistant.Core.Json;

/// <summary>
/// Customer, subscription and email triple for the Stripe billing account.
/// </summary>
public class StripeId(string Customer, string Subscription, string Email)
{
    public string Customer { get; set; } = Customer;

    public string Subscription { get; set; } = Subscription;

    public string Email { get; set; } = Email;
}
