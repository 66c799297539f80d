/*
 * Holds the display state for one group of settings: a header, layout orientation, border
 * thickness, size and a list of child items. Each settable property goes through SetProperty,
 * which raises PropertyChanged only when the value actually changes. Items is a fixed
 * ObservableCollection, so bindings learn of additions and removals from the collection's own
 * events rather than from the property.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.ViewModels.SettingsManager
{
    public class SettingsGroupViewModel : BindableBase
    {
        #region Public properties

        public string Header 
        { 
            get => _header; 
            set => SetProperty(ref _header, value); 
        }

        public Orientation Orientation
        {
            get => _orientation;
            set => SetProperty(ref _orientation, value);
        }

        public Thickness BorderThickness
        {
            get => border_thickness;
            set => SetProperty(ref border_thickness, value);
        }

        public double Width
        {
            get => width;
            set => SetProperty(ref width, value);
        }

        public double Height
        {
            get => heigth;
            set => SetProperty(ref heigth, value);
        }

        public ObservableCollection<object> Items => items;

        #endregion

        //================================================================

        private string _header;
        private Orientation _orientation;
        /// <summary>
        /// Zero on all sides until a caller sets a border.
        /// </summary>
        private Thickness border_thickness = new Thickness(0);
        /// <summary>
        /// Width and height both start at positive infinity until a caller sets a size.
        /// </summary>
        private double width = double.PositiveInfinity;
        private double heigth = double.PositiveInfinity;
        /// <summary>
        /// Readonly, so Items never raises PropertyChanged itself; content changes arrive through
        /// the collection's events.
        /// </summary>
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();

        //================================================================
    }
}
