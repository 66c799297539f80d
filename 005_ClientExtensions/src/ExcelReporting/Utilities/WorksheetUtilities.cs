/*
 * Turns a list of objects into a one-sheet Excel workbook and returns its bytes. Columns come from
 * properties marked with ExcelAttribute, found by walking T and its nested property types. They
 * are filtered by excluded names, placed first by ManualOrder slots and then by Order, and each
 * value is read by its dotted path. The sheet is streamed with OpenXmlWriter: a header row named
 * from the first item, then one row per item, with cells typed and styled by value kind. After the
 * workbook part is written, the sheet is reloaded as a DOM to add column widths estimated from its
 * first rows, and an auto filter is set over the used range.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Font = DocumentFormat.OpenXml.Spreadsheet.Font;

namespace ClientExtensions.ExcelReporting.Utilities
{
    public partial class WorksheetUtilities
    
    {
        /// <summary>
        /// Builds the whole package inside one MemoryStream. fields_excluded holds property names
        /// or dotted paths, matched case-insensitively, and name becomes the sheet name and is also
        /// passed to the auto filter. Header text comes from the first item, so an empty list
        /// yields a sheet with an empty header row and no data rows.
        /// </summary>
        public static byte[] CreateGenericReport<T>(IEnumerable<T> generic_list, IEnumerable<string> fields_excluded, string name)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(ms, SpreadsheetDocumentType.Workbook))
                {
                    ExtendedFilePropertiesPart extendedFilePropertiesPart1 = document.AddNewPart<ExtendedFilePropertiesPart>();
                    GenerateExtendedFilePropertiesPartContent(extendedFilePropertiesPart1);

                    WorkbookPart workbookPart1 = document.AddWorkbookPart();
                    
                    // StyleIndex values set on cells below refer to the stylesheet placed in this
                    // styles part.
                    WorkbookStylesPart styles = workbookPart1.AddNewPart<WorkbookStylesPart>();
                    GenerateWorkbookStylesPartContent(styles);

                    WorksheetPart worksheet_part1 = workbookPart1.AddNewPart<WorksheetPart>();

                    // Устанавливаем метаданные документа
                    SetPackageProperties(document);
                   
                    // The sheet is streamed rather than built as a DOM. An empty Columns element
                    // is written ahead of SheetData because the schema requires cols before
                    // sheetData; GetSizeOrAutoSizeColumns later appends Column entries into it.
                    OpenXmlWriter writer = OpenXmlWriter.Create(worksheet_part1);
                    writer.WriteStartElement(new Worksheet());
                    writer.WriteElement(new Columns());
                    writer.WriteStartElement(new SheetData());

                    // Записываем данные
                    var p = GetPropertyInfosWithAttribute<T>(fields_excluded).ToArray();
                    // Holds one dictionary of raw values per item until every row is known;
                    // headers collects (attribute, title) pairs in column order.
                    var rows_data = new List<Dictionary<ExcelAttribute, object>>();
                    
                    // Создаем заголовки
                    var headers = new List<(ExcelAttribute excel_attribute, string col_name)>();

           

                    foreach (var item in generic_list)
                    {
                        // Keys compare by reference, so two attributes that are equal by value
                        // (Attribute.Equals compares fields) still get separate cells.
                        Dictionary<ExcelAttribute, object> row_data = new Dictionary<ExcelAttribute, object>(new AttributeInstanceComparer());
                        foreach (var property in p)
                        {
                           
                            // NestedDataPropertyName is resolved from the root item, not from the
                            // property's own path. A dotted path walks from the root item one
                            // segment at a time, and a plain name reads the top-level property
                            // directly. GetPropertyValue throws ArgumentException if the item is
                            // null.
                            if (property.excelAttribute.NestedDataPropertyName != null)
                            {
                                
                                row_data[property.excelAttribute] = GetPropertyValue(item, property.excelAttribute.NestedDataPropertyName)!;
                            }
                            else if (property.propertyPath.Contains("."))
                            {
                                // Извлекаем значение для вложенного свойства
                                row_data[property.excelAttribute] = GetPropertyValue(item, property.propertyPath);
                            }
                            else
                            {
                                row_data[property.excelAttribute] = property.propertyInfo.GetValue(item, null)!;
                            }
                                
                        }
                        rows_data.Add(row_data);

                        // Titles are taken once, from the first item, so DynamicColumnNameSource
                        // values on later items are ignored. The value read there must be a string
                        // or null; any other type throws InvalidCastException at the cast.
                        if (headers.Count == 0)
                        {
                            foreach (var prop in p)
                            {
                                string? col_name;
                                if (prop.excelAttribute.DynamicColumnNameSource != null)
                                {
                                    col_name = (string?)GetPropertyValue(item, prop.excelAttribute.DynamicColumnNameSource);
                                }
                                else
                                {
                                    col_name = prop.excelAttribute.ColumnName;
                                }
                                headers.Add((prop.excelAttribute, col_name));
                            }
                        }
                    }

                    // Записали заголовки
                    List<OpenXmlAttribute> oaList = new List<OpenXmlAttribute>();
                    // Rows are numbered explicitly through the r attribute: the header is row 1
                    // and item i goes to row i + 2.
                    oaList.Add(new OpenXmlAttribute("r", null, (1).ToString()));
                    writer.WriteStartElement(new Row(), oaList);
                    for (int j = 0; j < headers.Count; j++)
                    {
                        var (excel_attribute, col_name) = headers.ElementAt(j);
                        writer.WriteElement(FillAndGetHeaderCell(excel_attribute, col_name));

                    }
                    writer.WriteEndElement();

                    // Записали значения
                    int i = 0;
                    for (i = 0; i < rows_data.Count; i++)
                    {
                        oaList = new List<OpenXmlAttribute>();
                        oaList.Add(new OpenXmlAttribute("r", null, (i + 2).ToString()));
                        writer.WriteStartElement(new Row(), oaList);
                        // Cells are written in the row dictionary's enumeration order and carry no
                        // cell reference, so their position in the row alone places them in
                        // columns.
                        for (int j = 0; j < rows_data.ElementAt(i).Count; j++)
                        {
                            oaList = new List<OpenXmlAttribute>();
                            oaList.Add(new OpenXmlAttribute("t", null, "str"));
                            writer.WriteElement(FillAndGetCell(rows_data.ElementAt(i).ElementAt(j).Value, rows_data.ElementAt(i).ElementAt(j).Key));
                        }

                        writer.WriteEndElement();
                    }

                    // Закрываем лист
                    writer.WriteEndElement();
                    // Together with the previous call, this closes SheetData and then Worksheet;
                    // Close flushes the streamed XML into the worksheet part.
                    writer.WriteEndElement();
                    writer.Close();

                    // Пишем рабочую книгу
                    writer = OpenXmlWriter.Create(workbookPart1);
                    // The workbook lists one sheet whose Id is the relationship id of
                    // worksheet_part1; that id is what ties the sheet entry to the streamed part.
                    writer.WriteStartElement(new Workbook());
                    writer.WriteStartElement(new Sheets());
                    writer.WriteElement(new Sheet() { Name = name, SheetId = 1, Id = document.WorkbookPart.GetIdOfPart(worksheet_part1) });
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Close();

                    // Widths are taken per header column in header order, so attribute i belongs
                    // to column i.
                    var excel_attributes = headers.Select((x) => x.excel_attribute).ToArray();
        
                    // Reading worksheet_part1.Worksheet loads the streamed XML back as a DOM,
                    // which the width pass edits in place; the edit is saved with the package.
                    GetSizeOrAutoSizeColumns(worksheet_part1.Worksheet, excel_attributes); // Ширина колонок
                    // The filter covers A1 to the last column and down to row i+1, where the
                    // last data row lies.
                    SetAutoFilter(worksheet_part1,  workbookPart1.Workbook, name, GetColumnLetter(1), 1, GetColumnLetter((uint)p.Count()), i + 1, true);
                    // Disposing the document flushes every part, including the DOM edits, into ms
                    // before its bytes are copied below.
                    document.Dispose();
                }
                return ms.ToArray();
            }
        }

      
        /// <summary>
        /// Distinct uses Attribute.Equals, which compares field values, so attributes with
        /// identical settings on different properties collapse into one.
        /// </summary>
        private static IEnumerable<ExcelAttribute> GetExcelAttributes(IEnumerable<PropertyInfo> property_infos)
        {
            return property_infos.SelectMany((PropertyInfo property_info) => property_info.GetCustomAttributes<ExcelAttribute>(false)).ToArray().Distinct();
        }

        /// <summary>
        /// Top-level variant: it takes attributes declared directly on T's properties and drops
        /// those whose property name or NestedDataPropertyName is in fields_excluded,
        /// case-insensitively. It then sorts by Order; OrderBy is stable, so ties keep the order
        /// GetProperties returned.
        /// </summary>
        private static IEnumerable<(PropertyInfo propertyInfo, ExcelAttribute excelAttribute)> GetPropertyInfosWithAttribute2<T>(IEnumerable<string> fields_excluded)
        {
            // Ленивая инициализация excluded_paths, с учетом регистра
            fields_excluded = fields_excluded ?? Enumerable.Empty<string>();
            HashSet<string> excluded_paths = new HashSet<string>(fields_excluded, StringComparer.OrdinalIgnoreCase);

            PropertyInfo[] properties = typeof(T).GetProperties();
            List<(PropertyInfo propertyInfo, ExcelAttribute excelAttribute)> result = new List<(PropertyInfo propertyInfo, ExcelAttribute excelAttribute)>();

            foreach (var property in properties)
            {
                var excel = property.GetCustomAttributes<ExcelAttribute>(false);
                foreach (ExcelAttribute excelAttribute in excel)
                {
                    bool isExcluded = excluded_paths.Contains(property.Name) ||
                                     (excelAttribute.NestedDataPropertyName != null && excluded_paths.Contains(excelAttribute.NestedDataPropertyName));
                    if (!isExcluded)
                        result.Add((property, excelAttribute));

                }
            }
            return result.OrderBy((x) => x.excelAttribute.Order);

        }


        /// <summary>
        /// Gives the report's columns: every non-excluded attribute on T and its nested types, with
        /// its dotted path, in final order. Attributes whose ManualOrder is not -1 claim slot
        /// ManualOrder - 1 among result.Count slots, and the rest fill the empty slots in ascending
        /// Order.
        /// </summary>
        private static IEnumerable<(PropertyInfo propertyInfo, ExcelAttribute excelAttribute, string propertyPath)> GetPropertyInfosWithAttribute<T>(IEnumerable<string> fields_excluded)
        {
            fields_excluded = fields_excluded ?? Enumerable.Empty<string>();
            HashSet<string> excluded_paths = new HashSet<string>(fields_excluded, StringComparer.OrdinalIgnoreCase);
            var result = new List<(PropertyInfo, ExcelAttribute, string)>();

            TraverseProperties(typeof(T), "", result, excluded_paths);

            // 1. Нумерация начинается с 1, нормализуем
            int maxOrder = result.Count; // Максимальное количество элементов
            var sortedDict = new Dictionary<int, (PropertyInfo propertyInfo, ExcelAttribute excelAttribute, string propertyPath)>();
            var noManualOrderList = new List<(PropertyInfo, ExcelAttribute, string)>();

            foreach (var item in result)
            {
                if (item.Item2.ManualOrder != -1)
                {
                    // ManualOrder is one-based; Clamp is given the bounds 0 and maxOrder - 1, the
                    // slot range.
                    int desiredIndex = Clamp(item.Item2.ManualOrder - 1, 0, maxOrder - 1);

                    // Если место занято, пробуем сдвинуть вправо
                    if (sortedDict.ContainsKey(desiredIndex))
                    {
                        // On a collision the occupied run starting at the wanted slot moves one
                        // step right into the first free slot, walking backwards so no entry is
                        // overwritten before it has been copied. If no free slot lies to the
                        // right, the run moves one step left into the nearest free slot instead.
                        int freeIndex = desiredIndex;
                        while (freeIndex < maxOrder && sortedDict.ContainsKey(freeIndex)) freeIndex++;
                        if (freeIndex < maxOrder)
                        {
                            for (int shiftIndex = freeIndex - 1; shiftIndex >= desiredIndex; shiftIndex--)
                            {
                                if (sortedDict.TryGetValue(shiftIndex, out var itemToShift))
                                {
                                    sortedDict[shiftIndex + 1] = itemToShift;
                                }
                            }
                        }
                        else
                        {
                            // A free slot must exist on the left: fewer than maxOrder attributes
                            // have been placed so far, and none of the free slots lies to the
                            // right of desiredIndex.
                            freeIndex = desiredIndex;
                            while (sortedDict.ContainsKey(freeIndex)) freeIndex--;
                            for (int shiftIndex = freeIndex + 1; shiftIndex <= desiredIndex; shiftIndex++)
                            {
                                sortedDict[shiftIndex - 1] = sortedDict[shiftIndex];
                            }
                        }
                    }
                    // Example with three attributes, where A and B both have ManualOrder 1 and C
                    // has none. A takes slot 0; B finds it taken, so A moves to slot 1 and B takes
                    // slot 0; C then fills slot 2, giving B, A, C.
                    sortedDict[desiredIndex] = item;
                }
                else
                {
                    noManualOrderList.Add(item);
                }
            }

            // Расставляем ManualOrder == -1
            noManualOrderList = noManualOrderList.OrderBy(x => x.Item2.Order).ToList();
            var ordered_result = new List<(PropertyInfo, ExcelAttribute, string)>();
           
            
            // A manual attribute is taken where its slot holds one, otherwise the next unplaced
            // attribute by Order. There are as many empty slots as non-manual attributes, so the
            // list is used up exactly.
            for (int i = 0; i < maxOrder; i++)
            {
                if (sortedDict.TryGetValue(i, out var existing))
                {
                    ordered_result.Add(existing);
                }
                else
                {
                    if (noManualOrderList.Count > 0)
                    {
                        ordered_result.Add(noManualOrderList[0]);
                        noManualOrderList.RemoveAt(0);
                    }
                }
            }

            return ordered_result;
        }

        /// <summary>
        /// Depth-first walk over public properties that records each non-excluded ExcelAttribute
        /// with its dotted path from T, such as Customer.Address.City. A property's own attributes
        /// are recorded before its nested type is walked, so a parent's columns come before its
        /// children's in result.
        /// </summary>
        private static void TraverseProperties(Type currentType, string currentPath, List<(PropertyInfo, ExcelAttribute, string)> result, HashSet<string> excludedPaths, HashSet<Type> visitedTypes = null)
        {
            if (visitedTypes == null) visitedTypes = new HashSet<Type>();

            // visitedTypes holds the types on the current branch, and each recursive call gets a
            // copy. A type is therefore blocked only beneath itself: self-referencing types stop,
            // while a type reached through two sibling properties is walked under both paths.
            if (visitedTypes.Contains(currentType))
                return;

            visitedTypes.Add(currentType);
            
            foreach (var property in currentType.GetProperties())
            {
                string fullPath = string.IsNullOrEmpty(currentPath) ? property.Name : $"{currentPath}.{property.Name}";

                // Обработка атрибутов
                var excelAttributes = property.GetCustomAttributes<ExcelAttribute>(false).ToList(); // Используем `List` для легкой работы с набором атрибутов

                if (excelAttributes.Any())
                {
                    foreach (var excelAttribute in excelAttributes)
                    {
                        // Exclusion matches the full dotted path, not the bare name, or the
                        // attribute's NestedDataPropertyName; an excluded property's nested type
                        // is still walked below.
                        bool isExcluded = excludedPaths.Contains(fullPath) ||
                                          (excelAttribute.NestedDataPropertyName != null && excludedPaths.Contains(excelAttribute.NestedDataPropertyName));

                        if (!isExcluded)
                        {
                            result.Add((property, excelAttribute, fullPath));
                        }
                    }
                }

                // Рекурсивная обработка вложенных объектов
                if ((IsNestedObject(property.PropertyType)) && !property.PropertyType.IsEnum)
                {
                    Type coreType = property.PropertyType;
                    // For a generic property type the first generic argument is walked instead,
                    // for example Foo for List<Foo>.
                    if (property.PropertyType.IsGenericType)
                        coreType = property.PropertyType.GetGenericArguments()[0];

                    TraverseProperties(coreType, fullPath, result, excludedPaths, new HashSet<Type>(visitedTypes));
                }
            }
        }

        // Получение значения свойства
        private static object? GetPropertyValue(object src, string prop_name)
        {
            // Resolves a dotted path against src one segment at a time. Null inputs throw
            // ArgumentException, while a segment that names no public property yields null.
            if (src == null) throw new ArgumentException("Value cannot be null.", nameof(src));
            if (prop_name == null) throw new ArgumentException("Value cannot be null.", nameof(prop_name));

            if (prop_name.Contains("."))
            {
                // Splitting with count 2 keeps the rest of the path whole: Order.Customer.Name
                // becomes Order and Customer.Name, and the recursive call splits the second part
                // again.
                string[] splits = prop_name.Split(new char[] { '.' }, 2);
                // If an intermediate value is null, the result is null and the cell is written
                // as an empty string.
                object? obj = GetPropertyValue(src, splits[0]);
                if (obj == null) return null;
                return GetPropertyValue(obj, splits[1]);
            }
            else
            {
                // The lookup is case-sensitive and uses the runtime type of src, so properties
                // declared only on a derived type are found too.
                PropertyInfo? prop = src.GetType().GetProperty(prop_name);
                return prop != null ? prop.GetValue(src, null) : null;
            }
        }


        /// <summary>
        /// Equality is reference identity and the hash is the object-identity hash, bypassing
        /// Attribute's value-based Equals and GetHashCode.
        /// </summary>
        private sealed class AttributeInstanceComparer : IEqualityComparer<ExcelAttribute>
        {
            public bool Equals(ExcelAttribute x, ExcelAttribute y) => ReferenceEquals(x, y);
            public int GetHashCode(ExcelAttribute obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }

        /// <summary>
        /// Estimates the character width of each column from the first five rows only (the header
        /// and up to four data rows), keyed by a cell's position in its row. Style indexes 5 to 8
        /// add 3 characters plus one per four characters, and styles in the second set add one
        /// more. For example, an 8-character value with style 6 counts 8 + 3 + 2 + 1 = 14.
        /// </summary>
        private static Dictionary<int, int> GetMaxCharacterWidth(SheetData sheet_data)
        {
            Dictionary<int, int> max_col_widths = new Dictionary<int, int>();

            var rows = sheet_data.Elements<Row>().Take(5);
            uint[] number_styles = new uint[] { 5, 6, 7, 8 };
            uint[] comma_numbers_styles = new uint[] { 1, 2, 3, 4, 6, 7, 8 }; 

            foreach (var row in rows)
            {
                Cell[] cells = row.Elements<Cell>().ToArray();
                for (int i = 0; i < cells.Length; i++)
                {
                    Cell cell = cells[i];
                    // The stored text is what gets measured, so a date counts the length of its
                    // serial number, not of the displayed date.
                    string cell_value = cell.CellValue == null ? string.Empty : cell.CellValue.InnerText;
                    int char_width = cell_value.Length;

                    // Для чисел
                    if (cell.StyleIndex != null && number_styles.Contains((uint)cell.StyleIndex))
                    {
                        int separators = (int)Math.Truncate(char_width / 4.0);
                        char_width = char_width + 3 + separators;
                    }

                    if (cell.StyleIndex != null && comma_numbers_styles.Contains((uint)cell.StyleIndex))
                    {
                        char_width = char_width + 1;
                    }


                    if (max_col_widths.ContainsKey(i))
                    {
                        int current_char_widt = max_col_widths[i];
                        if (char_width > current_char_widt)
                        {
                            max_col_widths[i] = char_width;
                        }
                    }
                    else
                    {
                        max_col_widths.Add(i, char_width);
                    }
                }
            }
            return max_col_widths;
        }

        /// <summary>
        /// Appends one Column per measured column into the Columns element that was written empty
        /// earlier. The measured width goes through a pixel conversion with max_digit_width 11. For
        /// example, 10 characters gives 120 / 7.7 = 15.58 characters, then 171 pixels, then a width
        /// of 15.09.
        /// </summary>
        private static void GetSizeOrAutoSizeColumns(Worksheet worksheet, IEnumerable<ExcelAttribute> excel_attributes)
        {
            SheetData sheet_data = worksheet.GetFirstChild<SheetData>();
            Dictionary<int, int> max_col_widths = GetMaxCharacterWidth(sheet_data); // получить максимальные длины в каждой колонке
            Columns cols = worksheet.Elements<Columns>().First();

            double max_digit_width = 11; // это px

            ExcelAttribute[] attrs = excel_attributes as ExcelAttribute[] ?? excel_attributes.ToArray();
            
            // Column i is paired with attrs[i], the header attribute at the same position; Min and
            // Max are one-based, so index 0 becomes column A.
            for (int i = 0; i < max_col_widths.Count; i++)
            {
                KeyValuePair<int, int> item = max_col_widths.ElementAt(i);
                double column_size_in_characters = Math.Truncate(item.Value * max_digit_width + 10) / (7.0 * max_digit_width / 10.0);
                double column_size_in_pixels = Math.Truncate((256 * column_size_in_characters + Math.Truncate(128 / max_digit_width)) / 256 * max_digit_width);
                double calculated_column_width = Math.Truncate((column_size_in_pixels - 5) / max_digit_width * 100 + .5) / 100;

                // A null attribute, or a Width of 0 or less, keeps the calculated width.
                double width_to_set = attrs[i]?.Width > 0 ? attrs[i].Width : calculated_column_width; 

                Column column = new Column()
                {
                    CustomWidth = true,
                    Min = (uint)(i + 1),
                    Max = (uint)(i + 1),
                    Width = width_to_set
                };
                cols.Append(column);
            }
        }

        /// <summary>
        /// Header cells are plain strings styled with FullColumnStyleIndex when it is above 0, else
        /// style 21; a null title falls back to ColumnName.
        /// </summary>
        private static Cell FillAndGetHeaderCell( ExcelAttribute excel_attribute, string? col_name = null)
        {
            Cell cell = new Cell();
            cell.DataType = new EnumValue<CellValues>(CellValues.String);
            cell.StyleIndex = excel_attribute.FullColumnStyleIndex > 0 ? (UInt32)excel_attribute.FullColumnStyleIndex : 21;

            string col_title = col_name != null ? col_name : excel_attribute.ColumnName;
            cell.CellValue = new CellValue(col_title);
            return cell;
        }

        /// <summary>
        /// Maps a value's runtime type to cell type, text and style. Numbers use the invariant
        /// culture, so the decimal separator is a point as the file format expects; the styled
        /// branches pass a default index to StyleSetHelper along with the attribute.
        /// </summary>
        private static Cell FillAndGetCell(object value, ExcelAttribute excel_attribute)
        {
            Cell cell = new Cell();
            CellValues data_type = new CellValues();
            string data_value = string.Empty;

            uint cell_style = 9;

            // Null is written as an empty string cell with style 9. Values of a type no branch
            // matches, such as long or float, also end with an empty value and style 9.
            if (value == null)
            {
                data_type = CellValues.String;
            }
            else if (value is DateTime?)
            {
                if (excel_attribute.OnlyDate)
                {
                    cell_style = StyleSetHelper(excel_attribute, 24);
                }
                else if (excel_attribute.OnlyTime)
                {
                    cell_style = StyleSetHelper(excel_attribute, 33);
                }
                else
                {
                    cell_style = StyleSetHelper(excel_attribute, 42);
                }
                // Dates are stored as OLE Automation serial days, so noon on a day is that day's
                // whole number plus 0.5; the style chosen from the flags decides how it displays.
                data_value = ((DateTime?)value).Value.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture);
                data_type = CellValues.Number;
            }
            else if (value is TimeSpan ts)
            {
                data_type = CellValues.Number;
                // Durations are stored as fractions of a day: 6 hours becomes 0.25.
                data_value = ts.TotalDays.ToString(System.Globalization.CultureInfo.InvariantCulture);
                cell_style = StyleSetHelper(excel_attribute, 111);
            }
            else if (value is decimal)
            {
                data_type = CellValues.Number;
                if (excel_attribute.IsCurrency)
                {
                    // Currency values keep at most three decimals, so 12.34567 becomes 12.346.
                    data_value = Math.Round((decimal)value, 3).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    cell_style = StyleSetHelper(excel_attribute, 69);
                }
                else
                {
                    // Other decimals are given in whole percent and shown in the percent style,
                    // as a double with WithPercent is.
                    data_value = (Math.Round((decimal)value / 100, 3)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // For example, 12.5 is stored as 0.125.
                    cell_style = StyleSetHelper(excel_attribute, 115);
                }
            }
            else if (value is int)
            {
                data_value = ((int?)value).Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                data_type = CellValues.Number;
            }
            else if (value is uint)
            {
                data_value = ((uint?)value).Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                data_type = CellValues.Number;
            }
            else if (value is double)
            {
                data_type = CellValues.Number;
                if (excel_attribute.WithPercent)
                {
                    // Unlike the decimal branch, this percent value is not rounded: 7.25 becomes
                    // 0.0725.
                    double res = (double)value / 100;
                    data_value = res.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    cell_style = StyleSetHelper(excel_attribute, 115);
                }
                else
                {
                    data_value = ((double?)value).Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    cell_style = StyleSetHelper(excel_attribute, cell_style);
                }
            }
            else if (value is bool?)
            {
                // Booleans become one of two fixed text strings, not Excel booleans, so they sort
                // and filter as text.
                data_value = (((bool?)value).Value ? "ДА" : "НЕТ").ToString(System.Globalization.CultureInfo.InvariantCulture);
                data_type = CellValues.String;
                cell_style = StyleSetHelper(excel_attribute, cell_style);
            }
            else if (value is string)
            {
                // NUL characters are removed because XML 1.0 cannot carry them, and the part would
                // not be valid XML with them.
                data_value = ((string)value).Replace("\0", string.Empty).ToString(System.Globalization.CultureInfo.InvariantCulture);
                data_type = CellValues.String;
                cell_style = StyleSetHelper(excel_attribute, cell_style);
            }

            cell.DataType = new EnumValue<CellValues>(data_type);
            cell.StyleIndex = cell_style;
            cell.CellValue = new CellValue(data_value);

            return cell;
        }

        /// <summary>
        /// Scans the worksheet's children from the last one backwards and returns the latest whose
        /// exact type is in type_list, or null if there is none. Comparing with GetType means
        /// derived types do not match, and reading Worksheet loads the part's DOM.
        /// </summary>
        private static OpenXmlElement? GetPreceedingElement(WorksheetPart worksheet_part)
        {
            List<Type> type_list = new List<Type>
            {
                typeof(Scenarios),
                typeof(ProtectedRanges),
                typeof(SheetProtection),
                typeof(SheetCalculationProperties),
                typeof(SheetData)
            };

            OpenXmlElement? child = null; 
            foreach (OpenXmlElement typeElement in worksheet_part.Worksheet.ChildElements.Reverse())
            {
                if (type_list.Contains( typeElement.GetType()))
                {
                    child = typeElement;
                    break;
                }
            }
            return child;
        }
    }
}
