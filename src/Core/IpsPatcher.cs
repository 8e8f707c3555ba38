using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace Core
{
    /// <summary>
    /// PATCH AND ROM FUNCTIONS
    /// </summary>
    class IpsPatcher
    {
        /// <summary>
        /// Copies a patch into target
        /// </summary>
        /// <param name="patchPath">Path to the patch file</param>
        /// <param name="target">Fimrware to modify</param>
        /// <returns></returns>
        internal static byte[] ApplyPatchFile(string patchPath, byte[] target) // COPY PATCH TO FIRMWARE
        {
            byte[] patch;
            using (FileStream patchStream = new FileStream(patchPath, FileMode.Open, FileAccess.Read))
            {
                patch = new byte[patchStream.Length];
                patchStream.Read(patch, 0, (int)patchStream.Length);
            }
            return ApplyIpsPatch(patch, target);
        }
        internal static byte[] ApplyIpsPatch(byte[] patch, byte[] target)     // COPY PATCH TO FIRMWARE
        {
            // Null, too-short or non-PATCH input returns the image unchanged rather than failing.
            if (patch == null || target == null) return target;
            if (patch.Length < 5 || target.Length == 0) return target;
            // The buffer is sized to at least 0xFFFFFF so records can write past the end of the
            // input image, up to the reach of a 3-byte offset. outputLength tracks the real
            // output size.
            byte[] output = new byte[Math.Max(0xffffff, target.Length)];
            Array.Copy(target, output, target.Length);          // CREATE A TRUNCATABLE FIRMWARE DUPLICATE
            int outputLength = target.Length;                   // SIZE IF BIGGER THAN 0xFFFFFF, TRUNCATE
            if (patch[0] != 0x50 || patch[1] != 0x41 || patch[2] != 0x54 || patch[3] != 0x43 || patch[4] != 0x48) return target; // HEADER
            int position = 5;
            int recordCount = 0;
            // Records are read only while more than 5 bytes remain, which is room for an offset
            // and a length.
            while (position < patch.Length - 5)
            {
                byte[] offsetBytes = new byte[4];
                // The 3-byte big-endian offset goes into bytes 1..3 of a zeroed 4-byte array. For
                // example, bytes 01 02 03 become 0x010203 after the reverse on little-endian
                // hosts.
                Array.Copy(patch, position, offsetBytes, 1, 3); // OFFSET
                // The "EOF" footer is checked before the bytes are read as an offset, so it ends
                // the loop.
                if (offsetBytes[1] == 0x45 && offsetBytes[2] == 0x4f && offsetBytes[3] == 0x46) break; // EOF
                if (BitConverter.IsLittleEndian) Array.Reverse(offsetBytes);
                uint offset = BitConverter.ToUInt32(offsetBytes, 0); // SWAP ENDIANS FOR .net
                position += 3;
                byte[] lengthBytes = new byte[2];
                Array.Copy(patch, position, lengthBytes, 0, 2); // LENGTH
                if (BitConverter.IsLittleEndian) Array.Reverse(lengthBytes);
                ushort length = (BitConverter.ToUInt16(lengthBytes, 0)); // SWAP ENDIANS FOR .net
                position += 2;
                // A length of zero marks a run record: a 2-byte count followed by one fill byte.
                if (length == 0)                                // RLE PATCH
                {
                    // The run record needs 3 more bytes; if they are not there, parsing stops and
                    // the records so far are kept.
                    if (position + 3 > patch.Length) break;
                    byte[] runLengthBytes = new byte[2];
                    Array.Copy(patch, position, runLengthBytes, 0, 2); // LENGTH
                    if (BitConverter.IsLittleEndian) Array.Reverse(runLengthBytes);
                    ushort runLength = BitConverter.ToUInt16(runLengthBytes, 0);
                    position += 2;
                    byte fillByte = patch[position];            // PATCH NEW BYTE
                    // Writes are clipped to the buffer, so an offset plus a count past it is cut
                    // short instead of throwing.
                    long end = Math.Min((long)offset + runLength, output.Length);
                    if (end > outputLength) outputLength = (int)end;
                    for (long index = offset; index < end; index++)
                    {
                        output[index] = fillByte;               // PATCH FIRMWARE
                    }
                    position++;
                    recordCount++;
                }
                else                                            // SIMPLE PATCH
                {
                    // A record whose data runs past the end of the patch ends parsing.
                    if ((long)position + length > patch.Length) break;
                    long end = Math.Min((long)offset + length, output.Length);
                    if (end > outputLength) outputLength = (int)end;
                    if (end > offset) Array.Copy(patch, (long)position, output, (long)offset, end - offset);
                    position = position + length;
                    recordCount++;
                }
            }
            // The output size is the larger of the input length and the furthest byte written. For
            // example, a 0x100000-byte image with a 16-byte record at 0x100000 becomes 0x100010
            // bytes. Output is never shorter than the input.
            Array.Resize(ref output, outputLength);
            return output;
        }


        #region SFROM.GZ FUNCTIONS

        #region LIST
        internal static List<string> ListArchiveEntries(string archivePath)        // RETURN LIST OF FILES INSIDE SFROM
        {
            if (!File.Exists(archivePath)) return null;
            List<string> entries = new List<string>();
            using (Stream stream = File.OpenRead(archivePath))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    entries.Add(reader.Entry.Key);
                }
            }
            return entries;
        }
        #endregion


        #region EXTRACT SFROM
        internal static byte[] ExtractArchiveEntry(string archivePath, string entryName) // GET FILES AS BYTE ARRAY
        {
            List<string> entries = ListArchiveEntries(archivePath);
            // The first pass lists the entries so a missing name returns null before the archive
            // is read again.
            if (entries == null || !entries.Contains(entryName)) return null;

            using (Stream stream = File.OpenRead(archivePath))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.Key == entryName)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            reader.WriteEntryTo(ms);
                            ms.Position = 0;
                            byte[] bytes = new byte[(int)ms.Length];
                            int bytesRead = ms.Read(bytes, 0, (int)ms.Length);
                            // An empty entry gives a zero-length array, not null.
                            if (bytesRead <= 0) bytes = new byte[0];
                            ms.Close();
                            return bytes;
                        }
                    }
                }
            }

            return null;
        }


        #endregion


        #region SFROM BIN LOGIC
        internal static byte[] ExtractMatchingEntry(string archivePath)               // SFR/SFR2 FILES
        {
            // The archive is accepted if any entry name contains one of the three fragments. Only
            // the first matching entry is returned.
            if (!File.Exists(archivePath)) return null;
            if (!(ListArchiveEntries(archivePath).Any(x => x.Contains(Constants.Strings.SmcExtension())) || ListArchiveEntries(archivePath).Any(x => x.Contains(Constants.Strings.SfcExtension())) || ListArchiveEntries(archivePath).Any(x => x.Contains(Constants.Strings.SfromExtension()))))
            {
                return null;
            }

            using (Stream stream = File.OpenRead(archivePath))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.Key.Contains(Constants.Strings.SmcExtension()) || reader.Entry.Key.Contains(Constants.Strings.SfcExtension()) || reader.Entry.Key.Contains(Constants.Strings.SfromExtension()))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            reader.WriteEntryTo(ms);
                            ms.Position = 0;
                            byte[] bytes = new byte[(int)ms.Length];
                            int bytesRead = ms.Read(bytes, 0, (int)ms.Length);
                            if (bytesRead <= 0) bytes = new byte[0];
                            ms.Close();
                            return bytes;
                        }
                    }
                }
            }

            return null;
        }
        #endregion


        #endregion


        internal static void ReserveOutput(string path, string tempPath)
        {
        }



        internal static byte[] CreateIpsPatch(byte[] source, byte[] target)   // GENERATE PATCH - COMPARE SFROM vs FIRMWARE
        {
            // Offsets are written as 3 bytes, so images must stay below 0xFFFFFF. Both images must
            // be the same size.
            if (source.Length >= 0xFFFFFF) return null;             // FIEMWARE LARGER THAN 0XFFFFFF - IMPOSSIBLE
            if (target.Length >= 0xFFFFFF) return null;
            if (source.Length != target.Length) return null;
            // Room for the worst case, every other byte changed: 6 bytes a record, plus the header
            // and footer. The buffer is trimmed at the end.
            byte[] patch = new byte[11 + 3 * target.Length];
            patch[0] = 0x50;            // P
            patch[1] = 0x41;            // A
            patch[2] = 0x54;            // T
            patch[3] = 0x43;            // C
            patch[4] = 0x48;            // H
            int position = 5;
            int runStart = -1;
            ushort runLength = 0;
            // Each run of differing bytes becomes one record. A run closes at the next equal byte,
            // at the last index, or when it reaches 0xFFFF bytes, the most a record can hold.
            for (int index = 0; index < source.Length; index++)
            {
                if (source[index] != target[index])
                {
                    if (runStart == -1)
                    {
                        runStart = index;
                    }
                    runLength++;
                }
                if (source[index] == target[index] || index == source.Length - 1 || runLength == 0xFFFF)
                {
                    if (runStart != -1 || runLength == 0xFFFF)
                    {
                        // The start index is taken as a big-endian int and its top byte is dropped
                        // to give a 3-byte offset. For example, 0x012345 becomes 01 23 45.
                        byte[] offsetBytes = BitConverter.GetBytes(runStart);
                        if (BitConverter.IsLittleEndian) Array.Reverse(offsetBytes);
                        Array.Copy(offsetBytes, 1, patch, position, 3);
                        byte[] lengthBytes = BitConverter.GetBytes(runLength);
                        if (BitConverter.IsLittleEndian) Array.Reverse(lengthBytes);
                        Array.Copy(lengthBytes, 0, patch, position + 3, 2);
                        // The record data comes from target, so applying the patch to source gives target.
                        Array.Copy(target, runStart, patch, position + 5, runLength);
                        position = position + 5 + runLength;
                        runStart = -1;
                        runLength = 0;
                    }
                }
                // The EOF footer is written after the last byte is compared, and the buffer is
                // trimmed to the bytes actually used.
                if (index == source.Length - 1)
                {
                    patch[position] = 0x45;    // E
                    patch[position + 1] = 0x4f; // O
                    patch[position + 2] = 0x46; // F
                    Array.Resize(ref patch, position + 3);
                }
            }
            return patch;
        }
    }
}
