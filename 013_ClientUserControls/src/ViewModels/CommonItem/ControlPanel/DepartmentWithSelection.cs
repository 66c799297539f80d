/*
 * Turns a CommonDepartment into a selectable, bindable entry of type SelectableType.Department,
 * exposing its Id, name, description and an optional display colour. The constructor throws on a
 * null department and copies the fields through the notifying setters. Color is set only in the
 * constructor, and its setter raises no change notification.
 */
using ClientExtensions.Contracts.Users;
using ClientExtensions.Types;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;
using System;
using System.Windows.Media;
using Logger = Extensions.Logger;

namespace ClientUserControls.ViewModels.CommonItem.ControlPanel
{
    public sealed class DepartmentWithSelection
        : BindableBase, IUserOrProjectWithSelection, ClientExtensions.Contracts.IColor
    {
        private int id;
        public int Id { get => this.id; private set => this.SetProperty(ref this.id, value); }

        private string full_name;
        public string FullName { get => this.full_name; private set => this.SetProperty(ref this.full_name, value); }

        private string description;
        public string Description { get => this.description; set => this.SetProperty(ref this.description, value); }

        private bool is_selected;
        public bool IsSelected { get => this.is_selected; set => this.SetProperty(ref this.is_selected, value); }

        private SelectableType type;
        public SelectableType Type { get => this.type; set => this.SetProperty(ref this.type, value); }

        private Color color;
        public Color Color { get => this.color; private set => this.color = value; }

        public DepartmentWithSelection(CommonDepartment common_department)
        {
            if (common_department is null)
                throw new ArgumentNullException(nameof(common_department));

            this.Id = common_department.Id;
            this.FullName = common_department.Name;
            this.Description = common_department.Description;
            this.Type = SelectableType.Department;


            // A null department Color leaves Color at its default value. Any non-null string, even
            // an empty one, goes to the converter.
            if (common_department.Color is { })
            {
                try
                {
                    // A '#' is prepended before parsing, so a stored "FF0000" is read as
                    // "#FF0000", which ColorConverter parses as red.
                    this.Color = (Color)ColorConverter.ConvertFromString(string.Concat("#", common_department.Color));
                }
                catch (Exception exception)
                {
                    Logger.Log.Instance.ForMethod()
                        .Error($"При конвертации цвета отдела возникла ошибка. Name: {common_department.Name}, Color: {common_department.Color}", exception);

                    // After logging, the exception is rethrown, so a colour string that fails to
                    // parse makes the constructor fail and no entry is created.
                    throw;
                }
            }
        }
    }
}
