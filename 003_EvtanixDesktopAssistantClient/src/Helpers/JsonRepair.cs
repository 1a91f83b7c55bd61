using System.Globalization;
using System.Text;

namespace Evtanix.DesktopAssistant.Client.Helpers.JsonRepair;

/// <summary>
/// Turns almost-JSON into strict JSON: a small lenient parser that reads the input once and writes
/// a normalized copy. Valid JSON is returned unchanged, so callers can compare input and output to
/// know whether anything was repaired.
/// </summary>
public class JsonRepair
{
    public enum InputType
    {
        /// <summary>
        /// A language model reply: the JSON may be wrapped in markdown code fences and surrounded
        /// by prose, which is dropped.
        /// </summary>
        LLM,

        /// <summary>
        /// Text that is expected to be only JSON, possibly malformed.
        /// </summary>
        Raw
    }

    private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Helpers.JsonRepair.JsonRepair");

    private const int MAX_DEPTH = 256;

    private readonly InputType _inputType;
    private string _text = "";
    private int _pos;
    private StringBuilder _output = new();

    public JsonRepair(InputType InputType)
    {
        _inputType = InputType;
    }

    public string RepairJson(string Json)
    {
        if (string.IsNullOrWhiteSpace(Json) || IsStrictJson(Json))
        {
            return Json;
        }

        var text = _inputType == InputType.LLM ? ExtractJsonText(Json) : Json.Trim();
        if (text is null)
        {
            AnotarLogger.Debug("no JSON object or array found in the input");
            return Json;
        }

        _text = text;
        _pos = 0;
        _output = new StringBuilder(text.Length + 16);
        SkipWhitespaceAndComments();
        ParseValue(0, ValueContext.Root);
        return _output.ToString();
    }

    private static bool IsStrictJson(string Json)
    {
        try
        {
            using var _ = System.Text.Json.JsonDocument.Parse(Json);
            return true;
        }
        catch (System.Text.Json.JsonException)
        {
            return false;
        }
    }

    /// <summary>
    /// Keeps the content of the first code fence that holds JSON (or the whole text without fence)
    /// and starts it at the first '{', or at an earlier '[' that looks like the start of a JSON
    /// array rather than bracketed prose. Returns null when no start is found.
    /// </summary>
    private static string? ExtractJsonText(string Text)
    {
        var trimmed = Text.TrimStart();
        if (!trimmed.StartsWith('{') && !trimmed.StartsWith('['))
        {
            // A closing fence starts a line, so "```" inside a JSON string does not end the block.
            var fenceStart = Text.IndexOf("```", StringComparison.Ordinal);
            while (fenceStart >= 0)
            {
                // The info string (e.g. "json") ends the fence's first line.
                var contentStart = Text.IndexOf('\n', fenceStart);
                if (contentStart < 0) break;
                var fenceEnd = Text.IndexOf("\n```", contentStart, StringComparison.Ordinal);
                var content = fenceEnd < 0 ? Text[(contentStart + 1)..] : Text[(contentStart + 1)..fenceEnd];
                if (content.IndexOfAny(['{', '[']) >= 0)
                {
                    Text = content;
                    break;
                }
                fenceStart = fenceEnd < 0 ? -1 : Text.IndexOf("```", fenceEnd + 4, StringComparison.Ordinal);
            }
        }

        var objectStart = Text.IndexOf('{');
        for (var i = Text.IndexOf('['); i >= 0 && (objectStart < 0 || i < objectStart); i = Text.IndexOf('[', i + 1))
        {
            var j = i + 1;
            while (j < Text.Length && char.IsWhiteSpace(Text[j])) j++;
            if (j >= Text.Length || "{[\"]-0123456789".Contains(Text[j]))
            {
                return Text[i..];
            }
        }

        return objectStart < 0 ? null : Text[objectStart..];
    }

    private enum ValueContext { Root, Array, ObjectValue }

    private bool AtEnd => _pos >= _text.Length;

    private char Current => _text[_pos];

    private void ParseValue(int Depth, ValueContext Context)
    {
        if (AtEnd)
        {
            _output.Append("null");
            return;
        }

        var c = Current;
        if (Depth >= MAX_DEPTH && (c == '{' || c == '['))
        {
            // Too deep to be a real reply: the rest is dropped and the value becomes null.
            _pos = _text.Length;
            _output.Append("null");
            return;
        }

        switch (c)
        {
            case '{':
                ParseObject(Depth + 1);
                break;
            case '[':
                ParseArray(Depth + 1);
                break;
            case var q when IsQuote(q):
                WriteString(ReadString(IsKey: false, Context));
                break;
            default:
                WriteBareValue(ReadBareWord(IsKey: false));
                break;
        }
    }

