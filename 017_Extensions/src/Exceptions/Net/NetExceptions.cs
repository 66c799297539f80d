using System;
using System.Runtime.Serialization;

namespace Extensions.Exceptions.Net
{
    // Ошибки, которые серверы передают клиенту как FaultException<T>.
    // The serialization constructor lets the fault detail be rebuilt on the receiving side.

    /// <summary>
    /// Доступ запрещён; ErrorCode - код ошибки сервера (5 - файл занят другим процессом).
    /// </summary>
    [Serializable]
    public class AccessDeniedException : Exception
    {
        /// <summary>
        /// Only the constructors set this. A received fault therefore carries the code the server
        /// serialized, or 0.
        /// </summary>
        public int ErrorCode { get; }

        /// <summary>
        /// error_code defaults to 0. A fault that arrives without the entry also reads as 0, so 0
        /// cannot tell "no code" apart from an explicit 0.
        /// </summary>
        public AccessDeniedException(string message = null, int error_code = 0) : base(message) { ErrorCode = error_code; }

        /// <summary>
        /// This scans the entries instead of calling info.GetInt32, which throws
        /// SerializationException when the name is absent. Convert.ToInt32 accepts the value
        /// whatever numeric type the formatter boxed it as.
        /// </summary>
        protected AccessDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // A fault without the code keeps 0.
            foreach (SerializationEntry entry in info)
                if (entry.Name == nameof(ErrorCode)) ErrorCode = Convert.ToInt32(entry.Value);
        }

        /// <summary>
        /// Without this override the code would not travel, because the base writes only
        /// Exception's own fields. The entry name must stay equal to the one the serialization
        /// constructor looks for.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // nameof ties the entry name to the property. Renaming ErrorCode changes the name on
            // the wire, and a peer built before the rename then reads 0.
            info.AddValue(nameof(ErrorCode), ErrorCode);
        }
    }

    /// <summary>
    /// This type and those below add no fields. The message is all they carry, and the base
    /// serialization constructor restores it.
    /// </summary>
    [Serializable]
    public class ServerOnMaintenanceException : Exception
    {
        /// <summary>
        /// A null message leaves Exception's default text in place.
        /// </summary>
        public ServerOnMaintenanceException(string message = null) : base(message) { }
        protected ServerOnMaintenanceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EmailNotConfirmException : Exception
    {
        public EmailNotConfirmException(string message = null) : base(message) { }
        protected EmailNotConfirmException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class UserIsBlockedException : Exception
    {
        public UserIsBlockedException(string message = null) : base(message) { }
        protected UserIsBlockedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class IncorrectNameException : Exception
    {
        public IncorrectNameException(string message = null) : base(message) { }
        protected IncorrectNameException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TwoFactorRequiredException : Exception
    {
        public TwoFactorRequiredException(string message = null) : base(message) { }
        protected TwoFactorRequiredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class PathNotFoundException : Exception
    {
        public PathNotFoundException(string message = null) : base(message) { }
        protected PathNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class KitDoesNotAllowThisActionException : Exception
    {
        public KitDoesNotAllowThisActionException(string message = null) : base(message) { }
        protected KitDoesNotAllowThisActionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FileBodyCorruptedException : Exception
    {
        public FileBodyCorruptedException(string message = null) : base(message) { }
        protected FileBodyCorruptedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EmailAlreadyExistsException : Exception
    {
        public EmailAlreadyExistsException(string message = null) : base(message) { }
        protected EmailAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class SidAlreadyExistsException : Exception
    {
        public SidAlreadyExistsException(string message = null) : base(message) { }
        protected SidAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EmailNotFoundException : Exception
    {
        public EmailNotFoundException(string message = null) : base(message) { }
        protected EmailNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LetterNotBookedException : Exception
    {
        public LetterNotBookedException(string message = null) : base(message) { }
        protected LetterNotBookedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FileAlreadyExistException : Exception
    {
        public FileAlreadyExistException(string message = null) : base(message) { }
        protected FileAlreadyExistException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DoNotCreatePreviewException : Exception
    {
        public DoNotCreatePreviewException(string message = null) : base(message) { }
        protected DoNotCreatePreviewException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DateOfLetterIncorrectException : Exception
    {
        public DateOfLetterIncorrectException(string message = null) : base(message) { }
        protected DateOfLetterIncorrectException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FileWithoutBodyException : Exception
    {
        public FileWithoutBodyException(string message = null) : base(message) { }
        protected FileWithoutBodyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EntryAlreadyExistException : Exception
    {
        public EntryAlreadyExistException(string message = null) : base(message) { }
        protected EntryAlreadyExistException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TokenNotValidException : Exception
    {
        public TokenNotValidException(string message = null) : base(message) { }
        protected TokenNotValidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class PassCodeNotFoundException : Exception
    {
        public PassCodeNotFoundException(string message = null) : base(message) { }
        protected PassCodeNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class PassCodeLifetimeExpiredException : Exception
    {
        public PassCodeLifetimeExpiredException(string message = null) : base(message) { }
        protected PassCodeLifetimeExpiredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LimitExceededException : Exception
    {
        public LimitExceededException(string message = null) : base(message) { }
        protected LimitExceededException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class InvalidActionException : Exception
    {
        public InvalidActionException(string message = null) : base(message) { }
        protected InvalidActionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class UserNotFoundException : Exception
    {
        public UserNotFoundException(string message = null) : base(message) { }
        protected UserNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class ProofIsNotValidException : Exception
    {
        public ProofIsNotValidException(string message = null) : base(message) { }
        protected ProofIsNotValidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
