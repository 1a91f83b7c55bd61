// Local stand-in model server: answers the OpenAI-compatible API the app's model connectors call, with replies computed
// from each request (no model runs here). Served under three prefixes:
//   /api/{userId}/semantic/{provider}/v1/...   the backend's model proxy (bearer + X-Quota, see Backend.cs)
//   /ollama/api/tags, /ollama/api/show, /ollama/v1/...   a local model runner (no key)
//   /external/v1/...                           an external OpenAI-compatible provider (any bearer key)
// Endpoints under v1/: chat/completions (JSON or stream: true SSE), embeddings, images/generations, audio/transcriptions,
// models. Generated images are served at GET /images/{seed}-{w}x{h}.png.
// Chat replies: (a) a tool call when the last user/system message names an offered tool, then a text that carries the
// tool's result (its arguments from the message: name="value" or name=«value» pairs for any parameter, then the other
// quoted strings and numbers in turn for the required parameters, and those left for the optional ones, in order);
// (b) a JSON object when the prompt asks for JSON (keys of the prompt's JSON example, values taken from the
// conversation); (c) otherwise a short text naming the speaker and taking up the last message.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandInServer;

public static class Models
{
    /// <summary>Models of the local runner: name and context length (given as num_ctx by /api/show).</summary>
    static readonly (string Name, int Context)[] Local = [("local-chat:latest", 8192), ("local-mini:1b", 4096)];
    static readonly ConcurrentDictionary<string, byte> Seen = new();
    static readonly JsonDocumentOptions Lenient = new() { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

    public static void Map(WebApplication app)
    {
        app.Map("/ollama/{**path}", (HttpContext c, string path) => Serve(c, path, "ollama", null));
        // Any text after "Bearer " is accepted as the key here, unlike the OpenAI API, which
        // checks the key and answers 401 when it is not valid; only a missing or non-bearer
        // Authorization header gets 401 in this stub.
        app.Map("/external/{**path}", (HttpContext c, string path) =>
            c.Request.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? Serve(c, path, "external", null)
                : Task.FromResult(Error(401, "An API key (any) is required as a bearer token.")));
        app.MapGet("/images/{name}", (string name) => Regex.Match(name, @"^([0-9a-f]{16})-(\d+)x(\d+)\.png$") is { Success: true } m
            ? Results.File(Png(Convert.FromHexString(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)), "image/png")
            : Results.NotFound());
    }

    static IResult Error(int status, string message) =>
        Results.Json(new { error = new { message, type = "invalid_request_error", code = status } }, statusCode: status);

    /// <summary>Answers one API call; charge (if any) is told the tokens used before the response starts.</summary>
    public static async Task<IResult> Serve(HttpContext c, string path, string host, Action<int> charge)
    {
        path = (path ?? "").Trim('/');
        var post = HttpMethods.IsPost(c.Request.Method);
        try
        {
            // Unlike Ollama, which lists the models actually pulled on the machine, this stub
            // always lists the two entries of Local, with a size derived from the context length
            // (8192 gives 819,200,000) and a digest hashed from the name rather than from any
            // model file.
            if (host == "ollama" && path == "api/tags" && !post)
                return Results.Json(new { models = Local.Select(m => new
                {
                    name = m.Name, model = m.Name, modified_at = DateTimeOffset.UtcNow, size = m.Context * 100_000L,
                    digest = Hex(m.Name, 32), details = new { format = "gguf", family = "stand-in", parameter_size = m.Name.Split(':')[1], quantization_level = "Q4_0" },
                }) });
            if (host == "ollama" && path == "api/show" && post)
            {
                var name = await JsonNode.ParseAsync(c.Request.Body) is JsonObject o ? (string)(o["model"] ?? o["name"]) : null;
                // Ollama reads these details from the installed model; here they are built from
                // Local alone, so only the two listed names (or a name that matches one once
                // ":latest" is added, such as "local-chat") are found, and every other name gets
                // 404.
                if (!Local.Any(m => m.Name == name || m.Name == name + ":latest")) return Error(404, $"model '{name}' not found");
                var ctx = Local.First(m => m.Name == name || m.Name == name + ":latest").Context;
                return Results.Json(new Dictionary<string, object>
                {
                    ["modelfile"] = $"FROM {name}\nPARAMETER num_ctx {ctx}\nPARAMETER stop \"<|end|>\"",
                    ["parameters"] = $"num_ctx                        {ctx}\nstop                           \"<|end|>\"\nstop                           \"<|user|>\"",
                    ["template"] = "{{ .System }}\n{{ .Prompt }}",
                    ["details"] = new { format = "gguf", family = "stand-in", parameter_size = name.Split(':').ElementAtOrDefault(1) ?? "latest" },
                    ["model_info"] = new Dictionary<string, object> { ["general.architecture"] = "stand-in", ["stand-in.context_length"] = ctx },
                });
            }
            if (!path.StartsWith("v1/")) return Error(404, $"Unknown path '{path}'.");
            switch (path[3..])
            {
                case "models" when !post:
                    var ids = (host == "ollama" ? Local.Select(m => m.Name) : Seen.Keys.Where(k => k.StartsWith(host + "/")).Select(k => k[(host.Length + 1)..]))
                        .DefaultIfEmpty("stand-in-chat").Distinct();
                    return Results.Json(new { @object = "list", data = ids.Select(id => new { id, @object = "model", created = 1_700_000_000, owned_by = host }) });
                case "chat/completions" when post: return await Chat(c, host, charge);
                case "embeddings" when post: return await Embeddings(c, host, charge);
                case "images/generations" when post: return await Images(c, host, charge);
                case "audio/transcriptions" when post: return await Transcription(c, charge);
                default: return Error(404, $"Unknown path '{path}' ({c.Request.Method}).");
            }
        }
        catch (Exception e) when (e is JsonException or InvalidOperationException or FormatException or InvalidDataException)
        {
            return Error(400, "Malformed request: " + e.Message);
        }
    }

    static async Task<JsonObject> Body(HttpContext c) =>
        await JsonNode.ParseAsync(c.Request.Body) as JsonObject ?? throw new JsonException("the body is no JSON object");

    static string Model(JsonObject body, string host)
    {
        var model = (string)body["model"] ?? "stand-in-chat";
        Seen.TryAdd(host + "/" + model, 0);
        return model;
    }

    /// <summary>
    /// Usage counts here are characters divided by four and rounded up (10 characters give (10 + 3)
    /// / 4 = 3 tokens), not the output of a real tokenizer, so counts and charges differ from those
    /// of the OpenAI API for the same text.
    /// </summary>
    static int Tokens(string text) => (text.Length + 3) / 4;
    static string Hex(string text, int chars) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)))[..chars].ToLowerInvariant();
    static string[] Words(string text) => Regex.Matches(text ?? "", @"[\p{L}\p{N}][\p{L}\p{N}'’-]*").Select(m => m.Value).ToArray();

    /// <summary>Text of a message content: a string, or the text parts of a content array.</summary>
    static string Text(JsonNode content) => content switch
    {
        JsonValue v when v.GetValueKind() == JsonValueKind.String => (string)v,
        JsonArray parts => string.Join("\n", parts.Select(p => p is JsonObject o ? (string)o["text"] : null).Where(t => t != null)),
        _ => "",
    };

    // ---------------------------------------------------------------- chat completions

    record Turn(string Speaker, string Text);

    static async Task<IResult> Chat(HttpContext c, string host, Action<int> charge)
    {
        var body = await Body(c);
        var model = Model(body, host);
        var messages = body["messages"] as JsonArray ?? throw new JsonException("'messages' is missing");
        var msgs = messages.OfType<JsonObject>().ToList();
        if (msgs.Count == 0) throw new JsonException("'messages' is empty");
        string Role(JsonObject m) => (string)m["role"] ?? "user";
        var system = string.Join("\n", msgs.Where(m => Role(m) is "system" or "developer").Select(m => Text(m["content"])));
        var lastAsked = msgs.LastOrDefault(m => Role(m) is "user" or "system" or "developer");
        var asked = lastAsked is null ? "" : Text(lastAsked["content"]);
        var speaker = Regex.Match(system, @"\b(?:You are|Your name is) (\p{Lu}[\p{L}\p{N}'-]*(?: \p{Lu}[\p{L}\p{N}'-]*)*)") is { Success: true } sm ? sm.Groups[1].Value : model;

        string content = null, finish = "stop";
        var calls = new JsonArray();
        var tools = body["tools"] as JsonArray;
        var toolResults = msgs.AsEnumerable().Reverse().TakeWhile(m => Role(m) == "tool").Reverse().ToList();
        if (toolResults.Count > 0)
        {
            // Answer with what the tools gave: the function names come from the assistant message that called them.
            var called = msgs.LastOrDefault(m => Role(m) == "assistant" && m["tool_calls"] is JsonArray)?["tool_calls"]?.AsArray();
            content = $"{speaker}: " + string.Join("; ", toolResults.Select(t =>
            {
                var name = called?.FirstOrDefault(x => (string)x?["id"] == (string)t["tool_call_id"])?["function"]?["name"] ?? "the tool";
                return $"{name} gave {Text(t["content"])}";
            })) + $" (asked: \"{string.Join(' ', Words(asked).Take(8))}\").";
        }
        else if (tools is { Count: > 0 } && (string)body["tool_choice"] != "none"
                 && msgs[^1] is var last && Role(last) is "user" or "system" or "developer" && Tool(tools, asked) is JsonObject fn)
        {
            var args = Arguments(fn["parameters"] as JsonObject, asked);
            calls.Add(new JsonObject
            {
                ["id"] = "call_" + Hex((string)fn["name"] + args + msgs.Count, 24), ["type"] = "function",
                ["function"] = new JsonObject { ["name"] = (string)fn["name"], ["arguments"] = args },
            });
            finish = "tool_calls";
        }
        else
        {
            var format = (string)body["response_format"]?["type"];
            var prompt = system + "\n" + asked;
            var example = format == "json_schema" ? SchemaExample(body["response_format"]["json_schema"]?["schema"]) : Example(prompt);
            if (format is "json_object" or "json_schema" || prompt.Contains("JSON") || (prompt.Contains("# OUTPUT") && example != null))
                content = Json(example, msgs, prompt).ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            else
            {
                var words = Words(asked);
                // A long message (a prompt with its input last) is quoted by its first and its last words.
                var quoted = words.Length > 12 ? string.Join(' ', words.Take(6)) + " … " + string.Join(' ', words.TakeLast(6)) : string.Join(' ', words);
                content = $"{speaker}: I read \"{quoted}\" — "
                          + $"{words.Length} words in message {msgs.Count(m => Role(m) == "user")} of this conversation, and I take it up.";
            }
            // Honour stop sequences and the token limit, roughly.
            foreach (var stop in (body["stop"] is JsonArray sa ? sa.Select(s => (string)s) : body["stop"] is JsonValue sv ? [(string)sv] : []).Where(s => !string.IsNullOrEmpty(s)))
                if (content.IndexOf(stop, StringComparison.Ordinal) is >= 0 and var at) content = content[..at];
            var max = (int?)(body["max_completion_tokens"] ?? body["max_tokens"]);
            // The cut is at max × 4 characters, in step with Tokens rather than real tokens: with
            // max_tokens 5 and a 30-character reply, Tokens gives 8 > 5, so 20 characters are kept
            // and finish_reason becomes "length".
            if (max is > 0 && Tokens(content) > max) (content, finish) = (content[..(max.Value * 4)], "length");
        }

        // Unlike the real API, prompt tokens are counted over the serialized JSON of the messages
        // and tools, keys and punctuation included, so a conversation reports more prompt tokens
        // than its text alone would give.
        var promptTokens = Tokens(messages.ToJsonString() + (tools?.ToJsonString() ?? ""));
        var completionTokens = Tokens((content ?? "") + calls.ToJsonString());
        charge?.Invoke(promptTokens + completionTokens);
        var usage = new JsonObject { ["prompt_tokens"] = promptTokens, ["completion_tokens"] = completionTokens, ["total_tokens"] = promptTokens + completionTokens };
        var id = "chatcmpl-" + Hex(messages.ToJsonString() + DateTime.UtcNow.Ticks, 24);
        var created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if ((bool?)body["stream"] != true)
            return Results.Json(new JsonObject
            {
                ["id"] = id, ["object"] = "chat.completion", ["created"] = created, ["model"] = model,
                ["choices"] = new JsonArray(new JsonObject
                {
                    ["index"] = 0, ["finish_reason"] = finish, ["logprobs"] = null,
                    ["message"] = calls.Count > 0 ? new JsonObject { ["role"] = "assistant", ["content"] = content, ["tool_calls"] = calls } : new JsonObject { ["role"] = "assistant", ["content"] = content },
                }),
                ["usage"] = usage,
            });

        // Server-sent events: a role chunk, the content in pieces (or the tool calls), the finish, usage if asked, [DONE].
        c.Response.ContentType = "text/event-stream";
        c.Response.Headers.CacheControl = "no-cache";
        async Task Send(JsonObject delta, string reason = null, JsonObject use = null)
        {
            var chunk = new JsonObject
            {
                ["id"] = id, ["object"] = "chat.completion.chunk", ["created"] = created, ["model"] = model,
                ["choices"] = delta is null ? new JsonArray() : new JsonArray(new JsonObject { ["index"] = 0, ["delta"] = delta, ["finish_reason"] = reason }),
            };
            if (use != null) chunk["usage"] = use;
            await c.Response.WriteAsync("data: " + chunk.ToJsonString() + "\n\n");
            await c.Response.Body.FlushAsync();
        }
        await Send(new JsonObject { ["role"] = "assistant", ["content"] = "" });
        // Where the real API streams a token or a few per chunk, the content here is split into
        // whitespace-separated pieces sent three at a time, so a reply of seven words arrives in
        // three content chunks.
        foreach (var piece in Regex.Matches(content ?? "", @"\S+\s*|\s+").Select(m => m.Value).Chunk(3))
            await Send(new JsonObject { ["content"] = string.Concat(piece) });
        if (calls.Count > 0)
            await Send(new JsonObject { ["tool_calls"] = new JsonArray(calls.Select((x, i) => (JsonNode)new JsonObject
            {
                ["index"] = i, ["id"] = (string)x["id"], ["type"] = "function",
                ["function"] = new JsonObject { ["name"] = (string)x["function"]["name"], ["arguments"] = (string)x["function"]["arguments"] },
            }).ToArray()) });
        await Send(new JsonObject(), finish);
        if ((bool?)body["stream_options"]?["include_usage"] == true) await Send(null, use: usage);
        await c.Response.WriteAsync("data: [DONE]\n\n");
        return Results.Empty;
    }

    /// <summary>The offered function the text names (whole word, any case): its full name, or the part after or
    /// before the first '-'/'_' (function or plugin name); the longest match wins.</summary>
    static JsonObject Tool(JsonArray tools, string text)
    {
        JsonObject best = null;
        var bestLength = 0;
        foreach (var fn in tools.Select(t => t?["function"]).OfType<JsonObject>())
        {
            var name = (string)fn["name"] ?? "";
            var cut = name.IndexOfAny(['-', '_']);
            foreach (var candidate in cut > 0 ? [name, name[(cut + 1)..], name[..cut]] : new[] { name })
                if (candidate.Length >= 3 && candidate.Length > bestLength
                    && Regex.IsMatch(text, $@"(?<![\p{{L}}\p{{N}}]){Regex.Escape(candidate)}(?![\p{{L}}\p{{N}}])", RegexOptions.IgnoreCase))
                    (best, bestLength) = (fn, candidate.Length);
        }
        return best;
    }

    /// <summary>Arguments for a tool call, from the message. A pair name="value" (also name=“value”, name=«value» or
    /// name=number) gives the parameter of that name its value. Each other required parameter takes the message's other
    /// quoted strings and numbers in turn (an enum the value the message names), else its own name; each other optional
    /// parameter takes what quoted strings and numbers are left, in the schema's order, and is left out when none is.</summary>
    static string Arguments(JsonObject schema, string text)
    {
        var properties = schema?["properties"] as JsonObject ?? [];
        var required = (schema?["required"] as JsonArray ?? []).Select(r => (string)r).ToList();
        static string Type(JsonNode prop) => prop?["type"] is JsonArray types ? types.Select(t => (string)t).FirstOrDefault(t => t != "null") : (string)prop?["type"];
        var args = new JsonObject();
        foreach (Match pair in Regex.Matches(text, @"(?<![\p{L}\p{N}_])([\p{L}_][\p{L}\p{N}_]*)\s*=\s*(?:""([^""]*)""|“([^”]*)”|«\s*([^»]*?)\s*»|(-?\d+(?:\.\d+)?)(?![\p{L}\d]|\.\d))"))
        {
            if (properties.Select(p => p.Key).FirstOrDefault(k => k.Equals(pair.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) is not { } name) continue;
            var value = pair.Groups.Values.Skip(2).First(g => g.Success).Value;
            args[name] = Type(properties[name]) switch
            {
                "integer" => (long)double.Parse(value),
                "number" => double.Parse(value),
                "boolean" => value.Equals("true", StringComparison.OrdinalIgnoreCase),
                "array" => new JsonArray(value),
                _ => value,
            };
            text = text.Replace(pair.Value, " ");
        }
        var quoted = new Queue<string>(Regex.Matches(text, "\"([^\"]+)\"|“([^”]+)”|«\\s*([^»]+?)\\s*»")
            .Select(m => m.Groups.Values.Skip(1).First(g => g.Success).Value));
        var numbers = new Queue<string>(Regex.Matches(text, @"(?<![\p{L}\d.])-?\d+(?:\.\d+)?").Select(m => m.Value));
        foreach (var p in required.Where(p => !args.ContainsKey(p)))
        {
            var prop = properties[p];
            args[p] = prop?["enum"] is JsonArray { Count: > 0 } options
                ? (options.FirstOrDefault(o => text.Contains(o?.ToString() ?? "\0", StringComparison.OrdinalIgnoreCase)) ?? options[0])!.DeepClone()
                : Type(prop) switch
                {
                    "integer" => numbers.TryDequeue(out var n) ? (long)double.Parse(n) : 1,
                    "number" => numbers.TryDequeue(out var n) ? double.Parse(n) : 1,
                    "boolean" => true,
                    "array" => new JsonArray(quoted.Select(q => (JsonNode)q).ToArray()),
                    "object" => new JsonObject(),
                    _ => quoted.TryDequeue(out var q) ? q : p,
                };
        }
        foreach (var (p, prop) in properties.Where(p => !required.Contains(p.Key) && !args.ContainsKey(p.Key)))
        {
            JsonNode value = prop?["enum"] is JsonArray { Count: > 0 } options
                ? options.FirstOrDefault(o => text.Contains(o?.ToString() ?? "\0", StringComparison.OrdinalIgnoreCase))?.DeepClone()
                : Type(prop) switch
                {
                    "integer" when numbers.TryDequeue(out var n) => (long)double.Parse(n),
                    "number" when numbers.TryDequeue(out var n) => double.Parse(n),
                    "string" or null when quoted.TryDequeue(out var q) => q,
                    _ => null,
                };
            if (value != null) args[p] = value;
        }
        return args.ToJsonString();
    }

    /// <summary>The last JSON object example written in the prompt, if any.</summary>
    static JsonObject Example(string prompt)
    {
        JsonObject found = null;
        for (var i = prompt.IndexOf('{'); i >= 0 && i < prompt.Length; i = prompt.IndexOf('{', i + 1))
        {
            int depth = 0, j = i;
            for (var inString = false; j < prompt.Length; j++)
            {
                var ch = prompt[j];
                if (inString) { if (ch == '\\') j++; else if (ch == '"') inString = false; }
                else if (ch == '"') inString = true;
                else if (ch == '{') depth++;
                else if (ch == '}' && --depth == 0) break;
            }
            if (j >= prompt.Length) break;
            try { if (JsonNode.Parse(prompt[i..(j + 1)], documentOptions: Lenient) is JsonObject { Count: > 0 } o) (found, i) = (o, j); }
            catch (JsonException) { }
        }
        return found;
    }

    /// <summary>An example object shaped by a JSON schema: the filler then computes the values.</summary>
    static JsonNode SchemaExample(JsonNode schema) => (string)schema?["type"] switch
    {
        "object" => new JsonObject((schema["properties"] as JsonObject ?? []).Select(p => KeyValuePair.Create(p.Key, SchemaExample(p.Value)))),
        "array" => new JsonArray(SchemaExample(schema["items"])),
        "integer" or "number" => 0,
        "boolean" => false,
        _ => "",
    };

    /// <summary>The example's keys with values from the conversation: the turns after the prompt's last "SPEAKERS:"
    /// line (a transcript of "Name: text" lines), else the chat messages.</summary>
    static JsonNode Json(JsonNode example, List<JsonObject> msgs, string prompt)
    {
        var names = new List<string>();
        var turns = new List<Turn>();
        var at = prompt.LastIndexOf("SPEAKERS:", StringComparison.Ordinal);
        if (at >= 0)
        {
            var lineEnd = prompt.IndexOf('\n', at) is var e && e < 0 ? prompt.Length : e;
            names = prompt[(at + 9)..lineEnd].Split(',').Select(n => Regex.Replace(n, @"\(.*?\)", "").Trim()).Where(n => n.Length > 0).ToList();
            var end = prompt.IndexOf("# OUTPUT", lineEnd, StringComparison.Ordinal) is var o && o < 0 ? prompt.Length : o;
            turns = Regex.Matches(prompt[lineEnd..end], @"^([^:\n]{1,40}):[ \t]*(.+)$", RegexOptions.Multiline)
                .Select(m => new Turn(m.Groups[1].Value.Trim(), m.Groups[2].Value.Trim())).ToList();
        }
        if (turns.Count == 0)
            turns = msgs.Where(m => (string)m["role"] is "user" or "assistant").Select(m => new Turn((string)m["name"] ?? (string)m["role"], Text(m["content"]))).ToList();
        var lastTurn = turns.LastOrDefault() ?? new Turn("", "");
        var others = names.Where(n => !n.Equals(lastTurn.Speaker, StringComparison.OrdinalIgnoreCase)).ToList();
        var next = others.FirstOrDefault(n => lastTurn.Text.Contains(n, StringComparison.OrdinalIgnoreCase))
                   ?? names.Skip(names.FindIndex(n => n.Equals(lastTurn.Speaker, StringComparison.OrdinalIgnoreCase)) + 1).Concat(others).FirstOrDefault(others.Contains) ?? "";
        var words = Words(lastTurn.Text);
        var keywords = words.Where(w => w.Length > 2).Distinct(StringComparer.OrdinalIgnoreCase).Take(12).Select(w => (JsonNode)w).ToArray();
        var language = Language(string.Join(" ", turns.Select(t => t.Text)));

        JsonNode Fill(string key, JsonNode node) => node switch
        {
            JsonObject obj => new JsonObject(obj.Select(kv => KeyValuePair.Create(kv.Key, Fill(kv.Key, kv.Value)))),
            JsonArray arr when arr.FirstOrDefault() is JsonObject first => new JsonArray(Fill(key, first)),
            JsonArray arr when arr.FirstOrDefault() is JsonValue v && v.GetValueKind() == JsonValueKind.Number => new JsonArray(words.Length),
            JsonArray => new JsonArray(keywords.Select(k => k.DeepClone()).ToArray()),
            JsonValue v when v.GetValueKind() is JsonValueKind.True or JsonValueKind.False => words.Length == 0,
            JsonValue v when v.GetValueKind() == JsonValueKind.Number => words.Length,
            null => null,
            _ when key.Contains("Speaker", StringComparison.OrdinalIgnoreCase) => next,
            _ when key.Contains("Language", StringComparison.OrdinalIgnoreCase) => language,
            _ => string.Join(' ', words.Take(30)),
        };
        return example is null
            ? new JsonObject { ["Answer"] = $"I read \"{string.Join(' ', words.Take(12))}\"", ["Speaker"] = lastTurn.Speaker, ["Keywords"] = new JsonArray(keywords) }
            : Fill("", example);
    }

    /// <summary>The language whose common short words the text uses most; English when none.</summary>
    static string Language(string text)
    {
        var words = Words(text.ToLowerInvariant()).ToHashSet();
        return new (string Name, string[] Common)[]
        {
            ("English", ["the", "and", "is", "you", "what", "how", "of"]), ("French", ["le", "la", "les", "est", "et", "vous", "je", "que"]),
            ("German", ["der", "die", "das", "und", "ist", "ich", "nicht"]), ("Spanish", ["el", "los", "es", "y", "por", "una", "qué"]),
        }.OrderByDescending(l => l.Common.Count(words.Contains)).First().Name;
    }

    // ---------------------------------------------------------------- embeddings

    /// <summary>Hashed bag of words (lower case) in Dims dimensions, normalised to unit length: texts sharing words are near.</summary>
    public static float[] Embed(string text, int dims = 256)
    {
        // The vector comes from hashed words, not from a model: each word adds +1 or -1 (by the
        // top bit of its hash) in one slot, so only shared words bring two texts close, and a text
        // with no words gives the unit vector on slot 0.
        var v = new float[dims];
        foreach (var w in Words(text.ToLowerInvariant()))
        {
            var h = BitConverter.ToUInt32(SHA256.HashData(Encoding.UTF8.GetBytes(w)));
            v[h % dims] += (h & 0x8000_0000) == 0 ? 1 : -1;
        }
        var norm = MathF.Sqrt(v.Sum(x => x * x));
        if (norm == 0) v[0] = norm = 1;
        return v.Select(x => x / norm).ToArray();
    }

    static async Task<IResult> Embeddings(HttpContext c, string host, Action<int> charge)
    {
        var body = await Body(c);
        var model = Model(body, host);
        var inputs = body["input"] switch
        {
            JsonArray a => a.Select(x => x is JsonArray tokens ? string.Join(' ', tokens) : x?.ToString() ?? "").ToList(),
            JsonNode n => [n.ToString()],
            null => throw new JsonException("'input' is missing"),
        };
        // Without a positive dimensions value every vector has 256 entries, whatever the model,
        // while the OpenAI API's default length depends on the model chosen.
        var dims = (int?)body["dimensions"] is > 0 and var d ? d : 256;
        var base64 = (string)body["encoding_format"] == "base64";
        var tokens = inputs.Sum(Tokens);
        charge?.Invoke(tokens);
        return Results.Json(new
        {
            @object = "list", model, usage = new { prompt_tokens = tokens, total_tokens = tokens },
            data = inputs.Select((t, i) => new
            {
                @object = "embedding", index = i,
                embedding = base64 ? (object)Convert.ToBase64String(Embed(t, dims).SelectMany(BitConverter.GetBytes).ToArray()) : Embed(t, dims),
            }),
        });
    }

    // ---------------------------------------------------------------- images

    static async Task<IResult> Images(HttpContext c, string host, Action<int> charge)
    {
        var body = await Body(c);
        var model = Model(body, host);
        var prompt = (string)body["prompt"] ?? throw new JsonException("'prompt' is missing");
        var size = Regex.Match((string)body["size"] ?? "1024x1024", @"^(\d+)x(\d+)$");
        // Any WxH is accepted and each side clamped to 1 to 2048 ("4000x10" becomes 2048×10), and
        // a size that does not parse gives 1024×1024, whereas the OpenAI API rejects sizes outside
        // the model's supported list.
        int w = size.Success ? Math.Clamp(int.Parse(size.Groups[1].Value), 1, 2048) : 1024, h = size.Success ? Math.Clamp(int.Parse(size.Groups[2].Value), 1, 2048) : 1024;
        var n = Math.Clamp((int?)body["n"] ?? 1, 1, 4);
        charge?.Invoke(1000 * n);
        var baseUrl = $"{c.Request.Scheme}://{c.Request.Host}/images/";
        return Results.Json(new
        {
            created = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            data = Enumerable.Range(0, n).Select(i =>
            {
                var seed = Hex($"{model}\n{prompt}\n{i}", 16);
                var image = new Dictionary<string, object> { ["revised_prompt"] = prompt };
                // The URL points back at this server's /images route, which redraws the same
                // picture from the seed and size on each request instead of serving a stored file,
                // and revised_prompt is the prompt unchanged.
                if ((string)body["response_format"] == "b64_json") image["b64_json"] = Convert.ToBase64String(Png(Convert.FromHexString(seed), w, h));
                else image["url"] = $"{baseUrl}{seed}-{w}x{h}.png";
                return image;
            }),
        });
    }

    /// <summary>A PNG of w×h pixels: an 8×8 grid of colours drawn from the seed, shaded top to bottom.</summary>
    static byte[] Png(byte[] seed, int w, int h)
    {
        var random = new Random(BitConverter.ToInt32(seed));
        var colours = Enumerable.Range(0, 64).Select(_ => new[] { (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256) }).ToArray();
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Fastest, leaveOpen: true))
        {
            var row = new byte[1 + 3 * w];
            for (var y = 0; y < h; y++)
            {
                for (var x = 0; x < w; x++)
                {
                    var colour = colours[y * 8 / h * 8 + x * 8 / w];
                    for (var k = 0; k < 3; k++) row[1 + 3 * x + k] = (byte)(colour[k] * (h + y) / (2 * h));
                }
                z.Write(row);
            }
        }
        var png = new MemoryStream();
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        void Chunk(string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(data.Length)));
            png.Write(typed);
            png.Write(BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(Crc(typed))));
        }
        var header = new byte[13];
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, w);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
        header[8] = 8; header[9] = 2; // 8 bits, RGB
        Chunk("IHDR", header);
        Chunk("IDAT", raw.ToArray());
        Chunk("IEND", []);
        return png.ToArray();
    }

    static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
    {
        var c = (uint)n;
        for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        return c;
    }).ToArray();

    static uint Crc(byte[] data)
    {
        var c = 0xFFFFFFFF;
        foreach (var b in data) c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
        return c ^ 0xFFFFFFFF;
    }

    // ---------------------------------------------------------------- audio transcription

    /// <summary>No speech recogniser here: the "transcript" tells what the file is (kind, duration, size).</summary>
    static async Task<IResult> Transcription(HttpContext c, Action<int> charge)
    {
        if (!c.Request.HasFormContentType) return Error(400, "Expected a multipart form with a 'file'.");
        var form = await c.Request.ReadFormAsync();
        if (form.Files["file"] is not { } file) return Error(400, "The form has no 'file'.");
        var bytes = new byte[file.Length];
        await using (var s = file.OpenReadStream()) await s.ReadExactlyAsync(bytes);
        var (kind, seconds) = Duration(bytes);
        // Without a language field the reply names "en" rather than detecting the language from
        // the audio as the OpenAI API does.
        var language = form["language"].ToString() is { Length: > 0 } l ? l : "en";
        var text = $"A {kind} recording of {seconds:0.0} seconds ({bytes.Length} bytes) named {file.FileName}."
                   + (form["prompt"].ToString() is { Length: > 0 } p ? $" Context given: {string.Join(' ', Words(p).Take(12))}." : "");
        charge?.Invoke((int)Math.Ceiling(seconds) + Tokens(text));
        var words = Words(text);
        var verbose = new
        {
            task = "transcribe", language, duration = seconds, text,
            segments = new[] { new { id = 0, seek = 0, start = 0.0, end = seconds, text, tokens = Array.Empty<int>(), temperature = 0.0, avg_logprob = -0.1, compression_ratio = 1.0, no_speech_prob = 0.0 } },
            words = words.Select((word, i) => new { word, start = seconds * i / words.Length, end = seconds * (i + 1) / words.Length }),
        };
        static string Time(double t, char sep) => TimeSpan.FromSeconds(t).ToString(@"hh\:mm\:ss") + sep + TimeSpan.FromSeconds(t).Milliseconds.ToString("000");
        return form["response_format"].ToString() switch
        {
            "verbose_json" => Results.Json(verbose),
            "text" => Results.Text(text + "\n", "text/plain"),
            "srt" => Results.Text($"1\n{Time(0, ',')} --> {Time(seconds, ',')}\n{text}\n", "text/plain"),
            "vtt" => Results.Text($"WEBVTT\n\n{Time(0, '.')} --> {Time(seconds, '.')}\n{text}\n", "text/plain"),
            _ => Results.Json(new { text }),
        };
    }

    /// <summary>Kind and length of an audio file: WAV from its header, MP3 from its frames, else 16 kB/s.</summary>
    static (string Kind, double Seconds) Duration(byte[] b)
    {
        if (b.Length >= 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
        {
            int byteRate = 0, dataSize = 0;
            for (var i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4) + (BitConverter.ToInt32(b, i + 4) & 1))
            {
                var id = Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt " && i + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") { dataSize = Math.Min(BitConverter.ToInt32(b, i + 4), b.Length - i - 8); break; }
                if (BitConverter.ToInt32(b, i + 4) < 0) break;
            }
            return ("WAV", byteRate > 0 ? (double)dataSize / byteRate : 0);
        }
        var start = b.Length >= 10 && Encoding.ASCII.GetString(b, 0, 3) == "ID3" ? 10 + ((b[6] & 0x7F) << 21 | (b[7] & 0x7F) << 14 | (b[8] & 0x7F) << 7 | (b[9] & 0x7F)) : 0;
        // MP3: the frames are walked, each giving its samples (1152 in MPEG-1, 576 in MPEG-2 and 2.5) at its sample rate.
        int[] rates = [0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320], lowRates = [0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160];
        int[] sampleRates = [44100, 48000, 32000];
        var first = start;
        while (first + 4 <= b.Length && first < start + 4096 && !(b[first] == 0xFF && (b[first + 1] & 0xE6) == 0xE2)) first++;
        double mp3Seconds = 0;
        for (var i = first; i + 4 <= b.Length && b[i] == 0xFF && (b[i + 1] & 0xE6) == 0xE2;)
        {
            int version = (b[i + 1] >> 3) & 3, r = b[i + 2] >> 4, sr = (b[i + 2] >> 2) & 3;
            if (version == 1 || r is 0 or 15 || sr == 3) break;
            int sampleRate = sampleRates[sr] >> (version == 3 ? 0 : version == 2 ? 1 : 2), samples = version == 3 ? 1152 : 576;
            mp3Seconds += (double)samples / sampleRate;
            i += samples / 8 * (version == 3 ? rates : lowRates)[r] * 1000 / sampleRate + ((b[i + 2] >> 1) & 1);
        }
        if (mp3Seconds > 0) return ("MP3", mp3Seconds);
        return ("audio", b.Length / 16000.0);
    }
}
