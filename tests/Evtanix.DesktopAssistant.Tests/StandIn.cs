using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Evtanix.DesktopAssistant.Client.Services;
using Microsoft.AspNetCore.Builder;
using StandInServer;

namespace Evtanix.DesktopAssistant.Tests;

/// <summary>
/// The stand-in server (sign-in, backend, update server) run in the tests' own process on a free
/// loopback port, its certificate made trusted before the first connection.
/// </summary>
public sealed class StandIn : IAsyncLifetime
{
	private WebApplication _app = null!;

	public string Url { get; private set; } = "";

	public AzureAdB2cApiEndpointConfiguration Configuration => new()
	{
		TenantName = "tests",
		AuthorityHost = new Uri(Url).Authority,
		ClientId = "00000000-0000-0000-0000-000000000000",
		ApiEndpoint = Url + "api/",
		ApiScopes = ["model.query"],
		PolicySignUpSignIn = "b2c_1_susi",
		PolicyEditProfile = "b2c_1_edit_profile",
		PolicyResetPassword = "b2c_1_reset_password",
	};

	public async Task InitializeAsync()
	{
		var data = Path.Combine(Path.GetTempPath(), "standin-tests");
		Environment.SetEnvironmentVariable("STANDIN_DATA", data);
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Url = $"https://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
		listener.Stop();
		_app = StandInHost.Create([$"--urls={Url}"]);
		// Trusted before the server starts: starting builds the certificate's chain, and the process keeps the trust
		// store it read then for some seconds, so a certificate trusted after it would be refused meanwhile.
		var trusted = "/usr/local/share/ca-certificates/standin-tests.crt";
		if (!File.Exists(trusted) || File.ReadAllText(trusted) != File.ReadAllText(Path.Combine(data, "standin.crt")))
		{
			File.Copy(Path.Combine(data, "standin.crt"), trusted, true);
			// One update at a time: the other test project updates the trust store too, and concurrent runs write one bundle.
			Process.Start("flock", ["/tmp/update-ca-certificates.lock", "update-ca-certificates"])!.WaitForExit();
		}
		await _app.StartAsync();
	}

	public async Task DisposeAsync() => await _app.DisposeAsync();

	/// <summary>
	/// Acts as the user in the sign-in page: each page the program opens is answered with this
	/// e-mail and name, and the address the server sends the browser on to goes back to the program.
	/// </summary>
	public static IDisposable SignInAs(CustomWebUi WebUi, string Email, string Name) => new Browser(WebUi, Email, Name);

	private sealed class Browser : IDisposable
	{
		private readonly HttpClient _client = new(new HttpClientHandler { AllowAutoRedirect = false });
		private readonly CustomWebUi _webUi;
		private readonly string _answer;

		public Browser(CustomWebUi WebUi, string Email, string Name)
		{
			_webUi = WebUi;
			_answer = $"&email={Uri.EscapeDataString(Email)}&name={Uri.EscapeDataString(Name)}";
			_webUi.PropertyChanged += OnPageOpened;
		}

		private async void OnPageOpened(object? Sender, System.ComponentModel.PropertyChangedEventArgs E)
		{
			if (E.PropertyName != nameof(CustomWebUi.AuthorizationUri) || string.IsNullOrEmpty(_webUi.AuthorizationUri)) return;
			var response = await _client.GetAsync(_webUi.AuthorizationUri + _answer);
			_webUi.OnWebViewNavigationStarting(response.Headers.Location!.ToString());
		}

		public void Dispose()
		{
			_webUi.PropertyChanged -= OnPageOpened;
			_client.Dispose();
		}
	}
}

[CollectionDefinition(nameof(StandIn))]
public class StandInCollection : ICollectionFixture<StandIn>;
