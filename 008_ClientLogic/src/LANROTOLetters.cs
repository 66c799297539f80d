/*
 * Lazily created singleton that only forwards to the letters folder factory and the letters client
 * logic. Each is read from its own static Instance on every access rather than stored here.
 */
using ClientExtensions.Contracts.Letters;
using System;

namespace ClientLogic
{
    public sealed class LANROTOLetters
    {
        private static readonly Lazy<LANROTOLetters> instance = new Lazy<LANROTOLetters>(() => new LANROTOLetters());

        public static LANROTOLetters Instance => instance.Value;

        public IFolderFactory FolderFactory => PublicLogic.Letters.Factories.FolderFactory.Instance;

        public ILettersClientLogic LettersClientLogic => PublicLogic.Letters.LettersClientLogic.Instance;

        private LANROTOLetters()
        {
        }
    }
}
