using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using CoreLogicC;

using WpfAnimatedGif;

using ClientExtensions;
using Extensions;
using Extensions.Interfaces.Logic.MainServer;

namespace ClientUserControls.ViewModels.MessageManager
{
    /// <summary>
    /// A class that describes the essence of the smile 
    /// and its behavior within the wpf-window.
    /// </summary>
    public class Smile
    {
        /// <summary>
        /// Interface providing access to methods 
        /// for working with basic application information.
        /// </summary>
        private IGeneralInfoLogic general_info_logic;

        /// <summary>
        /// An element that stores a smily.
        /// </summary>
        private Image image;
        /// <summary>
        /// An element that stores a smily.
        /// </summary>
        public Image Image
        {
            get => image;
            set => image = value;
        }

        /// <summary>
        /// The text pattern in the form 
        /// {Sml: SmileName :} by which 
        /// you can find out that the message must have a smily.
        /// </summary>
        private string smile_name;
        /// <summary>
        /// The text tag that replaces this smiley.
        /// </summary>
        public string SmileName
        {
            get => smile_name;
            set => smile_name = value;
        }

        /// <summary>
        /// Inline-элемент url ссылки.
        /// </summary>
        private readonly string inline_url_pattern = @"(\[url\'.+?\'\])";
        /// <summary>
        /// Inline-элемент смайла.
        /// </summary>
        private readonly string inline_smile_pattern = @"(\{sml\:\w+?\:\})";

        /// <summary>
        /// All inline-elements patterns.
        /// </summary>
        private readonly string all_patterns;
        private Dictionary<string, string> escape_symbols = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new, clean instance of the Smile class.
        /// </summary>
        public Smile()
        {
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            image = new Image { };
            // Both patterns keep their capturing parentheses. Regex.Split therefore returns each
            // matched url or smile tag as its own element, between the plain-text pieces.
            all_patterns = inline_url_pattern + "|" + inline_smile_pattern;
            image.Focusable = false;

            // Each key is encoded as the value and decoded by Unescape. "{" is also encoded inline
            // in ReplaceSmiles, with the same value, so both sides must change together.
            escape_symbols.Add("%", "%perc;");
            escape_symbols.Add("[", "%perc;5B;");
            escape_symbols.Add("]", "%perc;5D;");
            escape_symbols.Add("{", "sperc;0M");
        }

        /// <summary>
        /// Initializes a new instance of the Smile class, 
        /// using the path to the smiley.
        /// </summary>
        /// <param name="path">The path to the smiley.</param>
        public Smile(string path) : this()
        {
            image.Source = new BitmapImage(new Uri(path));
            // The tag name is the file name up to its first dot. For example, "C:\s\wink.gif"
            // gives "{sml:wink:}". Other methods read this tag back from Image.Tag to rebuild text
            // or find the file again.
            smile_name = "{sml:" + Path.GetFileName(path).Split(new char[] {'.'})[0] + ":}";
            image.Tag = smile_name;

            image.Stretch = Stretch.None;
            image.AllowDrop = false;
            // This sets the source through WpfAnimatedGif, so animated smiley files play their
            // frames instead of showing a still image.
            ImageBehavior.SetAnimatedSource(image, image.Source);
        }

        /// <summary>
        /// Creates a hyperlink containing the specified url.
        /// </summary>
        /// <param name="url">The site URL in the form: http://www.somesite.com/ </param>
        /// <returns>An inline hyperlink element containing the url passed.</returns>
        private static Inline NewHyperlink(string url)
        {
            try
            {
                Hyperlink inline = new Hyperlink();
                // The link text is shown wrapped in double quotes.
                inline.Inlines.Add(NewRun("\"" + url + "\""));
                inline.NavigateUri = new Uri(url);
                return inline;
            }
            catch (UriFormatException)
            {
                // new Uri throws UriFormatException for text it cannot parse. The link is then
                // kept as plain quoted text, so the message still renders.
                return new Run("\"" + url + "\"");
            }
        }
        /// <summary>
        /// Creates an inline element Run containing the specified text.
        /// </summary>
        /// <param name="text">The specified text</param>
        /// <returns>An inline element Run containing the passed text.</returns>
        private static Run NewRun(string text)
        {
            return new Run()
            {
                Text = text,
                BaselineAlignment = BaselineAlignment.Center
            };
        }

