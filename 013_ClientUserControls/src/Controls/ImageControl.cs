/*
 * Image-style control whose state lives in dependency properties: Source, a rotation in degrees, a
 * Stretch mode, an integer Id, text and a loading flag. Only Source has a change callback, and it
 * raises IsChanged when Source goes from null to a non-null image. Every other property is only
 * stored for styles and bindings to read. A left mouse press executes ClickCommand with
 * ClickParameter.
 */
namespace ClientUserControls.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public sealed class ImageControl : Control
    {
        /// <summary>
        /// The default is null, so the first image ever assigned always counts as a change.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(
                "Source",
                typeof(ImageSource),
                typeof(ImageControl),
                new PropertyMetadata(
                    null,
                    (dp, e) =>
                    {
                        // Setting Source to null, which clears the image, raises nothing.
                        if (e.NewValue != null)
                        {
                            if (dp is ImageControl image_control)
                            {
                                // Replacing one image with another also returns here, so IsChanged
                                // fires only on a null-to-image transition. For example, setting
                                // A, then B, then null, then C raises it twice: once for A and
                                // once for C.
                                if (e.OldValue != null)
                                {
                                    return;
                                }

                                image_control.ImageChanged();
                            }
                        }
                    }
                )
            );

        public ImageSource Source 
        { 
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// The value is in degrees and defaults to 0. It has no callback, so changing it raises no
        /// IsChanged.
        /// </summary>
        public static readonly DependencyProperty RotateDegreeProperty =
           DependencyProperty.Register(
               "RotateDegree",
               typeof(double),
               typeof(ImageControl),
               new PropertyMetadata(0.0)
               );

        public double RotateDegree
        {
            get => (double)GetValue(RotateDegreeProperty);
            set => SetValue(RotateDegreeProperty, value);
        }

        /// <summary>
        /// Defaults to Stretch.None. The class only stores the value and never reads it.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
          DependencyProperty.Register(
              "Stretch",
              typeof(Stretch),
              typeof(ImageControl),
              new PropertyMetadata(Stretch.None)
              );

        public Stretch Stretch
        {
            get => (Stretch)GetValue(StretchProperty);
            set => SetValue(StretchProperty, value);
        }

        /// <summary>
        /// Defaults to 0 and is never read inside the class, so it serves only bindings and styles.
        /// </summary>
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register(
                "Id",
                typeof(int),
                typeof(ImageControl),
                new PropertyMetadata(0)
                );

        public int Id
        {
            get => (int)GetValue(IdProperty);
            set => SetValue(IdProperty, value);
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(ImageControl),
                new PropertyMetadata(null)
                );

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Defaults to false. Nothing in the class changes it, so the owner must set it and clear
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register(
                "IsLoading",
                typeof(bool),
                typeof(ImageControl),
                new PropertyMetadata(
                    false
                    )
                );


        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public static readonly DependencyProperty ClickCommandProperty =
          DependencyProperty.Register(
              "ClickCommand",
              typeof(ICommand),
              typeof(ImageControl),
              new PropertyMetadata(null)
              );

        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }
       
        public static readonly DependencyProperty ClickParameterProperty =
            DependencyProperty.Register(
                "ClickParameter",
                typeof(object),
                typeof(ImageControl),
                new PropertyMetadata(null)
                );

        public object ClickParameter
        {
            get => GetValue(ClickParameterProperty);
            set => SetValue(ClickParameterProperty, value);
        }

        /// <summary>
        /// Raised only through ImageChanged, which only the Source callback calls. Handlers receive
        /// this control as sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler IsChanged;

        public ImageControl()
        {
            // Subscribed once per instance for its whole lifetime. A null ClickCommand makes the
            // press do nothing, and Execute is called directly, so CanExecute is not consulted
            // here.
            MouseLeftButtonDown += (sender, e) =>
            {
                ClickCommand?.Execute(ClickParameter);
            };
        }

        /// <summary>
        /// Kept private so that only the Source callback can raise IsChanged.
        /// </summary>
        private void ImageChanged()
        {
            IsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
