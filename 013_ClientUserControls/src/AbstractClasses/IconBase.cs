/*
 * Provides a WPF control base that turns an icon key into vector geometry for its template. The
 * non-generic IconBase declares the update hooks, so the static property callbacks can call them
 * without knowing the key type. The generic class keeps one lazily built map from key to path
 * markup. Whenever IconType changes or the template is applied, it parses the entry for the
 * current key into the read-only Data property. It also exposes size, corner radius and animation
 * flags for templates to bind to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ClientUserControls.AbstractClasses
{
    public abstract class IconBase : Control
    {
        internal abstract void UpdateIconData();
        internal abstract void UpdateSize();
    }
    
    public abstract class IconBase<TIconType> : IconBase
    {
        /// <summary>
        /// Icon pack shared by every IconBase instance
        /// </summary>
        static Lazy<IDictionary<TIconType, string>> icon_pack;
        
        /// <summary>
        /// Icon type identifier
        /// </summary>
        public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
            nameof(IconType),
            typeof(TIconType),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(
                default(TIconType),
                new PropertyChangedCallback(IconTypePropertyChangedCallback)));

        /// <inheritdoc cref="IconTypeProperty" />
        public TIconType IconType
        {
            get => (TIconType)GetValue(IconTypeProperty);
            set => SetValue(IconTypeProperty, value);
        }

        private static void IconTypePropertyChangedCallback(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            ((IconBase)dp).UpdateIconData();
        }
        
        /// <summary>
        /// Icon size in pixels
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register(
            nameof(IconSize),
            typeof(Double),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(
                0d,
                (dp, e) => { ((IconBase)dp).UpdateSize(); }));

        /// <inheritdoc cref="IconSizeProperty" />
        public double IconSize
        {
            get => (Double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        /// <summary>
        /// Registered read-only, so only this class can write Data through the key, while templates
        /// bind to DataProperty.
        /// </summary>
        private static readonly DependencyPropertyKey DataPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Data),
            typeof(Geometry),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(Geometry.Empty));
        /// <summary>
        /// Identifies the Data dependency property.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DataPropertyKey.DependencyProperty;
        
        /// <summary>
        /// Current icon vector data points
        /// </summary>
        [TypeConverter(typeof(GeometryConverter))]
        public Geometry Data
        {
            get => (Geometry)GetValue(DataProperty);
            private set => SetValue(DataPropertyKey, value);
        }
        
        /// <summary>
        /// Identifies the CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(new CornerRadius()));

        /// <inheritdoc cref="CornerRadiusProperty" />
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Identifies the IsRotatingAnimationProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty IsRotatingAnimationProperty = DependencyProperty.Register(
            nameof(IsRotatingAnimation),
            typeof(Boolean),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(false));

        /// <inheritdoc cref="IsRotatingAnimationProperty" />
        public Boolean IsRotatingAnimation
        {
            get => (Boolean)GetValue(IsRotatingAnimationProperty);
            set => SetValue(IsRotatingAnimationProperty, value);
        }

        /// <summary>
        /// Identifies the IsFlashingAnimationProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFlashingAnimationProperty = DependencyProperty.Register(
            nameof(IsFlashingAnimation),
            typeof(Boolean),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(false));

        /// <inheritdoc cref="IsFlashingAnimationProperty" />
        public Boolean IsFlashingAnimation
        {
            get => (Boolean)GetValue(IsFlashingAnimationProperty);
            set => SetValue(IsFlashingAnimationProperty, value);
        }
        
        /// <summary>
        /// Identifies the RotateVerticalProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty RotateVerticalProperty = DependencyProperty.Register(
            nameof(RotateVertical),
            typeof(Boolean),
            typeof(IconBase<TIconType>),
            new PropertyMetadata(false));

        /// <inheritdoc cref="RotateVerticalProperty" />
        public Boolean RotateVertical
        {
            get => (Boolean)GetValue(RotateVerticalProperty);
            set => SetValue(RotateVerticalProperty, value);
        }

        protected IconBase(Func<IDictionary<TIconType, string>> icon_pack_factory)
        {
            if (icon_pack_factory == null)
                throw new ArgumentNullException(  
                    "IconBase icon_pack_factory cannot be null");
            // Static fields are shared per closed generic type, so the first instance constructed
            // for a given TIconType stores its factory and later factories are ignored; the
            // thread-safe Lazy calls it once, on the first lookup.
            if (icon_pack == null)
                icon_pack = new Lazy<IDictionary<TIconType, string>>(icon_pack_factory, true);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Parsing again here gives geometry to a template applied after IconType was already
            // set.
            UpdateIconData();
        }

        internal override void UpdateIconData()
        {
            string path_data = null;
            // A key missing from the pack leaves path_data null, which clears Data below.
            icon_pack?.Value.TryGetValue(IconType, out path_data);
    
            if (path_data != null)
            {
                // The markup is parsed on every update, and nothing is cached per key, so each
                // change of IconType parses again.
                GeometryConverter converter = new GeometryConverter();
                Data = (Geometry)converter.ConvertFromString(path_data);
            }
            else
            {
                Data = null;
            }
        }

        internal override void UpdateSize() {}
    }
}
