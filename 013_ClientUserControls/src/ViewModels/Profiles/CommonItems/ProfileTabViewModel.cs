/*
 * Describes one tab of a profile screen for binding: a fixed title, tab name and icon, plus a
 * tooltip and a visibility flag that raise change notifications only when their value actually
 * changes. The help command opens the supplied URL outside the app. If navigation throws, it shows
 * a warning dialog instead of letting the exception escape, and a null URL makes the command do
 * nothing.
 */
namespace ClientUserControls.ViewModels.Profiles.CommonItems;

using System;
using System.Threading;
using ClientCommand;
using ClientExtensions.Types;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.Profiles;
using ClientExtensions.Types.Profiles;
using ClientLogic;
using Prism.Mvvm;

public sealed class ProfileTabViewModel: BindableBase, IProfileTab
{
    #region Not for binding

    private bool is_visible;
    private string tooltip_text;

    #endregion

    #region For binding

    public string Title { get; }
    
    public ProfileTabName Name { get; }
    
    public IconType Icon { get; }

    public string TooltipText
    {
        get => this.tooltip_text;
        private set
        {
            // Skips notification when the text is unchanged, so bound views refresh only on real
            // changes.
            if (this.tooltip_text == value) return;
            
            this.tooltip_text = value;
            RaisePropertyChanged();
        }
    }

    public bool IsVisible
    {
        get => this.is_visible;
        set
        {
            if (this.is_visible == value) return;
            
            this.is_visible = value;
            RaisePropertyChanged();
        }
    }
    
    public IAsyncCommand HelpLinkCommand { get; }
    #endregion

    #region System

    public ProfileTabViewModel(
        string title, 
        ProfileTabName profile_tab_name, 
        IconType icon, 
        bool is_visible,
        string help_url,
        string tooltip_text)
    {
        this.Title = title;
        this.Name = profile_tab_name;
        this.Icon = icon;
        // The field is set directly, so construction raises no PropertyChanged for visibility.
        this.is_visible = is_visible;
        // A null tooltip becomes an empty string, so bindings never receive null.
        this.TooltipText = tooltip_text ?? String.Empty;

        // The lambda captures help_url, so the command always uses the URL given at construction.
        this.HelpLinkCommand = new AsyncCommand(async (_) =>
        {
            if (help_url is not null)
            {
                try
                {
                    LANROTONavigation.NavigateExternalUrl(help_url);
                }
                catch (Exception)
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.", CancellationToken.None, "Предупреждение", "Ок", true);   
                }
            }
        });
    }
    #endregion

    #region Public methods

    public override string ToString()
    {
        return $"{nameof(Title)}: {Title}, {nameof(Name)}: {Name}";
    }
    #endregion
}
