/*
 * Holds the static list of Prism module descriptions that App.ConfigureModuleCatalog adds to the
 * catalog. The static constructor fills it with thirteen entries on first access, before the
 * catalog reads it. Every entry uses InitializationMode.OnDemand, so no page module loads at
 * startup; each is loaded when navigation asks for it by ModuleName.
 */
using Prism.Modularity;
using System.Collections.Generic;
using Client3.Modules;

namespace Client3
{
	internal static class ModuleCreator
	{
		/// <summary>
		/// The setter allows the whole list to be swapped, but App only reads it during catalog
		/// setup, so later changes do not reach an already configured catalog.
		/// </summary>
		internal static List<ModuleInfo> ModuleInfos { get; set; }
		static ModuleCreator()
		{

			ModuleInfos = new List<ModuleInfo>
				{
					new ModuleInfo
							{
								// ModuleName is the key used to load a module and need not match
								// its type. PageMainProjectsModule, PageMainFilesModule,
								// PageMainChannelsModule and PageMainPrivatsModule point to types
								// without "Main" in their names. Names must stay unique, since
								// Prism's catalog rejects duplicate module names. ModuleType is
								// assembly-qualified, so Prism can find the type by reflection
								// without a direct reference.
								ModuleName = "PageAuthorizationModule",
                                ModuleType = typeof(PageAuthorizationModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
							},
					new ModuleInfo
							{
								ModuleName = "PageRegistrationModule",
                                ModuleType = typeof(PageRegistrationModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
							},
					new ModuleInfo
                            {
                                ModuleName = "PageCloseApplicationModule",
                                ModuleType = typeof(PageCloseApplicationModule).AssemblyQualifiedName,
                                InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
                            {
                                ModuleName = "PageMainModule",
                                ModuleType = typeof(PageMainModule).AssemblyQualifiedName,
                                InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
                            {
                                ModuleName = "PageMainProjectsModule",
                                ModuleType = typeof(PageProjectsModule).AssemblyQualifiedName,
                                InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
							{
                                ModuleName = "PageAnalyticsModule",
                                ModuleType = typeof(PageAnalyticsModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
							},
					new ModuleInfo
							{
                                ModuleName = "PageMainFilesModule",
                                ModuleType = typeof(PageFilesModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
							{
                                ModuleName = "PageMainChannelsModule",
                                ModuleType = typeof(PageChannelsModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
							{
                                ModuleName = "PageMainPrivatsModule",
                                ModuleType = typeof(PagePrivatsModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
							{
                                ModuleName = "PageLettersModule",
                                ModuleType = typeof(PageLettersModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
                            {
                                ModuleName = "PageProfilesModule",
                                ModuleType = typeof(PageProfilesModule).AssemblyQualifiedName,
                                InitializationMode = InitializationMode.OnDemand
                            },
					new ModuleInfo
							{
                                ModuleName = "PageControlPanelModule",
                                ModuleType = typeof(PageControlPanelModule).AssemblyQualifiedName,
								InitializationMode = InitializationMode.OnDemand
							},
					new ModuleInfo
                            {
                                ModuleName = "PageSettingsControlModule",
                                ModuleType = typeof(PageSettingsControlModule).AssemblyQualifiedName,
                                InitializationMode = InitializationMode.OnDemand
                            }
				};
		}
	}
}
