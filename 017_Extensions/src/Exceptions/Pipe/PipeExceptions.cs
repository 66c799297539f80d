using System;
using System.Runtime.Serialization;

namespace Extensions.Exceptions.Pipe
{
    // Ошибки локальной службы, которые она передаёт клиенту через именованный канал как FaultException<T>.
    // The serialization constructor lets the fault detail be rebuilt on the receiving side.

    [Serializable]
    public class DriveNotMountException : Exception
    {
        /// <summary>
        /// A null message leaves Exception's default text in place.
        /// </summary>
        public DriveNotMountException(string message = null) : base(message) { }
        /// <summary>
        /// No fields are added, so the base constructor restores all that was serialized, message
        /// included.
        /// </summary>
        protected DriveNotMountException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class ServerNotFoundException : Exception
    {
        public ServerNotFoundException(string message = null) : base(message) { }
        protected ServerNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NotEnoughSpaceException : Exception
    {
        public NotEnoughSpaceException(string message = null) : base(message) { }
        protected NotEnoughSpaceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class NotValidCertificateException : Exception
    {
        public NotValidCertificateException(string message = null) : base(message) { }
        protected NotValidCertificateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
