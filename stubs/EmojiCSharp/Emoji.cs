// Small local replacement of EmojiCSharp (not available here): finds emoji in a string from the
// Unicode emoji code-point ranges (with variation selectors, keycaps, flags, tags, ZWJ sequences
// and Fitzpatrick skin-tone modifiers U+1F3FB..U+1F3FF).
using System.Globalization;
using System.Text;

namespace EmojiCSharp
{
    public sealed class Fitzpatrick
    {
        public static readonly IReadOnlyList<Fitzpatrick> All = Enumerable.Range(0x1F3FB, 5)
            .Select(cp => new Fitzpatrick(char.ConvertFromUtf32(cp), cp == 0x1F3FB ? "type_1_2" : $"type_{cp - 0x1F3FB + 2}")).ToList();

        private Fitzpatrick(string unicode, string name) { Unicode = unicode; Name = name; }
        public string Unicode { get; }
        public string Name { get; }
        public static Fitzpatrick FromCodePoint(int cp) => cp is >= 0x1F3FB and <= 0x1F3FF ? All[cp - 0x1F3FB] : null;
        public override string ToString() => Unicode;
    }

    public sealed class Emoji
    {
        public Emoji(string unicode) => Unicode = unicode;

        /// <summary>The emoji without a skin tone.</summary>
        public string Unicode { get; }

        /// <summary>The emoji with the skin tone put after its first code point (a following U+FE0F is dropped).</summary>
        public string GetUnicode(Fitzpatrick fitzpatrick)
        {
            if (fitzpatrick is null || Unicode.Length == 0) return Unicode;
            var first = Rune.GetRuneAt(Unicode, 0);
            string rest = Unicode.Substring(first.Utf16SequenceLength);
            if (rest.StartsWith('\uFE0F')) rest = rest.Substring(1);
            return first + fitzpatrick.Unicode + rest;
        }

        public override string ToString() => Unicode;
    }

    public sealed class EmojiResult
    {
        public EmojiResult(Emoji emoji, Fitzpatrick fitzpatrick, int startIndex, int endIndex)
        {
            Emoji = emoji; Fitzpatrick = fitzpatrick; StartIndex = startIndex; EndIndex = endIndex;
        }

        public Emoji Emoji { get; }
        public Fitzpatrick Fitzpatrick { get; }
        public int StartIndex { get; }
        /// <summary>Index just past the emoji in the input.</summary>
        public int EndIndex { get; }
    }

    public static class EmojiManager
    {
        /// <summary>The single-code-point emoji; null until Init().</summary>
        public static IReadOnlyList<Emoji> Emojis { get; private set; }

        public static void Init()
        {
            var list = new List<Emoji>();
            foreach (var (start, end) in new[] { (0xA9, 0x3299), (0x1F000, 0x1FAFF) })
            {
                for (int cp = start; cp <= end; cp++)
                {
                    if (cp is >= 0xD800 and <= 0xDFFF) continue;
                    if (EmojiParser.IsEmoji(cp, true)) list.Add(new Emoji(char.ConvertFromUtf32(cp)));
                }
            }
            Emojis = list;
        }
    }

    public static class EmojiParser
    {
        private const int Zwj = 0x200D, Vs16 = 0xFE0F, Keycap = 0x20E3;

        // Shown as emoji by default.
        private static readonly (int, int)[] Presentation =
        {
            (0x231A, 0x231B), (0x23E9, 0x23EC), (0x23F0, 0x23F0), (0x23F3, 0x23F3), (0x25FD, 0x25FE), (0x2614, 0x2615),
            (0x2648, 0x2653), (0x267F, 0x267F), (0x2693, 0x2693), (0x26A1, 0x26A1), (0x26AA, 0x26AB), (0x26BD, 0x26BE),
            (0x26C4, 0x26C5), (0x26CE, 0x26CE), (0x26D4, 0x26D4), (0x26EA, 0x26EA), (0x26F2, 0x26F3), (0x26F5, 0x26F5),
            (0x26FA, 0x26FA), (0x26FD, 0x26FD), (0x2705, 0x2705), (0x270A, 0x270B), (0x2728, 0x2728), (0x274C, 0x274C),
            (0x274E, 0x274E), (0x2753, 0x2755), (0x2757, 0x2757), (0x2795, 0x2797), (0x27B0, 0x27B0), (0x27BF, 0x27BF),
            (0x2B1B, 0x2B1C), (0x2B50, 0x2B50), (0x2B55, 0x2B55),
        };

