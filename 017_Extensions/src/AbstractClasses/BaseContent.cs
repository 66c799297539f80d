/*
 * Pairs an integer id with the raw bytes of one piece of content. A null byte array is refused, so
 * Body and ToString can use it without a null check.
 */
using System;

namespace Extensions.AbstractClasses
{
    [Serializable]
    public abstract class BaseContent
    {
        /// <summary>Уникальный идентификатор</summary>
        private readonly int id;

        /// <summary>Байты из которых состоит контент</summary>
        private readonly byte[] body;

        protected BaseContent(int id, byte[] body)
        {
            this.id = id;
            this.body = body ?? throw new ArgumentNullException(nameof(body));
        }

        public override string ToString()
        {
            // Reports the byte count rather than the bytes: id 7 with 1024 bytes prints
            // "BaseContent id:7 len:1024".
            return $"{nameof(BaseContent)} {nameof(id)}:{id} len:{body.Length}";
        }

        /// <summary>Уникальный идентификатор</summary>
        public int Id
        {
            get => id;
        }

        /// <summary>Байты из которых состоит контент</summary>
        public byte[] Body
        {
            get => body;
        }
    }
}
