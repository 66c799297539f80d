/*
 * Holds a dialog's id, view name and whether it is shown externally; the private setters let only
 * the constructor assign them.
 */
using System;

namespace ClientDialogControl.Extentions
{
    public class PrismDialogLocator
    {
        public PrismDialogLocator(Guid guid, string name, bool is_external)
        {
            Id = guid;
            ViewName = name;
            IsExternal = is_external;
        }

        public Guid Id { get; private set; }
        public string ViewName { get; private set; }
        public bool IsExternal { get; private set; }
    }
}
