using Extensions.CommonTypes.LetterType;

namespace ClientUserControls.Models.Letters.Data
{
    /// <summary>
    /// A file that came with a received letter; the body stays on the server and is fetched by IdFile.
    /// </summary>
    public sealed class AttachedFile
    {
        public int IdFile { get; }
        public string FileName { get; }
        public long Size { get; }

        public AttachedFile(CommonLetter.Attachment attachment)
        {
            IdFile = attachment.IdFile;
            FileName = attachment.FileName;
            Size = attachment.Size;
        }
    }
}
