/*
 * A project status with id, name, description and a ProjectStatuses value. Name and description
 * must both contain a non-whitespace character.
 */
using System;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.ProjectType {
    [Serializable]
    public sealed class CommonProjectStatus {
        private readonly int id;
        private readonly string name, description;
        private readonly ProjectStatuses project_status;

        public CommonProjectStatus(int id, string name, string description, ProjectStatuses project_status) {
            // Both checks run before any field is set, so no instance is returned with a blank
            // name or description.
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));
            if (string.IsNullOrWhiteSpace(description)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(description));
            
            this.id = id;
            this.name = name;
            this.description = description;
            this.project_status = project_status;
        }

        /// <summary>
        /// Shows only id and name.
        /// </summary>
        public override string ToString() => $"{nameof(id)}: {id}, {nameof(name)}: {name}";
        
        public int Id => id;
        public string Name => name;
        public string Description => description;
        public ProjectStatuses ProjectStatus => project_status;
    }
}