    private void ParseObject(int Depth)
    {
        _pos++; // '{'
        _output.Append('{');
        var first = true;
        while (true)
        {
            SkipWhitespaceAndComments();
            if (AtEnd) break;

            var c = Current;
            if (c == '}' || c == ']')
            {
                _pos++;
                break;
            }
            if (c == ',' || c == ';')
            {
                _pos++;
                continue;
            }

            var key = IsQuote(c) ? ReadString(IsKey: true, ValueContext.ObjectValue) : ReadBareWord(IsKey: true);
            SkipWhitespaceAndComments();
            if (!AtEnd && (Current == ':' || Current == '='))
            {
                _pos++;
                SkipWhitespaceAndComments();
            }
            if (key.Length == 0 && !AtEnd && (Current == '}' || Current == ','))
            {
                // A stray ':' or an empty bare word: nothing to keep.
                continue;
            }

            if (!first) _output.Append(',');
            first = false;
            WriteString(key);
            _output.Append(':');

            if (AtEnd || Current == '}' || Current == ',')
            {
                // Truncated reply or missing value.
                _output.Append("null");
                continue;
            }
            ParseValue(Depth, ValueContext.ObjectValue);
        }
        _output.Append('}');
    }

    private void ParseArray(int Depth)
    {
        _pos++; // '['
        _output.Append('[');
        var first = true;
        while (true)
        {
            SkipWhitespaceAndComments();
            if (AtEnd) break;

            var c = Current;
            if (c == ']' || c == '}')
            {
                _pos++;
                break;
            }
            if (c == ',')
            {
                _pos++;
                continue;
            }

            if (!first) _output.Append(',');
            first = false;
            var before = _pos;
            ParseValue(Depth, ValueContext.Array);
            if (_pos == before) _pos++; // Always make progress on unexpected characters.
        }
        _output.Append(']');
    }

