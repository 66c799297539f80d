/*
 * Lazily created singleton exposing the file manager logic. The client logic is built in the
 * constructor. The IO logic is built on first access around that same client logic instance, so
 * both properties work over one shared client object.
 */
using ClientExtensions.Contracts.Logic.FileManager;
using ClientLogic.PublicLogic.FileManager;
using System;

namespace ClientLogic
{
    public sealed class LANROTOFileManager
    {
        private static readonly Lazy<LANROTOFileManager> instance = new Lazy<LANROTOFileManager>(() => new LANROTOFileManager());

        private readonly FileManagerClientLogic file_manager_client_logic;

        private FileManagerIOLogic file_manager_io_logic;

        public static LANROTOFileManager Instace => instance.Value;

        public IFileManagerClientLogic FileManagerClientLogic => file_manager_client_logic;

        public IFileManagerIOLogic FileManagerIOLogic => file_manager_io_logic ?? (file_manager_io_logic = new FileManagerIOLogic(file_manager_client_logic));

        public LANROTOFileManager()
        {
            file_manager_client_logic = new FileManagerClientLogic();
        }
    }
}
