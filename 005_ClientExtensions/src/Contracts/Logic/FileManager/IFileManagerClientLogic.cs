/*
 * Keeps file manager panels in a dictionary keyed by string and exposes the active one.
 * OnActivePanelChanged passes a string argument. Each added panel is given a Prism IRegionManager.
 */
using System;
using System.Collections.Generic;
using Prism.Regions;

namespace ClientExtensions.Contracts.Logic.FileManager
{
	public interface IFileManagerClientLogic
	{
		Dictionary<string, IFileManagerPanelLogic> Panels { get; }
		IFileManagerPanelLogic ActivePanel { get; }

		event EventHandler<string> OnActivePanelChanged;

		void SetActivePanel(string panel_name);

		void AddPanel(string panel_name, IRegionManager region_manager);
	}
}
