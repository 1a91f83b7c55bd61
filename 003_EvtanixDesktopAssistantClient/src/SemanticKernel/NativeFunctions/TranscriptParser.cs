/*
 * Turns an XML transcript whose root holds text elements into TranscriptItem values carrying text,
 * start time and duration. Parse is an iterator, so the XML is parsed only when enumeration
 * begins, and any parse error surfaces then. Each non-empty element yields one item, in document
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions
{
    public struct TranscriptItem
    {
        public string Text { get; set; }
        public float Start { get; set; }
        public float Duration { get; set; }
    }
    internal class TranscriptParser
    {
        private readonly Regex HTML_TAG_REGEX = new(@"<[^>]*>", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public IEnumerable<TranscriptItem> Parse(string plain_data)
        {
            XDocument xml = XDocument.Parse(plain_data);

            foreach (var element in xml.Root.Elements("text"))
            {
                string text = element.Value;
                // The emptiness check runs on the raw value. An element that becomes empty only
                // after tags are stripped is still yielded.
                if (string.IsNullOrEmpty(text)) continue;

                // element.Value has already undone one level of XML escaping. HTML entities are
                // then decoded before tags are removed, so "&lt;i&gt;hi&lt;/i&gt;" becomes
                // "<i>hi</i>" and finally "hi".
                text = HTML_TAG_REGEX.Replace(System.Web.HttpUtility.HtmlDecode(text), "");

                // If TryParse fails, start is left as 0. A missing dur attribute defaults to
                // "0.0", giving a duration of 0.
                float.TryParse(element.Attribute("start").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float start);
                float.TryParse(element.Attribute("dur")?.Value ?? "0.0", NumberStyles.Float, CultureInfo.InvariantCulture, out float duration);

                yield return new TranscriptItem()
                {
                    Text = text,
                    Start = start,
                    Duration = duration,
                };
            }
        }
    }

}
