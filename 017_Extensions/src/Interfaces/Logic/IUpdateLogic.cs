using Extensions.CommonTypes.FileType;

namespace Extensions.Interfaces.Logic
{
	/// <summary>
	///     Логика обновления.
	/// </summary>
	public interface IUpdateLogic
	{
		/// <summary>
		///     Проверить наличие обновлений.
		/// </summary>
		/// <returns></returns>
		CommonVersionInfo CheckUpdate();

		/// <summary>
		///     Обновиться.
		/// </summary>
		/// <param name="common_version_info"></param>
		void Update(CommonVersionInfo common_version_info);
	}
}
