/*
 * Derives from ContextMenu without adding members, giving a distinct type for styling.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    public class ContextMenuEx : ContextMenu
    {
    }
}
