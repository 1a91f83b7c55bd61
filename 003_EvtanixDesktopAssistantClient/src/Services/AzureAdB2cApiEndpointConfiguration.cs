namespace Evtanix.DesktopAssistant.Client.Services;

/// <summary>
/// Every member defaults to empty rather than null, so unbound settings read as empty strings or an
/// empty scope array.
/// </summary>
public class AzureAdB2cApiEndpointConfiguration
{
    public string TenantName { get; set; } = string.Empty;
    public string ClientId { get; set; } = string.Empty;
    public string ApiEndpoint { get; set; } = string.Empty;
    public string[] ApiScopes { get; set; } = [];
    public string PolicySignUpSignIn { get; set; } = string.Empty;
    public string PolicyEditProfile { get; set; } = string.Empty;
    public string PolicyResetPassword { get; set; } = string.Empty;
    /// <summary>
    /// The sign-in host (with its port, if any); empty means "{TenantName}.b2clogin.com".
    /// </summary>
    public string AuthorityHost { get; set; } = string.Empty;
}
