/*
 * Builds a complete SpreadsheetML stylesheet in memory: one custom date number format, seven
 * fonts, eight fills, three borders, fifty-seven cell formats and five differential formats.
 * GenerateStyleSheet is the only public method. It calls each private Generate method once, and
 * those build their entries through small Set helpers that turn optional arguments into Open XML
 * elements and leave every unsupplied property null. Everything is addressed by zero-based
 * position: a cell format points at a font, fill and border by index, and CellStylesEnum,
 * DifferentialFormatsEnum and NumberingFormatsEnum give names to those positions. Inserting,
 * removing or reordering an entry therefore shifts every index that later entries and callers rely
 * on. Nothing is cached or shared, so each call returns a freshly built tree.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ClientExtensions.Helpers
{
    /// <summary>
    /// Static and stateless: every helper constructs new elements from its arguments and literals,
    /// so two stylesheets produced by separate calls never share a child element.
    /// </summary>
    public static class OpenXMLStyleGenerator
    {
        /// <summary>
        /// Each value is the position of a CellFormat in the list GenerateCellFormats builds, which
        /// is the number a cell's style index refers to. That list has exactly 57 entries, so
        /// Style0 to Style56 cover it one to one. The names say nothing about appearance, and a
        /// value is only correct while the list order stays the same.
        /// </summary>
        public enum CellStylesEnum : int
        {
            /// <summary>
            /// Position 0 is the format applied to any cell that carries no style index. This
            /// entry, with thin borders on all sides, left/top alignment and wrapping, is therefore
            /// in effect the default look of every unstyled cell.
            /// </summary>
            Style0 = 0,
            /// <summary>
            /// Fill 3 (solid FFFFE0) with border 0, so no edges, centred horizontally and top
            /// aligned; Style2 is the same with thin borders.
            /// </summary>
            Style1 = 1,
            Style2 = 2,
            Style3 = 3,
            Style4 = 4,
            Style5 = 5,
            Style6 = 6,
            Style7 = 7,
            Style8 = 8,
            Style9 = 9,
            /// <summary>
            /// Style10 is the first format using font 2, the bold 11 pt face, here over fill 4 with
            /// thin borders.
            /// </summary>
            Style10 = 10,
            /// <summary>
            /// Bold over no fill with text_rotation 180, which turns the text 90 degrees clockwise
            /// so it reads top to bottom; Style12 does the same over fill 7.
            /// </summary>
            Style11 = 11,
            Style12 = 12,
            /// <summary>
            /// Built-in number format 2 shows a fixed two decimal places; Style14, Style16 and
            /// Style17 use it as well over other fonts and fills.
            /// </summary>
            Style13 = 13,
            Style14 = 14,
            Style15 = 15,
            Style16 = 16,
            Style17 = 17,
            /// <summary>
            /// Built-in number format 22, a date with time, with no border and left/top alignment.
            /// </summary>
            Style18 = 18,
            Style19 = 19,
            Style20 = 20,
            /// <summary>
            /// Bold text aligned left and top inside thin borders.
            /// </summary>
            Style21 = 21,
            Style22 = 22,
            Style23 = 23,
            Style24 = 24,
            Style25 = 25,
            Style26 = 26,
            /// <summary>
            /// Left aligned with an indent of 4 levels; Style29 uses 8 and Style52 uses 2, so the
            /// three differ only in indentation depth and fill.
            /// </summary>
            Style27 = 27,
            Style28 = 28,
            Style29 = 29,
            Style30 = 30,
            /// <summary>
            /// Style31, Style32 and Style33 differ only in font, using the coloured fonts 3, 4 and
            /// 5 (4CAF50, e74c3c, f1c40f), centred both ways inside thin borders.
            /// </summary>
            Style31 = 31,
            Style32 = 32,
            Style33 = 33,
            Style34 = 34,
            Style35 = 35,
            Style36 = 36,
            Style37 = 37,
            /// <summary>
            /// Built-in format 14, a short date, with no border and left alignment. Style40,
            /// Style41 and Style47 to Style51 apply the same number format with other borders,
            /// alignments or fills.
            /// </summary>
            Style38 = 38,
            /// <summary>
            /// Built-in format 15, a day-month-year date with the month as an abbreviated name,
            /// centred inside thin borders.
            /// </summary>
            Style39 = 39,
            Style40 = 40,
            Style41 = 41,
            /// <summary>
            /// Same settings as Style30 except wrap_text is false, so long text is not wrapped;
            /// Style46 is the borderless version.
            /// </summary>
            Style42 = 42,
            /// <summary>
            /// Uses custom format 164 (dd/mm/yy) from GenerateNumberingFormats, centred inside thin
            /// borders; Style44 is identical except the text is turned 90 degrees
            /// counter-clockwise.
            /// </summary>
            Style43 = 43,
            Style44 = 44,
            Style45 = 45,
            Style46 = 46,
            Style47 = 47,
            Style48 = 48,
            Style49 = 49,
            Style50 = 50,
            Style51 = 51,
            Style52 = 52,
            /// <summary>
            /// Style53 uses font 6 (00B0F0) with no fill; Style54 and Style55 put fonts 4 and 6
            /// over fill 5.
            /// </summary>
            Style53 = 53,
            Style54 = 54,
            Style55 = 55,
            /// <summary>
            /// The only format that uses border 2, a thin bottom edge with no other sides.
            /// </summary>
            Style56 = 56
        }
        /// <summary>
        /// Each value is the position of a differential format in the list built by
        /// GenerateDifferentialFormats. That position is the id a conditional format or table style
        /// uses to pick the entry up. All entries carry thin borders on four sides and differ in
        /// fill.
        /// </summary>
        public enum DifferentialFormatsEnum : int
        {
            /// <summary>
            /// Solid 00BFFF fill.
            /// </summary>
            Style0 = 0,
            /// <summary>
            /// Solid E7E6E6 fill.
            /// </summary>
            Style1 = 1,
            /// <summary>
            /// No fill, borders only.
            /// </summary>
            Style2 = 2,
            /// <summary>
            /// Solid BFBFBF fill; the gradient entry appended after it has position 4.
            /// </summary>
            Style3 = 3
        }

        /// <summary>
        /// SpreadsheetML reserves number format ids 0 to 163 for built-in formats, so a custom
        /// format must use 164 or higher. The same value is written as the NumberFormatId of the
        /// custom format and as the number_format_id of the cell formats that use it, and that
        /// match is what links them.
        /// </summary>
        public enum NumberingFormatsEnum : int
        {
            /// <summary>
            /// A further custom format would need a new member with another unused id of 164 or
            /// more and a matching entry in GenerateNumberingFormats.
            /// </summary>
            NumFormat0 = 164
        }

        /// <summary>
        /// Assembles the stylesheet from the six section builders and returns it; callers get a new
        /// object tree on every call.
        /// </summary>
        public static Stylesheet GenerateStyleSheet()
        {
            // The constructor appends its arguments as children in the order given. The
            // SpreadsheetML schema fixes the order of stylesheet children (numFmts, fonts, fills,
            // borders, cellXfs, then dxfs further on), so this argument order has to be kept for
            // spreadsheet applications to accept the file.
            Stylesheet ss = new Stylesheet(
                    GenerateNumberingFormats(),
                    GenerateFonts(),
                    GenerateFills(),
                    GenerateBorders(),
                    GenerateCellFormats(),
                    GenerateDifferentialFormats()
                );            
            return ss;
        }

        /// <summary>
        /// Builds the number-format section with one custom code, dd/mm/yy, which shows day and
        /// month as two digits and the year as its last two, separated by slashes. Built-in formats
        /// such as 14 or 22 need no entry here because applications already know them.
        /// </summary>
        private static NumberingFormats GenerateNumberingFormats()
        {
            NumberingFormats numberingFormats1 = new NumberingFormats();
            // The id comes from NumberingFormatsEnum, the same value the cell formats at positions
            // 43 and 44 use, so changing it in one place changes both sides.
            numberingFormats1.Append(
                new NumberingFormat()
                {
                    NumberFormatId = (uint)NumberingFormatsEnum.NumFormat0,
                    FormatCode = "dd/mm/yy"
                }               
            );

            return numberingFormats1;
        }

        /// <summary>
        /// Builds the differential formats, partial styles that are laid over a cell's own format.
        /// Each entry's position in dFormats1 is its id, so the order of the Append calls matters,
        /// not the local variable names. Every entry has thin left, right, top and bottom edges and
        /// no diagonal; the entries differ only in fill.
        /// </summary>
        private static DifferentialFormats GenerateDifferentialFormats()
        {

            DifferentialFormats dFormats1 = new DifferentialFormats();

            // Position 0: solid 00BFFF fill with the shared border set.
            DifferentialFormat differentialFormat2 = new DifferentialFormat();
            // The colour is passed as bg_hex_color, so it lands in the BackgroundColor slot.
            // GenerateFills instead passes its colours positionally into the foreground slot, so
            // keep that difference in mind when moving a colour between the two lists.
            differentialFormat2.Append(
                SetFill(PatternValues.Solid, bg_hex_color: "00BFFF")
            );
            differentialFormat2.Append(
                SetBorder(
                    SetLeftBorder(BorderStyleValues.Thin),
                    SetRightBorder(BorderStyleValues.Thin),
                    SetTopBorder(BorderStyleValues.Thin),
                    SetBottomBorder(BorderStyleValues.Thin),
                    SetDiagonalBorder(BorderStyleValues.None)
                )
            );
            dFormats1.Append(differentialFormat2);

            // Position 1: solid E7E6E6 fill.
            DifferentialFormat differentialFormat5 = new DifferentialFormat();
            differentialFormat5.Append(
                SetFill(PatternValues.Solid, bg_hex_color: "E7E6E6")
            );
            differentialFormat5.Append(
                SetBorder(
                    SetLeftBorder(BorderStyleValues.Thin),
                    SetRightBorder(BorderStyleValues.Thin),
                    SetTopBorder(BorderStyleValues.Thin),
                    SetBottomBorder(BorderStyleValues.Thin),
                    SetDiagonalBorder(BorderStyleValues.None)
                )
            );
            dFormats1.Append(differentialFormat5);

            // Position 2 has no Fill element at all, so applying it changes only the borders and
            // leaves whatever fill the cell already has.
            DifferentialFormat differentialFormat6 = new DifferentialFormat();
            differentialFormat6.Append(
                SetBorder(
                    SetLeftBorder(BorderStyleValues.Thin),
                    SetRightBorder(BorderStyleValues.Thin),
                    SetTopBorder(BorderStyleValues.Thin),
                    SetBottomBorder(BorderStyleValues.Thin),
                    SetDiagonalBorder(BorderStyleValues.None)
                )
            );
            dFormats1.Append(differentialFormat6);

            // Position 3: solid BFBFBF fill.
            DifferentialFormat differentialFormat7 = new DifferentialFormat();
            differentialFormat7.Append(
                SetFill(PatternValues.Solid, bg_hex_color: "BFBFBF")
            );
            differentialFormat7.Append(
                SetBorder(
                    SetLeftBorder(BorderStyleValues.Thin),
                    SetRightBorder(BorderStyleValues.Thin),
                    SetTopBorder(BorderStyleValues.Thin),
                    SetBottomBorder(BorderStyleValues.Thin),
                    SetDiagonalBorder(BorderStyleValues.None)
                )
            );
            dFormats1.Append(differentialFormat7);

            // Position 4 uses a gradient instead of a pattern. Because gradient_fill is non-null,
            // SetFill wraps the GradientFill and discards the PatternFill, so PatternValues.Solid
            // here has no effect on the output.
            DifferentialFormat differentialFormat8 = new DifferentialFormat();
            // The gradient is linear at 90 degrees with two stops: 00B0F0 at position 0 and 92D050
            // at position 1.
            differentialFormat8.Append(
                SetFill(
                    PatternValues.Solid, 
                    gradient_fill: SetGradientFill(
                        degree: 90D,
                        colors: new HexBinaryValue[] { HexBinaryValue.FromString("00B0F0"), HexBinaryValue.FromString("92D050") },
                        positions: new DoubleValue[] { 0D, 1D }
                    )
                )
            );
            differentialFormat8.Append(
                SetBorder(
                    SetLeftBorder(BorderStyleValues.Thin),
                    SetRightBorder(BorderStyleValues.Thin),
                    SetTopBorder(BorderStyleValues.Thin),
                    SetBottomBorder(BorderStyleValues.Thin),
                    SetDiagonalBorder(BorderStyleValues.None)
                )
            );
            dFormats1.Append(differentialFormat8);

            return dFormats1;
        }
        /// <summary>
        /// Builds the cellXfs list, the formats a cell's style index selects, in exactly the order
        /// CellStylesEnum numbers them. Each entry refers to other sections only by index: font_id
        /// 0 to 6 into GenerateFonts, fill_id 0 to 7 into GenerateFills, border_id 0 to 2 into
        /// GenerateBorders, and number_format_id either a built-in id (0 General, 2, 14, 15, 22) or
        /// the custom 164. Every entry gets an explicit Alignment, and all but positions 42 and 46
        /// wrap text.
        /// </summary>
        private static CellFormats GenerateCellFormats()
        {
            // Example: position 45 is font 0 (11 pt Times New Roman), fill 3 (solid FFFFE0),
            // border 1 (thin all round) and number format 0 (General), centred both ways, so a
            // cell with style index 45 shows plain text on that fill. Adding an entry anywhere but
            // the end pushes every later entry to the next position. From there on, each
            // CellStylesEnum value would point at the wrong format.
            CellFormats cellFormats1 = new CellFormats(
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 3,
                    border_id: 0,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 3,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 4,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 2,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 2,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 7,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 2,
                    fill_id: 4,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 2,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        text_rotation: 180,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 2,
                    fill_id: 7,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        text_rotation: 180,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 2,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 2,
                    fill_id: 4,
                    border_id: 1,
                    number_format_id: 2,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 2,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 2,
                    border_id: 1,
                    number_format_id: 2,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 2,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 0,
                    number_format_id: 22,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 3,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 2,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Top
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        indent: 4,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        indent: 8,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 3,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 4,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 5,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 0,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 0,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 0,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 0,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 15,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 0,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: false,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: (uint)NumberingFormatsEnum.NumFormat0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: (uint)NumberingFormatsEnum.NumFormat0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        text_rotation: 90,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 3,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 0,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: false,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 2,
                    border_id: 1,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 7,
                    border_id: 1,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 6,
                    border_id: 1,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 14,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        indent: 2,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 6,
                    fill_id: 0,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 4,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 6,
                    fill_id: 5,
                    border_id: 1,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Center,
                        v_value: VerticalAlignmentValues.Center
                    )
                ),
                SetCellFormat(
                    font_id: 0,
                    fill_id: 0,
                    border_id: 2,
                    number_format_id: 0,
                    alignment: GenerateCellFormatContentAlignment(
                        wrap_text: true,
                        h_value: HorizontalAlignmentValues.Left,
                        v_value: VerticalAlignmentValues.Top
                    )
                )
            );

            return cellFormats1;
        }
        /// <summary>
        /// Builds seven fonts, all Times New Roman, whose positions are the font_id values used in
        /// GenerateCellFormats. Font 0 is 11 pt plain, 1 is 16 pt, 2 is 11 pt bold, and 3 to 6 are
        /// 11 pt in the colours 4CAF50, e74c3c, f1c40f and 00B0F0. Only size, name, bold and colour
        /// are ever supplied, so none of these fonts carries a family, scheme, charset or underline
        /// element.
        /// </summary>
        private static Fonts GenerateFonts()
        {
            // As with the other sections, the constructor keeps argument order, so moving a
            // SetFont call renumbers it and every font after it.
            Fonts fonts1 = new Fonts(
                SetFont(
                    size: 11D, 
                    name: "Times New Roman"
                ),
                SetFont(
                    size: 16D,
                    name: "Times New Roman"
                ),
                SetFont(
                    size: 11D,
                    name: "Times New Roman",
                    bold: true
                ),
                SetFont(
                    size: 11D,
                    name: "Times New Roman",
                    hex_color: "4CAF50"
                ),
                SetFont(
                    size: 11D,
                    name: "Times New Roman",
                    hex_color: "e74c3c"
                ),
                SetFont(
                    size: 11D,
                    name: "Times New Roman",
                    hex_color: "f1c40f"
                ),
                SetFont(
                    size: 11D,
                    name: "Times New Roman",
                    hex_color: "00B0F0"
                )
            );

            return fonts1;
        }
        /// <summary>
        /// Builds eight fills whose positions are the fill_id values in GenerateCellFormats. Entry
        /// 0 has pattern None and no colours. The rest are solid, and since the second positional
        /// parameter of SetFill is fg_hex_color, each colour becomes the foreground colour, which
        /// is what a solid pattern paints: 1 E7E6E6, 2 FFA500, 3 FFFFE0, 4 90EE90, 5 E7E6E6, 6
        /// 00BFFF, 7 FF0000.
        /// </summary>
        private static Fills GenerateFills()
        {
            Fills fills1 = new Fills(
                SetFill(
                    pattern_value: PatternValues.None),
                SetFill(PatternValues.Solid, "E7E6E6"),
                SetFill(PatternValues.Solid, "FFA500"),
                SetFill(PatternValues.Solid, "FFFFE0"),
                SetFill(PatternValues.Solid, "90EE90"),
                SetFill(PatternValues.Solid, "E7E6E6"),
                SetFill(PatternValues.Solid, "00BFFF"),
                SetFill(PatternValues.Solid, "FF0000"));
            return fills1;
        }
        /// <summary>
        /// Builds three borders whose positions are the border_id values: 0 has style None on every
        /// edge, 1 is thin on left, right, top and bottom, and 2 has only a thin bottom edge. No
        /// edge gets a colour, because the edge helpers are called without their color argument.
        /// </summary>
        private static Borders GenerateBorders()
        {
            Borders borders1 = new Borders(
                SetBorder(
                    SetLeftBorder(BorderStyleValues.None),
                    SetRightBorder(BorderStyleValues.None),
                    SetTopBorder(BorderStyleValues.None),
                    SetBottomBorder(BorderStyleValues.None),
                    SetDiagonalBorder(BorderStyleValues.None)
                ),
                SetBorder(
                    SetLeftBorder(BorderStyleValues.Thin),
                    SetRightBorder(BorderStyleValues.Thin),
                    SetTopBorder(BorderStyleValues.Thin),
                    SetBottomBorder(BorderStyleValues.Thin),
                    SetDiagonalBorder(BorderStyleValues.None)
                ),
                SetBorder(
                   SetLeftBorder(BorderStyleValues.None),
                   SetRightBorder(BorderStyleValues.None),
                   SetTopBorder(BorderStyleValues.None),
                   SetBottomBorder(BorderStyleValues.Thin),
                   SetDiagonalBorder(BorderStyleValues.None)
               )
            );
            return borders1;

        }


        /// <summary>
        /// Builds a Font in which only supplied arguments become child elements. Each local below
        /// stays null unless its parameter has a value, and null is then assigned to the matching
        /// Font property, so that child is absent. For example, SetFont(size: 11D, name: "Times New
        /// Roman", bold: true) yields a font with FontSize 11, FontName and Bold true and nothing
        /// else.
        /// </summary>
        private static Font SetFont(
                double? size = null, 
                string name = null, 
                string hex_color = null, 
                bool? bold = null, 
                bool? italic = null, 
                bool? strike = null, 
                bool? condense = null, 
                bool? shadow = null, 
                bool? outline = null, 
                int? family_numbering = null,
                bool? extend = null,
                UnderlineValues? underline_values = null,
                VerticalAlignmentRunValues? vertical_alignment_run_values = null,
                int? char_set = null,
                FontSchemeValues? scheme_values = null
            )
        {
            // One slot per possible child of Font, all starting null; an unspecified property is
            // therefore left out rather than written with a default value.
            FontSize fontSize = null;
            Color fontColor = null;
            FontName fontName = null;
            Bold fontBold = null;
            Italic fontItalic = null;
            Strike fontStrike = null;
            Condense fontCondense = null;
            Outline fontOutline = null;
            Shadow fontShadow = null;
            Extend fontExtend = null;
            Underline underline = null;
            VerticalTextAlignment vertical_text_alignment = null;
            FontFamilyNumbering fontFamilyNumbering = null;
            FontCharSet fontCharSet = null;
            FontScheme fontScheme = null;
            
            // The scheme, character set, family numbering, vertical alignment and underline blocks
            // all wrap the supplied enum or integer as the element's Val; none of the fonts in
            // GenerateFonts asks for any of them.
            if(scheme_values.HasValue) 
            { 
                fontScheme = new FontScheme() 
                { 
                    Val = new EnumValue<FontSchemeValues>(scheme_values ?? FontSchemeValues.Major)                    
                }; 
            }

            // char_set and family_numbering are written as plain integers exactly as passed;
            // nothing here checks their range.
            if (char_set.HasValue) 
            { 
                fontCharSet = new FontCharSet() { Val = char_set ?? 0 }; 
            }

            if (family_numbering.HasValue) 
            { 
                fontFamilyNumbering = new FontFamilyNumbering() { Val = family_numbering ?? 0 }; 
            }

            if (vertical_alignment_run_values.HasValue) 
            {
                vertical_text_alignment = new VerticalTextAlignment() 
                { 
                    Val = new EnumValue<VerticalAlignmentRunValues>(vertical_alignment_run_values ?? VerticalAlignmentRunValues.Baseline)                    
                }; 
            }

            if (underline_values.HasValue) 
            { 
                underline = new Underline() 
                { 
                    Val = new EnumValue<UnderlineValues>(underline_values ?? UnderlineValues.None )                     
                }; 
            }

            // The boolean flags share one rule: a supplied true or false becomes that element's
            // Val, and an omitted flag adds no element. Passing false is thus different from
            // omitting it, since it writes an explicit element with Val false.
            if (extend.HasValue) { fontExtend = new Extend() { Val = extend ?? false }; }
            if (shadow.HasValue) { fontShadow = new Shadow() { Val = shadow ?? false }; }
            if (outline.HasValue) { fontOutline = new Outline() { Val = outline ?? false }; }
            if (condense.HasValue) { fontCondense = new Condense() { Val = condense ?? false }; }
            if (strike.HasValue) { fontStrike = new Strike() { Val = strike ?? false }; }
            if (italic.HasValue) { fontItalic = new Italic() { Val = italic ?? false }; }
            // GenerateFonts passes bold only for font 2, so that is the only font with a Bold
            // element.
            if (bold.HasValue) { fontBold = new Bold() { Val = bold ?? false }; }
            // Size is in points; GenerateFonts supplies 11 or 16.
            if (size.HasValue) { fontSize = new FontSize() { Val = size ?? 11D }; }           
            // Only a null check guards these two strings. hex_color goes to HexBinaryValue as
            // given and becomes the Rgb attribute of the font's Color.
            if (hex_color != null) { fontColor = new Color() { Rgb = new HexBinaryValue(hex_color) }; }
            if (name != null) { fontName = new FontName() { Val = name }; }

            // All fifteen properties are assigned in one initializer, null ones included.
            Font font1 = new Font() 
            { 
                Bold = fontBold, 
                Italic = fontItalic,
                Strike = fontStrike,
                Condense= fontCondense,
                Extend = fontExtend,
                Outline = fontOutline,
                Shadow = fontShadow, 
                Underline = underline, 
                VerticalTextAlignment = vertical_text_alignment,
                FontSize =  fontSize,
                Color = fontColor,
                FontName =  fontName,
                FontFamilyNumbering =  fontFamilyNumbering,
                FontCharSet = fontCharSet,
                FontScheme =  fontScheme
            };
            
            return font1;
        }

        /// <summary>
        /// Returns a Fill wrapping exactly one child: gradient_fill when it is non-null, otherwise
        /// a PatternFill built from pattern_value and the optional colours. With a gradient,
        /// pattern_value and both colour parameters are still processed, but the resulting
        /// PatternFill is discarded.
        /// </summary>
        private static Fill SetFill(
                PatternValues pattern_value, 
                string fg_hex_color = null, 
                string bg_hex_color = null,
                GradientFill gradient_fill = null
            )
        {            
            // Both colour holders are created up front and only filled in when the matching string
            // is present.
            HexBinaryValue fgColor = new HexBinaryValue();
            HexBinaryValue bgColor = new HexBinaryValue();
            ForegroundColor foregroundColor1 = new ForegroundColor();
            BackgroundColor backgroundColor1 = new BackgroundColor();

            //> This is can be null
            if (fg_hex_color != null) 
            { 
                fgColor.Value = fg_hex_color;
                foregroundColor1.Rgb = fgColor; 
            }
            else { foregroundColor1 = null; }
            // A missing colour sets the whole BackgroundColor, like the ForegroundColor above, to
            // null, so the PatternFill gets no such element instead of an empty one. GenerateFills
            // never passes bg_hex_color, while the differential formats pass only it.
            if (bg_hex_color != null) 
            { 
                bgColor.Value = bg_hex_color;
                backgroundColor1.Rgb = bgColor; 
            }
            else { backgroundColor1 = null; }

            // PatternType comes straight from pattern_value; with PatternValues.None and no
            // colours, as for fill 0 in GenerateFills, this is an empty fill with no colour
            // children.
            PatternFill patternFill1 = new PatternFill() 
            { 
                PatternType = pattern_value,
                ForegroundColor = foregroundColor1,
                BackgroundColor = backgroundColor1
            };

            // GradientFill and PatternFill are different classes, so the cast to their common base
            // OpenXmlElement is what lets the ?? operator choose between them. The Fill
            // constructor then takes the chosen element as its only child.
            Fill fill1 = new Fill(
                (OpenXmlElement)gradient_fill ?? patternFill1
            );

            return fill1;
        }
        /// <summary>
        /// Builds a GradientFill with one GradientStop per colour: stop i takes positions[i] and
        /// colors[i]. positions must be at least as long as colors or the loop throws
        /// IndexOutOfRangeException, and extra positions are ignored. Example: colors {00B0F0,
        /// 92D050} with positions {0, 1} produce a stop at 0 with 00B0F0 and a stop at 1 with
        /// 92D050.
        /// </summary>
        private static GradientFill SetGradientFill(
                DoubleValue degree,
                HexBinaryValue[] colors,
                DoubleValue[] positions,
                EnumValue<GradientValues> gradient_type = null,
                DoubleValue bottom = null,
                DoubleValue top = null,
                DoubleValue left = null,
                DoubleValue right = null
            )
        {
            // An omitted gradient_type becomes Linear, the type for which Degree sets the
            // direction; bottom, top, left and right are copied as given and stay null unless
            // supplied.
            gradient_type = gradient_type ?? new EnumValue<GradientValues>(GradientValues.Linear);
            GradientFill gradientFill1 = new GradientFill();
            gradientFill1.Degree = degree;
            gradientFill1.Type = gradient_type;
            gradientFill1.Bottom = bottom;
            gradientFill1.Top = top;
            gradientFill1.Left = left;
            gradientFill1.Right = right;
            // The loop count comes from colors alone. A null colors array, or a null positions
            // array with at least one colour, throws NullReferenceException.
            for (int i = 0; i < colors.Length; i++)
            {
                GradientStop stop = new GradientStop();
                stop.Position = positions[i];
                // Each stop gets its own new Color, whose Rgb is set to the caller's
                // HexBinaryValue.
                stop.Color = new Color();
                stop.Color.Rgb = colors[i];
                // Stops are appended in array order, so the order of colors sets the order of
                // stops in the output.
                gradientFill1.Append(stop);
            }
            return gradientFill1;
        }

        /// <summary>
        /// Combines the left, right, top, bottom and diagonal edges, in that parameter order, into
        /// one Border; GenerateBorders and GenerateDifferentialFormats pass them in exactly that
        /// order.
        /// </summary>
        private static Border SetBorder(LeftBorder l_border, RightBorder r_border, TopBorder t_border, BottomBorder b_border, DiagonalBorder d_border)
        {
            // Start, End, Vertical, Horizontal, Outline and both diagonal flags are set to null,
            // so only the five given edges appear.
            Border border1 = new Border() 
            { 
                DiagonalUp = null, 
                DiagonalDown = null,
                Outline = null,
                StartBorder = null,
                EndBorder = null,                
                BottomBorder = b_border,
                TopBorder = t_border, 
                DiagonalBorder = d_border,
                VerticalBorder = null,
                HorizontalBorder = null,                
                LeftBorder= l_border, 
                RightBorder = r_border,                                  
            };
            return border1;
        }

        /// <summary>
        /// Each of the five edge helpers wraps the style in an EnumValue and attaches the optional
        /// colour; no caller in this file passes a colour, so every edge is written without one.
        /// Left, right and top edges are Thin in border 1 and in every differential format, and
        /// None in borders 0 and 2.
        /// </summary>
        private static LeftBorder SetLeftBorder(BorderStyleValues l_border_style, Color color = null)
        {
            LeftBorder leftBorder1 = new LeftBorder() { Style = new EnumValue<BorderStyleValues>(l_border_style), Color = color };
            return leftBorder1;
        }

        /// <summary>
        /// Every call in this file passes BorderStyleValues.None for the diagonal edge.
        /// </summary>
        private static DiagonalBorder SetDiagonalBorder(BorderStyleValues d_border_style , Color color = null)
        {
            DiagonalBorder diagonalBorder1 = new DiagonalBorder() { Style = new EnumValue<BorderStyleValues>(d_border_style), Color = color };
            return diagonalBorder1;
        }

        /// <summary>
        /// Bottom is the one edge border 2 draws; it is Thin there, in border 1 and in every
        /// differential format, and None only in border 0.
        /// </summary>
        private static BottomBorder SetBottomBorder(BorderStyleValues b_border_style, Color color = null)
        {
            BottomBorder bottomBorder1 = new BottomBorder() { Style = new EnumValue<BorderStyleValues>(b_border_style), Color = color };
            return bottomBorder1;
        }
        /// <summary>
        /// Same pattern as SetLeftBorder, for the top edge.
        /// </summary>
        private static TopBorder SetTopBorder(BorderStyleValues t_border_style, Color color = null)
        {
            TopBorder topBorder1 = new TopBorder() { Style = new EnumValue<BorderStyleValues>(t_border_style), Color = color };
            return topBorder1;
        }
        /// <summary>
        /// Same pattern, for the right edge.
        /// </summary>
        private static RightBorder SetRightBorder(BorderStyleValues r_border_style, Color color = null)
        {
            RightBorder rightBorder1 = new RightBorder() { Style = new EnumValue<BorderStyleValues>(r_border_style), Color = color };
            return rightBorder1;
        }

        /// <summary>
        /// Maps each argument onto the CellFormat property of the same meaning, with no defaults or
        /// checks. The ids are not compared against the lengths of the font, fill, border or
        /// number-format lists, so keeping them in range (fonts 0-6, fills 0-7, borders 0-2) is up
        /// to the caller. Every call in this file supplies only font, fill, border, number format
        /// and alignment.
        /// </summary>
        private static CellFormat SetCellFormat(
                    uint? font_id = null,
                    uint? fill_id = null,
                    uint? border_id = null,
                    uint? number_format_id = null,
                    uint? format_id = null,
                    bool? quote_prefix = null,
                    bool? pivot_button = null,
                    bool? apply_number_format = null,
                    bool? apply_font = null,
                    bool? apply_fill = null,
                    bool? apply_border = null,
                    bool? apply_alignment = null,
                    bool? apply_protection = null,
                    Alignment alignment = null,
                    Protection prtection = null,
                    ExtensionList extensions_list = null
            )
        {
            // Alignment, Protection and ExtensionList become child elements of the xf entry; the
            // other values are its attributes.
            CellFormat cellFormat1 = new CellFormat()
            {
                NumberFormatId = number_format_id, 
                FontId = font_id,
                FillId = fill_id, 
                BorderId = border_id, 
                FormatId = format_id,
                QuotePrefix = quote_prefix,
                PivotButton = pivot_button,
                ApplyNumberFormat = apply_number_format,
                ApplyFont = apply_font,
                ApplyFill = apply_fill,
                ApplyBorder = apply_border,
                ApplyAlignment = apply_alignment,
                ApplyProtection = apply_protection,                
                Alignment = alignment,                
                Protection = prtection,
                ExtensionList = extensions_list
            }; 
            return cellFormat1;
        }


        /// <summary>
        /// Builds the Alignment child of a cell format. Horizontal and Vertical are required and
        /// always written; each optional value is set only when supplied. text_rotation follows
        /// SpreadsheetML: 0 to 90 turns text that many degrees counter-clockwise, and 91 to 180
        /// turns it clockwise by the value minus 90, so 90 reads bottom to top and 180 reads top to
        /// bottom.
        /// </summary>
        private static Alignment GenerateCellFormatContentAlignment(
                HorizontalAlignmentValues h_value, 
                VerticalAlignmentValues v_value,
                bool? wrap_text = null,
                uint? text_rotation = null,
                uint? indent = null,
                int? relative_indent = null,
                bool? justify_last_line = null,
                bool? shrink_to_fit = null,
                uint? reading_order = null,
                string merge_cell = null)
        {
            Alignment alignment1 = new Alignment() 
            { 
                Horizontal = new EnumValue<HorizontalAlignmentValues>(h_value), 
                Vertical = new EnumValue<VerticalAlignmentValues>(v_value)                
            };
            // Worked case: position 44 of GenerateCellFormats passes 90, giving TextRotation 90;
            // positions 11 and 12 pass 180, giving a 90-degree clockwise turn.
            if (text_rotation.HasValue) { alignment1.TextRotation = text_rotation ?? null; }
            // A supplied false is written as an explicit wrapText false, as positions 42 and 46
            // do, rather than being left out.
            if (wrap_text.HasValue) { alignment1.WrapText = wrap_text ?? null; }
            // indent counts indent levels, not characters or points; GenerateCellFormats uses 2, 4
            // and 8, each with left alignment.
            if (indent.HasValue) { alignment1.Indent = indent ?? null; }
            // relative_indent, justify_last_line, shrink_to_fit and reading_order follow the same
            // only-if-supplied rule; no caller in this file passes any of them.
            if (relative_indent.HasValue) { alignment1.RelativeIndent = relative_indent ?? null; }
            if (justify_last_line.HasValue) { alignment1.JustifyLastLine = justify_last_line ?? null; }
            if (shrink_to_fit.HasValue) { alignment1.ShrinkToFit = shrink_to_fit ?? null; }
            if (reading_order.HasValue) { alignment1.ReadingOrder = reading_order ?? null; }
            // MergeCell is assigned whatever it holds, so with the default null the attribute
            // stays absent; no caller here passes a value.
            alignment1.MergeCell = merge_cell;
            return alignment1;
        }

    }
}
