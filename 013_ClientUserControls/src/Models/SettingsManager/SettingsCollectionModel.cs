/*
 * Keeps an observable list of setting entries, each wrapping a SettingData id and value. On
 * construction, each SettingModel asks its owning collection for a description of its value
 * without waiting, and stores the result in Description. Constructing one does not put it in the
 * list, so callers must use Add, while its RemoveCommand takes it back out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using Extensions;
using Extensions.LocalSettingsModels;
using Prism.Mvvm;

namespace ClientUserControls.Models.SettingsManager {
    public class SettingsCollectionModel: BindableBase {
        private readonly ObservableCollection<SettingModel> settings = new ObservableCollection<SettingModel>();
        public ObservableCollection<SettingModel> Settings => settings;
        public void Add(SettingModel filter) => Settings.Add(filter);
        /// <summary>
        /// Matches are copied with ToList first, so the collection is not changed while Where is
        /// still enumerating it.
        /// </summary>
        public void Remove(Func<SettingModel, bool> predicate)
            => Settings.Where(predicate).ToList().ForEach(p => Settings.Remove(p));

        /// <summary>
        /// The base version yields null, so Description ends up null unless a subclass overrides
        /// this.
        /// </summary>
        public async virtual Task<string> GetSettingValueDescriptionAsync(int id, object value) {
            return null;
        }
    }
    public class SettingModel: BindableBase {
        private SettingsCollectionModel collection;
        private SettingData data;
        public int Type => data.Id;
        public SettingData Data => data;
        public int Id => data.Id;
        public object Value => data.Value;

        /// <summary>
        /// Placeholder shown until LoadAsync replaces it.
        /// </summary>
        private string description = "Загрузка...";
        public string Description {
            get => description;
            set => SetProperty(ref description, value);
        }

        private SyncCommand remove_command;
        public SyncCommand RemoveCommand => remove_command;

        public SettingModel(SettingsCollectionModel collection, SettingData data)
            => Init(collection, data);
        public SettingModel(SettingsCollectionModel collection, int id, object value = null)
            => Init(collection, new SettingData(id, value));
        private void Init(SettingsCollectionModel collection, SettingData data) {
            this.collection = collection;
            this.data = data;
            remove_command = new SyncCommand(() => this.collection.Settings.Remove(this));
            // Started without awaiting, so the constructor returns before Description is set.
            LoadAsync().ForgetSafely();
        }
        private async Task LoadAsync() {
            Description = await collection.GetSettingValueDescriptionAsync(Id, Value);
        }

        /// <summary>
        /// A null or differently typed value yields default(T), or def in the overload below.
        /// </summary>
        public T GetValue<T>() => data.Value is T val ? val : default;
        public T GetValue<T>(T def) => data.Value is T val ? val : def;
    }
}