        // Emoji only when followed by U+FE0F (text by default).
        private static readonly (int, int)[] TextDefault =
        {
            (0xA9, 0xA9), (0xAE, 0xAE), (0x203C, 0x203C), (0x2049, 0x2049), (0x2122, 0x2122), (0x2139, 0x2139),
            (0x2194, 0x2199), (0x21A9, 0x21AA), (0x2328, 0x2328), (0x23CF, 0x23CF), (0x23ED, 0x23EF), (0x23F1, 0x23F2),
            (0x23F8, 0x23FA), (0x24C2, 0x24C2), (0x25AA, 0x25AB), (0x25B6, 0x25B6), (0x25C0, 0x25C0), (0x25FB, 0x25FC),
            (0x2600, 0x27BF), (0x2934, 0x2935), (0x2B05, 0x2B07), (0x3030, 0x3030), (0x303D, 0x303D), (0x3297, 0x3297), (0x3299, 0x3299),
        };

        private static bool In((int, int)[] ranges, int cp) => ranges.Any(r => cp >= r.Item1 && cp <= r.Item2);
        private static bool IsModifier(int cp) => cp is >= 0x1F3FB and <= 0x1F3FF;
        private static bool IsRegional(int cp) => cp is >= 0x1F1E6 and <= 0x1F1FF;
        private static bool IsTag(int cp) => cp is >= 0xE0020 and <= 0xE007F;

        internal static bool IsEmoji(int cp, bool withVs16)
        {
            if (IsModifier(cp) || IsRegional(cp)) return false;
            if (cp is >= 0x1F000 and <= 0x1FAFF)
                return Rune.GetUnicodeCategory(new Rune(cp)) == UnicodeCategory.OtherSymbol;
            if (In(Presentation, cp)) return true;
            return withVs16 && In(TextDefault, cp) && Rune.GetUnicodeCategory(new Rune(cp)) is UnicodeCategory.OtherSymbol or UnicodeCategory.MathSymbol or UnicodeCategory.OtherPunctuation;
        }

        /// <summary>Finds at most max emoji in input, in order.</summary>
        public static List<EmojiResult> ExtractEmojis(string input, int max = int.MaxValue)
        {
            var results = new List<EmojiResult>();
            if (string.IsNullOrEmpty(input)) return results;
            var runes = new List<(int Cp, int Index)>();
            for (int i = 0; i < input.Length;)
            {
                Rune.DecodeFromUtf16(input.AsSpan(i), out var rune, out int used);
                runes.Add((rune.Value, i));
                i += used;
            }
            int At(int k) => k < runes.Count ? runes[k].Cp : -1;

            for (int k = 0; k < runes.Count && results.Count < max;)
            {
                int end = Match(k, At);
                if (end <= k) { k++; continue; }
                int start = runes[k].Index, stop = end < runes.Count ? runes[end].Index : input.Length;
                string text = input.Substring(start, stop - start);
                // A single skin tone right after the first code point becomes the Fitzpatrick part.
                Fitzpatrick fitzpatrick = null;
                int second = k + 1 < end && At(k + 1) == Vs16 ? k + 2 : k + 1;
                if (second < end && IsModifier(At(second)) && !Enumerable.Range(second + 1, end - second - 1).Any(j => IsModifier(At(j))))
                {
                    fitzpatrick = Fitzpatrick.FromCodePoint(At(second));
                    text = text.Remove(runes[second].Index - start, fitzpatrick.Unicode.Length);
                }
                results.Add(new EmojiResult(new Emoji(text), fitzpatrick, start, stop));
                k = end;
            }
            return results;
        }

        /// <summary>The rune index just past the emoji sequence starting at k, or k when there is none.</summary>
        private static int Match(int k, Func<int, int> at)
        {
            int cp = at(k);
            if (IsRegional(cp)) return IsRegional(at(k + 1)) ? k + 2 : k;
            if (cp is '#' or '*' or >= '0' and <= '9')
            {
                int j = at(k + 1) == Vs16 ? k + 2 : k + 1;
                return at(j) == Keycap ? j + 1 : k;
            }
            int end = Element(k, at);
            if (end == k) return k;
            while (at(end) == Zwj && Element(end + 1, at) is var next && next > end + 1) end = next;
            return end;
        }

        /// <summary>One emoji with its optional U+FE0F, skin tone and tag sequence.</summary>
        private static int Element(int k, Func<int, int> at)
        {
            if (!IsEmoji(at(k), at(k + 1) == Vs16 || IsModifier(at(k + 1)))) return k;
            int j = k + 1;
            if (at(j) == Vs16) j++;
            if (IsModifier(at(j))) j++;
            while (IsTag(at(j))) j++;
            return j;
        }
    }
}
