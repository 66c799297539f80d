/*
 * One named file manager panel that can be switched active or inactive. It holds tabs that are
 * identified by Guid and each bound to a full path. Tabs can be created, loaded, activated,
 * re-addressed, renamed and removed, and each of these changes is reported through an event keyed
 * by the tab's Guid.
 */
using System;
using ClientExtensions.Contracts.FileManager;

namespace ClientExtensions.Contracts.Logic.FileManager
{
	public interface IFileManagerPanelLogic
	{
		string Name { get; }
		bool IsActive { get; }
		IFileManagerTab ActiveTab { get; }

		bool IsStepFromChat { get; set; }

		/// <summary>
		/// Unlike the other tab events, this tuple names its elements, so handlers can read the
		/// path, lock flag and activation flag by name.
		/// </summary>
		event EventHandler<(Guid Guid, string FullPath, bool IsLocked, bool ActivateTab)> OnTabAdded;
		event EventHandler<Guid> OnActiveTabChanged;
		event EventHandler<Guid> OnTabRemoved;
		event EventHandler<(Guid Guid, string Name)> OnTabHeaderNameChanged;
		event EventHandler<bool> OnPanelActivationChanged;

		void SetActive(bool is_active);

		//returns guid of created tab
		Guid CreateTab(string full_path, bool activate = false);

		/// <summary>
		/// Unlike CreateTab, the caller supplies the Guid here along with the lock and activation
		/// flags.
		/// </summary>
		void LoadTab(Guid guid, string full_path, bool is_locked, bool activate);

		void ActivateTab(Guid guid, string full_path);

		void SetAddressTab(Guid tab_guid, string full_path);

		void RemoveTab(Guid guid);

		void ChangeTabHeaderName(Guid tab_guid, string full_path);
	}
}
