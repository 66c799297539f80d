using ClientExtensions.Types;
using System;
using System.Collections.Generic;

namespace ClientUserControls
{
    /// <summary>
    /// Builds the icon pack: WPF path markup for each IconType in a 24x24 box. The shapes are plain
    /// (an arrow points the way its name says, a cross closes, a plus adds ...); IconType.None has no
    /// shape, so an icon set to None draws nothing.
    /// </summary>
    public static class IconPackFactory
    {
        /// <summary>
        /// An arc that ends on its own start point draws nothing, so the circles end 0.01 short of
        /// it.
        /// </summary>
        private const string Circle = "M12,2 A10,10 0 1 1 11.99,2 Z";
        private const string Square = "M3,3 L21,3 L21,21 L3,21 Z";
        private const string Cross = "M5,3 L12,10 L19,3 L21,5 L14,12 L21,19 L19,21 L12,14 L5,21 L3,19 L10,12 L3,5 Z";
        private const string Plus = "M10,3 L14,3 L14,10 L21,10 L21,14 L14,14 L14,21 L10,21 L10,14 L3,14 L3,10 L10,10 Z";
        private const string Check = "M2,13 L5,10 L9,14 L19,4 L22,7 L9,20 Z";
        private const string Up = "M12,4 L21,18 L3,18 Z";
        private const string Down = "M3,6 L21,6 L12,20 Z";
        private const string Left = "M4,12 L18,3 L18,21 Z";
        private const string Right = "M20,12 L6,21 L6,3 Z";
        /// <summary>
        /// Path markup fills by the even-odd rule by default, so the inner circle of Search and the
        /// bars inside Warning are cut out as holes.
        /// </summary>
        private const string Search = "M10,2 A8,8 0 1 1 9.99,2 Z M10,5 A5,5 0 1 0 10.01,5 Z M15,17 L17,15 L22,20 L20,22 Z";
        private const string Pin = "M8,2 L16,2 L16,4 L15,4 L15,11 L18,14 L18,16 L13,16 L13,22 L11,22 L11,16 L6,16 L6,14 L9,11 L9,4 L8,4 Z";
        private const string Menu = "M3,5 L21,5 L21,7 L3,7 Z M3,11 L21,11 L21,13 L3,13 Z M3,17 L21,17 L21,19 L3,19 Z";
        private const string Warning = "M12,2 L23,21 L1,21 Z M11,8 L13,8 L13,15 L11,15 Z M11,17 L13,17 L13,19 L11,19 Z";
        private const string Star = "M12,2 L15,9 L22,9 L16.5,13.5 L18.5,21 L12,16.5 L5.5,21 L7.5,13.5 L2,9 L9,9 Z";
        private const string Folder = "M2,5 L10,5 L12,7 L22,7 L22,20 L2,20 Z";
        private const string Letter = "M2,5 L22,5 L22,19 L2,19 Z M3,6 L12,13 L21,6";
        private const string User = "M12,3 A4,4 0 1 1 11.99,3 Z M4,21 C4,15 20,15 20,21 Z";
        private const string Document = "M5,2 L15,2 L20,7 L20,22 L5,22 Z";

        /// <summary>
        /// Every value but None gets an entry. A name no rule matches gets Circle, so the pack
        /// never lacks a value.
        /// </summary>
        public static IDictionary<IconType, string> Create()
        {
            var pack = new Dictionary<IconType, string>();
            foreach (IconType icon_type in Enum.GetValues(typeof(IconType)))
            {
                if (icon_type == IconType.None) continue;
                // Names are lowercased so matching ignores case, for example ArrowUp becomes
                // arrowup.
                pack[icon_type] = GetShape(icon_type.ToString().ToLowerInvariant());
            }
            return pack;
        }

        private static string GetShape(string name)
        {
            // The first match wins, so the order of these checks matters. A name with "add" and
            // "folder" gets Plus, and "userlist" gets Menu, because "list" is tested before
            // "user".
            if (name.Contains("close") || name.Contains("cross") || name.Contains("times") || name.Contains("trash")) return Cross;
            if (name.Contains("plus") || name.Contains("add")) return Plus;
            if (name.Contains("check") || name.Contains("succes")) return Check;
            if (name.Contains("search")) return Search;
            if (name.Contains("pin")) return Pin;
            if (name.Contains("menu") || name.Contains("list")) return Menu;
            if (name.Contains("warning") || name.Contains("alert") || name.Contains("attention") || name.Contains("exclamation")) return Warning;
            if (name.Contains("star") || name.Contains("league")) return Star;
            if (name.Contains("folder")) return Folder;
            if (name.Contains("letter") || name.Contains("mail")) return Letter;
            if (name.Contains("user") || name.Contains("person") || name.Contains("account")) return User;
            if (name.Contains("paper") || name.Contains("file") || name.Contains("document") || name.Contains("book")) return Document;
            // A bare "up" or "down" counts only as the whole name, since a plain substring test
            // would also catch words that merely contain them.
            if (name == "up" || name.Contains("arrowup") || name.Contains("chevronup") || name.Contains("arrowdoubleup") || name.Contains("triangleup") || name.Contains("upload")) return Up;
            if (name == "down" || name.Contains("arrowdown") || name.Contains("triangledown") || name.Contains("chevrondown") || name.Contains("download")) return Down;
            if (name.Contains("arrowleft")) return Left;
            if (name.Contains("arrowright") || name.Contains("forward") || name.Contains("play") || name.Contains("navigate")) return Right;
            if (name.Contains("table") || name.Contains("calendar") || name.Contains("stop")) return Square;
            return Circle;
        }
    }
}
