using System.ComponentModel;
using System.Net.Http;
using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Core.Json;
using MongoDB.Bson;

namespace Evtanix.DesktopAssistant.Client.Services;

public enum InfoSeverity
{
	Informational,
	Success,
	Warning,
	Error,
}

/// <summary>
/// Shows a message to the user, optionally with one action button.
/// </summary>
public interface IInfoDisplay
{
	void DisplayInformation(string Message, string Title = "", InfoSeverity Severity = InfoSeverity.Informational,
		string ActionText = "", Action? Action = null);
}

/// <summary>
/// Runs background work and shows its progress.
/// </summary>
public interface IWorkExecutor
{
	void Add(IWorkload Workload);
}

/// <summary>
/// The signed-in user; observable, so bindings follow sign-in and sign-out.
/// </summary>
public interface IUserAuthentication : INotifyPropertyChanged
{
	bool IsAuthenticated { get; }
	string UserId { get; }
	string Email { get; }
	string DisplayName { get; }
	string AccessToken { get; }
	Task<bool> SilentSignInAsync();
	Task<bool> SignInAsync();
	Task SignOutAsync();
	Task RefreshTokenAsync(bool IfNeeded = false);
	Task<bool> EditProfileAsync();
}

/// <summary>
/// The backend API, reached with the user's token.
/// </summary>
public interface IApiEndpoint
{
	string ApiEndpoint { get; }
	Task<HttpContent> SendAsync(string Uri, HttpMethod Method, HttpContent Content = null);
}

public interface ICustomerSubscription : INotifyPropertyChanged
{
	bool? IsSubscribed { get; }
	int FeatureLevel { get; }
	string CreateSubscriptionUrl { get; }
	string ManageSubscriptionUrl { get; }
}

public interface IUserQuota : INotifyPropertyChanged
{
	Quota Quota { get; }
	Task<Quota> RefreshQuotaAsync();
	void UpdateQuota(Quota Value);
}

/// <summary>
/// What the services need of the running application.
/// </summary>
public interface IAbstractApplication
{
	VisualTheme CurrentTheme { get; }
	void Restart();
}

/// <summary>
/// Gives the text of context subjects, for all rooms or for one.
/// </summary>
public interface IContextProvider
{
	IEnumerable<string> Subjects { get; }
	IDictionary<string, string> Descriptions { get; }
	string? GetContext(string Subject, ObjectId? ChatRoomId = null);
}
