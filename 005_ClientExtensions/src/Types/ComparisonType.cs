/*
 * Comparison operators with alias names. The aliases share values, so LessThan and Less are both
 * 3, and GreaterThan, Greater and MoreThan are all 4.
 */
namespace ClientExtensions.Types
{
	public enum ComparisonType
	{
		None,
		LessThanEqual,
		GreaterThanEqual,
		LessThan,
		GreaterThan,
		Less = LessThan,
		Greater = GreaterThan,
		MoreThan = GreaterThan,
		LessOrEqual = LessThanEqual,
		GreaterOrEqual = GreaterThanEqual
	}
}
