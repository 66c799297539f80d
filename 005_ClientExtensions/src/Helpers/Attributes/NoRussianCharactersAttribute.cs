using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the text holds no Cyrillic letter. Empty text is not checked here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class NoRussianCharactersAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
			=> !(value is string text) || !text.Any(c => (c >= '\u0400' && c <= '\u04FF'));
	}
}
