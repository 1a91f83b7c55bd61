/*
 * Holds customer, subscription and email strings, set at construction and settable afterward.
 */
namespace Evtanix.DesktopAssistant.Core.Json;

public class LemonSqueezyId(string Customer, string Subscription, string Email)
{
    public string Customer { get; set; } = Customer;

    public string Subscription { get; set; } = Subscription;

    public string Email { get; set; } = Email;
}
