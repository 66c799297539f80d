using Prism.Mvvm;

namespace ClientExtensions
{
    /// <summary>
    /// A value shared under one name: every holder of the property reads and writes the same Value
    /// and is told of each change, so a setting switched in one view shows in all the others.
    /// </summary>
    public sealed class RedirectionProperty<T> : BindableBase
    {
        private T value;

        public string Name { get; }

        public T Value
        {
            get => value;
            set => SetProperty(ref this.value, value);
        }

        public RedirectionProperty(string name)
        {
            Name = name;
        }
    }
}
