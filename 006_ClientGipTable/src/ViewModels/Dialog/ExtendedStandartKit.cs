/*
 * Wraps a project kit with the stage it was loaded under and a selection flag, and raises a change
 * notification on every set so that bound lists refresh.
 */
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;

namespace ClientGipTable.ViewModels.Dialog
{
  public class ExtendedStandartKit : BindableBase
  {
    private CommonProjectKit kit;
    private bool is_selected;
    private CommonProjectStage stage;
    public CommonProjectKit Kit
    {
      get => kit;
      set { kit = value; RaisePropertyChanged("Kit"); }
    }
    public CommonProjectStage Stage
    {
      get => stage;
      set { stage = value; RaisePropertyChanged("Stage"); }
    }
    /// <summary>
    /// Set by the view or cleared by ChangeSelectionInKits; the notification fires even when the
    /// value does not change.
    /// </summary>
    public bool IsSelected
    {
      get => is_selected;
      set
      {
        is_selected = value;
        RaisePropertyChanged("IsSelected");
      }
    }
    internal ExtendedStandartKit(CommonProjectKit kit, CommonProjectStage stage)
    {
      Stage = stage;
      Kit = kit;
    }
  }
}
