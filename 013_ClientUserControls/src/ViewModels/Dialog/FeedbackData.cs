/*
 * Holds the contents of a feedback form: a choice between two report types, a required header, a
 * free-form description and a list of file attachments. Attachments are limited in number and size
 * when they are added. GetPathToFiles later reports whether every added file still exists and
 * returns the paths of those that do. HasError is what the sending dialog checks before it allows
 * a send.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using ClientExtensions.AbstractClasses;
using Extensions;

namespace ClientUserControls.ViewModels.Dialog
{
    /// <summary>
    /// Данные об отзыве
    /// </summary>     
    public class FeedbackData : BindableValidableBase
    {
        /// <summary>
        /// Допустимое количество вложений
        /// </summary>
        private const int AllowedNumberOfAttachments = 3;

        /// <summary>
        /// Допустимый размер вложения
        /// </summary>
        private const int AllowedAttachmentSize = 5000000;// 5mb

        /// <summary>
        /// Тип отзыва
        /// </summary>
        private readonly string[] type;

        /// <summary>
        /// Выбранный тип отзыва
        /// </summary>
        private string selected_type;

        /// <summary>
        /// Заголовок
        /// </summary>
        private string header;

        /// <summary>
        /// Описание 
        /// </summary>
        private string description;

       /// <summary>
        /// Тип отзыва
        /// </summary>
        public string[] Type => type;

        /// <summary>
        /// Выбранный тип отзыва
        /// </summary>
        public string SelectedType
        {
            get => selected_type;
            set => SetProperty(ref selected_type, value);
        }

        /// <summary>
        /// Заголовок
        /// </summary>
        [Required(ErrorMessage = "Заполните это поле")]
        public string Header
        {
            get => header;
            set
            {
                if (header == value)
                    return;
                header = value;
                RaisePropertyChanged();
                // Each real change is passed to ValidateAsync, which is not awaited here. Its
                // result is separate from HasError, which tests the header text directly.
                ValidateAsync(Header, nameof(Header));
            }
        }
        /// <summary>
        /// Описание
        /// </summary>
        public string Description
        {
            get => description;
            set
            {
                if (description == value)
                    return;
                description = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Вложения
        /// </summary>
        public ObservableCollection<FileInfo> Attachments { get; private set; }
        
        /// <summary>
        /// Наличие ошибок
        /// </summary>
        public bool HasError => string.IsNullOrWhiteSpace(Header);

        public FeedbackData()
        {
            type = new[] {"Ошибка", "Пожелание"};
            // The first type is selected from the start, so a new form already has a type.
            SelectedType = Type.First();
            Attachments = new ObservableCollection<FileInfo>();
        }

        /// <summary>
        /// Добавить вложения
        /// </summary>
        public void AddAttachments(string[] path_to_files)
        {
            // When the list is already full, the whole call is ignored.
            if (Attachments.Count >= AllowedNumberOfAttachments)
                return;

            // Missing paths and files over 5,000,000 bytes are dropped without notice, and only as
            // many of the rest are taken as slots remain. Example: with one attachment already
            // present and four valid picks, two are added and the list holds three.
            var files = path_to_files.Where(path_to_file => File.Exists(path_to_file))
                .Select(path_to_file => new FileInfo(path_to_file))
                .Where(file => file.Length <= AllowedAttachmentSize).ToArray();
            
            Attachments.AddRange(files.Take(AllowedNumberOfAttachments - Attachments.Count));
        }

        /// <summary>
        /// Удалить вложение
        /// </summary>
        public void RemoveAttachment(FileInfo file_info)
        {
            // FileInfo does not override equality, so only the same instance taken from
            // Attachments is removed; any other value leaves the list unchanged.
            Attachments.Remove(file_info);
        }

        /// <summary>
        /// Получить пути к файлам 
        /// </summary>
        public (bool, string[]) GetPathToFiles()
        {
            var attachments_count = Attachments.Count;

            // Existence is checked again at call time, because a file may be moved or deleted
            // after it was attached.
            var previous_files = Attachments.Where(attach => File.Exists(attach.FullName)).Select(attach => attach.FullName).ToArray();
            var actual_files_count = previous_files.Length;

            // Example: three attachments with one deleted since gives (false, two paths); an empty
            // list gives (true, an empty array).
            return actual_files_count == attachments_count ? (true, previous_files) : (false, previous_files);
        }
    }
}
