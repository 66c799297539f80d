using ClientExtensions.Contracts.Letters;
using ClientExtensions.Types.Letters;
using ClientLogic.PublicLogic.Letters.Items.Folders;
using System;

namespace ClientLogic.PublicLogic.Letters.Factories
{
    public sealed class FolderFactory : IFolderFactory
    {
        /// <summary>
        /// Lazy makes one instance on first use, also under concurrent access.
        /// </summary>
        private static readonly Lazy<FolderFactory> instance = new Lazy<FolderFactory>(() => new FolderFactory());

        public static FolderFactory Instance => instance.Value;

        private FolderFactory()
        {
        }

        public IFolder CreateFolder(FolderType folder_type)
        {
            switch (folder_type)
            {
                case FolderType.Входящие:
                    return new IncomingFolder();
                case FolderType.Исходящие:
                    return new OutgoingFolder();
                case FolderType.ОснованиеДляИзменений:
                    return new BasisForChangeFolder();
                default:
                    // A new FolderType needs its own case here, or asking for it throws.
                    throw new ArgumentOutOfRangeException(nameof(folder_type), folder_type, null);
            }
        }
    }
}
