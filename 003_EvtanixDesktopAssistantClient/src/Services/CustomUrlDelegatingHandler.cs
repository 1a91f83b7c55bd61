/*
 * Redirects outgoing HTTP requests aimed at a known model provider to the application's own API
 * and records the quota data returned with them. Every request first refreshes the access token if
 * needed, and requests to other hosts pass through unchanged. For a matched request, the authority
 * is replaced, the provider's headers are removed and a bearer token is added. An X-Quota response
 * header then updates IUserQuota.
 */
using EnumsNET;
using Microsoft.Identity.Client;
using Evtanix.DesktopAssistant.Core.ExtensionMethods;
using Evtanix.DesktopAssistant.Core.Helpers;
using Evtanix.DesktopAssistant.Core.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services
{
    public class CustomUrlDelegatingHandler : DelegatingHandler
    {
        private static readonly Logger AnotarLogger = LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.CustomUrlDelegatingHandler");

        private readonly IApiEndpoint _apiEndpoint;
        private readonly IUserAuthentication _userAuthentication;
        private readonly IUserQuota _userQuota;

        /// <summary>
        /// The inner handler is created here, so this handler ends its own pipeline.
        /// </summary>
        public CustomUrlDelegatingHandler(IApiEndpoint ApiEndpoint, IUserAuthentication UserAuthentication, IUserQuota UserQuota)
            : base(new HttpClientHandler())
        {
            _apiEndpoint = ApiEndpoint;
            _userAuthentication = UserAuthentication;
            _userQuota = UserQuota;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await _userAuthentication.RefreshTokenAsync(IfNeeded: true)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Only scheme, host and port are compared with each provider's endpoint, and the path
            // and query are kept. Casting to a nullable enum makes FirstOrDefault yield null when
            // nothing matches, instead of the enum's first value.
            var oldBaseUrl = request.RequestUri.GetLeftPart(UriPartial.Authority);
            var targetInternalModelProvider = Enum.GetValues(typeof(InternalModelProvider))
                .Cast<InternalModelProvider?>()
                .Where(x => x?.GetApiEndPoint() == oldBaseUrl)
                .FirstOrDefault();

            if (targetInternalModelProvider is null)
            {
                var log = $"sending http request: Uri='{request.RequestUri}', Method='{request.Method}'";
                AnotarLogger.Trace($"{log}");
                return await base.SendAsync(request, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);
            }

            // ApiEndpoint is joined directly to the user id, so any separator between them has to
            // come from ApiEndpoint itself. The last segment is the provider's EnumMember value.
            var newBaseUrl = $"{_apiEndpoint.ApiEndpoint}{_userAuthentication.UserId}/semantic/{targetInternalModelProvider?.AsString(EnumFormat.EnumMemberValue)}";
            request.RequestUri = new Uri(request.RequestUri.ToString().Replace(oldBaseUrl.ToString(), newBaseUrl));

            {
                var log = $"sending API request: Uri='{request.RequestUri.LocalPath}', Method='{request.Method}'";
                AnotarLogger.Trace($"{log}");
            }

            // Removes every header named in the provider's header list before the bearer token is
            // added.
            foreach (var headerName in targetInternalModelProvider?.GetHttpHeaders().Select(x => x.Key))
            {
                request.Headers.Remove(headerName);
            }

            if (_userAuthentication.AccessToken is not null)
            {
                request.Headers.Add("Authorization", $"Bearer {_userAuthentication.AccessToken}");
            }

            var response = await base.SendAsync(request, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // The value is Base64-encoded UTF-8 JSON, and only the first value is read. A
            // malformed Base64 string makes Convert.FromBase64String throw out of SendAsync.
            if (response.Headers.TryGetValues("X-Quota", out var quotaHeaderValues))
            {
                var encodedQuota = quotaHeaderValues.FirstOrDefault();
                var quota = JsonHelper.Deserialize<Quota>(Encoding.UTF8.GetString(Convert.FromBase64String(encodedQuota)));
                if (quota is not null)
                {
                    _userQuota.UpdateQuota(quota);
                }
                else
                {
                    var log = $"failed to deserialize X-Quota header";
                    AnotarLogger.Warn($"{log}");
                }
            }

            return response;
        }
    }
}
