/*
 * Holds a department's id, short name and full name as bindable values for the profile views. Both
 * constructors copy the values straight into the backing fields, so building an instance raises no
 * change notifications. After that, Id, Name and Description notify only when their private
 * setters receive a value different from the current one.
 */
using System;
using Prism.Mvvm;
using Extensions.CommonTypes.GeneralType;

namespace ClientUserControls.ViewModels.Profiles.DataModels
{
	public sealed class DepartmentViewModel: BindableBase
	{
		/// <summary>
		///     Объект подразделения
		/// </summary>
		private readonly CommonDepartment common_department;
		

		/// <summary>
		///     Идентификатор подразделения
		/// </summary>
		private int? id;

		/// <summary>
		///     Название подразделения
		/// </summary>
		private string name;
		
		/// <summary>
		///     Полное название подразделения
		/// </summary>
		private string description;

		

		/// <summary>
		///     Объект подразделения
		/// </summary>
		public CommonDepartment CommonDepartment => common_department;

		/// <summary>
		///     Идентификатор подразделения
		/// </summary>
		public int? Id
		{
			get => id;
			private set
			{
				if (id == value) return;
				id = value;
				RaisePropertyChanged();
			}
		}
		
		/// <summary>
		///     Название подразделения
		/// </summary>
		public string Name
		{
			get => name;
			private set
			{
				if (name == value) return;
				name = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		///     Полное название подразделения
		/// </summary>
		public string Description
		{
			get => description;
			private set
			{
				if (description == value) return;
				description = value;
				RaisePropertyChanged();
			}
		}



		/// <summary>
		/// Throws before any field is read, so a null department never yields a half-filled
		/// instance; CommonDepartment keeps the passed object.
		/// </summary>
		public DepartmentViewModel(CommonDepartment common_department)
		{
			this.common_department = common_department ?? throw new ArgumentNullException(nameof(common_department));

			name = common_department.Name;
			description = common_department.Description;
			id = common_department.Id;
		}

		/// <summary>
		/// Leaves CommonDepartment null. The id may be null, but a null name or full_name throws,
		/// and full_name becomes Description.
		/// </summary>
		public DepartmentViewModel(int? id, string name, string full_name)
		{
			this.id = id;
			this.name = name ?? throw new ArgumentNullException(nameof(name));
			description = full_name ?? throw new ArgumentNullException(nameof(full_name));
		}



		public override string ToString() => $"name: {Name} full_name: {Description}";
	}
}