        /// <summary>
        /// Interprets letters that are fire about 
        /// escape-sequences using escape-sequences itself.
        /// </summary>
        /// <param name="source">Source text for inline-conversion.</param>
        /// <returns>A text with converted escape symbols.</returns>
        public string Unescape(string source)
        {
            // Null, empty or whitespace-only input is returned unchanged.
            if (String.IsNullOrWhiteSpace(source)) return source;

            // Replacements run in reverse insertion order, so "%" is restored last. Otherwise
            // "%perc;5B;" would first lose its "%perc;" prefix and leave "%5B;" instead of
            // becoming "[".
            foreach (var item in escape_symbols.Reverse())
            {
                source = source.Replace(item.Value, item.Key);
            }

            return source;
        }

        /// <summary>
        /// Converts the smile names in the text to the corresponding.
        /// </summary>
        /// <param name="source">Source text.</param>
        /// <returns>FlowDocument containing all message font elements.</returns>
        public FlowDocument ReplaceSmileName(string source)
        {
            FlowDocument document = new FlowDocument();
            List<Block> all_blocks = new List<Block>();

            // This gives one paragraph per Environment.NewLine-separated line. An empty line still
            // produces an empty paragraph.
            string[] paragraphs = Regex.Split(source, Environment.NewLine);

            foreach (var text in paragraphs)
            {
                Paragraph paragraph = new Paragraph();
                if (Regex.IsMatch(text, all_patterns))
                {
                    // Adjacent tags, or a tag at either end of the line, can produce empty parts.
                    // These become empty runs.
                    string[] parts = Regex.Split(text, all_patterns);

                    foreach (var part in parts)
                    {
                        if (Regex.IsMatch(part, inline_url_pattern,
                                            RegexOptions.IgnoreCase))
                        {
                            string inline_url = Regex.Replace(part, 
                                                @"(\[url')|('\])", string.Empty);
                            inline_url = Unescape(inline_url);
                            paragraph.Inlines.Add(NewHyperlink(inline_url));
                        }
                        else if (Regex.IsMatch(part, inline_smile_pattern,
                                                     RegexOptions.IgnoreCase))
                        {
                            // The second ':'-separated field is the smiley name; "{sml:wink:}"
                            // gives "wink". The first pack file named so is used. If there is
                            // none, the tag is shown as text.
                            var found_path = general_info_logic.GetSmilesPack().
                                              FirstOrDefault(smile_path => Path.GetFileName(smile_path).Split(new char[] { '.' })[0] == part.Split(new char[] { ':' })[1]);

                            if (found_path != null)
                                paragraph.Inlines.Add(new InlineUIContainer(new Smile(found_path).Image));
                            else paragraph.Inlines.Add(NewRun(Unescape(part)));
                        }
                        else paragraph.Inlines.Add(NewRun(Unescape(part)));
                    }
                }
                else
                {
                    paragraph.Inlines.Add(NewRun(Unescape(text)));
                }

                all_blocks.Add(paragraph);
            }

            // Blocks are collected first and added in one call, in line order.
            document.Blocks.AddRange(all_blocks);
            return document;
        }

