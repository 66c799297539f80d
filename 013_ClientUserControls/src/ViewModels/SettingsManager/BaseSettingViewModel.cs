/*
 * Binds one setting id to a shared SettingsCollectionModel and exposes it as a single Value
 * property for data binding. Value is read through ValueGetter. By default that returns the Value
 * of the first SettingModel matched by EqualPredicate. Value is written through the abstract
 * ValueSetter, which each subclass implements by removing and adding SettingModel entries in the
 * collection. Any change to the collection's Settings raises PropertyChanged for Value, so every
 * view model over the same collection re-reads when another one edits it. CheckSettingViewModel
 * turns the presence of one exact id and value pair into a boolean, while the text and date
 * variants replace all entries with their id.
 */
using System;
using Prism.Mvvm;
using System.Linq;
using System.Collections.ObjectModel;
using ClientUserControls.Models.SettingsManager;

namespace ClientUserControls.ViewModels.SettingsManager
{
    /// <summary>
    /// Базовый класс настройки.
    /// </summary>
    public abstract class BaseSettingViewModel : BindableBase
    {
        #region Public Property

        /// <summary>
        /// Id.
        /// </summary>
        public int Id => _id;

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description 
        {  
            get => _description; 
            set => SetProperty(ref _description, value); 
        }

        /// <summary>
        /// Конкретный предикат.
        /// </summary>
        public Func<SettingModel, bool> EqualPredicate { get; set; }

        /// <summary>
        /// Коллекция настроек.
        /// </summary>
        public SettingsCollectionModel Collection => _collection;

        /// <summary>
        /// Значение.
        /// </summary>
        public object Value
        {
            // Value keeps no field of its own and is recomputed from the collection on every read.
            get => ValueGetter();
            set
            {
                // Object Equals compares boxed values by value, so assigning the same bool, string
                // or date again changes nothing and raises no notification.
                if (Equals(ValueGetter(), value))
                    return;

                ValueSetter(value);

                RaisePropertyChanged();
            }
        }

        #endregion

        //===========================================================================

        private readonly int _id;
        private string _description;
        private readonly SettingsCollectionModel _collection;

        //===========================================================================

        public BaseSettingViewModel(SettingsCollectionModel collection, int id, string description = null)
        {
            _id = id;
            _description = description;
            // The default match is by id only; subclasses may narrow it, and ValueGetter, Remove
            // and Any calls use whichever predicate is current when they run.
            EqualPredicate = s => s.Id == Id;
            // A null collection fails here, before the handler below is attached; the exception
            // message is the parameter name.
            _collection = collection ?? throw new NullReferenceException(nameof(collection));
            // The lambda discards sender and event args and always re-raises Value, so any add,
            // remove or reset in Settings refreshes this binding.
            _collection.Settings.CollectionChanged += (s, e) => PropertiesCollectionChanged();
        }

        //===========================================================================

        /// <summary>
        /// Действие на изменение коллекции свойств.
        /// </summary>
        public virtual void PropertiesCollectionChanged() => RaisePropertyChanged(nameof(Value));

        /// <summary>
        /// Implementations apply a bound value to the collection; Value only calls this after the
        /// new value differs from what ValueGetter returned.
        /// </summary>
        public abstract void ValueSetter(object value);

        /// <summary>
        /// Yields null when no entry matches, which includes an empty collection.
        /// </summary>
        public virtual object ValueGetter() => Collection.Settings.FirstOrDefault(EqualPredicate)?.Value;
    }

    //***************************************************************************

    /// <summary>
    /// Чекбокс.
    /// </summary>
    public class CheckSettingViewModel : BaseSettingViewModel
    {
        /// <summary>
        /// The exact value this checkbox stands for; checkboxes sharing an id but holding different
        /// static values each track their own entry.
        /// </summary>
        private readonly object static_value;

        //===========================================================================

        public CheckSettingViewModel(SettingsCollectionModel collection, int id, string description = null,
            object value = default) : base(collection, id, description)
        {
            static_value = value;
            // Replaces the id-only match, so Any and Remove below only see entries carrying both
            // this id and static_value.
            EqualPredicate = s => s.Id == Id && Equals(s.Value, static_value);
        }

        //===========================================================================

        public override object ValueGetter() => Collection.Settings.Any(EqualPredicate);

        /// <summary>
        /// Example: value "x" gives a null bool?, GetValueOrDefault returns false, and the first
        /// case removes the entry. Only a true bool reaches the second case.
        /// </summary>
        public override void ValueSetter(object value)
        {
            switch (value)
            {
                // False, null and any non-bool all uncheck.
                case var _ when !(value as bool?).GetValueOrDefault():
                    Collection.Remove(EqualPredicate);

                    break;

                // The Any guard keeps checking an already checked box from adding a second
                // identical entry.
                case bool _ when !Collection.Settings.Any(EqualPredicate):
                    Collection.Add(new SettingModel(Collection, Id, static_value));

                    break;
            }
        }
    }

    //***************************************************************************

    /// <summary>
    /// Текстовое поле.
    /// </summary>
    public class TextSettingViewModel : BaseSettingViewModel
    {
        public TextSettingViewModel(SettingsCollectionModel collection, int id, string description = null) : 
            base(collection, id, description)
        {}

        //===========================================================================

        public override void ValueSetter(object value)
        {
            // Clearing every entry with this id first keeps the text setting at no more than one
            // entry.
            Collection.Remove(EqualPredicate);

            // Blank, whitespace-only or non-string values leave the setting removed; for example,
            // "  " clears it.
            if (!string.IsNullOrWhiteSpace(value as string))
                Collection.Add(new SettingModel(Collection, Id, value));
        }
    }

    //***************************************************************************

    public class DateTimeSettingViewModel : BaseSettingViewModel
    {
        public DateTimeSettingViewModel(SettingsCollectionModel collection, int id, string description = null) :
            base(collection, id, description)
        { }

        //===========================================================================

        public override void ValueSetter(object value)
        {
            Collection.Remove(EqualPredicate);

            // Any non-null object is stored as given; its type is not checked.
            if (value != null)
                Collection.Add(new SettingModel(Collection, Id, value));
        }
    }
}
