using System;
using System.Diagnostics.CodeAnalysis;

namespace Extensions.Attributes
{
	/// <summary>
	/// A null ExceptionCode is the default and is kept distinct from the other three codes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	[SuppressMessage("ReSharper", "BadIncrementalOperatorUsage")]
	public sealed class AddingLoggingAttribute : Attribute
	{
	    private string begin_code;
		private string return_code;
		private string exception_code;
		private string throw_code;

		/// <summary>
		/// Default markers are Begin, End and Throw.
		/// </summary>
		public AddingLoggingAttribute()
		{
		    begin_code = "Begin";
			return_code = "End";
			exception_code = null;
			throw_code = "Throw";
		}

	    public String BeginCode
	    {
	        get => begin_code;
	        set => begin_code = value;
	    }

	    public String ReturnCode
	    {
	        get => return_code;
	        set => return_code = value;
	    }

	    public String ExceptionCode
	    {
	        get => exception_code;
	        set => exception_code = value;
	    }

	    public String ThrowCode
	    {
	        get => throw_code;
	        set => throw_code = value;
	    }
    }
}
