using Prism.Mvvm;

namespace ClientUserControls.ViewModels
{
    /// <summary>
    /// Вьюмодель мгновенного поиска
    /// </summary>
    public class SearchStringViewModel : BindableBase
    {
        /// <summary>
        /// Подсказка в окно ввода
        /// </summary>
        public string Watermark { get; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SearchStringViewModel()
        {
            // Default prompt text for the search box.
            Watermark = "Поиск...";
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SearchStringViewModel(string watermark)
        {
            Watermark = watermark;
        }
    }
}
