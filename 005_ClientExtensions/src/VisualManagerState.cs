/*
 * Holds paired visual state names: has or no text, show or hide, drag enter or leave; each value
 * ends in State.
 */
namespace ClientExtensions
{
    public static class VisualManagerState
    {
        public const string HasText = "HasTextState";
        public const string NoText = "NoTextState";
        public const string Show = "ShowState";
        public const string Hide = "HideState";
        public const string DragEnter = "DragEnterState";
        public const string DragLeave = "DragLeaveState";
    }
}
