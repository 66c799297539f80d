/*
 * Serializable, sealed holder for an event definition: an id, a name, a description and a
 * ProjectEvent value, set once in the constructor and read through getters.
 */
using System;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.ProjectType
{
    [Serializable]
    public sealed class CommonProjectEvents
    {
        readonly int id;
        readonly string name;
        readonly string description;
        readonly ProjectEvent project_event;

        public CommonProjectEvents(int id, string name, string description, ProjectEvent project_event)
        {
            this.id = id;
            this.project_event = project_event;
            // Name and description must not be null, but empty strings pass. The id is not
            // range-checked, unlike the ids in CommonProjectHistory.
            this.name = name ?? throw new ArgumentNullException("name");
            this.description = description ?? throw new ArgumentNullException("description");
        }

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
        }

        public ProjectEvent Event
        {
            get { return project_event; }
        }
    }
}
