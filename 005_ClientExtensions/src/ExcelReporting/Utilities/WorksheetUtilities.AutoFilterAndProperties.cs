/*
 * Builds pieces of a SpreadsheetML workbook with the Open XML SDK: a header-row auto filter on a
 * worksheet, with an optional sort state and its matching hidden filter-database defined name;
 * column letters from 1-based column numbers; fill foreground colours from System.Drawing colours;
 * and a fixed extended-properties (app.xml) part. SetAutoFilter changes both the worksheet part
 * and the workbook, so the two must belong to the same document.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Linq;
using X14 = DocumentFormat.OpenXml.Office2010.Excel;
using DocumentFormat.OpenXml.Packaging;
using D = DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Office2016.Drawing.Command;

namespace ClientExtensions.ExcelReporting.Utilities
{
        public partial class WorksheetUtilities
    {
        /// <summary>
        /// Adds a filter to one header row and records the filtered block as a workbook-level
        /// defined name. For sheet "Data", columns A to F and rows 1 to 10, the filter reference is
        /// "A1:F1" and the defined name text is "'Data'!$A$1:$F$10".
        /// </summary>
        static void SetAutoFilter(WorksheetPart worksheet_part, Workbook workbook, string sheet_name, string first_column_letter, int top_row_index, string last_column_letter, int bottom_row_index, bool set_sort_state = false)
        {
            // add header filter
            AutoFilter auto_filter = new AutoFilter() { Reference = first_column_letter + top_row_index + ":" + last_column_letter + top_row_index };

            // The sort state covers the same header range, with one descending condition keyed on
            // the header cell of the last column, e.g. "F1".
            if (set_sort_state)
            {
                SortState sort_state = new SortState() { Reference = first_column_letter + top_row_index + ":" + last_column_letter + top_row_index };
                SortCondition sort_condition1 = new SortCondition() { Descending = true, Reference = last_column_letter + top_row_index };
                sort_state.Append(sort_condition1);
                auto_filter.Append(sort_state);
            }

            // Position comes from GetPreceedingElement, because worksheet child elements must
            // appear in schema order.
            worksheet_part.Worksheet.InsertAfter(auto_filter, GetPreceedingElement(worksheet_part));
            // Creates the DefinedNames collection on first use so the Count and Append below have
            // a parent.
            if (workbook.DefinedNames == null)
            {
                workbook.DefinedNames = new DefinedNames();

            }
            // LocalSheetId is taken from how many defined names already exist, so it is 0 when the
            // collection was just created.
            var namedRange_count = workbook.DefinedNames.Count();

            // The sheet name is quoted and the range uses absolute "$" references, covering
            // top_row_index through bottom_row_index.
            workbook.DefinedNames.Append(new DefinedName("'" + sheet_name + "'!$" + first_column_letter + "$" + top_row_index + ":$" + last_column_letter + "$" + bottom_row_index) { Name = "_xlnm._FilterDatabase", LocalSheetId = (uint)namedRange_count, Hidden = true });

        }
        /// <summary>
        /// Expects a 1-based column number; the decrement makes it 0-based before the base-26
        /// split. For 28, index becomes 27, the quotient is 1 and the remainder 1, so the result is
        /// GetColumnLetter(1), which is chars[0], followed by chars[1].
        /// </summary>
        static string GetColumnLetter(uint index)
        {
            index--;
            uint quot = index / 26;
            if (quot == 0)
                return "" + chars[index % 26];
            else
                return GetColumnLetter(quot) + chars[index % 26];
        }
        /// <summary>
        /// Rebuilding the colour with FromArgb drops any colour name, so ToHtml returns "#RRGGBB"
        /// instead of a name such as "Red". Alpha is not part of that output, so (255, 255, 0, 0)
        /// gives "FF0000" once the "#" is removed.
        /// </summary>
        DocumentFormat.OpenXml.Spreadsheet.ForegroundColor TranslateForeground(System.Drawing.Color fill_color)
        {
            DocumentFormat.OpenXml.Spreadsheet.ForegroundColor ret = new DocumentFormat.OpenXml.Spreadsheet.ForegroundColor();
            ret.Rgb = new HexBinaryValue() { Value = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(fill_color.A, fill_color.R, fill_color.G, fill_color.B)).Replace("#", "") };
            return ret;
        }
        /// <summary>
        /// Writes fixed values; none depend on the workbook's actual sheets.
        /// </summary>
        private static void GenerateExtendedFilePropertiesPartContent(ExtendedFilePropertiesPart extendedFilePropertiesPart)
        {
            DocumentFormat.OpenXml.ExtendedProperties.Properties properties2 = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
            properties2.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            DocumentFormat.OpenXml.ExtendedProperties.Application application1 = new DocumentFormat.OpenXml.ExtendedProperties.Application();
            application1.Text = "Microsoft Excel";
            DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity documentSecurity1 = new DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity();
            documentSecurity1.Text = "0";
            DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop scaleCrop1 = new DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop();
            scaleCrop1.Text = "false";

            DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs headingPairs1 = new DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs();

            // Heading pairs are a two-element variant vector: a group label string followed by the
            // number of titles in that group, here 1.
            DocumentFormat.OpenXml.VariantTypes.VTVector vTVector1 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Variant, Size = (UInt32Value)2U };

            DocumentFormat.OpenXml.VariantTypes.Variant variant1 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR1 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR1.Text = "Рабочие листы";

            variant1.Append(vTLPSTR1);

            DocumentFormat.OpenXml.VariantTypes.Variant variant2 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTInt32 vTInt321 = new DocumentFormat.OpenXml.VariantTypes.VTInt32();
            vTInt321.Text = "1";

            variant2.Append(vTInt321);

            vTVector1.Append(variant1);
            vTVector1.Append(variant2);

            headingPairs1.Append(vTVector1);

            DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts titlesOfParts1 = new DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts();

            // Size 1 matches the count of 1 in the heading pair above; the two must agree for the
            // single title listed here.
            DocumentFormat.OpenXml.VariantTypes.VTVector vTVector2 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Lpstr, Size = (UInt32Value)1U };
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR2 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR2.Text = "Лист1";

            vTVector2.Append(vTLPSTR2);

            titlesOfParts1.Append(vTVector2);
            DocumentFormat.OpenXml.ExtendedProperties.Company company1 = new DocumentFormat.OpenXml.ExtendedProperties.Company();
            company1.Text = "";
            DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate linksUpToDate1 = new DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate();
            linksUpToDate1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.SharedDocument sharedDocument1 = new DocumentFormat.OpenXml.ExtendedProperties.SharedDocument();
            sharedDocument1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged hyperlinksChanged1 = new DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged();
            hyperlinksChanged1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion applicationVersion1 = new DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion();
            applicationVersion1.Text = "15.0300";

            // The append order follows the element sequence the extended-properties schema
            // requires.
            properties2.Append(application1);
            properties2.Append(documentSecurity1);
            properties2.Append(scaleCrop1);
            properties2.Append(headingPairs1);
            properties2.Append(titlesOfParts1);
            properties2.Append(company1);
            properties2.Append(linksUpToDate1);
            properties2.Append(sharedDocument1);
            properties2.Append(hyperlinksChanged1);
            properties2.Append(applicationVersion1);

            // Assigning Properties sets the part's root element to the tree built above.
            extendedFilePropertiesPart.Properties = properties2;
        }
    }
}
