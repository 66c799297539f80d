using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;

namespace Extensions.Classes
{
    /// <summary>
    /// Хеш Стрибог (ГОСТ Р 34.11-2012) длиной 256 или 512 бит.
    /// </summary>
    public sealed class Gost34112012
    {
        private readonly int hash_size;

        public Gost34112012(int hash_size)
        {
            if (hash_size != 256 && hash_size != 512) throw new ArgumentOutOfRangeException(nameof(hash_size));
            this.hash_size = hash_size;
        }

        public byte[] GetHash(byte[] message)
        {
            // A fresh digest per call keeps GetHash free of state between calls. Anything but 512
            // means 256, because the constructor allows no other size.
            IDigest digest = hash_size == 512 ? new Gost3411_2012_512Digest() : new Gost3411_2012_256Digest();
            digest.BlockUpdate(message, 0, message.Length);
            var hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            return hash;
        }
    }
}
