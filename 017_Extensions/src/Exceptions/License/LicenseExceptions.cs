using System;
using System.Runtime.Serialization;

namespace Extensions.Exceptions.License
{
    // Ошибки лицензии, которые сервер входа передаёт клиенту как FaultException<T>.
    // The serialization constructor lets the fault detail be rebuilt on the receiving side.

    [Serializable]
    public class UserIsNotCustomerException : Exception
    {
        /// <summary>
        /// A null message leaves Exception's default text in place.
        /// </summary>
        public UserIsNotCustomerException(string message = null) : base(message) { }
        /// <summary>
        /// These types add no fields, so the base constructor restores everything that was
        /// serialized. A new field would need a GetObjectData override and a reading constructor,
        /// as AccessDeniedException has.
        /// </summary>
        protected UserIsNotCustomerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LicenseNotFoundException : Exception
    {
        public LicenseNotFoundException(string message = null) : base(message) { }
        protected LicenseNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LicenseNotActivatedException : Exception
    {
        public LicenseNotActivatedException(string message = null) : base(message) { }
        protected LicenseNotActivatedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LicenseLimitEndedException : Exception
    {
        public LicenseLimitEndedException(string message = null) : base(message) { }
        protected LicenseLimitEndedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LicenseExpiredException : Exception
    {
        public LicenseExpiredException(string message = null) : base(message) { }
        protected LicenseExpiredException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
