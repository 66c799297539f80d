/*
 * Builds iTextSharp cells, phrases, paragraphs and chunks with a shared Arial font, so that
 * callers can compose PDF content in chained calls. The fonts are static fields created when the
 * class is first used, by loading Arial.ttf from the Windows fonts folder with Identity-H encoding
 * and without embedding it; if that file cannot be loaded, type initialization fails and no member
 * of the class can be used. Cell and header helpers fall back to header_font at 11 points, while
 * text chunk helpers fall back to main_font at 14 points. The extension methods add to the
 * instance they receive and return it.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ClientUserControls.Helpers.Applications
{
    public static class PdfHelper
    {
        private static readonly string arial = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), @"Arial.ttf");
        public static readonly BaseFont base_font = BaseFont.CreateFont(arial, BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED);
        public static readonly Font header_font = new Font(base_font, 11, Font.NORMAL);
        public static readonly Font small_italic_font = new Font(base_font, 6, Font.ITALIC);
        public static readonly Font main_font = new Font(base_font, 14, Font.NORMAL);

        /// <summary>
        /// Returns a fresh left-aligned cell whose only border is the bottom one; fill it with
        /// WithPhrase.
        /// </summary>
        public static PdfPCell GetPdfCell()
        {
            return new PdfPCell
            {
                HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                Border = PdfPCell.BOTTOM_BORDER
            };
        }

        public static PdfPCell WithPhrase(this PdfPCell pdf_cell, string text, float text_size = 10, Font font = null)
        {
            if (pdf_cell == null) throw new ArgumentNullException(nameof(pdf_cell));
            if (text == null) throw new ArgumentNullException(nameof(text));

            // Falls back to header_font rather than main_font when no font is passed.
            Phrase phrase = new Phrase(text, font ?? header_font);
            pdf_cell.AddElement(phrase);
            return pdf_cell;
        }

        public static Paragraph GetParagraph(params IElement[] elements)
        {
            if (elements == null) throw new ArgumentNullException(nameof(elements));

            Paragraph paragraph = new Paragraph();
            paragraph.AddAll(elements);
            return paragraph;
        }

        /// <summary>
        /// Each string becomes its own chunk through GetChunk, so a null font gives main_font and a
        /// null entry in strings throws ArgumentNullException there.
        /// </summary>
        public static Paragraph GetParagraph(Font font = null, params string[] strings)
        {
            if (strings == null) throw new ArgumentNullException(nameof(strings));

            Paragraph paragraph = new Paragraph();

            foreach (var str in strings)
                paragraph.Add(GetChunk(str, font));

            return paragraph;
        }

        /// <summary>
        /// Appends to an existing paragraph in the same way as the string overload of GetParagraph,
        /// with the same font fallback.
        /// </summary>
        public static Paragraph ParagraphWithText(this Paragraph par, Font font = null, params string[] strings)
        {
            if (par == null) throw new ArgumentNullException(nameof(par));
            if (strings == null) throw new ArgumentNullException(nameof(strings));

            foreach (var str in strings)
                par.Add(GetChunk(str, font));

            return par;
        }

        public static Paragraph WithText(this Paragraph par, params IElement[] elements)
        {
            if (par == null) throw new ArgumentNullException(nameof(par));
            if (elements == null) throw new ArgumentNullException(nameof(elements));

            par.AddAll(elements);

            return par;
        }

        public static Paragraph WithText(this Paragraph par, params string[] strings)
        {
            if (par == null) throw new ArgumentNullException(nameof(par));
            if (strings == null) throw new ArgumentNullException(nameof(strings));

            // Unlike ParagraphWithText, takes no font, so every string becomes a main_font chunk.
            par.AddAll(strings.Select(s => GetChunk(s)).ToArray());

            return par;
        }

        public static Chunk GetChunkHeader(string text, Font font = null)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            return new Chunk(text, font ?? header_font);
        }

        public static Chunk GetChunk(string text, Font font = null)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            return new Chunk(text, font ?? main_font);
        }

        public static Chunk GetUnderlineChunk(string text, Font font = null)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));

            // Underline one unit thick, placed 2 units below the baseline.
            return new Chunk(text, font ?? main_font).SetUnderline(1, -2);
        }

        /// <summary>
        /// Wraps all chunks in a single phrase and adds it to the table as one new cell with the
        /// given alignment and border; returns the table so calls can be chained.
        /// </summary>
        public static PdfPTable GetPdfCellWithPhrase(this PdfPTable pdf_table, int cell_horizontal_alignment = PdfPCell.ALIGN_LEFT, int cell_border = PdfPCell.BOTTOM_BORDER, Font font = null, params Chunk[] chunks)
        {
            if (pdf_table == null) throw new ArgumentNullException(nameof(pdf_table));
            if (chunks == null) throw new ArgumentNullException(nameof(chunks));

            Phrase phrase = new Phrase
            {
                Font = font ?? header_font
            };

            phrase.AddAll(chunks);

            PdfPCell cell = new PdfPCell(phrase)
            {
                HorizontalAlignment = cell_horizontal_alignment,
                Border = cell_border
            };

            pdf_table.AddCell(cell);
            return pdf_table;
        }

        /// <summary>
        /// String overload of the method above: each text becomes a chunk created without a font,
        /// inside a phrase whose font is set first.
        /// </summary>
        public static PdfPTable GetPdfCellWithPhrase(this PdfPTable pdf_table, int cell_horizontal_alignment = PdfPCell.ALIGN_LEFT, int cell_border = PdfPCell.BOTTOM_BORDER, Font font = null, params string[] texts)
        {
            if (pdf_table == null) throw new ArgumentNullException(nameof(pdf_table));
            if (texts == null) throw new ArgumentNullException(nameof(texts));

            Phrase phrase = new Phrase
            {
                Font = font ?? header_font
            }; //и устанавливаем ему шрифт

            foreach (var text in texts)
            {
                phrase.Add(new Chunk(text)); //добавляем содержимое
            }

            PdfPCell cell = new PdfPCell(phrase)
            {
                HorizontalAlignment = cell_horizontal_alignment,
                Border = cell_border
            };

            pdf_table.AddCell(cell);
            return pdf_table;
        }

        public static Phrase IndentEmptyRows(int lines)
        {
            // Zero or negative counts throw instead of returning an empty phrase.
            if (lines <= 0) throw new ArgumentOutOfRangeException(nameof(lines));

            Phrase phrase = new Phrase();

            // Example: lines = 3 adds three newline chunks; the post-decrement tests the old
            // value, so the loop runs exactly the requested count.
            while (lines-- > 0)
                phrase.Add(Chunk.Newline);

            return phrase;
        }

        public static string SetWhiteSpaces(int count)
        {
            if (count <= 0) throw new ArgumentOutOfRangeException(nameof(count));

            StringBuilder builder = new StringBuilder();

            // Example: count = 4 returns a string of four spaces.
            while (count-- > 0)
                builder.Append(" ");

            return builder.ToString();
        }

        public static Phrase GetPhraseWhiteSpaces(int count)
        {
            if (count <= 0) throw new ArgumentOutOfRangeException(nameof(count));

            Phrase phrase = new Phrase();

            // One single-space chunk per count, each created without a font.
            while (count-- > 0)
                phrase.Add(new Chunk(@" "));

            return phrase;
        }

    }
}
