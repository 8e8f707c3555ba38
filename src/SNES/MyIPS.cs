using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpCompress.Readers;

namespace SNES
{
    internal class MyIPS
    {
        internal static byte[] ApplyIPS(string patchPath, byte[] target)
        {
            using var patchFS = new FileStream(patchPath, FileMode.Open, FileAccess.Read);
            var patchBytes = new byte[patchFS.Length];
            patchFS.Read(patchBytes, 0, (int)patchFS.Length);
            return ApplyIPS(patchBytes, target);
        }

        internal static byte[] ApplyIPS(byte[] patch, byte[] target)
        {
            // A null or empty patch or target returns the target as it is. The caller cannot tell
            // this apart from a patch that changed nothing.
            if (patch == null || target == null)
                return target;
            if (patch.Length == 0 || target.Length == 0)
                return target;
            // The work buffer is 0xFFFFFF bytes, the most that a 3-byte offset can address.
            // Records may therefore write past the end of the input, and fileLength tracks how far
            // the output reaches.
            var tempArray = new byte[0xFFFFFF];
            Array.Copy(target, tempArray, target.Length);
            var fileLength = target.Length;

            // Input without the five-byte IPS header is returned unchanged rather than rejected.
            if (patch.Length < 5 ||
                patch[0] != 0x50 || patch[1] != 0x41 || patch[2] != 0x54 ||
                patch[3] != 0x43 || patch[4] != 0x48) return target;
            var m = 5;
            var n = 0;

            // Records are read while at least five bytes remain after m, which is room for a
            // 3-byte offset and a 2-byte size.
            while (m < patch.Length - 5)
            {
                // The offset is a 3-byte big-endian value. It is copied into bytes 1..3 of a
                // 4-byte buffer so that byte 0 stays zero and ToUInt32 can read it. For example,
                // patch bytes 01 02 03 become 0x00010203, which is 66051.
                var threes = new byte[4];
                Array.Copy(patch, m, threes, 1, 3);

                if (threes[1] == 0x45 && threes[2] == 0x4F && threes[3] == 0x46)
                {
                    // ignore any truncation command, IPS doesn't do this stuff blow it away, not important
                    break;
                }

                // The buffer holds big-endian data, so it is reversed on little-endian hosts
                // before BitConverter reads it. Without this, the offset 01 02 03 would be read as
                // 0x03020100.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(threes);
                var myLoc = BitConverter.ToUInt32(threes, 0);
                m += 3;
                var twos = new byte[2];
                Array.Copy(patch, m, twos, 0, 2);
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(twos);
                var size = BitConverter.ToUInt16(twos, 0);
                m += 2;
                // A record with size zero is an RLE record. After it come a 2-byte big-endian
                // count and one fill byte, instead of literal data.
                if (size == 0)
                    //ok, so we have an RLE.
                {
                    // The RLE body needs 3 bytes: a 2-byte count and the fill byte. If they are
                    // not all present, the loop stops and the bytes applied so far are kept.
                    if (m + 3 > patch.Length)
                        break;
                    var rleSizeArray = new byte[2];
                    Array.Copy(patch, m, rleSizeArray, 0, 2);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(rleSizeArray);
                    var rleSize = BitConverter.ToUInt16(rleSizeArray, 0);
                    m += 2;
                    var rleByte = patch[m];
                    // A record that would run past the buffer ends patching, so later records are
                    // not applied.
                    if (myLoc + rleSize > tempArray.Length)
                        break;
                    if ((uint)(myLoc + rleSize) > fileLength && !(myLoc + size > 0xFFFFFF))
                        fileLength = (int)myLoc + rleSize;
                    //rle simply expands the file, unlike normal copy where it can overwrite with the same amount of data
                    for (var x = (int)myLoc; x < myLoc + rleSize; x++)
                    {
                        //expand the rom by however much
                        tempArray[x] = rleByte;
                        // myLoc is where we start on the destination, x is how far along we are already
                    }

                    // The fill byte was read at m but m was not moved past it, so only one step
                    // remains.
                    m++; //Move by only 1 byte because the rle byte is the current byte
                    n++;
                }
                else //no rle, we're done here
                {
                    // A literal record stops patching if its data would run past the end of the
                    // patch or past the buffer.
                    if (m + size > patch.Length || myLoc + size > tempArray.Length)
                        break;
                    if ((uint)(myLoc + size) > fileLength && !(myLoc + size > 0xFFFFFF))
                        fileLength = (int)myLoc + size;
                    Array.Copy(patch, m, tempArray, myLoc, size);

                    m += size;
                    n++;
                }
            }

            // The output is cut to the highest byte written or to the original length, whichever
            // is larger. It never ends up shorter than the input.
            Array.Resize(ref tempArray, fileLength);
            return tempArray;
        }