        /// <summary>
        /// Converts the smile instances of the InlineUI 
        /// container to the corresponding ones.
        /// </summary>
        /// <param name="document">Source FlowDocument.</param>
        /// <returns>FlowDocument containing all message font elements.</returns>
        public FlowDocument ReplaceSmiles(FlowDocument document)
        {
            FlowDocument copy_document = new FlowDocument();
            var blocks = document.Blocks.ToList();
            List<Inline> copied_inlines = new List<Inline>();

            foreach (var block in blocks)
            {
                if (block is Paragraph paragraph)
                {
                    foreach (var inline in paragraph.Inlines)
                    {
                        if (inline is InlineUIContainer inline_container)
                        {
                            string image_tag = "";
                            // The Tag set by the path constructor is the "{sml:name:}" text, which
                            // is written back into the message as-is.
                            if ((inline_container.Child as Image).Tag != null)
                                image_tag = (inline_container.Child as Image).Tag.ToString();

                            var full_path = general_info_logic.GetSmilesPack().
                                    Any(string_path =>
                                            string_path.Contains(image_tag.Split(new char[] { ':' }).ElementAtOrDefault(1) ?? string.Empty));
                            if (full_path)
                            {
                                copied_inlines.Add(new Run(image_tag));
                            }
                            else
                            {
                                copied_inlines.Add(new Run(image_tag));
                            }
                        }
                        else
                        {
                            // Text inlines, including hyperlinks, are flattened to their visible
                            // text.
                            var tr = new TextRange(inline.ContentStart, inline.ContentEnd);
                            string text = tr.Text;
                            // Only "{" is encoded here, so typed text cannot be read as a smile
                            // tag when the result is parsed again.
                            text = text.Replace("{", "sperc;0M");
                            copied_inlines.Add(new Run(text));
                        }
                    }

                    var copied_inline_container = new Paragraph();
                    copied_inline_container.Inlines.AddRange(copied_inlines);
                    copy_document.Blocks.Add(copied_inline_container);
                }
                else
                {
                    // Blocks other than paragraphs are added to the copy as cloned copies, not rebuilt.
                    copy_document.Blocks.Add((Block)XamlReader.Parse(XamlWriter.Save(block)));
                }

                // The one list is reused for every paragraph, so it is emptied before the next
                // block.
                copied_inlines.Clear();
            }

            return copy_document;
        }

        /// <summary>
        /// Creates a copy of the FlowDocument 
        /// message made up of message elements.
        /// </summary>
        /// <param name="document">A document that contains text 
        /// and message design elements.</param>
        /// <returns>A copied document containing text 
        /// and message design items.</returns>
        public FlowDocument CreateDocumentCopy(FlowDocument document)
        {
            var copied_document = new FlowDocument();

            if (document != null)
            {
                // The blocks are snapshotted into a list before the document is walked.
                var all_blocks = new List<Block>(document.Blocks);
                foreach (var block in all_blocks)
                {
                    // Every block is expected to be a Paragraph; any other block type throws
                    // InvalidCastException.
                    var paragraph = (Paragraph)block;
                    var copied_inlines = new List<Inline>();

                    foreach (var inline in paragraph.Inlines)
                    {
                        if (inline is InlineUIContainer inline_container)
                        {
                            Image image = inline_container.Child as Image;
                            // The image Tag must be in "{sml:name:}" form, so the smiley can be
                            // rebuilt from the pack as a new image rather than shared with the
                            // source document.
                            string name = image.Tag.ToString().Split(new char[] { ':' })[1];
                            var smile = new Smile(general_info_logic.GetSmilesPack().
                                                    First(smile_path => Path.GetFileName(smile_path).Split(new char[] { '.' })[0] == name));

                            copied_inlines.Add(new InlineUIContainer(smile.Image));
                        }
                        else
                        {
                            // Non-image inlines are copied as plain runs of their text, which
                            // drops any formatting and link targets.
                            copied_inlines.Add(new Run(new TextRange(inline.ContentStart,
                                                 inline.ContentEnd).Text));
                        }
                    }

                    var copied_paragraph = new Paragraph();
                    copied_paragraph.Inlines.AddRange(copied_inlines);
                    copied_document.Blocks.Add(copied_paragraph);
                }

                all_blocks.Clear();
            }
            else
            {
                // A null document yields one empty paragraph, so callers always receive at least
                // one block.
                copied_document.Blocks.Add(new Paragraph(new Run(string.Empty)));
            }

            return copied_document;
        }
    }
}
