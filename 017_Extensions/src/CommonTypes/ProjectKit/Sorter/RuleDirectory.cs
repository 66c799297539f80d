/*
 * XML-configured sorting rule that decides whether a file matches and, if so, what its destination
 * name becomes. MathPatterns checks the file against every entry in Patterns and accepts it only
 * if all pass. BuildFileName joins the pieces from FileNameBuilder into a new name, and both
 * methods read the kit code passed in by the caller. XmlSerializer fills the attribute fields and
 * the two lists, and the list getters create empty lists on demand so neither returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Extensions.CommonTypes.ProjectKit.Sorter
{
    public class RuleDirectory : ConfigurationRule
    {
        #region Fields

        private List<Pattern> _patterns;
        private List<ItemBuilder> _fileNameBuilder;

        /// <summary>
        /// Plain public fields written as XML attributes. Values absent from the XML keep these
        /// defaults; for example, MaxFileNameLength stays int.MaxValue.
        /// </summary>
        [XmlAttribute] public bool IgnoreDirectories = false;
        [XmlAttribute] public bool IgnoreFiles = false;
        [XmlAttribute] public bool OnlyFiles = false;
        [XmlAttribute] public int MaxFileNameLength = int.MaxValue;

        [XmlAttribute] public string ZipByExtensions;
        [XmlAttribute] public string ZipExtensions;
        [XmlAttribute] public string ZipNotExtensions;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Each XmlArrayItem maps an element name to a Pattern subclass, so the serializer can read
        /// and write a mixed list of pattern kinds.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(Pattern))]
        [XmlArrayItem(typeof(ExtensionP), Type = typeof(ExtensionP))]
        [XmlArrayItem(typeof(NameRegexP), Type = typeof(NameRegexP))]
        [XmlArrayItem(typeof(PathRegexP), Type = typeof(PathRegexP))]
        [XmlArrayItem(typeof(NameKitCodeP), Type = typeof(NameKitCodeP))]
        public List<Pattern> Patterns
        {
            // Created on first read, so a null assigned through the setter is replaced by an empty
            // list the next time it is read.
            get => _patterns ?? (_patterns = new List<Pattern>());
            set => _patterns = value;
        }

        [XmlArray]
        [XmlArrayItem(typeof(ItemBuilder))]
        [XmlArrayItem(typeof(Text), Type = typeof(Text))]
        [XmlArrayItem(typeof(NameRegexB), Type = typeof(NameRegexB))]
        [XmlArrayItem(typeof(KitCode), Type = typeof(KitCode))]
        [XmlArrayItem(typeof(KitСhange), Type = typeof(KitСhange))]
        public List<ItemBuilder> FileNameBuilder
        {
            get => _fileNameBuilder ?? (_fileNameBuilder = new List<ItemBuilder>());
            set => _fileNameBuilder = value;
        }

        #endregion Properties

        /// <summary>
        /// Проверка совпадения расширения.
        /// </summary>
        public static bool IsMathExtension(string pattern, string ext)
        {
            // Compares each comma-separated entry with ext by exact, case-sensitive equality after
            // trimming spaces and asterisks. For example, "*.dwg, *.pdf" yields ".dwg" and ".pdf",
            // so ".pdf" returns true while ".PDF" returns false. A null pattern returns false.
            var pexts = pattern?.Split(',');
            return pexts?
                       .Select(x => x.Trim(' ', '*'))
                       .FirstOrDefault(x => x == ext) !=
                   null;
        }

        /// <summary>
        /// Метод для проверки совпадения файла с критериями правила.
        /// </summary>
        public bool MathPatterns(CommonMoveFileInfo file, string kitCode = null, string kitChange = null)
        {
            //Проверка критериев
            try
            {
                // Every pattern must pass: the first failing one returns false, and an empty list
                // returns true. Pattern kinds not handled by the switch are skipped.
                foreach (var pattern in Patterns)
                {
                    switch (pattern)
                    {
                        //Проверка по расширению
                        case ExtensionP extensionP:
                            // Each raw result goes through NotOperator, and a false outcome from
                            // it rejects the file.
                            if (!extensionP.NotOperator(IsMathExtension(extensionP.Value, file.Extension)))
                                return false;
                            break;

                        //Проверка по регулярке имени файла без пути
                        case NameRegexP nameRegexP:
                            // Regex.IsMatch finds a match anywhere in the name unless the pattern
                            // is anchored.
                            if (!nameRegexP.NotOperator(Regex.IsMatch(file.SourceName, nameRegexP.Value)))
                                return false;
                            break;

                        //Проверка по регулярке пути к файлу
                        case PathRegexP pathRegexP:
                            if (!pathRegexP.NotOperator(Regex.IsMatch(file.SourcePath, pathRegexP.Value)))
                                return false;
                            break;

                        //Проверка по кодам комплекта
                        case NameKitCodeP nameKitCodeP:
                            switch (nameKitCodeP.ConditionValue)
                            {
                                case NameKitCodeP.Condition.StartsWith:
                                    // Kit code comparisons lower-case both sides with the current
                                    // culture, so matching ignores case.
                                    if (!nameKitCodeP.NotOperator(file.SourceName.ToLower().StartsWith(kitCode.ToLower())))
                                        return false;
                                    break;

                                case NameKitCodeP.Condition.EndsWith:
                                    if (!nameKitCodeP.NotOperator(file.SourceName.ToLower().EndsWith(kitCode.ToLower())))
                                        return false;
                                    break;

                                case NameKitCodeP.Condition.StartsOrEndsWith:
                                    if (!nameKitCodeP.NotOperator(file.SourceName.ToLower().StartsWith(kitCode.ToLower()) || file.SourceName.ToLower().EndsWith(kitCode.ToLower())))
                                        return false;
                                    break;

                                case NameKitCodeP.Condition.Contains:
                                    if (!nameKitCodeP.NotOperator(file.SourceName.ToLower().Contains(kitCode.ToLower())))
                                        return false;
                                    break;

                                // A condition value outside the four handled ones rejects the
                                // file.
                                default: return false;
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Any exception, such as one from an invalid regular expression or from a null kit
                // code, ends the check with false instead of propagating.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Построение файла по установленному шаблону.
        /// </summary>
        public string BuildFileName(CommonMoveFileInfo file, string kitCode = null, string kitChange = null)
        {
            // With no builder items, the destination name is returned as is, without the
            // whitespace and character cleanup applied below.
            if (FileNameBuilder.Count == 0)
                return file.DestinationName;

            var filename = string.Empty;

            foreach (var buz in FileNameBuilder)
            {
                switch (buz)
                {
                    case Text text:
                        // Before, Value and After are appended in that order, and null parts add
                        // nothing.
                        filename = filename + text.Before + text.Value + text.After;
                        break;

                    case NameRegexB nameRegexB:
                        // An invalid regular expression throws inside the try and is swallowed, so
                        // this piece is skipped and building continues.
                        try
                        {
                            var match = Regex.Match(file.DestinationName, nameRegexB.Value);
                            // Only the first match is used. A failed or empty match adds nothing,
                            // not even its Before and After.
                            filename += match.Success && !string.IsNullOrEmpty(match.Value) ? nameRegexB.Before + match.Value + nameRegexB.After : null;
                        }
                        catch { }
                        break;

                    case KitCode kitCodeB:
                        // Kit code and kit change pieces appear only when their argument is
                        // non-empty. For example, kitCode "AB-12" with Before "" and After "_"
                        // adds "AB-12_".
                        filename += !string.IsNullOrEmpty(kitCode) ? kitCodeB.Before + kitCode + kitCodeB.After : null;
                        break;

                    case KitСhange kitChangeB:
                        filename += !string.IsNullOrEmpty(kitChange) ? kitChangeB.Before + kitChange + kitChangeB.After : null;
                        break;

                    default:
                        break;
                }
            }
            // The result is trimmed and each run of whitespace becomes one space, then
            // RemoveInvalidChars is called with "_". For example, "  AB-12_  Plan  " becomes
            // "AB-12_ Plan" before that call.
            return GeneralClass.RemoveInvalidChars(Regex.Replace(filename?.Trim() ?? string.Empty, @"\s+", " "), "_");
        }
    }
}
