/*
 * Shows users grouped by department, with a check box on each group header that mirrors the
 * selection of that department's users. Clicking a group box copies its state to every user whose
 * CommonDepartmentName equals the group name. Clicking a user box recomputes only its own group's
 * box. Groups are matched to users by comparing CommonDepartmentName with the string form of the
 * CollectionViewGroup name.
 */
using ClientExtensions.Helpers;
using ClientLogic;
using ClientProjectControl.CommonItems;
using Extensions.CommonTypes.GeneralType;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ClientProjectControl.Extensions
{
  /// <summary>
  /// Interaction logic for ExtendedUserList.xaml
  /// </summary>
  public partial class ExtendedUserList : UserControl
  {
    #region конструктор
    public ExtendedUserList()
    {
      // Departments is filled before InitializeComponent, so it is already assigned when the XAML
      // markup loads.
      Departments = new ObservableCollection<CommonDepartment>(LANROTOGeneral.Instace.DepartmentsArray);
      InitializeComponent();
    }

    #endregion

    #region свойство зависимостей для выделения элементов

    /// <summary>
    /// Defaults to SelectionMode.Multiple.
    /// </summary>
    public static readonly DependencyProperty SelectionModeProperty =
        DependencyProperty.Register(
          name: "SelectionMode", propertyType: typeof(SelectionMode), ownerType: typeof(ExtendedUserList),
          typeMetadata: new PropertyMetadata(SelectionMode.Multiple));

    public SelectionMode SelectionMode
    {
      get { return (SelectionMode)GetValue(SelectionModeProperty); }
      set { SetValue(SelectionModeProperty, value); }
    }

    #endregion	

    #region свойство зависимостей для описывания каждого пользователя

    /// <summary>
    /// BindsTwoWayByDefault means a binding to UsersCollection with no explicit Mode also writes
    /// changes back to its source.
    /// </summary>
    public static readonly DependencyProperty UsersCollectionProperty =
        DependencyProperty.Register(
          name: "UsersCollection", propertyType: typeof(ObservableCollection<ProjectControlUser>), ownerType: typeof(ExtendedUserList),
          typeMetadata: new FrameworkPropertyMetadata(new ObservableCollection<ProjectControlUser>(),
          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public ObservableCollection<ProjectControlUser> UsersCollection
    {
      get { return (ObservableCollection<ProjectControlUser>)GetValue(UsersCollectionProperty); }
      set { SetValue(UsersCollectionProperty, value); }
    } 
    #endregion

    #region реализация иерархической информации о доступном множестве пользователей

    [Obsolete]
    public ObservableCollection<CommonDepartment> Departments { get => departments; set => departments = value; }

    #endregion
    public bool ThreeStateSelectionEnabled
    {
      get { return (bool)GetValue(ThreeStateSelectionEnabledProperty); }
      set { SetValue(ThreeStateSelectionEnabledProperty, value); }
    }
    /// <summary>
    /// Defaults to false.
    /// </summary>
    public static readonly DependencyProperty ThreeStateSelectionEnabledProperty =
        DependencyProperty.Register(
          name: "ThreeStateSelectionEnabled", propertyType: typeof(bool), ownerType: typeof(ExtendedUserList),
          typeMetadata: new PropertyMetadata(false));

    #region отображение в группе boolean состояни группы чекбокса

    /// <summary>
    /// Sets the group box from the current user selection as soon as it loads, so its state is
    /// right before any click.
    /// </summary>
    private void Group_CheckBox_OnLoaded(object sender, RoutedEventArgs e)
    {
      if (sender is CheckBox check_box)
      {
        string group_name = GetGroupCheckBoxName(check_box);
        SetGroupCheckBox(check_box, group_name);
      }
    }

    /// <summary>
    /// When Click fires, WPF has already toggled IsChecked, so the new value (true, false or null)
    /// is copied to the users. If it is null, no user is then true or false, and the recomputation
    /// leaves the box null.
    /// </summary>
    private void Group_CheckBox_OnClick(object sender, RoutedEventArgs e)
    {
      if (sender is CheckBox check_box)
      {
        string group_name = GetGroupCheckBoxName(check_box);
        foreach (var per in UsersCollection.Where(user => user.CommonDepartmentName == group_name))
        {
          per.IsSelected = check_box.IsChecked;
        }

        SetGroupCheckBox(check_box, group_name);
      }
    }

    private void User_CheckBox_OnClick(object sender, RoutedEventArgs e)
    {
      if (sender is CheckBox check_box)
      {
        // Takes the first CheckBox under the enclosing GroupItem as the group header box, so the
        // header box must come before the user boxes in the visual tree.
        GroupItem group_item = FindVisualElementHelper.FindParent<GroupItem>(check_box);
        var first_check_box = group_item.FindVisualChildren<CheckBox>().FirstOrDefault();
        string group_name = GetGroupCheckBoxName(first_check_box);
        SetGroupCheckBox(first_check_box, group_name);
      }
    }

    private string GetGroupCheckBoxName(CheckBox check_box)
    {
      GroupItem group_item = FindVisualElementHelper.FindParent<GroupItem>(check_box);
      // The GroupItem's DataContext is expected to be a CollectionViewGroup, and its Name is
      // compared as a string.
      return (group_item.DataContext as CollectionViewGroup).Name.ToString();
    }

    private void SetGroupCheckBox(CheckBox group_check_box, string group_name)
    {
      // With states true, true and null, all_checked is false, because null counts as false here.
      // all_not_cheked is also false, because null is not equal to false, so the box becomes null.
      // A group with no users is treated as all checked.
      bool all_checked = UsersCollection.Where(user => user.CommonDepartmentName == group_name).All(user => user.IsSelected.GetValueOrDefault());
      bool all_not_cheked = UsersCollection.Where(user => user.CommonDepartmentName == group_name).All(user => user.IsSelected == false);
      if (all_checked)
        group_check_box.IsChecked = true;
      else if (all_not_cheked)
        group_check_box.IsChecked = false;
      else group_check_box.IsChecked = null;
    }
    #endregion

    private ObservableCollection<CommonDepartment> departments;
  }
}
