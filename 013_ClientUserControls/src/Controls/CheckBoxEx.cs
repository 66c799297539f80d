/*
 * Replaces the checkbox toggle with a two-state cycle: unchecked becomes checked, and checked or
 * indeterminate (null) becomes unchecked, so a click never lands on the indeterminate state.
 */
using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    public class CheckBoxEx : CheckBox
    {
        protected override void OnToggle()
        {
            switch (IsChecked)
            {
                case false:
                    IsChecked = true;
                    break;
                case true:
                    IsChecked = false;
                    break;
                case null:
                    IsChecked = false;
                    break;
            }
        }
    }
}
