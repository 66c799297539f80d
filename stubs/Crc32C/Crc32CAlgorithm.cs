// Stands in for Crc32C.NET (namespace Crc32C): Crc32CAlgorithm, a HashAlgorithm computing CRC-32C
// (Castagnoli, reflected polynomial 0x82F63B78, initial and final value 0xFFFFFFFF).
using System.Security.Cryptography;

namespace Crc32C
{
    public class Crc32CAlgorithm : HashAlgorithm
    {
        private static readonly uint[] table = CreateTable();

        private uint crc;

        public Crc32CAlgorithm()
        {
            HashSizeValue = 32;
            Initialize();
        }

        public override void Initialize() => crc = 0xFFFFFFFF;

        protected override void HashCore(byte[] array, int ib_start, int cb_size)
        {
            uint c = crc;
            for (int i = ib_start, end = ib_start + cb_size; i < end; i++)
                c = table[(c ^ array[i]) & 0xFF] ^ (c >> 8);
            crc = c;
        }

        /// <summary>The hash bytes are big-endian (most significant byte first), the order the
        /// sibling package Crc32.NET (served here) gives for its Crc32Algorithm.</summary>
        protected override byte[] HashFinal()
        {
            uint v = ~crc;
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        private static uint[] CreateTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0x82F63B78 ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
    }
}
