// Small local replacement of the Microsoft.SemanticKernel.Plugins.Core package (not available
// here): HttpPlugin, kernel functions sending GET/POST/PUT/DELETE requests with an HttpClient and
// returning the response body as a string.
using System.ComponentModel;

namespace Microsoft.SemanticKernel.Plugins.Core;

public sealed class HttpPlugin(HttpClient client = null)
{
    private readonly HttpClient _client = client ?? new HttpClient();

    [KernelFunction, Description("Makes a GET request to a uri")]
    public Task<string> GetAsync([Description("The URI of the request")] string uri, CancellationToken cancellationToken = default) =>
        SendAsync(HttpMethod.Get, uri, null, cancellationToken);

    [KernelFunction, Description("Makes a POST request to a uri")]
    public Task<string> PostAsync([Description("The URI of the request")] string uri, [Description("The body of the request")] string body,
        CancellationToken cancellationToken = default) => SendAsync(HttpMethod.Post, uri, body, cancellationToken);

    [KernelFunction, Description("Makes a PUT request to a uri")]
    public Task<string> PutAsync([Description("The URI of the request")] string uri, [Description("The body of the request")] string body,
        CancellationToken cancellationToken = default) => SendAsync(HttpMethod.Put, uri, body, cancellationToken);

    [KernelFunction, Description("Makes a DELETE request to a uri")]
    public Task<string> DeleteAsync([Description("The URI of the request")] string uri, CancellationToken cancellationToken = default) =>
        SendAsync(HttpMethod.Delete, uri, null, cancellationToken);

    /// <summary>
    /// This stub adds no headers of its own and lets EnsureSuccessStatusCode throw
    /// HttpRequestException. The Semantic Kernel plugin adds its User-Agent header and reports a
    /// failed status as HttpOperationException.
    /// </summary>
    private async Task<string> SendAsync(HttpMethod method, string uri, string body, CancellationToken cancellationToken)
    {
        using var request = new HttpRequestMessage(method, uri);
        if (body != null) request.Content = new StringContent(body);
        using var response = await _client.SendAsync(request, cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync(cancellationToken);
    }
}
