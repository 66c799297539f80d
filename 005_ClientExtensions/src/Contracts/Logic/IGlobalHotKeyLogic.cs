/*
 * Executes a hot key, either alone or together with modifier keys.
 */
using System.Windows.Input;

namespace ClientExtensions.Contracts.Logic
{
	public interface IGlobalHotKeyLogic
	{
		void ExecuteKey(Key key);
		void ExecuteKey(Key key, ModifierKeys modifier_key);
	}
}
