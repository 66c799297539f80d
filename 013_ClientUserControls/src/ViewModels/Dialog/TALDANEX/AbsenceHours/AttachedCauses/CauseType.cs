namespace ClientUserControls.ViewModels.Dialog.TALDANEX.AbsenceHours.AttachedCauses
{
	/// <summary> Вид основания трудозатрат: проект или основание по счёту 25. </summary>
	public enum CauseType
	{
		Project,
		Bill25Reason
	}
}
