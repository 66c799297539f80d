/*
 * Describes one entry in the settings side panel. Its type selects which content view is opened,
 * its name is the displayed text, and changes raise notifications through SetProperty. Section
 * titles are kept as constants next to the type enum.
 */
using ClientExtensions.AbstractClasses;
using System;

namespace ClientSettings.CommonItems
{
    /// <summary>
    /// Тип раздела
    /// </summary>
    public enum SettingsSectionTypes
    {
        /// <summary>
        /// This is the default value; the panel's navigation switch opens nothing for it.
        /// </summary>
        None,
        Cache,
        UserVisibility,
        ProjectControl
    }

    /// <summary>
    /// Названия разделов
    /// </summary>
    static class SettingsSectionNames
    {
        #region Названия разделов

        internal const string CacheName = "Управление кэшем";       

        internal const string UserVisibilityInListsName = "Видимость пользователей в списках";

        internal const string ProjectControlName = "Разделы проектов";

        #endregion
    }

    public class SettingsPanelSection : DefaultBase
    {
        bool is_visible;

        string name;

        string group_name;

        SettingsSectionTypes type;
        public SettingsSectionTypes Type { get => type; set => SetProperty(ref type, value); }

        /// <summary>
        /// Имя раздела
        /// </summary>
        public string Name { get => name; set => SetProperty(ref name, value); }

        /// <summary>
        /// Видим ли блок для пользователя
        /// </summary>
        public bool IsVisible { get => is_visible; set => SetProperty(ref is_visible, value); }

        /// <summary>
        /// Название группы
        /// </summary>
        public string GroupName { get => group_name; set => SetProperty(ref group_name, value); }

        public SettingsPanelSection()
        {
            // These are defaults; object initializers that set the same properties run after this
            // constructor and win.
            GroupName = "Другое";

            IsVisible = true;
        }
    }
}
