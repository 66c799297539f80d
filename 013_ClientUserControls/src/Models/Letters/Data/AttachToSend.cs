using System.IO;
using Prism.Mvvm;

namespace ClientUserControls.Models.Letters.Data
{
    /// <summary>
    /// A local file chosen to go with a letter: its body is read before sending, and a read or size
    /// failure is kept on the attachment instead of being thrown.
    /// </summary>
    public sealed class AttachToSend : BindableBase
    {
        private string error;
        private byte[] file_body;

        public string FilePath { get; }
        public string FileName { get; }
        public long Size { get; }

        public byte[] FileBody => file_body;

        public string Error => error;

        public bool HasError => error != null;

        public AttachToSend(FileInfo file_info)
        {
            FilePath = file_info.FullName;
            FileName = file_info.Name;
            Size = file_info.Length;
        }

        public void SetError(string error_text)
        {
            error = error_text;
            RaisePropertyChanged(nameof(Error));
            RaisePropertyChanged(nameof(HasError));
        }

        public void SetFileBody(byte[] body)
        {
            file_body = body;
            RaisePropertyChanged(nameof(FileBody));
        }
    }
}
