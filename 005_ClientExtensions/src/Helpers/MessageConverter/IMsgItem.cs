/*
 * A message converter item with a settable code and a read-only flag.
 */
namespace ClientExtensions.Helpers.MessageConverter
{
	public interface IMsgItem
	{
		string Code { get; set; }
		bool IsReadOnly { get; }
	}
}
