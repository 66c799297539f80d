/*
 * Builds a Word bonus order as a new .docx at a given path, using the Open XML SDK.
 * GenerateBonusOrder creates the package and sets up the default Arial paragraph style and two
 * numbering lists. It then appends the header, date line, title, preamble, "ПРИКАЗЫВАЮ:" heading,
 * numbered item 1, the employee table, numbered item 2 and the signature to one Body, in reading
 * order. The numbering and style parts must exist before the paragraphs that use numbering IDs 1
 * and 2 are rendered. The helper methods share no state; each returns fresh elements that only the
 * caller attaches.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.Reports
{
    public class BonusOrderGenerator
    {
        private static readonly string[] MonthsInPrepositional =
        {
            "январе", "феврале", "марте", "апреле", "мае", "июне", 
            "июле", "августе", "сентябре", "октябре", "ноябре", "декабре"
        };
        /// <summary>
        /// bonus_for_month indexes MonthsInPrepositional and must be 0..11, otherwise
        /// IndexOutOfRangeException is thrown before any content is saved. The month string is used
        /// as given, only lower-cased, in the payroll line. year is the bonus year of the title,
        /// the numbered item and the payroll line, whatever the year of order_date.
        /// </summary>
        public void GenerateBonusOrder(string file_path, List<BonusEmployee> employees, DateTime order_date, int bonus_for_month, string month, int year)
        {
            // The using block disposes the package, which flushes all parts to file_path. An
            // exception thrown before that point still disposes it, but the main document is only
            // saved by the explicit Save call below.
            using (var document = WordprocessingDocument.Create(file_path, WordprocessingDocumentType.Document))
            {
                // Style and numbering parts are added as children of the main part, so the main
                // part has to exist first. The Document element is assigned afterwards, and the
                // Body is attached only when complete.
                var main_part = document.AddMainDocumentPart();
                AddDefaultArialFontSettings(main_part);
                AddNumberingDefinitions(main_part);
                main_part.Document = new Document();

                var body = new Body();
                body.AppendChild(CreateOrganizationHeader());
                body.AppendChild(CreateOrderInfo(order_date));
                // The same prepositional month form feeds both the title and item 1, so both read
                // like "в марте" for index 2.
                body.AppendChild(CreateOrderTitle(MonthsInPrepositional[bonus_for_month], year));
                body.AppendChild(CreateOrderText());
                body.AppendChild(CreateOrderHeading());
                body.AppendChild(CreateOrderedPart(MonthsInPrepositional[bonus_for_month], year));
                body.AppendChild(CreateEmployeesTable(employees));
                // The payment instruction yields two paragraphs, a spacer and numbered item 2,
                // appended in array order after the table.
                foreach (var paragraph in CreateBonusPaymentInstruction(month, year))
                {
                    body.AppendChild(paragraph);
                }
                body.AppendChild(CreateDirectorSignature());

                main_part.Document.Append(body);
                main_part.Document.Save();
            }
        }
        /// <summary>
        /// Adds a new StyleDefinitionsPart whose only style is the default "Normal" paragraph
        /// style, so every paragraph without its own style inherits it. Calling this twice on one
        /// main part would add a second styles part.
        /// </summary>
        private void AddDefaultArialFontSettings(MainDocumentPart main_part)
        {
            var styles_part = main_part.AddNewPart<StyleDefinitionsPart>();
            var style = new DocumentFormat.OpenXml.Wordprocessing.Styles();

            var default_paragraph_style = new Style()
            {
                Type = StyleValues.Paragraph,
                StyleId = "Normal",
                Default = true
            };

            var style_paragraph_properties = new StyleParagraphProperties();
            // With the Auto rule, Line is measured in 240ths of a line, so 360 gives 1.5 line
            // spacing for every paragraph that does not override it.
            style_paragraph_properties.Append(new SpacingBetweenLines { Line = "360", LineRule = LineSpacingRuleValues.Auto });
            default_paragraph_style.Append(style_paragraph_properties);

            var style_run_properties = new StyleRunProperties();
            // ComplexScript is set here as well, so runs that later override only Ascii and
            // HighAnsi still fall back to Arial for complex-script text.
            style_run_properties.Append(new RunFonts { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" });
            // FontSize is in half-points, so "22" means 11 pt. Color "000000" is black.
            style_run_properties.Append(new FontSize { Val = "22" });
            style_run_properties.Append(new Color { Val = "000000" });
            default_paragraph_style.Append(style_run_properties);

            style.Append(default_paragraph_style);
            styles_part.Styles = style;
        }
        /// <summary>
        /// Defines two single-level decimal lists. Each NumberingInstance points to the AbstractNum
        /// of the same ID. On a freshly created document the numbering part is always null, so it
        /// is created here with an empty Numbering root.
        /// </summary>
        private void AddNumberingDefinitions(MainDocumentPart main_part)
        {
            var numbering_part = main_part.NumberingDefinitionsPart;
            if (numbering_part == null)
            {
                numbering_part = main_part.AddNewPart<NumberingDefinitionsPart>();
                numbering_part.Numbering = new Numbering();
            }

            // List 1 starts at 1, so the first paragraph that uses NumberingId 1 shows "1.". The
            // label is placed by a hanging indent of 360 inside a 720 left indent.
            var abstract_number_1 = new AbstractNum(new Level(
                new NumberingFormat() { Val = NumberFormatValues.Decimal },
                new LevelText() { Val = "%1." },
                new StartNumberingValue() { Val = 1 },
                new PreviousParagraphProperties(new Indentation() { Left = "720", Hanging = "360" })))
            { AbstractNumberId = 1 };

            // List 2 starts at 2. The payment instruction is a separate list, yet it reads "2."
            // and continues the visible numbering after item 1, which sits before the table.
            var abstract_number_2 = new AbstractNum(new Level(
                new NumberingFormat() { Val = NumberFormatValues.Decimal },
                new LevelText() { Val = "%1." },
                new StartNumberingValue() { Val = 2 },
                new PreviousParagraphProperties(new Indentation() { Left = "426", Hanging = "360" })))
            { AbstractNumberId = 2 };

            // Abstract definitions are appended before the instances. The schema requires every
            // abstractNum element to precede the num elements in the numbering part.
            numbering_part.Numbering.Append(abstract_number_1);
            numbering_part.Numbering.Append(abstract_number_2);

            numbering_part.Numbering.Append(new NumberingInstance(new AbstractNumId() { Val = 1 }) { NumberID = 1 });
            numbering_part.Numbering.Append(new NumberingInstance(new AbstractNumId() { Val = 2 }) { NumberID = 2 });
        }

        /// <summary>
        /// Centered multi-line header: each Break run forces a line break inside the one paragraph.
        /// The short name and the spaced-out order word are bold runs.
        /// </summary>
        private Paragraph CreateOrganizationHeader()
        {
            var paragraph = new Paragraph();
            var paragraph_properties = new ParagraphProperties { Justification = new Justification() { Val = JustificationValues.Center } };
            paragraph.Append(paragraph_properties);
            paragraph.Append(new Run(new Text("Акционерное общество")));
            paragraph.Append(new Run(new Break()));
            paragraph.Append(new Run(new Text("«Северное бюро прикладных")));
            paragraph.Append(new Run(new Break()));
            paragraph.Append(new Run(new Text("разработок и испытаний»")));
            paragraph.Append(new Run(new Break()));
            var firm_name_run = new Run();
                var firm_name_run_properties = new RunProperties();
                firm_name_run_properties.Bold = new Bold();
                firm_name_run.RunProperties = firm_name_run_properties;
                firm_name_run.Append(new Text("АО «СБПРИ»"));
            paragraph.Append(firm_name_run);
            paragraph.Append(new Run(new Break()));
            var order_run = new Run();
                var order_run_properties = new RunProperties();
                order_run_properties.Bold = new Bold();
                order_run.RunProperties = order_run_properties;
                order_run.Append(new Text("П Р И К А З"));
            paragraph.Append(order_run);
            return paragraph;
        }
        /// <summary>
        /// The date is formatted as dd.MM.yyyy, with two-digit day and month, followed by "года".
        /// Six tab characters and a block of spaces push the "№ " label to the right, and the
        /// number itself is left blank.
        /// </summary>
        private Paragraph CreateOrderInfo(DateTime order_date)
        {
            var paragraph = new Paragraph();
            paragraph.Append(new ParagraphProperties { Justification = new Justification() { Val = JustificationValues.Left } });
            paragraph.Append(new Run(new Run(
                new Text($"{order_date:dd.MM.yyyy} года"),
                new TabChar(),
                new TabChar(),
                new TabChar(),
                new TabChar(),
                new TabChar(),
                new TabChar(),
                new Text("                    "),
                new Text("№ "))));
            return paragraph;
        }
        /// <summary>
        /// Title in italics with single line spacing (240 under the Auto rule). Here month is the
        /// prepositional form chosen in GenerateBonusOrder, not the caller's month string.
        /// </summary>
        private Paragraph CreateOrderTitle(string month, int year)
        {
            var paragraph = new Paragraph();
            var paragraph_properties = new ParagraphProperties(new SpacingBetweenLines { Line = "240", LineRule = LineSpacingRuleValues.Auto })
            {
                Justification = new Justification() { Val = JustificationValues.Left }
            };
            paragraph.Append(paragraph_properties);
            var text_run = new Run { RunProperties = new RunProperties() { Italic = new Italic() } };
            text_run.Append(new Text("О премировании работников по итогам"));
            text_run.Append(new Break());
            // The trailing Break run below adds an empty line under the title inside the same
            // paragraph.
            text_run.Append(new Text($"работы в СДП в {month } {year} года"));
            paragraph.Append(text_run);
            paragraph.Append(new Run(new Break()));
            return paragraph;
        }
        /// <summary>
        /// Unnumbered preamble paragraph that inherits the Normal style, so it uses Arial 11 pt at
        /// 1.5 spacing.
        /// </summary>
        private Paragraph CreateOrderText()
        {
            var paragraph = new Paragraph();
            paragraph.Append(new Run(new Text(
                "В соответствии с Положением о премировании по итогам работы в Системе дистанционного проектирования (СДП), " +
                "в целях поощрения работников за повышение эффективности производственного процесса")));
            return paragraph;
        }
        /// <summary>
        /// Both auto-spacing flags are on. Under the Open XML standard, Word then ignores the
        /// Before and After values of 100 and applies automatic spacing instead.
        /// </summary>
        private Paragraph CreateOrderHeading()
        {
            var paragraph = new Paragraph();
            var paragraph_properties = new ParagraphProperties();
            var spacing = new SpacingBetweenLines()
            {
                BeforeAutoSpacing = OnOffValue.FromBoolean(true),
                AfterAutoSpacing = OnOffValue.FromBoolean(true),
                Before = "100",
                After = "100",
                Line = "240",
                LineRule = LineSpacingRuleValues.Auto
            };
            paragraph_properties.Append(spacing);
            paragraph.Append(paragraph_properties);
            paragraph.Append(new Run(new Text("ПРИКАЗЫВАЮ:")));
            return paragraph;
        }
        /// <summary>
        /// Numbered item 1: NumberingId 1 at level 0 takes the "%1." format from abstract list 1.
        /// The explicit indentation repeats that list's 720/360 so the text lines up the same way.
        /// </summary>
        private Paragraph CreateOrderedPart(string bonus_month, int bonus_year)
        {
            var paragraph = new Paragraph();
            var paragraph_properties = new ParagraphProperties(new NumberingProperties(
                    new NumberingLevelReference() { Val = 0 },
                    new NumberingId() { Val = 1 }),
                    new Indentation() { Left = "720", Hanging = "360" });

            paragraph.Append(paragraph_properties);
            paragraph.Append(new Run(
                    new RunProperties(new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" }),
                    new Text($"Премировать сотрудников АО «СБПРИ» (в/о 2305) по итогам работы в {bonus_month} {bonus_year} года")));
            return paragraph;
        }
        /// <summary>
        /// Table spanning the full text width: a pct width of 5000 is in fiftieths of a percent, so
        /// it means 100%. It has fixed layout and single borders of size 4 (eighths of a point)
        /// everywhere.
        /// </summary>
        private Table CreateEmployeesTable(List<BonusEmployee> employees)
        {
            var table = new Table();

            var table_properties = new TableProperties(
                new TableBorders(
                new TopBorder { Val = BorderValues.Single, Size = 4 },
                new BottomBorder { Val = BorderValues.Single, Size = 4 },
                new LeftBorder { Val = BorderValues.Single, Size = 4 },
                new RightBorder { Val = BorderValues.Single, Size = 4 },
                new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 },
                new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 }),
                new TableLayout(){ Type = TableLayoutValues.Fixed},
                new TableWidth { Width = "5000", Type = TableWidthUnitValues.Pct });
            table.AppendChild(table_properties);

            // Grid widths are in twentieths of a point. With fixed layout and full width, Word
            // shares the page width in the ratio 600:2500:800:800:800, so the name column gets
            // about 45%.
            var table_grid = new TableGrid(
                new GridColumn { Width = "600" },
                new GridColumn { Width = "2500" },
                new GridColumn { Width = "800" },
                new GridColumn { Width = "800" },
                new GridColumn { Width = "800" });
            table.Append(table_grid);

            // The header row uses bold, centered cells with 40-twip top and bottom padding. Data
            // rows below use 20-twip padding and are not bold.
            var header_row = new TableRow();
            header_row.Append(
                CreateTableCell("Позиция в\nрейтинге", true, JustificationValues.Center, 40),
                CreateTableCell("ФИО", true, JustificationValues.Center, 40),
                CreateTableCell("т/н", true, JustificationValues.Center, 40),
                CreateTableCell("Вклад", true, JustificationValues.Center, 40),
                CreateTableCell("Премия, руб.", true, JustificationValues.Center, 40));
            table.Append(header_row);

            // One row per employee in list order. An empty list produces a table with only the
            // header row, and a null list throws before the file is saved.
            foreach (var employee in employees)
            {
                var employee_row = new TableRow();
                employee_row.Append(
                    CreateTableCell($"{employee.Position}", false, JustificationValues.Center, 20),
                    CreateTableCell(employee.FullName, false, JustificationValues.Left, 20),
                    CreateTableCell(employee.PersonnelNumber, false, JustificationValues.Left, 20),
                    CreateTableCell($"{employee.Contribution}", false, JustificationValues.Left, 20),
                     CreateTableCell($"{employee.Bonus:N0}", false, JustificationValues.Left, 20));
                table.Append(employee_row);
            }
            return table;
        }
        /// <summary>
        /// Builds a one-paragraph cell, vertically centered, with left and right padding of 50
        /// twips and the given top and bottom padding. The paragraph has single spacing and no
        /// before or after space, so it overrides the 1.5 spacing of Normal.
        /// </summary>
        private TableCell CreateTableCell(string text, bool is_bold, JustificationValues justification, int margin)
        {
            var table_cell = new TableCell(
                new TableCellProperties(
                    new TableCellVerticalAlignment { Val = TableVerticalAlignmentValues.Center },
                    new TableCellMargin()
                    {
                        TopMargin = new TopMargin { Width = $"{margin}", Type = TableWidthUnitValues.Dxa },
                        BottomMargin = new BottomMargin { Width = $"{margin}", Type = TableWidthUnitValues.Dxa },
                        LeftMargin = new LeftMargin { Width = "50", Type = TableWidthUnitValues.Dxa },
                        RightMargin = new RightMargin { Width = "50", Type = TableWidthUnitValues.Dxa }
                    }));

            var run = new Run();
            // Calibri here overrides the style's Arial for Latin and high-ANSI text in table cells
            // only. Complex-script text still inherits Arial.
            var run_properties = new RunProperties(new RunFonts() { Ascii = "Calibri", HighAnsi = "Calibri" });
            var paragraph = new Paragraph(
                new ParagraphProperties(
                    new Justification { Val = justification },
                    new SpacingBetweenLines() { Before = "0", After = "0", Line = "240", LineRule = LineSpacingRuleValues.Auto }));

            if (is_bold == true)
            {
                run_properties.Bold = new Bold();
            }
            run.RunProperties = run_properties;
            run.Append(new Text(text));
            paragraph.Append(run);
            table_cell.Append(paragraph);
            return table_cell;
        }
        /// <summary>
        /// Returns an empty spacer paragraph with zero after-spacing, then numbered item 2 using
        /// NumberingId 2. Item 2 uses the same 426/360 indentation as abstract list 2.
        /// </summary>
        private Paragraph[] CreateBonusPaymentInstruction(string month, int year)
        {
            var second_order_paragraph = new[]
            {
                new Paragraph(
                    new ParagraphProperties(
                        new SpacingBetweenLines { After = "0" })),
                new Paragraph(
                    new ParagraphProperties(
                        new NumberingProperties(
                            new NumberingLevelReference() { Val = 0 },
                            new NumberingId() { Val = 2 }),
                        new Indentation() { Left = "426", Hanging = "360" }),
                    new Run(new RunProperties(new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" }),
                    new Text($"Менеджеру Ивановой А.Б. организовать начисление премии вместе с зарплатой " +
                        $"за {month.ToLower()} {year} года.")))
            };
            return second_order_paragraph;
        }
        private Paragraph CreateDirectorSignature()
        {
            // ParagraphProperties comes first, as the schema expects pPr as the first child, so
            // the right alignment is honored by Word.
            var paragraph = new Paragraph(
                new ParagraphProperties { Justification = new Justification() { Val = JustificationValues.Right } },
                new Run(new Break()),
                new Run(new Break()),
                new Run(new Text("Генеральный директор                                 ____________________ И.И.Петров")));
            return paragraph;
        }
        /// <summary>
        /// Overload that builds a paragraph in numbered list 1 with caller-supplied text. It
        /// rejects null with ArgumentNullException before building anything. Each such paragraph
        /// continues list 1 numbering in document order.
        /// </summary>
        private Paragraph CreateOrderText(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            var paragraph = new Paragraph();
            var paragraph_properties = new ParagraphProperties(new NumberingProperties(
                    new NumberingLevelReference() { Val = 0 },
                    new NumberingId() { Val = 1 }),
                    new Indentation() { Left = "720", Hanging = "360" });


            paragraph.Append(paragraph_properties);

            var order_text_run = new Run(new RunProperties(new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" }),
                                         new Text(text));

            paragraph.Append(order_text_run);
            return paragraph;
        }
        /// <summary>
        /// Returns a new paragraph with no properties or runs, which inherits the Normal style when
        /// placed in a body.
        /// </summary>
        private Paragraph CreateEmptyParagraph()
        {
            var empty_paragraph = new Paragraph();

            return empty_paragraph;
        }
    }
}
