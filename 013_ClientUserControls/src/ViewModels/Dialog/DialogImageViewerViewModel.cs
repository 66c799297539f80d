/*
 * Shows an image viewer dialog over a DialogImageViewerModel that does the loading, rotating,
 * saving, copying and printing. The view model forwards its commands to the model and exposes the
 * model's selected image, preview selection and load time. It turns the model's PropertyChanged
 * events into its own notifications under matching property names. The preview strip is a separate
 * collection kept in step with the model's through CollectionChanged. InitializeContent picks how
 * the model is loaded from the dialog parameters, and OnDialogClosed tells the model to close the
 * viewer.
 */
using System;
using System.Collections.ObjectModel;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic;
using ClientUserControls.Models.Dialog;
using Extensions;
using Prism.Services.Dialogs;
using Extensions.CommonTypes.FileType;
using System.Collections.Generic;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Вьювмодель диалогового окна просмотщика изображений
    /// </summary>
    public sealed class DialogImageViewerViewModel : PrismDialogBase
    {
        /// <summary>
        /// Модель диалогового окна просмотрщика изображений
        /// </summary>
        private readonly DialogImageViewerModel model;

        /// <summary>
        /// Изображение для отображения 
        /// </summary>
        public ImageItem Image => model.SelectedImage;

        /// <summary>
        /// Время загрузки/дешифровки текущего изображения
        /// </summary>
        public TimeSpan LoadTime => model.LoadTime;

        /// <summary>
        /// Выбранный элемент коллекции для предпросмотра
        /// </summary>
        public ImageItem SelectedPreview
        {
            // The setter does not store the value; it asks the model to change the image. The
            // bound selection updates only when the model raises its SelectedPreview change, which
            // the handler below relays.
            get => model.SelectedPreview;
            set => model.ChangeImage(value);
        }

        /// <summary>
        /// Элементы для предпросмотра
        /// </summary>
        public ObservableCollection<ImageItem> Preview { get; private set; }

        /// <summary>
        /// Событие изменения масштаба
        /// </summary>
        public SyncCommand OnScaleTransformCommand { get; }

        /// <summary>
        /// Событие поворота изображения
        /// </summary>
        public SyncCommand<bool> RotateImageCommand { get; }

        /// <summary>
        /// Событие сохранения изображения
        /// </summary>
        public IAsyncCommand SaveImageCommand { get; }

        /// <summary>
        /// Событие копирует изображение в буфер обмена
        /// </summary>
        public IAsyncCommand CopyImageCommand { get; }

        /// <summary>
        /// Событие печати изображения
        /// </summary>
        public IAsyncCommand PrintImageAsync { get; }

        public DialogImageViewerViewModel()
        {
            model = new DialogImageViewerModel();
            // Each command is a thin wrapper, and the view model holds no image state of its own
            // apart from the Preview copy.
            OnScaleTransformCommand = new SyncCommand(model.ShowFullSizeImage);
            // The bool argument from the view is passed unchanged to RotateImage.
            RotateImageCommand = new SyncCommand<bool>(b => model.RotateImage(b));
            SaveImageCommand = new AsyncCommand(async _ => 
            {
               await model.SaveImageAsync();
            });
            CopyImageCommand = new AsyncCommand(async __ => 
            {
                await model.CopyImageAsync();
            });
            PrintImageAsync = new AsyncCommand(async __ => 
            {
                await model.PrintImageAsync();
            });

            // The copy starts with the model's current items; later changes reach it only through
            // the handler below.
            Preview = new ObservableCollection<ImageItem>(model.Preview);
            model.Preview.CollectionChanged += (a, args) =>
            {
                // New items are appended at the end of the copy, not at the index they were given
                // in the model's list.
                if (args.NewItems != null)
                {
                    foreach (var new_item in args.NewItems)
                    {
                        if (new_item is ImageItem added_item)
                        {
                            Preview.Add(added_item);
                        }
                    }
                }
                if (args.OldItems != null)
                {
                    foreach (var old_item in args.OldItems)
                    {
                        if (old_item is ImageItem removed_item)
                        {
                            // Removal goes by the collection's equality, so the same item instance
                            // that left the model's list is removed here.
                            Preview.Remove(removed_item);
                        }
                    }
                }
            };
            // Relays model changes under this class's property names so that bindings to Image,
            // SelectedPreview and LoadTime refresh. Other model properties are ignored.
            model.PropertyChanged += (a, args) =>
            {
                switch (args.PropertyName)
                {
                    case nameof(model.SelectedImage):
                        {
                            RaisePropertyChanged(nameof(Image));
                            break;
                        }
                    case nameof(model.SelectedPreview):
                        {
                            RaisePropertyChanged(nameof(SelectedPreview));
                            break;
                        }
                    case nameof(model.LoadTime):
                        {
                            RaisePropertyChanged(nameof(LoadTime));
                            break;
                        }
                }
            };
        }

        protected override bool CanAccept()
        {
            return true;
        }

        protected override void InitializeContent()
        {
            // Parameters are read by fixed keys: Int1 is an attachment id, Array1 a dictionary
            // from int to string, and Object1 a file-system entry. Each missing key leaves its
            // local null.
            int? attach_id = null;
            CommonFileSystemEntryFileManager file_entry = null;
            Dictionary<int, string> dict = null;


            if (Parameters.TryGetValue<int>("Int1", out int i))
            {
                attach_id = i;
            }
            if (Parameters.TryGetValue<Dictionary<int, string>>("Array1", out var array))
            {
                dict = array;
            }
            if (Parameters.TryGetValue<CommonFileSystemEntryFileManager>("Object1", out var fe))
            {
                file_entry = fe;
            }

            // The id and dictionary pair takes priority: with Int1 and Array1 present, the model
            // is initialised synchronously even if Object1 is also given. Object1 is used only
            // when that pair is incomplete, e.g. Int1 without Array1.
            if (attach_id.HasValue && dict != null)
            {
                model.Initialize(attach_id.Value, dict);
            }
            else if (file_entry != null)
            {
                // The task is started and not awaited, so InitializeContent returns before the
                // file has loaded; the change notifications relayed above update the view
                // afterwards.
                model.InitializeAsync(file_entry).ForgetSafely();
            }
            else
            {
                // With no usable parameter set, the user gets a message and the dialog cancels
                // itself instead of showing an empty viewer.
                LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось открыть просмотрщик изображений. Отсутствуют необходимые параметры");
                Cancel();
            }
        }

        public override void OnDialogClosed()
        {
            // The base handling runs first, and then the model closes the viewer.
            base.OnDialogClosed();
            model?.CloseViewer();
        }
    }
}
