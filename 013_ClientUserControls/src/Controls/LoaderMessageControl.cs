/*
 * Control that only stores four dependency properties for its style or template to use: a loader
 * size, a loading flag, a margin between the loader and the content, and a message. None of them
 * has a change callback, and the empty constructor attaches nothing. Changing a value therefore
 * affects only whatever binds to it.
 */
namespace ClientUserControls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class LoaderMessageControl : Control
    {
        /// <summary>
        /// The default 0 is cast to double so that it matches the registered type. A plain int 0
        /// would make registration throw.
        /// </summary>
        public static readonly DependencyProperty LoaderSizeProperty =
            DependencyProperty.Register(
                "LoaderSize",
                typeof(double),
                typeof(LoaderMessageControl),
                new PropertyMetadata(
                    (double)0
                    )
                );

        public double LoaderSize
        {
            get => (double)GetValue(LoaderSizeProperty);
            set => SetValue(LoaderSizeProperty, value);
        }

        public static readonly DependencyProperty IsLoadingProperty =
          DependencyProperty.Register(
              "IsLoading",
              typeof(bool),
              typeof(LoaderMessageControl),
              new PropertyMetadata(
                  false
                  )
              );

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        /// <summary>
        /// default(Thickness) is zero on all four sides, so there is no gap until a value is set.
        /// </summary>
        public static readonly DependencyProperty LoaderAndContentIndentProperty =
            DependencyProperty.Register(
                "LoaderAndContentIndent",
                typeof(Thickness),
                typeof(LoaderMessageControl),
                new PropertyMetadata(
                    default(Thickness)
                    )
                );

        public Thickness LoaderAndContentIndent
        {
            get => (Thickness)GetValue(LoaderAndContentIndentProperty);
            set => SetValue(LoaderAndContentIndentProperty, value);
        }
        
        public static readonly DependencyProperty LoaderMessageProperty =
            DependencyProperty.Register(
                "LoaderMessage",
                typeof(string),
                typeof(LoaderMessageControl),
                new PropertyMetadata(
                    null
                    )
                );

        public string LoaderMessage
        {
            get => (string)GetValue(LoaderMessageProperty);
            set => SetValue(LoaderMessageProperty, value);
        }

        public LoaderMessageControl()
        {
        }
    }
}
