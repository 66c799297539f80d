using System;

namespace CoreLogicC.LogicExceptions
{
	/// <summary>
	/// На диске файлового кэша меньше места, чем нужно службе СДП для работы. Message показывается пользователю.
	/// </summary>
	[Serializable]
	public sealed class NotEnoughDiskSpaceException : Exception
	{
		public NotEnoughDiskSpaceException(string message) : base(message) { }
	}
}
