/*
 * Serializable summary of a sorter configuration, either copied from an XML-loaded
 * FileSorterConfiguration or built from parts. The rules list is not carried over.
 */
using System;
using System.Xml.Serialization;

namespace Extensions.CommonTypes.ProjectKit.Sorter {
    [Serializable]
    public class CommonFileSorterConfiguration {
        private Guid? guid;
        private string name;
        private string tool_tip;
        private string description;

        public CommonFileSorterConfiguration(FileSorterConfiguration file_sorter_configuration) {
            // The source Guid is non-nullable, so this constructor always sets a value. A null
            // argument throws NullReferenceException here.
            guid = file_sorter_configuration.Guid;
            name = file_sorter_configuration.Name;
            tool_tip = file_sorter_configuration.ToolTip;
            description = file_sorter_configuration.Description;
        }

        /// <summary>
        /// Here guid may be null, unlike with the copying constructor.
        /// </summary>
        public CommonFileSorterConfiguration(Guid? guid, string name, string tool_tip, string description) {
            this.guid = guid;
            this.name = name;
            this.tool_tip = tool_tip;
            this.description = description;
        }

        public Guid? Guid => guid;
        public string Name => name;
        public string ToolTip => tool_tip;
        public string Description => description;
    }
}
