/*
 * Keeps the list of files attached to an outgoing letter. It filters user-chosen paths into a
 * private collection, exposes that collection read-only, lets items be removed, and later reads
 * each attached file into memory. AddAttachmentsAsync checks the count limit, file size and
 * IOClass.IsExecuteFile before adding a file, and reports all rejections in one dialog.
 * UploadAndValidateAttachmentsAsync runs on the finished list. It records any read problem on the
 * item itself through SetError instead of throwing, then hands the bytes over with SetFileBody.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using ClientLogic;
using ClientUserControls.Models.Letters.Data;
using Extensions;

namespace ClientUserControls.Models.Letters
{
    public sealed class AttachmentsModel
    {
        private readonly int allowed_number_of_attachments;
        private readonly int allowed_attachment_size;

        /// <summary>
        /// Only this class adds or removes items. Attachments wraps this same instance, so bindings
        /// to Attachments see every change made here.
        /// </summary>
        private ObservableCollection<AttachToSend> attachments;
        public ReadOnlyObservableCollection<AttachToSend> Attachments { get; }

        public int AllowedAttachmentSize => allowed_attachment_size;

        public AttachmentsModel()
        {
            attachments = new ObservableCollection<AttachToSend>();
            Attachments = new ReadOnlyObservableCollection<AttachToSend>(attachments);
            allowed_number_of_attachments = 10;
            // Defaults allow at most 10 files, each up to 1024*1024*10 = 10,485,760 bytes.
            allowed_attachment_size = 1024 * 1024 * 10;
        }

        /// <summary>
        /// Chains to the parameterless constructor first so both collections exist, then replaces
        /// the two defaults; the size parameter comes first and the count second.
        /// </summary>
        public AttachmentsModel(
            int allowed_attachment_size,
            int number_of_attachments) : this()
        {
            this.allowed_attachment_size = allowed_attachment_size;
            allowed_number_of_attachments = number_of_attachments;
        }

        /// <summary>
        /// Выбрать файлы для добавления
        /// </summary>
        public async Task AddAttachmentsAsync(string[] path_to_files)
        {
            int errors_count = 0;
            foreach (string path_to_file in path_to_files)
            {
                // Once the limit is reached the rest of the array is skipped, and that counts as a
                // single error however many paths remain.
                if (Attachments.Count >= allowed_number_of_attachments)
                {
                    errors_count++;
                    break;
                }

                // Only SecurityException is caught here; any other exception from FileInfo or its
                // Length leaves the method before the dialog is shown.
                try
                {
                    FileInfo file_info = new(path_to_file);

                    //проверяем на размер и расширение
                    if (file_info.Length > allowed_attachment_size || IOClass.IsExecuteFile(file_info.Name))
                    {
                        errors_count++;
                        continue;
                    }

                    attachments.Add(new AttachToSend(file_info));
                }
                catch (SecurityException)
                {
                    errors_count++;
                }
            }

            // One warning dialog covers every rejected file and lists all possible causes, not the
            // actual one for each file.
            if (errors_count != 0)
            {
                string dialog_message_error =
                    $"Один или несколько файлов не были прикреплены, возможные причины: \r\n" +
                    $" - Попытка добавить более {allowed_number_of_attachments} файлов \r\n" +
                    $" - Ошибка доступа к файлу \r\n" +
                    $" - Размер файла превышает допустимый({IOClass.ConvertSizeToString(allowed_attachment_size, 2)}) \r\n" +
                    $" - Попытка добавить исполняемый файл (.exe .dll .com .bat .scr .cmd)";

                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(dialog_message_error,
                    CancellationToken.None,
                    "Предупреждение", "Ок", true);
            }
        }

        public void RemoveAttachment(AttachToSend attach_to_send)
        {
            attachments.Remove(attach_to_send);
        }

        public async Task UploadAndValidateAttachmentsAsync()
        {
            // Files are processed one after another, each awaited before the next starts.
            foreach (AttachToSend attach_to_send in attachments)
            {
                await UploadAndValidateAttachmentAsync(attach_to_send);
            }
        }

        /// <summary>
        /// Reads the whole file into a byte array sized to the stream length. FileShare.ReadWrite
        /// lets the file open even while another process has it open for reading or writing. The
        /// buffer is 4096*20 = 81,920 bytes.
        /// </summary>
        private async Task UploadAndValidateAttachmentAsync(AttachToSend attach_to_send)
        {
            if (attach_to_send == null) throw new ArgumentNullException(nameof(attach_to_send));

            // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
            // their handlers must stay above the IOException handler or the compiler rejects the
            // order.
            try
            {
                using FileStream file_stream = new(attach_to_send.FilePath, FileMode.Open, FileAccess.Read,
                    FileShare.ReadWrite, 4096 * 20, FileOptions.Asynchronous);

                if (file_stream.Length > AllowedAttachmentSize)
                {
                    attach_to_send.SetError("Размер файла превышает допустимый размер");
                }

                byte[] bytes = new byte[file_stream.Length];
                await file_stream.ReadAsync(bytes, 0, bytes.Length);

                attach_to_send.SetFileBody(bytes);
            }
            catch (FileNotFoundException)
            {
                attach_to_send.SetError("Файл не найден");
            }
            catch (SecurityException)
            {
                attach_to_send.SetError("Нет доступа к файлу");
            }
            catch (UnauthorizedAccessException)
            {
                attach_to_send.SetError("Нет доступа к файлу");
            }
            catch (DirectoryNotFoundException)
            {
                attach_to_send.SetError("Файл не найден, расположение недоступно");
            }
            catch (IOException)
            {
                attach_to_send.SetError("Произошла ошибка доступа к файлу, возможно файл открыт или нет доступа к файлу");
            }
        }
    }
}
