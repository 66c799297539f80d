/*
 * Cause of type "bill 25" for a labor-cost entry, built from a single Bill25Reason. The reason's
 * Description fills both Name and Description, and the cause is always selectable. Sending posts
 * the labor cost for a date with the reason's Id and no project. Equality and the hash depend only
 * on the wrapped reason, so two causes built from equal reasons count as equal.
 */
using System;
using System.Threading.Tasks;
using Extensions.CommonTypes;

namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses
{
	/// <summary> Класс представляет основание трудозатрат из счета №25 в UI. </summary>
	public class Bill25Cause : CauseBase, IEquatable<Bill25Cause>
	{
		#region Поля и свойства

		/// <summary> <see cref="Extensions.CommonTypes.Bill25Reason"/>. </summary>
		private readonly Bill25Reason bill25_reason;

		/// <summary> Свойство поля <see cref="bill25_reason"/>. </summary>
		public Bill25Reason Bill25Reason
		{
			get => bill25_reason;
			// An init accessor, so it can only be set during construction; it raises
			// PropertyChanged only when the value actually changes.
			private init
			{
				if (bill25_reason != value)
				{
					bill25_reason = value;

					RaisePropertyChanged();
				}
			}
		}

		#endregion


		#region Конструктор

		public Bill25Cause(Bill25Reason bill25_reason)
		{
			Name = bill25_reason.Description;
			Description = bill25_reason.Description;
			Bill25Reason = bill25_reason;
			// CType marks the cause as Bill25Reason, which is how it differs from other CauseBase
			// kinds.
			CType = CauseType.Bill25Reason;
			CanSelect = true;
		}
		#endregion

		#region Методы

		protected internal override async Task SendLaborCostAsync(DateTime date_time)
		{
			// The null second argument means no project is attached; only the Bill25 reason Id
			// identifies the cause.
			await LaborCostLogic.SendLaborCostsAsync(date_time, null, Bill25Reason.Id);
		}

		#endregion


		#region Реализация IEquatable

		/// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
		public bool Equals(Bill25Cause other)
		{
			if (other is null) return false;
			if (ReferenceEquals(this, other)) return true;
			// Base fields such as Name, CType and CanSelect are not compared; only the wrapped
			// reason decides equality.
			return Equals(bill25_reason, other.bill25_reason) ;
		}

		public override bool Equals(object obj)
		{
			if (obj is null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact same runtime type, so a subclass instance never equals a
			// Bill25Cause.
			if (obj.GetType() != GetType()) return false;
			return Equals((Bill25Cause)obj);
		}

		public override int GetHashCode()
		{
			// Matches Equals: equal reasons give equal hashes, and a null reason gives 0.
			return bill25_reason != null ? bill25_reason.GetHashCode() : 0;
		}

		public static bool operator ==(Bill25Cause left, Bill25Cause right)
		{
			// Static object.Equals handles nulls and references, then calls the overridden
			// Equals(object).
			return Equals(left, right);
		}

		public static bool operator !=(Bill25Cause left, Bill25Cause right)
		{
			return !Equals(left, right);
		}
		#endregion

		public override string ToString()
		{
			return $"{nameof(Bill25Reason)}: {Bill25Reason}";
		}
	}
}
