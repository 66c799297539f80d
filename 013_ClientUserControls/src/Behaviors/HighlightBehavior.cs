/*
 * Renders a TextBlock's content from two attached string properties, Text and Highlight. Fragments
 * wrapped in <url>…</url> become clickable Hyperlinks, and each occurrence of the Highlight term
 * is wrapped in Runs with the configured font weight and background. A change to either property
 * runs OnTextChanged, which splits the text with SplitByLinks into plain and tagged pieces and
 * then fills the TextBlock's Inlines, directly or through SetTextAndHighlightTerm and
 * SetLinkAndHighlightTerm when a term is set. Each link's command passes its NavigateUri to
 * Hyperlink_RequestNavigate, which hands it to the navigation logic or starts it as a process, and
 * shows a dialog when that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ClientExtensions.Helpers;
using Microsoft.Xaml.Behaviors;

namespace ClientUserControls.Behaviors
{
    public class HighlightBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Shared by every TextBlock that uses these properties: OnTextChanged empties it at the
        /// start of each rebuild and adds each Hyperlink it creates, so it only holds the links of
        /// the most recent rebuild.
        /// </summary>
        private static readonly List<Hyperlink> links = new List<Hyperlink>();

        /// <summary>
        /// Font weight for highlighted Runs, bold unless set. This and the other style values are
        /// read only when Text or Highlight changes, so changing a style value alone does not
        /// restyle Runs already built.
        /// </summary>
        public static readonly DependencyProperty HighlightFontWeightProperty = DependencyProperty.RegisterAttached("HighlightFontWeight", 
            typeof(FontWeight), 
            typeof(HighlightBehavior), 
            new FrameworkPropertyMetadata(FontWeights.Bold, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Background for highlighted Runs; it is transparent by default, so only the font weight
        /// marks a match unless a brush is given.
        /// </summary>
        public static readonly DependencyProperty HighlightBackgroundProperty = DependencyProperty.RegisterAttached("HighlightBackground", 
            typeof(SolidColorBrush), 
            typeof(HighlightBehavior), 
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// When true, which is the default, both the containment check and the regex split ignore
        /// case.
        /// </summary>
        public static readonly DependencyProperty IgnoreCaseProperty = DependencyProperty.RegisterAttached("IgnoreCase", 
            typeof(bool), 
            typeof(HighlightBehavior), 
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Source text; a change rebuilds the inlines through OnTextChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", 
            typeof(string), 
            typeof(HighlightBehavior), 
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnTextChanged)));

        /// <summary>
        /// Term to mark; null or empty means only link handling is done.
        /// </summary>
        public static readonly DependencyProperty HighlightProperty = DependencyProperty.RegisterAttached("Highlight", 
            typeof(string), 
            typeof(HighlightBehavior), 
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnTextChanged)));

        public static FontWeight GetHighlightFontWeight(DependencyObject element) => (FontWeight)element.GetValue(HighlightFontWeightProperty);
        public static SolidColorBrush GetHighlightBackground(DependencyObject element) => (SolidColorBrush)element.GetValue(HighlightBackgroundProperty);
        public static bool GetIgnoreCase(DependencyObject element) => (bool)element.GetValue(IgnoreCaseProperty);
        public static string GetText(FrameworkElement frameworkElement) => (string)frameworkElement.GetValue(TextProperty);
        public static string GetHighlight(FrameworkElement frameworkElement) => (string)frameworkElement.GetValue(HighlightProperty);

        public static void SetHighlightFontWeight(DependencyObject element, FontWeight value) => element.SetValue(HighlightFontWeightProperty, value);
        public static void SetHighlightBackground(DependencyObject element, SolidColorBrush value) => element.SetValue(HighlightBackgroundProperty, value);
        public static void SetIgnoreCase(DependencyObject element, bool value) => element.SetValue(IgnoreCaseProperty, value);
        public static void SetText(FrameworkElement frameworkElement, string value) => frameworkElement.SetValue(TextProperty, value);
        public static void SetHighlight(FrameworkElement frameworkElement, string value) => frameworkElement.SetValue(HighlightProperty, value);

        /// <summary>
        /// Reads all five attached values from the element itself, so the result is the same
        /// whichever of Text or Highlight changed. Elements other than TextBlock are ignored, but
        /// the shared links list is cleared anyway.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            links.Clear();
            if (d is TextBlock text_block)
            {
                string textBlockText = GetText(text_block) ?? string.Empty;
                string highlight = GetHighlight(text_block) ?? string.Empty;
                FontWeight highlightFontWeight = GetHighlightFontWeight(text_block);
                SolidColorBrush highlightBackground = GetHighlightBackground(text_block);
                bool ignoreCase = GetIgnoreCase(text_block);

                //Не нашли встречи искомого слова + пустая строка
                if (!highlight.Any() || !textBlockText.Any())
                {
                    // With no term or no text, only links need handling. SplitByLinks returns one
                    // piece when there is no tagged fragment, so a Count above 1 means at least
                    // one <url>…</url> match was found.
                    List<string> splited_non_highlighted_text = SplitByLinks(textBlockText);
                    if (splited_non_highlighted_text.Count > 1)
                    {
                        text_block.Inlines.Clear();
                        // Empty pieces come from a tag at the very start or end, e.g.
                        // "<url>x</url>" splits into "", "<url>x</url>", "", and are skipped.
                        foreach (var text_section in splited_non_highlighted_text.Where(s => !string.IsNullOrEmpty(s)))
                        {
                            if (text_section.Contains("<url>") && text_section.Contains("</url>"))
                            {
                                string text = text_section.Replace("<url>", string.Empty).Replace("</url>", string.Empty);
                                // Text between the tags that is not an absolute URI is shown as
                                // plain text.
                                if (!Uri.TryCreate(text, UriKind.Absolute, out var uri))
                                {
                                    // Text between the tags that is not an absolute URI is shown
                                    // without its tags.
                                    text_block.Inlines.Add(new Run(text));
                                    continue;
                                }
                                // The lambda reads link.NavigateUri when the command runs, not
                                // when it is created.
                                var link = new Hyperlink() { NavigateUri = uri, Inlines = { text } };
                                link.Command = new ClientCommand.SyncCommand(new Action(() => Hyperlink_RequestNavigate(link.NavigateUri)));
                                links.Add(link);
                                text_block.Inlines.Add(link);
                            }
                            else
                            {
                                text_block.Inlines.Add(new Run(text_section));
                            }
                        }
                    }
                    else
                    {
                        // No tags: assigning Text replaces any inlines left by an earlier rebuild
                        // with the plain text.
                        text_block.Text = textBlockText;
                    }

                    return;
                }

                //Основной путь выделения цветом слова в найденной строке
                text_block.Text = string.Empty;
                // Text was set to empty just above, which clears the previous inlines, so the
                // pieces added below start from an empty block.
                List<string> preparedText = SplitByLinks(textBlockText);
                // A single piece means there are no tags, so the whole text goes through
                // SetTextAndHighlightTerm.
                if (preparedText.Count > 1)
                {
                    foreach (var text_section in preparedText.Where(s => !string.IsNullOrEmpty(s)))
                    {
                        if (text_section.Contains("<url>") && text_section.Contains("</url>"))
                        {
                            string text = text_section.Replace("<url>", string.Empty).Replace("</url>", string.Empty);
                            // A tagged fragment that does not parse as an absolute URI is still
                            // searched for the term, but it is shown as plain text without its
                            // tags.
                            if (!Uri.TryCreate(text, UriKind.Absolute, out var uri))
                            {
                                SetTextAndHighlightTerm(text_block, text, highlight, highlightFontWeight, highlightBackground, ignoreCase);
                                continue;
                            }
                            // The text placed in the Hyperlink here is cleared and rebuilt with
                            // highlighted Runs by SetLinkAndHighlightTerm.
                            var link = new Hyperlink() { NavigateUri = uri, Inlines = { text } };
                            link.Command = new ClientCommand.SyncCommand(new Action(() => Hyperlink_RequestNavigate(link.NavigateUri)));
                            links.Add(link);
                            SetLinkAndHighlightTerm(text_block, link, text, highlight, highlightFontWeight, highlightBackground, ignoreCase);
                        }
                        else
                        {
                            SetTextAndHighlightTerm(text_block, text_section, highlight, highlightFontWeight, highlightBackground, ignoreCase);
                        }
                    }
                }
                else
                {
                    SetTextAndHighlightTerm(text_block, textBlockText, highlight, highlightFontWeight, highlightBackground, ignoreCase);
                }
            }
        }

        /// <summary>
        /// Открываем блок по указанной ссылке
        /// </summary>
        /// <param name="uri"></param>
        private static async void Hyperlink_RequestNavigate(Uri uri)
        {
            // The raw string is first converted using the drive label from LANROTOGeneral. Only
            // when IsTaldanexUrl accepts the result is it passed to
            // NavigationLogic.OpenTaldanexUrl; otherwise it is opened as a web address or a file
            // path.
            var taldanex_uri = ClientExtensions.Helpers.TaldanexUrlFormat.ToUrlTaldanexPath(uri.OriginalString, ClientLogic.LANROTOGeneral.Instace.DriveLable);
            if (ClientExtensions.Helpers.TaldanexUrlFormat.IsTaldanexUrl(taldanex_uri))
            {
                try
                {
                    ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(taldanex_uri);
                }
                catch (Exception)
                {
                    // Any exception from OpenTaldanexUrl is caught here and reported in an info
                    // dialog.
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic
                        .ShowInfoBlackDialog("Ошибка при переходе к сообщению или цитата сформирована с нарушениями.",
                            System.Threading.CancellationToken.None, "Внимание", "Ок", true);
                }
            }
            else
            {
                try
                {
                    // A string starting with "http" must also parse as an absolute http or https
                    // URI. Anything else throws a Win32Exception, so it reaches the same dialog as
                    // a failed process start.
                    if (uri.OriginalString.StartsWith("http"))
                    {
                        if (!uri.IsAbsoluteUri || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                            throw new System.ComponentModel.Win32Exception();
                        // Process.Start throws Win32Exception when the target cannot be opened,
                        // which the catch below turns into the error dialog.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
                    }
                    else
                    {
                        // Any other string is treated as a file path converted with the
                        // upper-cased drive letter. If the converted string is not an absolute
                        // URI, local_uri stays null and the original uri is used instead.
                        Uri.TryCreate(ClientExtensions.Helpers.TaldanexUrlFormat.ToLocalTaldanexPath(uri.OriginalString, char.ToUpper(ClientLogic.LANROTOGeneral.Instace.DriveLable)), UriKind.Absolute, out var local_uri);
                        string local_path = (local_uri ?? uri).OriginalString;
                        // A double quote in the path would end the quoted /select argument early,
                        // so such paths go to the error dialog.
                        if (local_path.IndexOf('"') >= 0)
                            throw new System.ComponentModel.Win32Exception();
                        // explorer.exe with /select opens the folder that contains the item and
                        // selects the item.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe",
                            $"/select, \"{local_path}\""));
                    }
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                        "Не удалось открыть ссылку, так как она недействительна или отсутствует необходимое приложение для ее открытия. Проверьте корректность ссылки или настройте программу по умолчанию для открытия.",
                        System.Threading.CancellationToken.None, "Ошибка перехода по ссылке", "Ок", true);
                }
            }
        }

        /// <summary>
        /// Разделяем строку на кусочки "текст" или "ссылка"
        /// </summary>
        /// <param name="origin_string">Строка которую нужно разделить</param>
        /// <returns>Список разделенных кусочков</returns>
        private static List<string> SplitByLinks(string origin_string)
        {
            // The lazy .*? stops each match at the nearest </url>. Without
            // RegexOptions.Singleline, a tag pair split across lines does not match.
            string pattern = "<url>.*?</url>";
            List<string> words = new List<string>();
            
            MatchCollection matches = Regex.Matches(origin_string, pattern);
            // Regex.Split with a pattern that has no capture group drops the matched tags, so n
            // matches leave n + 1 pieces of surrounding text.
            string[] splitted_string_array = Regex.Split(origin_string, pattern);

            int counter = 0;
            // Puts each match back after the piece that precedes it, so "a <url>x</url> b" gives
            // "a ", "<url>x</url>", " b". A string with no match comes back as a one-element list,
            // even when it is empty.
            foreach (var text_section in splitted_string_array)
            {
                words.Add(text_section);
                if (matches.Count >= counter + 1)
                {
                    words.Add(matches[counter].Value);
                }
                counter++;
            }
            if (counter + 1 < matches.Count)
            {
                for (int i = counter; i < matches.Count; i++)
                {
                    words.Add(matches[i].Value);
                }
            }
            return words;
        }

        /// <summary>
        /// Устанавливаем и подсвечиваем найденные вхождения прямо в TextBlock
        /// </summary>
        /// <param name="text_block">Текстблок, который будем засовывать в XAML</param>
        /// <param name="text">Текст, который будет видно в строке</param>
        /// <param name="highlight">Текст, который будем искать в строке</param>
        /// <param name="highlight_font_weight">Выделение жирным шрифтом</param>
        /// <param name="solid_color_brush">Цвет выделения найденной строки</param>
        /// <param name="ignore_case">Игнорировать регистр или нет</param>
        private static void SetTextAndHighlightTerm(TextBlock text_block,
            string text,
            string highlight,
            FontWeight highlight_font_weight,
            SolidColorBrush solid_color_brush,
            bool ignore_case)
        {
            // The Contains check skips the regex entirely when the term does not occur in this
            // piece.
            bool stringContainsWord = text.Contains(highlight,
                ignore_case ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture);

            if (!stringContainsWord)
            {
                // No occurrence: the piece becomes one plain Run.
                text_block.Inlines.Add(new Run() { Text = text });
            }
            else
            {
                // Escaping makes the term match literally. The capture group makes Regex.Split
                // keep each matched occurrence as its own element in its original casing, e.g.
                // "Foo bar foo" with term "foo" and ignore_case gives "", "Foo", " bar ", "foo",
                // "", and three pieces once empties are dropped.
                string pattern = Regex.Escape(highlight);
                List<string> splitedText = Regex.Split(text,$"({pattern})", ignore_case ? RegexOptions.IgnoreCase : RegexOptions.None).Where(p => p != string.Empty).ToList();

                foreach (var textSection in splitedText)
                {
                    // A piece equal to the term under the same case rule gets the highlight
                    // styling, so "Foo" and "foo" in the example above are both highlighted.
                    if (textSection.Equals(highlight, ignore_case
                        ? StringComparison.InvariantCultureIgnoreCase
                        : StringComparison.InvariantCulture))
                    {
                        text_block.Inlines.Add(new Run()
                        {
                            Text = textSection,
                            FontWeight = highlight_font_weight,
                            Background = solid_color_brush
                        });
                    }
                    else
                    {
                        text_block.Inlines.Add(new Run() { Text = textSection });
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливаем и подсвечиваем найденные вхождения прямо в TextBlock и замещаем его ссылкой
        /// </summary>
        /// <param name="text_block">Текстблок, который будем засовывать в XAML</param>
        /// <param name="hyperlink">Подготовленная ссылка с командой на переход</param>
        /// <param name="text">Текст, который будет видно в строке</param>
        /// <param name="highlight">Текст, который будем искать в строке</param>
        /// <param name="highlight_font_weight">Выделение жирным шрифтом</param>
        /// <param name="solid_color_brush">Цвет выделения найденной строки</param>
        /// <param name="ignore_case">Игнорировать регистр или нет</param>
        private static void SetLinkAndHighlightTerm(TextBlock text_block,
            Hyperlink hyperlink,
            string text,
            string highlight,
            FontWeight highlight_font_weight,
            SolidColorBrush solid_color_brush,
            bool ignore_case)
        {
            // The hyperlink arrives with its text already added in OnTextChanged, so it is emptied
            // before being rebuilt.
            hyperlink.Inlines.Clear();
            bool containsWord = text.Contains(highlight, ignore_case
                ? StringComparison.InvariantCultureIgnoreCase
                : StringComparison.InvariantCulture);
            if (!containsWord)
            {
                // No occurrence: the plain text goes back as the link's only inline.
                hyperlink.Inlines.Add(text);
            }
            else
            {
                // Same split as in SetTextAndHighlightTerm, but the Runs go inside the hyperlink,
                // so the whole fragment stays clickable with the match highlighted.
                string pattern = Regex.Escape(highlight);
                List<string> splitedText = Regex
                    .Split(text, $"({pattern})",
                        ignore_case ? RegexOptions.IgnoreCase : RegexOptions.None)
                    .Where(p => p != string.Empty).ToList();

                foreach (var textSection in splitedText)
                {
                    if (textSection.Equals(highlight, ignore_case
                        ? StringComparison.InvariantCultureIgnoreCase
                        : StringComparison.InvariantCulture))
                    {
                        hyperlink.Inlines.Add(new Run()
                        {
                            Text = textSection,
                            FontWeight = highlight_font_weight,
                            Background = solid_color_brush
                        });
                    }
                    else
                    {
                        hyperlink.Inlines.Add(new Run() { Text = textSection });
                    }
                }
            }

            // The finished hyperlink is appended after the pieces added before it, keeping the
            // original text order.
            text_block.Inlines.Add(hyperlink);
        }
    }
}
