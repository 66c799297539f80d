using System;
using ClientExtensions.Helpers;
using ClientLinearGraph.TimeGraph;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ClientLinearGraph.Export
{
    static class Graph
    {
        /// <summary>
        /// Writes the three header rows. Row 1 holds the timeline start date and row 2 holds the
        /// days per column, both editable in the sheet. Row 3 holds the fixed column titles and,
        /// from column 8, date formulas derived from those two cells.
        /// </summary>
        static void WriteHeader(OpenXmlWriter writer, uint columns_count, int start_graph_column)
        {
            {
                DateTime monday;
                {
                    var today_data = DateTime.Now;
                    var today = new DateTime(today_data.Year, today_data.Month, today_data.Day);
                    // The start date is 28 days before today (24192000000000 ticks at 10^7 per
                    // second), then moved back to the nearest Monday.
                    monday = new DateTime(today.Ticks - 24192000000000L);

                    for (; monday.DayOfWeek != DayOfWeek.Monday; monday = monday.AddDays(-1)) { }
                }

                writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, "1"), });
                writer.WriteElement(OpenXMLHelper.CreateCell(1, 2, 35, "Дата начала графика"));
                writer.WriteElement(OpenXMLHelper.CreateCell(1, 3, 38, monday.ToString("dd.MM.yyyy")));
                writer.WriteElement(OpenXMLHelper.CreateCell(1, 4, 46, "изменяйте значение чтобы смещать график"));
                writer.WriteEndElement();
            }

            writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, "2"), });
            writer.WriteElement(OpenXMLHelper.CreateCell(2, 2, 35, "Дней в столбце"));
            writer.WriteElement(OpenXMLHelper.CreateCell(2, 3, 35, 7));
            writer.WriteElement(OpenXMLHelper.CreateCell(2, 4, 46, "изменяйте значение чтобы масштабировать график"));
            writer.WriteEndElement();

            writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, "3"), new OpenXmlAttribute("ht", null, "60"), new OpenXmlAttribute("customHeight", null, "1"), });
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 1, 45, "Тип"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 2, 45, "Проект"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 3, 45, "Этап"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 4, 45, "Комплект"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 5, 45, "ГИП"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 6, 45, "Начало"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 7, 45, "Завершение"));

            // Each date cell is (COLUMN() - start_graph_column) * C2 + C1. For example, with
            // start_graph_column 8 and C2 = 7, column 10 shows C1 + 14 days. The upper bound
            // excludes columns_count itself.
            for (var i = 8; i < columns_count; i++)
                writer.WriteElement(OpenXMLHelper.CreateCell(3, i, 44, $"=(COLUMN()-{start_graph_column})*$C$2+$C$1", CellValues.Date));
            writer.WriteEndElement();
        }

        static void WriteRow(OpenXmlWriter writer, uint row_index, string type, string project, string stage, string kit, string gip, DateTime? start, DateTime? end)
        {
            writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, row_index.ToString()), });
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 1, 42, type));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 2, 42, project));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 3, 42, stage));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 4, 42, kit));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 5, 42, gip));

            // Dates are written as whole OLE Automation serial numbers, so the time of day is
            // dropped by rounding. A null date gives a null cell value.
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 6, 40, start?.ToOADate().ToString("0"), CellValues.Date));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 7, 40, end?.ToOADate().ToString("0"), CellValues.Date));
            writer.WriteEndElement();
        }
    }
}
