/*
 * Chat text colors as bit flags, so values can combine. For example, Red | Blue is 4 | 64 = 68.
 */
using System;
using System.ComponentModel;

namespace ClientExtensions.Helpers.Chat
{
	[Flags]
	public enum TextColorType
	{
		[Description("None")] None = 0,
		/// <summary>
		/// Values start at 1 &lt;&lt; 1 = 2, so bit 0 (value 1) belongs to no member, and Violet is
		/// 256.
		/// </summary>
		[Description("Черный")] Black = 1 << 1,
		[Description("Красный")] Red = 1 << 2,
		[Description("Оранжевый")] Orange = 1 << 3,
		[Description("Желтый")] Yellow = 1 << 4,
		[Description("Зеленый")] Green = 1 << 5,
		[Description("Синий")] Blue = 1 << 6,
		[Description("Ультрамарин")] Ultramarine = 1 << 7,
		[Description("Фиолетовый")] Violet = 1 << 8
	}
}
