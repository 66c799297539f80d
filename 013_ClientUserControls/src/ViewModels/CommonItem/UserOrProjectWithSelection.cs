using ClientExtensions.Contracts.Users;
using ClientExtensions.Types;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;
using System.Collections.Generic;

namespace ClientUserControls.ViewModels.CommonItem
{
    /// <summary>
    /// Selectable list entry wrapping either a user or a project; Type tells which one it is.
    /// </summary>
    public sealed class UserOrProjectWithSelection
        : BindableBase, IUserOrProjectWithSelection
    {
        private int id;
        public int Id { get => this.id; private set => this.SetProperty(ref this.id, value); }

        private string full_name;
        public string FullName { get => this.full_name; private set => this.SetProperty(ref this.full_name, value); }

        private bool is_selected;
        public bool IsSelected { get => this.is_selected; set => this.SetProperty(ref this.is_selected, value); }

        private SelectableType type;
        public SelectableType Type { get => this.type; set => this.SetProperty(ref this.type, value); }

        /// <summary>
        /// Matches by Id alone, so a user and a project that share an Id count as equal.
        /// </summary>
        public static IEqualityComparer<UserOrProjectWithSelection> IdComparer { get; }
            = new EqualityComparer();

        public UserOrProjectWithSelection(CommonUser common_user)
        {
            this.Id = common_user.Id;
            // Surname, name and patronymic joined by single spaces. A missing part leaves an extra
            // space.
            this.FullName = common_user.Surname + " " + common_user.Name + " " + common_user.Patronymic;
            this.Type = SelectableType.User;
        }

        public UserOrProjectWithSelection(CommonProject common_project)
        {
            this.Id = common_project.Id;
            this.FullName = common_project.ShortName;
            this.Type = SelectableType.Project;
        }

        public override string ToString()
            => "Id" + ": " + Id + ", " + FullName;

        /// <summary>
        /// Two nulls are not equal. GetHashCode throws on null because it reads obj.Id.
        /// </summary>
        public sealed class EqualityComparer : IEqualityComparer<UserOrProjectWithSelection>
        {
            /// <summary>Determines whether the specified objects are equal.</summary>
            /// <returns>true if the specified objects are equal; otherwise, false.</returns>
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            public bool Equals(UserOrProjectWithSelection x, UserOrProjectWithSelection y)
                => y is { } && x is { } && x.Id == y.Id;

            /// <summary>Returns a hash code for the specified object.</summary>
            /// <returns>A hash code for the specified object.</returns>
            /// <param name="obj">The object for which a hash code is to be returned.</param>
            public int GetHashCode(UserOrProjectWithSelection obj)
                => obj.Id;
        }
    }
}
