/*
 * Holds three process-wide Prism composite commands for private open, private close and channel
 * close. Any module can register child commands with them, and executing one runs every registered
 * child.
 */
using Prism.Commands;

namespace ClientLogic
{
    public static class ApplicationCommand
    {
        private static readonly CompositeCommand privat_open_command = new CompositeCommand();

        private static readonly CompositeCommand privat_close_command = new CompositeCommand();

        private static readonly CompositeCommand channel_close_command = new CompositeCommand();

        public static CompositeCommand PrivatOpenCommand { get => privat_open_command; }

        public static CompositeCommand PrivatCloseCommand { get => privat_close_command; }

        public static CompositeCommand ChannelCloseCommand { get => channel_close_command; }
    }
}
