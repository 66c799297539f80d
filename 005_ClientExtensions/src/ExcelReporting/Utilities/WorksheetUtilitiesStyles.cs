using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ClientExtensions.ExcelReporting.Utilities
{
    public partial class WorksheetUtilities
    {
        private static readonly char[] chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

        /// <summary>
        /// Cell format indexes the generic report writes: 9 plain value, 21 header, 24 date,
        /// 33 time, 42 date and time, 69 money, 111 and 112 duration, 114 centred text,
        /// 115 percent with two decimals, 116 whole percent, 118 number with two decimals.
        /// Every other index up to 118 is a plain bordered cell, so any CellStyleIndex in that
        /// range is valid.
        /// </summary>
        private static readonly Dictionary<uint, (uint number_format, bool bold, bool centred)> report_formats =
            new Dictionary<uint, (uint, bool, bool)>
            {
                [21] = (0, true, true),
                [24] = (164, false, false),
                [33] = (165, false, false),
                [42] = (166, false, false),
                [69] = (4, false, false),
                [111] = (167, false, false),
                [112] = (167, false, false),
                [114] = (0, false, true),
                [115] = (10, false, false),
                [116] = (9, false, false),
                [118] = (2, false, false),
            };

        private static void GenerateWorkbookStylesPartContent(WorkbookStylesPart styles_part)
        {
            // Custom number format ids start at 164, since the lower ids are the built-in formats.
            var number_formats = new NumberingFormats(
                new NumberingFormat { NumberFormatId = 164, FormatCode = "dd.mm.yyyy" },
                new NumberingFormat { NumberFormatId = 165, FormatCode = "hh:mm" },
                new NumberingFormat { NumberFormatId = 166, FormatCode = "dd.mm.yyyy hh:mm" },
                new NumberingFormat { NumberFormatId = 167, FormatCode = "[h]:mm" }) { Count = 4 };

            var fonts = new Fonts(
                new Font(new FontSize { Val = 11 }, new FontName { Val = "Calibri" }),
                new Font(new Bold(), new FontSize { Val = 11 }, new FontName { Val = "Calibri" })) { Count = 2 };

            // The first two fills (None, then Gray125) are the two Excel expects at indexes 0 and
            // 1; the grey header fill must come third.
            var fills = new Fills(
                new Fill(new PatternFill { PatternType = PatternValues.None }),
                new Fill(new PatternFill { PatternType = PatternValues.Gray125 }),
                new Fill(new PatternFill(new ForegroundColor { Rgb = "FFD9D9D9" }) { PatternType = PatternValues.Solid })) { Count = 3 };

            var borders = new Borders(
                new Border(new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder()),
                new Border(
                    new LeftBorder { Style = BorderStyleValues.Thin },
                    new RightBorder { Style = BorderStyleValues.Thin },
                    new TopBorder { Style = BorderStyleValues.Thin },
                    new BottomBorder { Style = BorderStyleValues.Thin },
                    new DiagonalBorder())) { Count = 2 };

            var cell_formats = new CellFormats();
            // Index 0 is the workbook default and stays unbordered.
            cell_formats.Append(new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 });
            // Every index from 1 to the largest key (118) gets a format, so CellFormats holds 119
            // entries and position i is report style i.
            for (uint i = 1; i <= report_formats.Keys.Max(); i++)
            {
                // A missing key leaves format at its default (0, false, false): a General,
                // regular, bordered cell, as used for style 9.
                report_formats.TryGetValue(i, out var format);
                var cell_format = new CellFormat
                {
                    NumberFormatId = format.number_format,
                    FontId = format.bold ? 1U : 0U,
                    FillId = format.bold ? 2U : 0U,
                    BorderId = 1,
                    ApplyNumberFormat = format.number_format != 0,
                    ApplyBorder = true,
                };
                if (format.centred)
                {
                    cell_format.ApplyAlignment = true;
                    // Text wraps only in bold centred cells, so headers wrap while centred style
                    // 114 does not.
                    cell_format.Append(new Alignment { Horizontal = HorizontalAlignmentValues.Center, Vertical = VerticalAlignmentValues.Center, WrapText = format.bold });
                }
                cell_formats.Append(cell_format);
            }
            // Set after the loop, so it always matches the entries appended, 119 here.
            cell_formats.Count = (uint)cell_formats.ChildElements.Count;

            // Child order follows the stylesheet schema: number formats, fonts, fills, borders,
            // cell style formats, cell formats.
            styles_part.Stylesheet = new Stylesheet(number_formats, fonts, fills, borders,
                new CellStyleFormats(new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 }) { Count = 1 },
                cell_formats);
            styles_part.Stylesheet.Save();
        }

        /// <summary>
        /// The value cells take CellStyleIndex when set, else FullColumnStyleIndex when set, else
        /// the style the value's type calls for.
        /// </summary>
        private static uint StyleSetHelper(ExcelAttribute excel_attribute, uint default_style)
        {
            // Zero or a negative index counts as unset, so the casts below never see a negative
            // value.
            if (excel_attribute.CellStyleIndex > 0)
                return (uint)excel_attribute.CellStyleIndex;
            if (excel_attribute.FullColumnStyleIndex > 0)
                return (uint)excel_attribute.FullColumnStyleIndex;
            return default_style;
        }

        private static void SetPackageProperties(SpreadsheetDocument document)
        {
            // One timestamp is read so Created and Modified are equal.
            var now = DateTime.Now;
            document.PackageProperties.Creator = Environment.UserName;
            document.PackageProperties.LastModifiedBy = Environment.UserName;
            document.PackageProperties.Created = now;
            document.PackageProperties.Modified = now;
        }

        /// <summary>
        /// Clamp(20, 1, 10) is 10, Clamp(-3, 1, 10) is 1, Clamp(5, 1, 10) is 5.
        /// </summary>
        private static int Clamp(int value, int min, int max)
            => value < min ? min : value > max ? max : value;

        /// <summary>
        /// A property whose type holds columns of its own: anything but a primitive, an enum,
        /// text, a number, a date, a time or a duration (nullable forms included).
        /// </summary>
        private static bool IsNestedObject(Type type)
        {
            // Nullable forms are unwrapped, so int? counts as a single value like int.
            var core = Nullable.GetUnderlyingType(type) ?? type;
            // A property of type object is written as one column; any other struct not listed,
            // such as Guid, counts as nested.
            return !(core.IsPrimitive || core.IsEnum || core == typeof(string) || core == typeof(decimal)
                || core == typeof(DateTime) || core == typeof(DateTimeOffset) || core == typeof(TimeSpan)
                || core == typeof(object));
        }
    }
}
