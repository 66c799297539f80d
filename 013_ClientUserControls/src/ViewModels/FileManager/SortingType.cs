namespace ClientUserControls.ViewModels.FileManager
{
    /// <summary>
    /// Столбец, по которому сортируется список файлов
    /// </summary>
    public enum SortingType
    {
        Name,
        Size,
        EditDateTime,
        Type
    }
}
