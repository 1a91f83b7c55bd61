// Small local replacement of the Microsoft.SemanticKernel.Plugins.OpenApi package (not available
// here): builds a KernelPlugin from an OpenAI plugin manifest (ai-plugin.json, by URL or file path)
// whose api.url names an OpenAPI document (JSON, or YAML through YamlDotNet). Each operation becomes
// a function taking its path/query/header parameters and a JSON body as "payload"; calling it sends
// the HTTP request relative to servers[0].url (else the manifest's origin) and returns the body.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using YamlDotNet.Serialization;

namespace Microsoft.SemanticKernel.Plugins.OpenApi;

public static class OpenAIPluginKernelExtensions
{
    private static readonly HttpClient Http = new();
    private static readonly string[] Methods = ["get", "put", "post", "delete", "options", "head", "patch", "trace"];

    /// <summary>
    /// The kernel argument is ignored, and neither overload takes the package's optional execution
    /// parameters, such as an auth callback or an HttpClient, or a cancellation token. Every
    /// manifest, spec and operation request goes through the one static HttpClient.
    /// </summary>
    public static async Task<KernelPlugin> CreatePluginFromOpenAIAsync(this Kernel kernel, string pluginName, Uri uri) =>
        await CreateAsync(pluginName, uri);

    public static async Task<KernelPlugin> CreatePluginFromOpenAIAsync(this Kernel kernel, string pluginName, string filePath) =>
        await CreateAsync(pluginName, new Uri(Path.GetFullPath(filePath)));

    private static async Task<KernelPlugin> CreateAsync(string pluginName, Uri manifestUri)
    {
        var manifest = Parse(await ReadAsync(manifestUri));
        var specUri = new Uri(manifestUri, (string)manifest["api"]?["url"] ?? throw new FormatException("The plugin manifest has no api.url"));
        var spec = Parse(await ReadAsync(specUri));
        var server = (string)spec["servers"]?[0]?["url"];
        var baseUri = server != null ? new Uri(specUri, server) : new Uri((manifestUri.IsFile ? specUri : manifestUri).GetLeftPart(UriPartial.Authority));
        if (!baseUri.AbsoluteUri.EndsWith('/')) baseUri = new Uri(baseUri.AbsoluteUri + "/");

        var functions = new List<KernelFunction>();
        foreach (var (path, pathItem) in spec["paths"]?.AsObject() ?? [])
            foreach (var (method, operation) in pathItem.AsObject())
                if (Methods.Contains(method))
                    functions.Add(CreateFunction(spec, baseUri, path, method, operation, pathItem["parameters"]));
        return KernelPluginFactory.CreateFromFunctions(pluginName, (string)manifest["description_for_model"], functions);
    }

    private static KernelFunction CreateFunction(JsonNode spec, Uri baseUri, string path, string method, JsonNode operation, JsonNode sharedParameters)
    {
        // Operation-level parameters override path-level ones with the same name and location.
        var declared = new Dictionary<(string, string), JsonNode>();
        foreach (var p in (sharedParameters?.AsArray() ?? []).Concat(operation["parameters"]?.AsArray() ?? []))
            if (Resolve(spec, p) is { } parameter && (string)parameter["in"] is "path" or "query" or "header")
                declared[((string)parameter["name"], (string)parameter["in"])] = parameter;

        var metadata = new List<KernelParameterMetadata>();
        var bindings = new List<(string Name, string Original, string In, bool Required)>();
        foreach (var ((original, location), parameter) in declared)
        {
            var binding = (Sanitize(original), original, location, location == "path" || IsTrue(parameter["required"]));
            bindings.Add(binding);
            metadata.Add(new KernelParameterMetadata(binding.Item1)
            {
                Description = (string)parameter["description"],
                IsRequired = binding.Item4,
                ParameterType = typeof(string),
                Schema = Schema(spec, parameter["schema"]),
            });
        }

        var body = Resolve(spec, operation["requestBody"]);
        var jsonBody = body?["content"]?["application/json"];
        var bodyRequired = jsonBody != null && IsTrue(body["required"]);
        if (jsonBody != null)
            metadata.Add(new KernelParameterMetadata("payload")
            {
                Description = (string)body["description"] ?? "The JSON request body",
                IsRequired = bodyRequired,
                Schema = Schema(spec, jsonBody["schema"]),
            });

        async Task<string> InvokeAsync(KernelArguments arguments, CancellationToken cancellationToken)
        {
            string Argument(string name, bool required) =>
                arguments.TryGetValue(name, out var value) && value is not null ? Text(value)
                : required ? throw new ArgumentException($"Missing required argument '{name}'") : null;

            using var request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), (Uri)null);
            var url = path;
            var query = new List<string>();
            foreach (var (name, original, location, required) in bindings)
            {
                if (Argument(name, required) is not { } value) continue;
                if (location == "path") url = url.Replace("{" + original + "}", Uri.EscapeDataString(value));
                else if (location == "query") query.Add(Uri.EscapeDataString(original) + "=" + Uri.EscapeDataString(value));
                else request.Headers.TryAddWithoutValidation(original, value);
            }
            request.RequestUri = new Uri(baseUri, url.TrimStart('/') + (query.Count > 0 ? "?" + string.Join("&", query) : ""));
            if (jsonBody != null && Argument("payload", bodyRequired) is { } payload)
                request.Content = new StringContent(payload, System.Text.Encoding.UTF8, "application/json");

