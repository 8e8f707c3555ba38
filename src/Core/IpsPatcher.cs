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
        /// <param name="f">Path to the patch file</param>
        /// <param name="g">Fimrware to modify</param>
        /// <returns></returns>
        internal static byte[] ApplyPatchFile(string f, byte[] g)              // COPY PATCH TO FIRMWARE
        {
            byte[] h;
            using (FileStream i = new FileStream(f, FileMode.Open, FileAccess.Read))
            {
                h = new byte[i.Length];
                int d = 0;
                d = i.Read(h, 0, (int)i.Length);
            }
            return ApplyIpsPatch(h, g);
        }
        internal static byte[] ApplyIpsPatch(byte[] f, byte[] g)              // COPY PATCH TO FIRMWARE
        {
            // Null, too-short or non-PATCH input returns the image unchanged rather than failing.
            if (f == null || g == null) return g;
            if (f.Length < 5 || g.Length == 0) return g;
            // The buffer is sized to at least 0xFFFFFF so records can write past the end of the
            // input image, up to the reach of a 3-byte offset. The variable a tracks the real
            // output size.
            byte[] l = new byte[Math.Max(0xffffff, g.Length)];
            Array.Copy(g, l, g.Length);                         // CREATE A TRUNCATABLE FIRMWARE DUPLICATE
            int a = g.Length;                                   // SIZE IF BIGGER THAN 0xFFFFFF, TRUNCATE
            if (f[0] != 0x50 || f[1] != 0x41 || f[2] != 0x54 || f[3] != 0x43 || f[4] != 0x48) return g;           // HEADER
            int c = 5;
            int e = 0;
            // Records are read only while more than 5 bytes remain, which is room for an offset
            // and a length.
            while (c < f.Length - 5)
            {
                byte[] j = new byte[4];
                // The 3-byte big-endian offset goes into bytes 1..3 of a zeroed 4-byte array. For
                // example, bytes 01 02 03 become 0x010203 after the reverse on little-endian
                // hosts.
                Array.Copy(f, c, j, 1, 3);                      // OFFSET
                // The "EOF" footer is checked before the bytes are read as an offset, so it ends
                // the loop.
                if (j[1] == 0x45 && j[2] == 0x4f && j[3] == 0x46) break;        // EOF
                if (BitConverter.IsLittleEndian) Array.Reverse(j);
                uint d1 = BitConverter.ToUInt32(j, 0);          // SWAP ENDIANS FOR .net
                c += 3;
                byte[] j1 = new byte[2];
                Array.Copy(f, c, j1, 0, 2);                     // LENGTH
                if (BitConverter.IsLittleEndian) Array.Reverse(j1);
                ushort l1 = (BitConverter.ToUInt16(j1, 0));     // SWAP ENDIANS FOR .net
                c += 2;
                // A length of zero marks a run record: a 2-byte count followed by one fill byte.
                if (l1 == 0)                                    // RLE PATCH
                {
                    // The run record needs 3 more bytes; if they are not there, parsing stops and
                    // the records so far are kept.
                    if (c + 3 > f.Length) break;
                    byte[] j2 = new byte[2];
                    Array.Copy(f, c, j2, 0, 2);                 // LENGTH
                    if (BitConverter.IsLittleEndian) Array.Reverse(j2);
                    ushort l2 = BitConverter.ToUInt16(j2, 0);
                    c += 2;
                    byte j3 = f[c];                             // PATCH NEW BYTE
                    // Writes are clipped to the buffer, so an offset plus a count past it is cut
                    // short instead of throwing.
                    long end = Math.Min((long)d1 + l2, l.Length);
                    if (end > a) a = (int)end;
                    for (long k = d1; k < end; k++)
                    {
                        l[k] = j3;                              // PATCH FIRMWARE
                    }
                    c++;
                    e++;
                }
                else                                            // SIMPLE PATCH
                {
                    // A record whose data runs past the end of the patch ends parsing.
                    if ((long)c + l1 > f.Length) break;
                    long end = Math.Min((long)d1 + l1, l.Length);
                    if (end > a) a = (int)end;
                    if (end > d1) Array.Copy(f, (long)c, l, (long)d1, end - d1);
                    c = c + l1;
                    e++;
                }
            }
            // The output size is the larger of the input length and the furthest byte written. For
            // example, a 0x100000-byte image with a 16-byte record at 0x100000 becomes 0x100010
            // bytes. Output is never shorter than the input.
            Array.Resize(ref l, a);
            return l;
        }


        #region SFROM.GZ FUNCTIONS

        #region LIST
        internal static List<string> ListArchiveEntries(string f)                  // RETURN LIST OF FILES INSIDE SFROM
        {
            if (!File.Exists(f)) return null;
            List<string> w = new List<string>();
            using (Stream stream = File.OpenRead(f))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    w.Add(reader.Entry.Key);
                }
            }
            return w;
        }
        #endregion


        #region EXTRACT SFROM
        internal static byte[] ExtractArchiveEntry(string f, string g)                // GET FILES AS BYTE ARRAY
        {
            List<string> i = ListArchiveEntries(f);
            // The first pass lists the entries so a missing name returns null before the archive
            // is read again.
            if (i == null || !i.Contains(g)) return null;

            using (Stream stream = File.OpenRead(f))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.Key == g)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            reader.WriteEntryTo(ms);
                            ms.Position = 0;
                            byte[] l = new byte[(int)ms.Length];
                            int m = ms.Read(l, 0, (int)ms.Length);
                            // An empty entry gives a zero-length array, not null.
                            if (m <= 0) l = new byte[0];
                            ms.Close();
                            return l;
                        }
                    }
                }
            }

            return null;
        }


        #endregion


        #region SFROM BIN LOGIC
        internal static byte[] ExtractMatchingEntry(string f)                         // SFR/SFR2 FILES
        {
            // The archive is accepted if any entry name contains one of the three fragments. Only
            // the first matching entry is returned.
            if (!File.Exists(f)) return null;
            if (!(ListArchiveEntries(f).Any(x => x.Contains(Constants.Strings.aj())) || ListArchiveEntries(f).Any(x => x.Contains(Constants.Strings.aK())) || ListArchiveEntries(f).Any(x => x.Contains(Constants.Strings.ak()))))
            {
                return null;
            }

            using (Stream stream = File.OpenRead(f))
            {
                var reader = ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.Key.Contains(Constants.Strings.aj()) || reader.Entry.Key.Contains(Constants.Strings.aK()) || reader.Entry.Key.Contains(Constants.Strings.ak()))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            reader.WriteEntryTo(ms);
                            ms.Position = 0;
                            byte[] l = new byte[(int)ms.Length];
                            int m = ms.Read(l, 0, (int)ms.Length);
                            if (m <= 0) l = new byte[0];
                            ms.Close();
                            return l;
                        }
                    }
                }
            }

            return null;
        }
        #endregion


        #endregion


        internal static void ReserveOutput(string f, string g)
        {
        }



        internal static byte[] CreateIpsPatch(byte[] f, byte[] g)             // GENERATE PATCH - COMPARE SFROM vs FIRMWARE
        {
            // Offsets are written as 3 bytes, so images must stay below 0xFFFFFF. Both images must
            // be the same size.
            if (f.Length >= 0xFFFFFF) return null;                  // FIEMWARE LARGER THAN 0XFFFFFF - IMPOSSIBLE
            if (g.Length >= 0xFFFFFF) return null;
            if (f.Length != g.Length) return null;
            // Room for the worst case, every other byte changed: 6 bytes a record, plus the header
            // and footer. The buffer is trimmed at the end.
            byte[] h = new byte[11 + 3 * g.Length];
            h[0] = 0x50;                // P
            h[1] = 0x41;                // A
            h[2] = 0x54;                // T
            h[3] = 0x43;                // C
            h[4] = 0x48;                // H
            int i = 5;
            int j = -1;
            ushort k = 0;
            // Each run of differing bytes becomes one record. A run closes at the next equal byte,
            // at the last index, or when it reaches 0xFFFF bytes, the most a record can hold.
            for (int n = 0; n < f.Length; n++)
            {
                if (f[n] != g[n])
                {
                    if (j == -1)
                    {
                        j = n;
                    }
                    k++;
                }
                if (f[n] == g[n] || n == f.Length - 1 || k == 0xFFFF)
                {
                    if (j != -1 || k == 0xFFFF)
                    {
                        // The start index is taken as a big-endian int and its top byte is dropped
                        // to give a 3-byte offset. For example, 0x012345 becomes 01 23 45.
                        byte[] l = BitConverter.GetBytes(j);
                        if (BitConverter.IsLittleEndian) Array.Reverse(l);
                        Array.Copy(l, 1, h, i, 3);
                        byte[] m = BitConverter.GetBytes(k);
                        if (BitConverter.IsLittleEndian) Array.Reverse(m);
                        Array.Copy(m, 0, h, i + 3, 2);
                        // The record data comes from g, so applying the patch to f gives g.
                        Array.Copy(g, j, h, i + 5, k);
                        i = i + 5 + k;
                        j = -1;
                        k = 0;
                    }
                }
                // The EOF footer is written after the last byte is compared, and the buffer is
                // trimmed to the bytes actually used.
                if (n == f.Length - 1)
                {
                    h[i] = 0x45;               // E
                    h[i + 1] = 0x4f;           // O
                    h[i + 2] = 0x46;           // F
                    Array.Resize(ref h, i + 3);
                }
            }
            return h;
        }
    }
}
