/*
 * Defines a lookless WPF control that shows a department. Its four values are the department
 * object, a mouse-over highlight flag, a corner radius and a font size, and each is stored as a
 * dependency property so a style or template can bind to it. Each CLR property only reads or
 * writes its registered property. The defaults are null, false, a zero CornerRadius and 0.
 */
using System.Windows;
using System.Windows.Controls;
using Extensions.CommonTypes.GeneralType;

namespace ClientUserControls.Controls.User;

public sealed class DepartmentControl : Control
{

    public CommonDepartment Department

    {
        get => (CommonDepartment)GetValue(DepartmentProperty);
        set => SetValue(DepartmentProperty, value);
    }

    public bool HighlightOnMouseOver

    {
        get => (bool)GetValue(HighlightOnMouseOverProperty);
        set => SetValue(HighlightOnMouseOverProperty, value);
    }

    public CornerRadius CornerRadius

    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public double FontSize

    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    /// <summary>
    /// The default is null, so nothing is shown for a department until one is set or bound.
    /// </summary>
    public static readonly DependencyProperty DepartmentProperty =
        DependencyProperty.Register(nameof(Department), typeof(CommonDepartment), typeof(DepartmentControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty HighlightOnMouseOverProperty =
        DependencyProperty.Register(nameof(HighlightOnMouseOver), typeof(bool), typeof(DepartmentControl),
            new PropertyMetadata(false));

    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(DepartmentControl),
            new PropertyMetadata(new CornerRadius()));

    /// <summary>
    /// This registers a new property on this class under the same name as the FontSize that Control
    /// already has, so the member here hides the inherited one and starts at 0.
    /// </summary>
    public static readonly DependencyProperty FontSizeProperty =
        DependencyProperty.Register(nameof(FontSize), typeof(double), typeof(DepartmentControl),
            new PropertyMetadata(0d));


}
