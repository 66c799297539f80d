/*
 * XML model for sorter configurations, read and written with XmlSerializer. A
 * FileSorterConfigurationFile holds an array of configurations. Each configuration has attributes
 * for Guid, name, tool tip and description, plus a rules list whose items are stored as
 * RuleDirectory or RuleFile elements. Pattern subclasses carry a text value and a NOT flag that
 * inverts their match result. ItemBuilder subclasses carry a value with text to place before and
 * after it. Collections are created lazily, so readers never see null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extensions.CommonTypes.ProjectKit.Sorter {
    public class FileSorterConfiguration {
        #region items

        [XmlAttribute] public Guid Guid;
        [XmlAttribute] public string Name;
        [XmlAttribute] public string ToolTip;
        [XmlAttribute] public string Description;

        private List<ConfigurationRule> _rules;

        /// <summary>
        /// The two attributes let the list hold RuleDirectory and RuleFile items, and each item is
        /// written as an element named after its type.
        /// </summary>
        [XmlElement(Type = typeof(RuleDirectory))]
        [XmlElement(Type = typeof(RuleFile))]
        public List<ConfigurationRule> Rules {
            // Created on first read, so assigning null just makes the next read return a fresh
            // empty list.
            get => _rules ?? (_rules = new List<ConfigurationRule>());
            set => _rules = value;
        }

        #endregion
    }

    public class ConfigurationRule {
        [XmlAttribute] public string Source;
        [XmlAttribute] public string Destination;
        [XmlAttribute] public bool Required;
    }

    public class FileSorterConfigurationFile {
        private FileSorterConfiguration[] _configurations;

        [XmlElement] public FileSorterConfiguration[] Configurations {
            // Same lazy pattern: a null or never-set value reads as an empty array.
            get => _configurations ?? (_configurations = new FileSorterConfiguration[0]);
            set => _configurations = value;
        }
    }

    public class Pattern {
        [XmlAttribute] public string Value;
        [XmlAttribute] public bool NOT;

        /// <summary>
        /// NOT inverts the given result. With NOT true, a match (true) becomes false and a miss
        /// becomes true.
        /// </summary>
        public bool NotOperator(bool v) => NOT ? !v : v;
    }

    public class ItemBuilder {
        [XmlAttribute] public string Value;
        [XmlAttribute] public string Before;
        [XmlAttribute] public string After;
    }

    public class ExtensionP : Pattern { }

    public class NameKitCodeP : Pattern {
        public enum Condition {
            None,

            /// <summary>
            /// В начале.
            /// </summary>
            StartsWith,

            /// <summary>
            /// В конце без расширения файла.
            /// </summary>
            EndsWith,

            /// <summary>
            /// В начале или в конце без расширения файла.
            /// </summary>
            StartsOrEndsWith,

            /// <summary>
            /// В любом месте.
            /// </summary>
            Contains
        }

        /// <summary>
        /// Parses Value by member name, case-sensitively; null, empty or unknown text yields None.
        /// A numeric string also parses, e.g. "2" gives EndsWith.
        /// </summary>
        public Condition ConditionValue => Enum.TryParse(Value, out Condition result) ? result : Condition.None;
    }

    public class PathRegexP : Pattern { }

    public class NameRegexP : Pattern { }

    public class NameRegexB : ItemBuilder { }

    public class KitСhange : ItemBuilder { }

    public class KitCode : ItemBuilder { }
}
