/*
 * Describes one project page tab as an immutable set of display values given to the constructor,
 * and provides a command that opens the tab's help link. HelpLinkCommand runs
 * OpenDocumentationAsync, which does nothing when HelpUri is null.
 */
using ClientExtensions;
using ClientExtensions.Types;
using ClientLogic;
using ClientExtensions.Contracts;
using ClientProjects.Models;
using Extensions.Enums.BackEnd;
using ClientCommand;
using System;
using System.Threading.Tasks;
using ClientLogic.PublicLogic;
using System.Threading;

namespace ClientProjects.CommonItems
{
    class ProjectTab : IProjectTab
    {
        readonly bool is_visible;
        readonly ProjectTabName name;
        readonly string title;
        readonly IconType icon;
        readonly string help_uri;
        readonly string tooltip;

        public bool IsVisible => is_visible;
        public ProjectTabName Name => name;
        public string Title => title;
        public IconType Icon => icon;
        /// <summary>
        /// help_uri is stored as given, so HelpUri can be null, and the help command then does
        /// nothing.
        /// </summary>
        public string? HelpUri => help_uri;
        public string Tooltip => tooltip;
        public IAsyncCommand HelpLinkCommand { get; }

        public ProjectTab(string title, ProjectTabName name, IconType icon, string? help_uri, bool is_visible, string tooltip_text)
        {
            this.is_visible = is_visible;
            this.name = name;
            this.title = title;
            this.icon = icon;
            this.help_uri = help_uri;
            tooltip = tooltip_text;
            HelpLinkCommand = new AsyncCommand(async _ => await OpenDocumentationAsync(), null);
        }

        /// <summary>
        /// Any exception thrown while navigating to the external URL is caught and turned into an
        /// information dialog, so a link that cannot be opened does not escape the command.
        /// </summary>
        async Task OpenDocumentationAsync()
        {
            if (HelpUri is not null)
            {
                try
                {
                    LANROTONavigation.NavigateExternalUrl(HelpUri);
                }
                catch (Exception) 
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.", CancellationToken.None, "Внимание", "Ок", true);
                }
            }
        }
    }
}
