using System.Collections.Generic;

namespace Extensions.Interfaces.Settings
{
    /// <summary>
    /// Настройка, хранящая идентификаторы закреплённых элементов.
    /// </summary>
    public interface IPinnedItems
    {
        IList<int> PinnedItemsList { set; get; }
    }
}
