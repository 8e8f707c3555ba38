using System.Buffers.Binary;
using System.IO.Hashing;
using System.Security.Cryptography;

namespace Core
{
    /// <summary>
    /// Block alignment for the SFROM layout, and the hashes shown on the info card and written
    /// with a converted save.
    /// </summary>
    internal static class Checksums
    {
        const uint BlockSize = 16;

        /// <summary>
        /// Bytes from size up to the next multiple of 16; 0 when size is already aligned.
        /// </summary>
        internal static uint GetPadding(uint size) => (BlockSize - size % BlockSize) % BlockSize;

        /// <summary>
        /// The 20-byte SHA-1 that cartridge.sram carries after the save and cartridge.sram.hash holds.
        /// </summary>
        internal static byte[] Compute(byte[] data) => SHA1.HashData(data);

        /// <summary>
        /// CRC-32 in its usual written order, most significant byte first.
        /// </summary>
        internal static byte[] ComputeCrc32(byte[] data)
        {
            byte[] crc = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(crc, Crc32.HashToUInt32(data));
            return crc;
        }

        internal static byte[] ComputeMd5(byte[] data) => MD5.HashData(data);

        internal static byte[] ComputeSha1(byte[] data) => Compute(data);
    }
}
