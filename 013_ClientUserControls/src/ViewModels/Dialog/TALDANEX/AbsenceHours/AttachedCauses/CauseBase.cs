using System;
using System.Threading.Tasks;

using Prism.Mvvm;

using CoreLogicC;

using Extensions.Interfaces.Logic.MainServer;

namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses
{
	/// <summary> Класс предоставляет основание трудозатрат. </summary>
	public abstract class CauseBase : BindableBase, IEquatable<CauseBase>
	{
		#region Поля и свойства

		/// <summary> Обертка для доступа к серверу по трудозатратам. </summary>
		public ILaborCostLogic LaborCostLogic => labor_cost_logic;

		/// <summary> <see cref="CauseType"/>. </summary>
		private CauseType c_type;

		/// <summary> Свойство поля <see cref="c_type"/>. </summary>
		public CauseType CType
		{
			get => c_type;
			protected init
			{
				if (c_type != value)
				{
					c_type = value;

					RaisePropertyChanged();
				}
			}
		}

		/// <summary> Имя основания. </summary>
		private string name;

		/// <summary> Свойство поля <see cref="name"/>. </summary>
		public string Name
		{
			get => name;
			protected init
			{
				if (name != value)
				{
					name = value;

					RaisePropertyChanged();
				}
			}
		}

		/// <summary> Описание основания. </summary>
		private string description;

		/// <summary> Свойство поля <see cref="description"/>. </summary>
		public string Description
		{
			get => description;
			protected init
			{
				if (description != value)
				{
					description = value;

					RaisePropertyChanged();
				}
			}
		}

		/// <summary> Доступен ли для использования. </summary>
		private bool can_select;
		/// <summary> Свойство поля <see cref="can_select"/>. </summary>
		public bool CanSelect
		{
			get => can_select;
			protected set
			{
				if (can_select != value)
				{
					can_select = value;

					RaisePropertyChanged();
				}
			}
		}

		#endregion


		#region Методы

		/// <summary> Отправляет трудозатраты на сервер. </summary>
		/// <param name="date_time"> Дата трудозатрат. </param>
		/// <returns> Задача отправки. </returns>
		protected internal abstract Task SendLaborCostAsync(DateTime date_time);

		#endregion


		#region Реализация IEquatable

		/// <inheritdoc cref="IEquatable{T}"/>
		public bool Equals(CauseBase other)
		{
			if (other is null) return false;
			if (ReferenceEquals(this, other)) return true;
			// Values are compared, not identity, so two causes built from the same data are equal.
			return c_type == other.c_type
				&& name == other.name
				&& description == other.description
				&& can_select == other.can_select;


		}

		public override bool Equals(object obj)
		{
			if (obj is null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Exact type is required, so causes of different subclasses never compare equal even
			// with equal fields.
			if (obj.GetType() != GetType()) return false;
			return Equals((CauseBase)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hash_code = (int)c_type;
				// The 397 multiplier mixes fields so swapped name and description give different
				// hashes.
				hash_code = (hash_code * 397) ^ (name != null ? name.GetHashCode() : 0);
				hash_code = (hash_code * 397) ^ (description != null ? description.GetHashCode() : 0);
				hash_code = (hash_code * 397) ^ can_select.GetHashCode();
				return hash_code;
			}
		}

		public static bool operator ==(CauseBase left, CauseBase right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(CauseBase left, CauseBase right)
		{
			return !Equals(left, right);
		}

		public override string ToString()
		{
			return $"{nameof(can_select)}: {can_select}, {nameof(CType)}: {CType}, {nameof(Name)}: {Name}";
		}
		#endregion

		/// <summary>
		/// Taken from the factory when each cause is created, so every cause holds the instance
		/// current at that moment.
		/// </summary>
		private readonly ILaborCostLogic labor_cost_logic = CoreLogicFactory.Instance.LaborCostLogic;
	}
}
