using System.Security.Claims;
using Evtanix.DesktopAssistant.Core.Json;

namespace Evtanix.DesktopAssistant.Core.ExtensionMethods;

public static class ProviderExtensions
{
	/// <summary>
	/// The provider's base address as its client library sends it, which the backend proxies.
	/// </summary>
	public static string GetApiEndPoint(this InternalModelProvider Provider) => Provider switch
	{
		InternalModelProvider.Mistral => "https://api.mistral.ai",
		_ => "https://api.openai.com",
	};

	/// <summary>
	/// The headers the provider's client library adds, which are replaced for the backend.
	/// </summary>
	public static IDictionary<string, string> GetHttpHeaders(this InternalModelProvider Provider) => Provider switch
	{
		InternalModelProvider.Mistral => new Dictionary<string, string> { ["Authorization"] = "Bearer MISTRAL_API_KEY" },
		_ => new Dictionary<string, string> { ["Authorization"] = "Bearer OPEN_AI_API_KEY", ["OpenAI-Organization"] = "OPEN_AI_ORGANIZATION" },
	};

	/// <summary>
	/// The first e-mail address of a sign-in token, or null.
	/// </summary>
	public static string? GetEmails(this ClaimsPrincipal Principal)
		=> Principal.FindFirst("emails")?.Value ?? Principal.FindFirst("email")?.Value ?? Principal.FindFirst(ClaimTypes.Email)?.Value;

	public static string? GetName(this ClaimsPrincipal Principal) => Principal.FindFirst("name")?.Value ?? Principal.FindFirst(ClaimTypes.Name)?.Value;
}
