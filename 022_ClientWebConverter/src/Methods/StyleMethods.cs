/*
 * Converts single style values both ways between the strings of FlowDocument properties (XAML) and
 * CSS, with no mutable state. Keyword properties go through the paired tables and Lookup. Colours
 * go through ParseColor and are then printed in each side's form. Lengths go through CssPixels,
 * which XamlFontSize and XamlThickness build on. Numbers are parsed and printed with the invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ClientWebConverter.Methods
{
    /// <summary>
    /// Converts single style values between the strings of FlowDocument properties (XAML) and CSS.
    /// Every XAML value it returns is one the XAML reader accepts; a value it cannot convert gives
    /// null, and the property is then left out.
    /// </summary>
    internal static class StyleMethods
    {
        /// <summary>
        /// Using the invariant culture makes "1.5" parse and print with a dot whatever the
        /// machine's culture.
        /// </summary>
        private static readonly CultureInfo invariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// Splits lists for decorations and thicknesses, so "1,2", "1 2" and a mix of separators
        /// all give the same parts.
        /// </summary>
        private static readonly char[] separators = { ',', ' ', '\t' };

        // Keyword pairs (CSS, XAML); going to CSS the first pair with the XAML value wins.
        public static readonly string[,] TextAlignments = { { "left", "Left" }, { "right", "Right" }, { "center", "Center" }, { "justify", "Justify" }, { "start", "Left" }, { "end", "Right" } };
        public static readonly string[,] FontStyles = { { "normal", "Normal" }, { "italic", "Italic" }, { "oblique", "Oblique" } };
        public static readonly string[,] BaselineAlignments = { { "sub", "Subscript" }, { "super", "Superscript" }, { "baseline", "Baseline" } };
        public static readonly string[,] TextDecorations = { { "underline", "Underline" }, { "line-through", "Strikethrough" }, { "overline", "OverLine" } };
        /// <summary>
        /// Maps each XAML named weight to CSS, ignoring case; synonyms share a value, and Normal
        /// and Bold give the CSS keywords rather than numbers.
        /// </summary>
        private static readonly Dictionary<string, string> css_font_weights = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Thin", "100" }, { "ExtraLight", "200" }, { "UltraLight", "200" }, { "Light", "300" }, { "Normal", "normal" }, { "Regular", "normal" },
            { "Medium", "500" }, { "SemiBold", "600" }, { "DemiBold", "600" }, { "Bold", "bold" }, { "ExtraBold", "800" }, { "UltraBold", "800" },
            { "Black", "900" }, { "Heavy", "900" }, { "ExtraBlack", "950" }, { "UltraBlack", "950" }
        };
        /// <summary>
        /// Keyword font sizes in pixels, matched ignoring case.
        /// </summary>
        private static readonly Dictionary<string, double> css_font_sizes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "xx-small", 9 }, { "x-small", 10 }, { "small", 13 }, { "medium", 16 }, { "large", 18 }, { "x-large", 24 }, { "xx-large", 32 }
        };

        /// <summary>
        /// ToXaml matches column 0 (CSS) and returns column 1; ToCss does the reverse.
        /// </summary>
        public static string ToXaml(string[,] keywords, string css) => Lookup(keywords, css, 0);
        public static string ToCss(string[,] keywords, string xaml) => Lookup(keywords, xaml, 1);

        /// <summary>
        /// Scans rows from the top and returns the other column of the first match, so
        /// ToCss(TextAlignments, "Left") gives "left", never "start". A null value matches no row
        /// and gives null.
        /// </summary>
        private static string Lookup(string[,] keywords, string value, int from)
        {
            for (int row = 0; row < keywords.GetLength(0); row++)
            {
                if (string.Equals(keywords[row, from], value?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return keywords[row, 1 - from];
                }
            }
            return null;
        }

        /// <summary>
        /// XAML "Underline, Strikethrough" -> CSS "underline line-through", and back with ", ".
        /// </summary>
        public static string ConvertDecorations(string value, bool to_xaml)
        {
            // Words the table does not know are dropped: to_xaml "underline blink" gives just
            // "Underline".
            string[] parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => to_xaml ? ToXaml(TextDecorations, part) : ToCss(TextDecorations, part))
                .Where(part => part != null)
                .ToArray();
            // Null when no word was recognised, so the property is left out rather than set empty.
            return parts.Length == 0 ? null : string.Join(to_xaml ? ", " : " ", parts);
        }

        /// <summary>
        /// A colour as CSS: "#RRGGBB" when opaque, otherwise rgba().
        /// </summary>
        public static string CssColor(string xaml_brush)
        {
            Color? color = ParseColor(xaml_brush);
            if (color == null)
            {
                return null;
            }
            Color c = color.Value;
            // The alpha is written as a fraction with at most three decimals: A = 128 gives
            // 128/255, printed as 0.502.
            return c.A == 255
                ? $"#{c.R:X2}{c.G:X2}{c.B:X2}"
                : string.Format(invariant, "rgba({0},{1},{2},{3:0.###})", c.R, c.G, c.B, c.A / 255.0);
        }

        /// <summary>
        /// A colour as XAML "#AARRGGBB". System colours and anything else XAML has no name for give null.
        /// </summary>
        public static string XamlColor(string css_color)
        {
            Color? color = ParseColor(css_color);
            // Always eight hex digits with alpha first, even for opaque colours.
            return color == null ? null : $"#{color.Value.A:X2}{color.Value.R:X2}{color.Value.G:X2}{color.Value.B:X2}";
        }

        /// <summary>
        /// Reads "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" (XAML puts alpha first), rgb()/rgba()
        /// and the named web colours.
        /// </summary>
        private static Color? ParseColor(string value)
        {
            value = value?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            if (value[0] == '#')
            {
                string hex = value.Substring(1);
                // Short forms double each digit: "#F80" becomes "FF8800", and "#8F80" becomes
                // "88FF8800".
                if (hex.Length == 3 || hex.Length == 4)
                {
                    hex = string.Concat(hex.Select(digit => new string(digit, 2)));
                }
                // Six digits get an opaque alpha of FF in front.
                if (hex.Length == 6)
                {
                    hex = "FF" + hex;
                }
                // Parsed as uint because an alpha above 7F does not fit a signed int; unchecked
                // then reinterprets the bits for FromArgb. Any length other than 3, 4, 6 or 8
                // digits, or a non-hex digit, gives null.
                return hex.Length == 8 && uint.TryParse(hex, NumberStyles.HexNumber, invariant, out uint argb)
                    ? Color.FromArgb(unchecked((int)argb))
                    : (Color?)null;
            }
            if (value.StartsWith("rgb", StringComparison.OrdinalIgnoreCase) && value.EndsWith(")"))
            {
                // Takes the text after the first '(' and splits on commas, spaces and slashes, so
                // "rgb(1,2,3)" and "rgb(1 2 3 / 0.5)" both give numbers.
                string[] parts = value.Substring(value.IndexOf('(') + 1).TrimEnd(')').Split(new[] { ',', ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
                // A part that is not a number (such as "50%") becomes NaN, so the single check
                // below rejects the whole colour.
                double[] numbers = parts.Select(part => double.TryParse(part, NumberStyles.Float, invariant, out double number) ? number : double.NaN).ToArray();
                if ((numbers.Length == 3 || numbers.Length == 4) && !numbers.Any(double.IsNaN))
                {
                    // Clamps each channel to 0..255 and rounds. The alpha is a fraction scaled by
                    // 255: 0.5 becomes 127.5, which rounds to even, giving 128.
                    int Channel(double number) => (int)Math.Round(Math.Min(255, Math.Max(0, number)));
                    return Color.FromArgb(numbers.Length == 4 ? Channel(numbers[3] * 255) : 255, Channel(numbers[0]), Channel(numbers[1]), Channel(numbers[2]));
                }
                return null;
            }
            Color named = Color.FromName(value);
            // An unknown name gives a colour that is not known, and system colour names such as
            // "Window" are refused; both give null.
            return named.IsKnownColor && !named.IsSystemColor ? named : (Color?)null;
        }

        /// <summary>
        /// A CSS length in pixels of 1/96 inch, the unit of both CSS px and WPF; em and % count
        /// from the 16px default font. Null when the text is no length.
        /// </summary>
        public static double? CssPixels(string css_length)
        {
            // The whole string must be an optional sign, a number and an optional unit; no unit
            // means px. For example "12pt" becomes 12 * 96 / 72 = 16.
            Match match = Regex.Match(css_length.Trim(), @"^([-+]?(?:\d+\.?\d*|\.\d+))\s*(px|pt|pc|em|rem|%|in|cm|mm)?$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            // This cannot fail, because the regex has already matched a plain decimal.
            double number = double.Parse(match.Groups[1].Value, NumberStyles.Float, invariant);
            switch (match.Groups[2].Value.ToLowerInvariant())
            {
                case "pt": return number * 96 / 72;
                // One pica is 12pt, or 16px.
                case "pc": return number * 16;
                case "em":
                case "rem": return number * 16;
                // "150%" gives 150 * 16 / 100 = 24.
                case "%": return number * 16 / 100;
                case "in": return number * 96;
                // 2.54cm is one inch, or 96px.
                case "cm": return number * 96 / 2.54;
                case "mm": return number * 96 / 25.4;
                default: return number;
            }
        }

        /// <summary>
        /// CSS font-size (length or keyword) -> XAML FontSize; sizes outside (0, 1000] give null.
        /// </summary>
        public static string XamlFontSize(string css)
        {
            // The keyword table is tried before lengths: "large" gives 18, and "2em" gives 32.
            double? size = css_font_sizes.TryGetValue(css.Trim(), out double keyword_size) ? keyword_size : CssPixels(css);
            // A null size fails the lifted comparisons and gives null; "0" and "-5px" give null
            // too. The format "0.##" turns 13.333 into "13.33".
            return size > 0 && size <= 1000 ? size.Value.ToString("0.##", invariant) : null;
        }

        public static string CssFontSize(string xaml)
        {
            // The XAML value must be a plain number and is taken as pixels: "12" gives "12px",
            // while "12pt" gives null.
            return double.TryParse(xaml, NumberStyles.Float, invariant, out double size) ? size.ToString("0.##", invariant) + "px" : null;
        }

        public static string XamlFontWeight(string css)
        {
            css = css.Trim().ToLowerInvariant();
            // Bolder and lighter become the absolute Bold and Normal. A number from 1 to 999
            // passes through unchanged, so "700" stays "700".
            return css == "bold" || css == "bolder" ? "Bold"
                : css == "normal" || css == "lighter" ? "Normal"
                : int.TryParse(css, out int weight) && weight > 0 && weight < 1000 ? css
                : null;
        }

        public static string CssFontWeight(string xaml)
        {
            // A named weight comes first ("SemiBold" gives "600"); otherwise a number from 1 to
            // 999 passes through trimmed.
            return css_font_weights.TryGetValue(xaml.Trim(), out string css) ? css
                : int.TryParse(xaml, out int weight) && weight > 0 && weight < 1000 ? xaml.Trim()
                : null;
        }

        /// <summary>
        /// CSS "top [right [bottom [left]]]" -> XAML "left,top,right,bottom". WPF takes no
        /// negative block thickness, so a negative side becomes 0; "auto" counts as 0.
        /// </summary>
        public static string XamlThickness(string css)
        {
            double?[] sides = css.Split(separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(side => side.Equals("auto", StringComparison.OrdinalIgnoreCase) ? 0 : CssPixels(side))
                .ToArray();
            // No sides, more than four sides, or any side that is not a length gives null.
            if (sides.Length == 0 || sides.Length > 4 || sides.Any(side => side == null))
            {
                return null;
            }
            // Follows the CSS shorthand: right defaults to top, bottom to top, and left to right.
            // "10px 20px" gives left 20, top 10, right 20, bottom 10, written "20,10,20,10".
            double top = sides[0].Value;
            double right = sides.Length > 1 ? sides[1].Value : top;
            double bottom = sides.Length > 2 ? sides[2].Value : top;
            double left = sides.Length > 3 ? sides[3].Value : right;
            return string.Join(",", new[] { left, top, right, bottom }.Select(side => Math.Max(0, side).ToString("0.##", invariant)));
        }

        /// <summary>
        /// XAML "uniform", "horizontal,vertical" or "left,top,right,bottom" -> CSS "top right bottom left" in px.
        /// </summary>
        public static string CssThickness(string xaml)
        {
            double[] sides = xaml.Split(separators, StringSplitOptions.RemoveEmptyEntries)
                .Select(side => double.TryParse(side, NumberStyles.Float, invariant, out double number) ? number : double.NaN)
                .ToArray();
            // Three values are refused because a XAML thickness takes one, two or four.
            if (sides.Any(double.IsNaN) || (sides.Length != 1 && sides.Length != 2 && sides.Length != 4))
            {
                return null;
            }
            // Two values mean horizontal then vertical: "5,10" gives left 5, top 10, right 5,
            // bottom 10, written "10px 5px 10px 5px".
            double left = sides[0];
            double top = sides.Length > 1 ? sides[1] : left;
            double right = sides.Length > 2 ? sides[2] : left;
            // Here Length > 2 can only mean four values, since three were refused above.
            double bottom = sides.Length > 2 ? sides[3] : top;
            return string.Join(" ", new[] { top, right, bottom, left }.Select(side => side.ToString("0.##", invariant) + "px"));
        }
    }
}