            using var response = await Http.SendAsync(request, cancellationToken);
            var text = await response.Content.ReadAsStringAsync(cancellationToken);
            // A failed status throws HttpRequestException carrying the status code and response
            // body. The package's functions raise Semantic Kernel's HttpOperationException
            // instead.
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"{method.ToUpperInvariant()} {request.RequestUri} failed with {(int)response.StatusCode} {response.ReasonPhrase}: {text}", null, response.StatusCode);
            return text;
        }

        // The function's result is the response body as a plain string. The package's functions
        // return a RestApiOperationResponse holding the content and its content type.
        return KernelFunctionFactory.CreateFromMethod(InvokeAsync, Sanitize((string)operation["operationId"] ?? method + path),
            (string)operation["summary"] ?? (string)operation["description"], metadata,
            new KernelReturnParameterMetadata { Description = "The response body", ParameterType = typeof(string) });
    }

    private static async Task<string> ReadAsync(Uri uri) =>
        uri.IsFile ? await File.ReadAllTextAsync(uri.LocalPath) : await Http.GetStringAsync(uri);

    private static JsonNode Parse(string text)
    {
        if (text.TrimStart().StartsWith('{')) return JsonNode.Parse(text);
        var yaml = new DeserializerBuilder().WithAttemptingUnquotedStringTypeDeserialization().Build().Deserialize<object>(text);
        return JsonNode.Parse(new SerializerBuilder().JsonCompatible().Build().Serialize(yaml));
    }

    private static string Text(object value) => value switch
    {
        string s => s,
        JsonElement { ValueKind: JsonValueKind.String } e => e.GetString(),
        JsonElement e => e.GetRawText(),
        JsonNode n => n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString(),
        _ => JsonSerializer.Serialize(value),
    };

    private static bool IsTrue(JsonNode node) => node is JsonValue v && v.TryGetValue(out bool b) && b;

    private static string Sanitize(string name) => Regex.Replace(name, "[^0-9A-Za-z_]", "_");

    private static KernelJsonSchema Schema(JsonNode spec, JsonNode schema) =>
        schema is null ? null : KernelJsonSchema.Parse(Inline(spec, schema, 0).ToJsonString());

    /// <summary>Follows a "$ref" ("#/components/...") to the object it names.</summary>
    private static JsonNode Resolve(JsonNode spec, JsonNode node) =>
        node is JsonObject o && (string)o["$ref"] is { } reference
            ? reference.TrimStart('#').Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Aggregate(spec, (current, part) => current?[part.Replace("~1", "/").Replace("~0", "~")])
            : node;

    /// <summary>Copies a schema with its "$ref"s replaced by what they name; past 4 nested references
    /// (recursive schemas) a reference becomes the empty schema.</summary>
    private static JsonNode Inline(JsonNode spec, JsonNode node, int depth) => node switch
    {
        JsonObject o when o.ContainsKey("$ref") =>
            depth < 4 && Resolve(spec, o) is { } target ? Inline(spec, target, depth + 1) : new JsonObject(),
        JsonObject o => new JsonObject(o.Select(p => KeyValuePair.Create(p.Key, p.Value is null ? null : Inline(spec, p.Value, depth)))),
        JsonArray a => new JsonArray(a.Select(x => x is null ? null : Inline(spec, x, depth)).ToArray()),
        _ => node.DeepClone(),
    };
}
