/*
 * Exposes the images of a message and looks one up either by a string hash or by an integer id.
 */
using ClientExtensions.Models;
using System.Collections.Generic;

namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Коллекция изображений из сообщения
    /// </summary>
    public interface IMessageImagesCollection
    {
        IEnumerable<IModelImage> Images { get; }

        IModelImage GetImage(string hash);
        IModelImage GetImage(int id);
    }
}
