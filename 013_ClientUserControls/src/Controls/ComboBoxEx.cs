/*
 * Editable combo box that filters its items as the user types. After each key release it
 * re-filters the default collection view of ItemsSource against the current Text.
 */
using ClientExtensions.Contracts;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ClientUserControls.Controls
{
    public class ComboBoxEx : ComboBox
    {
        public ComboBoxEx()
        {
            IsTextSearchEnabled = false;
            IsEditable          = true;
            IsReadOnly          = false;
            StaysOpenOnEdit     = true;
            KeyUp += OnKeyUp;
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            var itemsViewOriginal          = (CollectionView) CollectionViewSource.GetDefaultView(ItemsSource);
            // GetDefaultView gives null when ItemsSource is null, so without a source nothing is
            // filtered.
            if (itemsViewOriginal == null)
                return;
            // Matching is a case-sensitive substring test. Empty Text shows every item, and an
            // item that is not a string passes only if one of its ISearchTerm terms contains Text.
            // The default view is shared by all controls bound to the same collection.
            itemsViewOriginal.Filter = o => string.IsNullOrEmpty(Text) || o is string s && s.Contains(Text) || (o is ISearchTerm searchTerm && searchTerm.Terms.Any(term => term.Contains(Text)));
            itemsViewOriginal.Refresh();
        }
    }
}
