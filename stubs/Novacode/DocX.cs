// Small local replacement of the DocX package's Novacode namespace (not available here): DocX.Load
// opens a .docx read-only with DocumentFormat.OpenXml and exposes the body's paragraphs (tables
// included) with their text.
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode;

public sealed class DocX : IDisposable
{
    private readonly WordprocessingDocument _document;

    private DocX(WordprocessingDocument document)
    {
        _document = document;
        Paragraphs = (document.MainDocumentPart?.Document?.Body?.Descendants<W.Paragraph>() ?? [])
            .Select(p => new Paragraph(p)).ToList().AsReadOnly();
    }

    public static DocX Load(string filename) => new(WordprocessingDocument.Open(filename, false));

    public IReadOnlyList<Paragraph> Paragraphs { get; }

    public void Dispose() => _document.Dispose();
}

public sealed class Paragraph
{
    internal Paragraph(W.Paragraph paragraph)
    {
        var text = new StringBuilder();
        // Nested paragraphs (e.g. in text boxes) are listed on their own, so their text is skipped here.
        foreach (var element in paragraph.Descendants().Where(e => e.Ancestors<W.Paragraph>().First() == paragraph))
        {
            switch (element)
            {
                case W.Text t: text.Append(t.Text); break;
                case W.TabChar: text.Append('\t'); break;
                case W.Break or W.CarriageReturn: text.Append('\n'); break;
            }
        }
        Text = text.ToString();
    }

    public string Text { get; }
}