        internal static List<string> GetPatchFiles(string archiveFile)
        {
            if (!File.Exists(archiveFile)) return null;

            var patchList = new List<string>();

            using (Stream stream = File.OpenRead(archiveFile))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    patchList.Add(reader.Entry.Key);
                }
            }

            return patchList;
        }

        internal static byte[] ExtractFileAsBytes(string archiveFile, string targetFile)
        {
            // The whole archive is listed first, so a missing entry returns null without
            // extracting anything.
            if (!GetPatchFiles(archiveFile).Contains(targetFile)) return null;

            using (Stream stream = File.OpenRead(archiveFile))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.Key == targetFile)
                    {
                        using (var ms = new MemoryStream())
                        {
                            reader.WriteEntryTo(ms);
                            ms.Position = 0;
                            var bytes = new byte[(int)ms.Length];
                            var x = ms.Read(bytes, 0, (int)ms.Length);
                            if (x <= 0) bytes = new byte[0];
                            ms.Close();
                            return bytes;
                        }
                    }
                }
            }

            return null;
        }


        internal static byte[] ExtractFileFromZip(string archiveFile)
        {
            // The check is on a substring, not only the extension. The first entry whose key
            // contains any of these strings is returned.
            if (!GetPatchFiles(archiveFile).Any(l => l.Contains(".smc")) &&
                !GetPatchFiles(archiveFile).Any(l => l.Contains(".sfc")) &&
                !GetPatchFiles(archiveFile).Any(l => l.Contains(".sfrom"))) return null;

            using (Stream stream = File.OpenRead(archiveFile))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.Key.Contains(".smc") || reader.Entry.Key.Contains(".sfc") ||
                        reader.Entry.Key.Contains(".sfrom"))
                        using (var ms = new MemoryStream())
                        {
                            reader.WriteEntryTo(ms);
                            ms.Position = 0;
                            var bytes = new byte[(int)ms.Length];
                            var x = ms.Read(bytes, 0, (int)ms.Length);
                            if (x <= 0) bytes = new byte[0];
                            ms.Close();
                            return bytes;
                        }
                }
            }

            return null;
        }

        internal static void SevenZipFile(string archiveFile, string targetFile)
        {
        }

        internal static byte[] CreateIPS(byte[] source, byte[] target)
        {
            // Offsets are written in 3 bytes, so inputs of 0xFFFFFF bytes or more cannot be
            // addressed.
            if (source.Length >= 0xFFFFFF || target.Length >= 0xFFFFFF)
                //can't use IPS
                return null;

            // Only byte changes at the same positions are recorded, so both images must be the
            // same length.
            if (source.Length != target.Length) //can't use IPS
                return null;

            // Room for the worst case, every other byte changed: 6 bytes a record, plus the header
            // and footer. The array is trimmed at the end.
            var temp = new byte[11 + 3 * target.Length];

            //put 'header' in the array
            temp[0] = 0x50;
            temp[1] = 0x41;
            temp[2] = 0x54;
            temp[3] = 0x43;
            temp[4] = 0x48;

            var j = 5;
            var offset = -1;
            ushort change = 0;
            // Runs of differing bytes are collected. A run ends at the first equal byte, at the
            // last index or at 0xFFFF bytes, and then it is written as a record: 3-byte offset,
            // 2-byte length, then the target bytes.
            for (var i = 0; i < source.Length; i++)
            {
                //if the bytes are different
                if (source[i] != target[i])
                {
                    //if the offset hasn't been set yet, set it
                    if (offset == -1)
                        offset = i;
                    change++; //1 more byte
                }

                if (source[i] == target[i] || i == source.Length - 1 || change == 0xFFFF)
                {
                    if (offset != -1 ||
                        change ==
                        0xFFFF) //if there's been changes and we hit the end of the file or they are the same anyways
                    {
                        var offsetBytes = BitConverter.GetBytes(offset);
                        if (BitConverter.IsLittleEndian)
                            Array.Reverse(offsetBytes);
                        //fix the location
                        Array.Copy(offsetBytes, 1, temp, j, 3);
                        j += 3;
                        var changeBytes = BitConverter.GetBytes(change);
                        if (BitConverter.IsLittleEndian)
                            Array.Reverse(changeBytes);
                        Array.Copy(changeBytes, 0, temp, j, 2);
                        j += 2;
                        Array.Copy(target, offset, temp, j, change);
                        j += change;

                        offset = -1; //reset
                        change = 0; //reset
                    }
                }

                //if it's the end of the file cap off the ips patch
                if (i == source.Length - 1)
                {
                    temp[j] = 0x45;
                    temp[j + 1] = 0x4F;
                    temp[j + 2] = 0x46;
                    Array.Resize(ref temp, j + 3);
                }
            }

            return temp;
        }
    }
}
