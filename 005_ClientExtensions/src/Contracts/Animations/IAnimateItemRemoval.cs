using System.Windows.Input;

namespace ClientExtensions.Contracts.Animations
{
    /// <summary>
    /// For list items whose removal is animated. Setting IsMarkedForRemoval is meant to start the
    /// animation, so actually removing the item from the collection has to wait until the animation
    /// is over.
    /// </summary>
    public interface IAnimateItemRemoval
    {
        /// <summary>
        /// Необходимо ли анимировать удаление данного элемента
        /// <para>Вызов данного свойства должен приводить к запуску анимации</para>
        /// </summary>
        bool IsMarkedForRemoval { get; set; }

        /// <summary>
        /// Команда, которая вызывает <see cref="IsMarkedForRemoval"/> и запускает анимацию
        /// </summary>
        ICommand MarkForRemovalCommand { get; }
    }
}
