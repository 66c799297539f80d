/*
 * Defines a control that holds a users collection, a selection mode that defaults to Multiple, and
 * a department list filled once at construction from a shared department array.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ClientLogic;
using ClientUserControls.ViewModels.ProjectManager.ProjectControl;
using Extensions.CommonTypes.GeneralType;

namespace ClientUserControls.Controls{
public class ExtendedUserList : Control
{
	#region DependencyProperty

	/// <summary>
	/// Binds two-way by default, so a binding writes a replaced collection back to its source
	/// without Mode=TwoWay.
	/// </summary>
	public static readonly DependencyProperty UsersCollectionProperty =
		DependencyProperty.Register("UsersCollection",
			typeof(ObservableCollection<ProjectControlUser>),
			typeof(ExtendedUserList), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

	public ObservableCollection<ProjectControlUser> UsersCollection
	{
		get => (ObservableCollection<ProjectControlUser>)GetValue(UsersCollectionProperty);
		set => SetValue(UsersCollectionProperty, value);
	}
	
	public static readonly DependencyProperty SelectionModeProperty =
		DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ExtendedUserList),
			new PropertyMetadata(SelectionMode.Multiple));

	public SelectionMode SelectionMode
	{
		get => (SelectionMode)GetValue(SelectionModeProperty);
		set => SetValue(SelectionModeProperty, value);
	}

	/// <summary>
	/// A plain property, not a dependency property: it raises no change notification, so replacing
	/// it after bindings have read it does not update them.
	/// </summary>
	public ObservableCollection<CommonDepartment> Departments
	{
		get => _departments;
		set => _departments = value;
	}

	private ObservableCollection<CommonDepartment> _departments;

	#endregion

	

	public ExtendedUserList() {
		Departments = new ObservableCollection<CommonDepartment>(LANROTOGeneral.Instace.DepartmentsArray);
	}
}
}
