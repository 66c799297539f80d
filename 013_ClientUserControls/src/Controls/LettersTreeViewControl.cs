/*
 * TreeView subclass with an empty constructor and no members of its own.
 */
namespace ClientUserControls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class LettersTreeViewControl : TreeView
    {
        public LettersTreeViewControl()
        {
        }
    }
}
