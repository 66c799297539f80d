using System.Collections.Generic;

namespace Extensions.Interfaces.Settings
{
    /// <summary>
    /// Настройка, хранящая идентификаторы раскрытых элементов.
    /// </summary>
    public interface IExpandedItems
    {
        IList<int> ExpandedItemsList { set; get; }
    }
}