    /// <summary>
    /// Reads a quoted string and returns its decoded content. A quote that does not end the string
    /// (judged by what follows it) is kept as part of the content; a missing closing quote ends the
    /// string at the end of the text.
    /// </summary>
    private string ReadString(bool IsKey, ValueContext Context)
    {
        var open = Current;
        var close = open switch { '\u201C' => '\u201D', '\u2018' => '\u2019', _ => open };
        _pos++;
        var sb = new StringBuilder();
        while (!AtEnd)
        {
            var c = Current;
            if (c == '\\' && _pos + 1 < _text.Length)
            {
                var e = _text[_pos + 1];
                _pos += 2;
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\'': sb.Append('\''); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u' when _pos + 4 <= _text.Length && int.TryParse(_text.AsSpan(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code):
                        sb.Append((char)code);
                        _pos += 4;
                        break;
                    default:
                        // An invalid escape keeps its backslash as text.
                        sb.Append('\\').Append(e);
                        break;
                }
                continue;
            }

            _pos++;
            if (c == close || (close == '"' && c == '\u201D'))
            {
                if (IsStringEnd(IsKey, Context)) return sb.ToString();
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    private bool IsStringEnd(bool IsKey, ValueContext Context)
    {
        var p = SkipBlanks(_pos);
        if (p >= _text.Length) return true;

        var c = _text[p];
        if (IsKey) return c == ':' || c == '=' || c == '}' || c == ',';
        if (c == '}' || c == ']') return true;
        if (IsQuote(c))
        {
            // A missing comma: the next value of an array, or the next "key": of an object.
            return Context == ValueContext.Array || (Context == ValueContext.ObjectValue && LooksLikeKey(p));
        }
        if (c != ',') return Context == ValueContext.Root;
        if (Context != ValueContext.ObjectValue) return true;

        // Inside an object a comma must be followed by a key or the closing brace; otherwise it is
        // a comma inside an unescaped quotation.
        p = SkipBlanks(p + 1);
        return p >= _text.Length || _text[p] == '}' || LooksLikeKey(p);
    }

    private static bool IsQuote(char C) => C is '"' or '\'' or '\u201C' or '\u2018' or '`';

    /// <summary>
    /// Whether a "quoted" or bare key followed by ':' starts at the position.
    /// </summary>
    private bool LooksLikeKey(int Position)
    {
        var q = Position;
        if (IsQuote(_text[q]))
        {
            var close = _text[q] switch { '\u201C' => '\u201D', '\u2018' => '\u2019', _ => _text[q] };
            q = _text.IndexOf(close, q + 1);
            if (q < 0) return true; // Truncated key.
            q++;
        }
        else
        {
            while (q < _text.Length && (char.IsLetterOrDigit(_text[q]) || _text[q] == '_' || _text[q] == '-' || _text[q] == '$')) q++;
            if (q == Position) return false;
        }
        q = SkipBlanks(q);
        return q >= _text.Length || _text[q] == ':';
    }

    private int SkipBlanks(int Position)
    {
        while (Position < _text.Length && (_text[Position] == ' ' || _text[Position] == '\t')) Position++;
        // A line break is a blank too, but only after the spaces and tabs on the same line.
        while (Position < _text.Length && char.IsWhiteSpace(_text[Position])) Position++;
        return Position;
    }

    /// <summary>
    /// Reads an unquoted token: a key up to ':' or a value up to ',', '}', ']' or the end of the
    /// line.
    /// </summary>
    private string ReadBareWord(bool IsKey)
    {
        var start = _pos;
        while (!AtEnd)
        {
            var c = Current;
            if (c == ',' || c == '}' || c == ']' || c == '\n' || c == '\r') break;
            if (IsKey && (c == ':' || c == '=' || c == '{' || c == '[')) break;
            if (!IsKey && (c == '{' || c == '[') && _pos > start) break;
            // A missing comma: `"a": 1 "b": 2`.
            if (!IsKey && (c == ' ' || c == '\t') && SkipBlanks(_pos) is var next && next < _text.Length && LooksLikeKey(next)) break;
            if (c == '/' && _pos + 1 < _text.Length && (_text[_pos + 1] == '/' || _text[_pos + 1] == '*') && (_pos == start || char.IsWhiteSpace(_text[_pos - 1]))) break;
            _pos++;
        }
        return _text[start.._pos].Trim();
    }

    private void WriteBareValue(string Word)
    {
        switch (Word)
        {
            case "true" or "True" or "TRUE":
                _output.Append("true");
                return;
            case "false" or "False" or "FALSE":
                _output.Append("false");
                return;
            case "" or "null" or "Null" or "NULL" or "None" or "undefined" or "NaN" or "Infinity" or "-Infinity":
                _output.Append("null");
                return;
        }

        var number = NormalizeNumber(Word);
        if (number is not null)
        {
            _output.Append(number);
        }
        else
        {
            WriteString(Word);
        }
    }

    /// <summary>
    /// Returns the number in strict JSON form (e.g. "+1" → "1", ".5" → "0.5", "2." → "2", "0x1F" →
    /// "31"), or null when the word is not a number.
    /// </summary>
    private static string? NormalizeNumber(string Word)
    {
        if (Word.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
            && long.TryParse(Word.AsSpan(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var hex))
        {
            return hex.ToString(CultureInfo.InvariantCulture);
        }

        var w = Word.Replace("_", "");
        if (w.StartsWith('+')) w = w[1..];
        if (w.EndsWith('.') || w.EndsWith('e') || w.EndsWith('E') || w.EndsWith('-')) w = w.TrimEnd('.', 'e', 'E', '-', '+');
        if (w.Length == 0 || !double.TryParse(w, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out _))
        {
            return null;
        }

        var negative = w.StartsWith('-');
        var digits = negative ? w[1..] : w;
        if (digits.StartsWith('.')) digits = "0" + digits;
        digits = digits.Replace(".e", ".0e").Replace(".E", ".0E");
        // Strict JSON forbids leading zeros ("007" → "7").
        var intEnd = 0;
        while (intEnd < digits.Length && char.IsDigit(digits[intEnd])) intEnd++;
        if (intEnd > 1) digits = digits[..intEnd].TrimStart('0').PadLeft(1, '0') + digits[intEnd..];
        return (negative ? "-" : "") + digits;
    }

    private void WriteString(string Value)
    {
        _output.Append('"');
        for (var i = 0; i < Value.Length; i++)
        {
            var c = Value[i];
            if (char.IsHighSurrogate(c) && i + 1 < Value.Length && char.IsLowSurrogate(Value[i + 1]))
            {
                _output.Append(c).Append(Value[++i]);
                continue;
            }
            switch (c)
            {
                case '"': _output.Append("\\\""); break;
                case '\\': _output.Append("\\\\"); break;
                case '\n': _output.Append("\\n"); break;
                case '\r': _output.Append("\\r"); break;
                case '\t': _output.Append("\\t"); break;
                case '\b': _output.Append("\\b"); break;
                case '\f': _output.Append("\\f"); break;
                default:
                    if (c < 0x20 || char.IsSurrogate(c))
                    {
                        _output.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        _output.Append(c);
                    }
                    break;
            }
        }
        _output.Append('"');
    }

    /// <summary>
    /// Skips whitespace and //, /* */ and # comments.
    /// </summary>
    private void SkipWhitespaceAndComments()
    {
        while (!AtEnd)
        {
            var c = Current;
            if (char.IsWhiteSpace(c))
            {
                _pos++;
            }
            else if (c == '/' && _pos + 1 < _text.Length && _text[_pos + 1] == '/' || c == '#')
            {
                var end = _text.IndexOf('\n', _pos);
                _pos = end < 0 ? _text.Length : end + 1;
            }
            else if (c == '/' && _pos + 1 < _text.Length && _text[_pos + 1] == '*')
            {
                var end = _text.IndexOf("*/", _pos + 2, StringComparison.Ordinal);
                _pos = end < 0 ? _text.Length : end + 2;
            }
            else
            {
                break;
            }
        }
    }
}
