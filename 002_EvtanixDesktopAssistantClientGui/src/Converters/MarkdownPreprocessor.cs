using System;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Evtanix.DesktopAssistant.Client.Gui.Uno.Converters
{
    /// <summary>
    /// This is here to address a shortcoming of Uno.WinUI.MarkDown, which
    /// requires two linefeeds between a text paragraph and a list paragraph. This
    /// preprocessor detects lists and adds those extra linefeeds in the markdown.
    /// </summary>
    public class MarkdownPreprocessor : IValueConverter
    {
        /// <summary>
        /// Length is counted in UTF-16 chars, and longer text is cut and given a trailing ellipsis.
        /// </summary>
        private const int MAX_LENGTH = 100000; // This is a crude attempt to keep responsiveness

        public object? Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is string text)
            {
                string textNoTruncation = this.Truncate(text);
                // Must come before FixMarkdownLists, which splits only on CRLF. For example,
                // "a\nb\rc" becomes "a\r\nb\r\nc".
                string textNormalized = this.NormalizeLineEndings(textNoTruncation); // Normalize line endings
                string markdown = this.FixMarkdownLists(textNormalized);
                return markdown;
            }
            return value;
        }

        public object? ConvertBack(object? value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }

        private string Truncate(string Text)
        {
            if (Text.Length <= MAX_LENGTH)
            {
                return Text;
            }

            return Text[..MAX_LENGTH] + "…";
        }

        private string NormalizeLineEndings(string Text)
        {
            // Replace CRLF, LFCR, LF, and CR with a uniform CRLF line ending
            return Regex.Replace(Text, @"\r\n|\n\r|\n|\r", "\r\n");
        }

        private string FixMarkdownLists(string Markdown)
        {
            string[] lines = Markdown.Split(new[] { "\r\n" }, StringSplitOptions.None);
            StringBuilder formattedMarkdown = new StringBuilder();
            bool wasLastLineListItem = false;
            // Starts as true so a list on the very first line gets no leading blank line.
            bool wasLastLineEmpty = true;

            bool isInCodeBlock = false;
            bool isInQuote = false;

            foreach (string line in lines)
            {
                // Detect if we encounter a code block
                if (line.StartsWith("```"))
                {
                    // A fence line toggles the state, so the opening fence is treated as inside
                    // the block and the closing fence as outside.
                    isInCodeBlock = !isInCodeBlock;
                }

                if (!isInCodeBlock)
                {
                    // Track if the current section is a quote
                    if (line.StartsWith(">"))
                    {
                        // A quote lasts until the next blank line, so list-like lines that
                        // continue a quote without ">" are left alone.
                        isInQuote = true;
                    }
                    else if (line.Trim() == "")
                    {
                        isInQuote = false;
                    }
                }

                bool isListItem = !isInCodeBlock && !isInQuote && // Ignore if we are in quote or code block
                    (line.StartsWith("- ") || line.StartsWith("* ") || line.StartsWith("+ ") ||
                    Regex.IsMatch(line, @"^\d+\.\s"));

                // If it's a list item and the last one wasn't, then add an extra LF
                if (isListItem && !wasLastLineEmpty && !wasLastLineListItem)
                {
                    // The blank line goes only before the first item of a list that directly
                    // follows text. Later items and already separated lists are unchanged.
                    formattedMarkdown.AppendLine();
                }

                // AppendLine uses Environment.NewLine, so output endings are platform-specific and
                // every line, including the last, ends with one.
                formattedMarkdown.AppendLine(line);

                wasLastLineListItem = isListItem;
                wasLastLineEmpty = string.IsNullOrWhiteSpace(line);
            }

            return formattedMarkdown.ToString();
        }
    }
}
