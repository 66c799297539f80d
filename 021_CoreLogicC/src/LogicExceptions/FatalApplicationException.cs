using System;

namespace CoreLogicC.LogicExceptions
{
	/// <summary>
	/// Установка клиента повреждена: нет файлов сертификатов или не отвечает локальная служба СДП.
	/// Вызывающий предлагает переустановить программу.
	/// </summary>
	[Serializable]
	public sealed class FatalApplicationException : Exception
	{
		public FatalApplicationException(string message, Exception inner_exception) : base(message, inner_exception) { }
	}
}
