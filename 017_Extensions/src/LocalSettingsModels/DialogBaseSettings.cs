/*
 * Stores saved dialog geometry as DialogSizeLocator entries, each giving width, height, left and
 * top for the dialog named by DialogViewName. Nothing here keeps names unique.
 */
using System.Collections.Generic;

namespace Extensions.LocalSettingsModels
{
    public class DialogBaseSettings
    {
        public int Id { set; get; }
        /// <summary>
        /// Список размеров сохраняемых диалогов
        /// </summary>
        public List<DialogSizeLocator> DialogsSizesList { set; get; }

        public sealed class DialogSizeLocator
        {
            public double Width { set; get; }
            public double Height { set; get; }
            public string DialogViewName { set; get; }
            public double Left { set; get; }
            public double Top { set; get; }
        }

    }
}
