using Evtanix.DesktopAssistant.Bond;
using Evtanix.DesktopAssistant.Client;
using Evtanix.DesktopAssistant.Client.Model;
using Evtanix.DesktopAssistant.Client.Services;
using Evtanix.DesktopAssistant.Core.Bond;
using Evtanix.DesktopAssistant.Core.Json;
using SixLabors.ImageSharp;
using StandInServer;

namespace Evtanix.DesktopAssistant.Tests;

[Collection(nameof(StandIn))]
public class AccountTests(StandIn StandIn)
{
	/// <summary>
	/// Stub for both the display and the work interfaces: it records each message with its severity
	/// so a test can check what the user was told, and it ignores queued work.
	/// </summary>
	private class Display : IInfoDisplay, IWorkExecutor
	{
		public List<(string Message, InfoSeverity Severity)> Shown = [];
		public void DisplayInformation(string Message, string Title = "", InfoSeverity Severity = InfoSeverity.Informational, string ActionText = "", Action? Action = null) => Shown.Add((Message, Severity));
		public void Add(IWorkload Workload) { }
	}

	/// <summary>
	/// Signs in with a fresh token cache held in its own InstanceData. The returned data lets a
	/// test save that cache, and the web UI lets it answer a later profile edit.
	/// </summary>
	private async Task<(AzureAdB2cApiEndpoint Endpoint, InstanceData Data, CustomWebUi WebUi)> SignInAsync(string Email)
	{
		var data = new InstanceData();
		var webUi = new CustomWebUi();
		var endpoint = new AzureAdB2cApiEndpoint(StandIn.Configuration, new TokenCacheHelper(data), webUi);
		using (StandIn.SignInAs(webUi, Email, "Ana"))
			await endpoint.SignInAsync();
		return (endpoint, data, webUi);
	}

	[Fact]
	public async Task SignIn_EditsTheProfile_StaysSignedInAfterARestart_UntilSigningOut()
	{
		var (endpoint, data, webUi) = await SignInAsync("ana@example.com");
		Assert.True(endpoint.IsAuthenticated);
		Assert.Equal(("Ana", "ana@example.com"), (endpoint.DisplayName, endpoint.Email));
		// The profile edit goes through the same page flow, so it is answered again, this time
		// with a new name.
		using (StandIn.SignInAs(webUi, "ana@example.com", "Ana B"))
			Assert.True(await endpoint.EditProfileAsync());
		Assert.Equal("Ana B", endpoint.DisplayName);

		// Saving the InstanceData and loading it into a new endpoint with an unanswered web UI
		// stands in for a restart, so the silent sign-in must rely on the saved token cache.
		var file = Path.GetTempFileName();
		BondUtils.Save(file, data);
		var restarted = new AzureAdB2cApiEndpoint(StandIn.Configuration, new TokenCacheHelper(BondUtils.LoadOrCreate<InstanceData>(file)), new CustomWebUi());
		Assert.True(await restarted.SilentSignInAsync());
		Assert.Equal(endpoint.UserId, restarted.UserId);

		await restarted.SignOutAsync();
		Assert.False(restarted.IsAuthenticated);
		// After sign-out the silent sign-in is expected to fail, which shows that signing out
		// cleared what the restart relied on.
		Assert.False(await restarted.SilentSignInAsync());
	}

	[Fact]
	public async Task Subscription_IsMissingUntilTheTestSubscribes_AndQuotaFollowsTheModelProxyHeader()
	{
		var (endpoint, _, _) = await SignInAsync("bob@example.com");
		var account = new ApiClient(endpoint, endpoint);
		await account.RefreshQuotaAsync();
		Assert.False(account.IsSubscribed);

		Backend.Subscribe(endpoint.UserId);
		Backend.SetUsed(endpoint.UserId, 1234);
		await account.RefreshQuotaAsync();
		Assert.True(account.IsSubscribed);
		Assert.True(account.FeatureLevel > 0);

		Backend.SetUsed(endpoint.UserId, 5678);
		// A request through the delegating handler is expected to carry the new used figure, 5678,
		// into account.Quota without another refresh.
		var models = new HttpClient(new CustomUrlDelegatingHandler(endpoint, endpoint, account));
		var response = await models.GetAsync("https://api.openai.com/v1/models");
		Assert.True(response.IsSuccessStatusCode);
		Assert.Equal(5678, account.Quota.Used);
	}

	[Fact]
	public async Task UpdateCheck_FindsANewerVersion_AndTellsWhenUpToDate()
	{
		var display = new Display();
		var updater = new ApplicationUpdater(new ApplicationUpdaterConfiguration("app", "1.32.0", StandIn.Url + "update/version/app", StandIn.Url + "update/download/app.msi"),
			new InstanceConfiguration { AutoUpdate = false }, display, display);
		// The installed version is 1.32.0. A latest version of 1.33.0 makes the check return true;
		// an equal one returns false and, with NotifyUserIfUpToDate, shows exactly one Success
		// message.
		Updates.Latest = "1.33.0";
		Assert.True(await updater.CheckForUpdatesAsync());
		Updates.Latest = "1.32.0";
		Assert.False(await updater.CheckForUpdatesAsync(NotifyUserIfUpToDate: true));
		Assert.Equal(InfoSeverity.Success, display.Shown.Single().Severity);
	}

	[Fact]
	public void AddAvatar_CopiesASquarePicture_AndRefusesOthers()
	{
		var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		// Avatars are stored under the data folder, so it is redirected to a fresh temporary
		// folder and reset afterwards.
		Environment.SetEnvironmentVariable("EVTANIX_APPDATA", root);
		try
		{
			var square = Path.Combine(root, "square.png");
			var wide = Path.Combine(root, "wide.png");
			// The 32x32 picture is square and is expected to be copied under the avatars path,
			// using the returned id as its file name; the 64x32 one is refused with null.
			new Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(32, 32).Save(square);
			new Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(64, 32).Save(wide);
			var avatars = new AvatarCollection(new Display());
			var id = avatars.AddAvatar(square);
			Assert.True(File.Exists(AppUtils.GetAvatarsPath() + id));
			Assert.Null(avatars.AddAvatar(wide));
		}
		finally
		{
			Environment.SetEnvironmentVariable("EVTANIX_APPDATA", null);
		}
	}
}
