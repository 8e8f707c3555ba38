using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Core
{
    #region ROM Class

    /// <summary>
    /// Holds one ROM image with any 512-byte copier header already removed once loading succeeds.
    /// </summary>
    internal class RomImage
    {
        #region Fields

        //Stores the rom file itself.
        private byte[] _rawData;

        //Private ROM Class Global Variables
        private string _filePath;

        private string _internalName;
        private byte _mapMode;
        private byte _type;
        private uint _romSizeInKb;
        private uint _sRamSizeInKb;
        private Country _destinationCode;
        private byte _version;
        private bool _hasCopierHeader;

        //Used to see Rom Mask Size
        private const uint lo_mask = 0x7fc0;
        private const uint hi_mask = 0xffc0;
        /// <summary>
        /// Header base offsets for each mapping.
        /// </summary>
        private const uint ex_mask = 0x40ffc0;


        private const uint lo_offset = 21;
        private const uint swiz_lo_offset = 20;
        private const uint hi_offset = 21;

        //Used by the map detection and the header reader
        internal RomMapping mapping = RomMapping.LoRom;

        //Checksums of the rom data without a copier header
        private byte[] _crc32 = new byte[4];
        /// <summary>
        /// Filled with fresh arrays once the header has been read; these zero arrays remain only
        /// when loading fails.
        /// </summary>
        private byte[] _md5 = new byte[16];
        private byte[] _sha1 = new byte[20];

        #endregion

        #region Accessors

        internal byte[] GetData()
        {
            return _rawData;
        }

        private void SetData(byte[] value)
        {
            _rawData = value;
        }

        internal uint GetDataLength()
        {
            return (uint)GetData().Length;
        }

        internal string GetFileName()
        {
            //Retrieves the file name without the extension.
            return Path.GetFileNameWithoutExtension(GetFilePath());
        }

        internal string GetFilePath()
        {
            return _filePath;
        }

        private void SetFilePath(string value)
        {
            _filePath = value;
        }

        internal string GetTitle()
        {
            return _internalName;
        }

        internal void SetTitle(string value)
        {
            _internalName = value;
        }

        internal byte GetMapMode()
        {
            return _mapMode;
        }

        internal void SetMapMode(byte value)
        {
            _mapMode = value;
        }

        internal byte GetChipset()
        {
            return _type;
        }

        internal void SetChipset(byte value)
        {
            _type = value;
        }

        internal uint GetRomSize()
        {
            return _romSizeInKb;
        }

        private void SetRomSize(uint value)
        {
            _romSizeInKb = value;
        }

        internal uint GetRamSize()
        {
            return _sRamSizeInKb;
        }

        private void SetRamSize(uint value)
        {
            _sRamSizeInKb = value;
        }

        internal Country GetRegion()
        {
            return _destinationCode;
        }

        private void SetRegion(Country value)
        {
            _destinationCode = value;
        }

        internal byte GetVersion()
        {
            return _version;
        }

        private void SetVersion(byte value)
        {
            _version = value;
        }

        /// <summary>
        /// Tells you if the Rom has a Header.
        /// </summary>
        internal bool GetHasCopierHeader()
        {
            return _hasCopierHeader;
        }

        private void SetHasCopierHeader(bool value)
        {
            _hasCopierHeader = value;
        }

        internal byte[] GetCrc32()
        {
            return _crc32;
        }

        internal byte[] GetMd5()
        {
            return _md5;
        }

        internal byte[] GetSha1()
        {
            return _sha1;
        }

        #endregion

        #region Methods

        //ROM Class Methods

        /// <summary>
        /// Method for creating a rom class based on a file path.
        /// </summary>
        /// <param name="romFilePath"></param>
        internal RomImage(string romFilePath)
        {
            //Sets the FilePath to the provided one.
            SetFilePath(romFilePath);

            //Opens up the data to read with stream.
            FileStream stream = new FileStream(romFilePath, FileMode.Open, FileAccess.Read);

            //Checks so image size is big enough to contain a snes header.

            if (stream.Length < 32832)
            {
                // Too small to hold the LoROM header at 0x7FC0 plus its fields, so the data stays
                // null and no header is read.
                AppHelper.Discard(Constants.Strings.Error_InvalidSNES());
                stream.Close();
            }
            else
            {
                //Generates a byte array the same size as the input stream
                AppHelper.Discard(Constants.Strings.ProgressReading());
                SetData(new byte[stream.Length]);

                // The return value is not checked, so a short read leaves zero bytes at the end of
                // the array.
                stream.Read(GetData(), 0, GetData().Length);

                AppHelper.Discard(Constants.Strings.MessageBytesRead() + GetData().Length + Constants.Strings.MessageInArray());

                stream.Close();

                //A size that is not a multiple of 1024 is taken as a 512-byte copier header
                SetHasCopierHeader(!IsMultipleOf(GetData().Length, 1024));

                //Gets the Map Type.
                mapping = DetectMapping();
                AppHelper.Discard(Constants.Strings.MessageMode() + mapping.ToString());

                GetInternalHeaderInformation();
            }
        }

        /// <summary>
        /// Method for creating a rom class based off a byte array.
        /// </summary>
        /// <param name="ROM"></param>
        internal RomImage(byte[] ROM)
        {
            //Checks so image size is big enough to contain a snes header.

            if (ROM.Length < 32832)
            {
                // Same size limit as the file constructor; the data stays null, so any accessor
                // that reads it will throw.
                AppHelper.Discard(Constants.Strings.Error_InvalidSNES());
            }
            else
            {
                //Generates a byte array the same size as the input stream
                SetData(new byte[ROM.Length]);
                System.Array.Copy(ROM, 0, GetData(), 0, ROM.Length);

                //A size that is not a multiple of 1024 is taken as a 512-byte copier header
                SetHasCopierHeader(!IsMultipleOf(GetData().Length, 1024));

                //Gets the Map Type.
                mapping = DetectMapping();

                GetInternalHeaderInformation();
            }
        }

        /// <summary>
        /// Reads the internal header, strips the copier header and computes the checksums.
        /// </summary>
        private int GetInternalHeaderInformation()
        {
            //Containers for Name and Output Information
            byte[] cartridgeTitle = new byte[21];
            // A copier header moves every header field 0x200 bytes forward in the raw image.
            uint pointer = (uint)((GetHasCopierHeader()) ? 0x200 : 0);

            //Used for the new internal header information.

            if (mapping == RomMapping.LoRom)
                pointer += lo_mask;
            else if (mapping == RomMapping.HiRom)
                pointer += hi_mask;
            else if (mapping == RomMapping.ExHiRom)
                pointer += ex_mask;



            //Retrieves the internal title.
            System.Array.Copy(GetData(), pointer, cartridgeTitle, 0, 0x15);
            // Encoding.Default depends on the platform, so non-ASCII title bytes can decode
            // differently between systems.
            SetTitle(Encoding.Default.GetString(cartridgeTitle));
            pointer += 21;

            //Name of the game
            SetTitle(GetTitle().TrimEnd(' '));

            //Rom Mode and Map Mode
            SetMapMode(GetData()[pointer]);
            pointer++;
            SetChipset(GetData()[pointer]);
            pointer++;

            //Retrieve Rom Size
            SetRomSize(1024u << (GetData()[pointer]));
            pointer++;

            // Zero means no save RAM; otherwise it follows the same shift rule, for example 0x03
            // gives 8192.
            SetRamSize((uint)(GetData()[pointer] > 0 ? 1024 << GetData()[pointer] : 0));
            pointer++;


            //Destination Code
            SetRegion((Country)GetData()[pointer]);
            pointer++;

            //Skip Developer ID
            pointer++;
            SetVersion(GetData()[pointer]);
            pointer++;

            // Stripping must wait until every header field has been read, because the header
            // offsets above include the 0x200 shift.
            if (GetHasCopierHeader() == true)
            {
                AppHelper.Discard(Constants.Strings.MessageHeader());

                //Wipe off the copier header.
                byte[] headerless = new byte[GetData().Length - 512];
                System.Array.Copy(GetData(), 512, headerless, 0, GetData().Length - 512);
                SetData(headerless);
            }

            // Checksums are taken after the strip, so the same ROM gives the same hashes with or
            // without a copier header.
            _crc32 = Checksums.ComputeCrc32(GetData());
            _md5 = Checksums.ComputeMd5(GetData());
            _sha1 = Checksums.ComputeSha1(GetData());

            return 0;
        }

        /// <summary>
        /// Writes only the title, the type (chipset) byte and the version byte. The rom array must
        /// be headerless and longer than the chosen offset plus 27.
        /// </summary>
        public static void WriteHeader(byte[] rom, byte romDeveloperID, string romInternalName, byte romType, byte romVersion)
        {
            //Offset
            uint offset = (romDeveloperID == 20) ? lo_mask : hi_mask;

            //Replace Rom Info with user defined settings
            System.Array.Copy(Encoding.Default.GetBytes(romInternalName.PadRight(21)), 0, rom, offset, 21);

            //Build the rest of the SNES Header: the map mode at +21 stays, and the version follows
            //the sizes, destination and developer id.
            offset += 22;
            rom[offset] = romType;
            offset += 5;
            rom[offset] = romVersion;
        }

        internal static string GetRegionName(RomImage rom)
        {
            return regionNames.ContainsKey(rom.GetRegion()) ? regionNames[rom.GetRegion()] : Constants.Strings.Unknown();
        }

        /// <summary>
        /// Returns an empty string for map modes not listed here, not the Unknown text.
        /// </summary>
        internal static string GetMapModeName(RomImage rom)
        {
            string name = string.Empty;
            switch (rom.GetMapMode())
            {
                case 0x20:
                case 0x23:
                case 0x41:
                case 0x44:
                case 0x45:
                case 0x46:
                    name = Constants.Strings.MapModeLoRom();
                    break;
                case 0x30:
                case 0x52:
                case 0x53:
                    name = Constants.Strings.MapModeFastLoRom();
                    break;
                case 0x32:
                    name = Constants.Strings.MapModeExLoRom();
                    break;
                case 0x21:
                    name = Constants.Strings.MapModeHiRom();
                    break;
                case 0x31:
                    name = Constants.Strings.MapModeFastHiRom();
                    break;
                case 0x35:
                    name = Constants.Strings.MapModeExHiRom();
                    break;
            }
            return name;
        }

        internal static string GetChipsetName(RomImage rom)
        {
            return chipsetNames.ContainsKey(rom.GetChipset()) ? chipsetNames[rom.GetChipset()] : Constants.Strings.Unknown();
        }

        #endregion

        #region Collisions & Corruption Methods

        /// <summary>
        /// Counts the same byte patterns, in the same pass order, that ApplyPatches rewrites, so
        /// the count predicts how many sites it will change.
        /// </summary>
        internal static int CountPatchSites(byte[] rom)
        {
            //Anything that writes to the byte in question
            //or Compares the byte in question using A

            //The below code looks for one of these instructions
            //followed by $01 (sta a:$xxxx) Unsigned LoROM Write
            //followed by $0D (Section of $0D regs)
            //followed by $42 ($420D)
            int counter = 0;

            //Check for Lorom (sta a:$420d) Unsigned (32b Write to High Byte Address)
            for (int i = 0; i < rom.Length; i++)
            {
                //STA Direct - STA Absolute - STA Absolute Long
                if (i < (rom.Length - 3))
                {
                    // Matches a store opcode followed by the operand bytes 0D 42; skipping two
                    // bytes keeps a match from being counted again inside its own operand.
                    if ((rom[i] == 0x8C || rom[i] == 0x8D || rom[i] == 0x8E || rom[i] == 0x8F) &&
                        (rom[i + 1] == 0x0D && rom[i + 2] == 0x42))
                    {
                        counter++;
                        i += 2;
                    }
                }
            }

            // Each pass scans the whole image again, so one byte range can be counted by more than
            // one pass.
            for (int i = 0; i < rom.Length; i++)
            {
                //LDA DP,A - LDA ABS,A -LDA ABSL,A - SBC ABS,A - SBC DP,A - SBC ABSL,A - CMP ABS,A - CMP DP,A - CMP ABSL,A
                if (i < (rom.Length - 3))
                {
                    if ((rom[i] == 0x01) && (rom[i + 1] == 0x0D && rom[i + 2] == 0x42))
                    {
                        counter++;
                        i += 2;
                    }
                }
            }

            // Matches the 01 immediate load followed by a direct-page store to 0D, for each of the
            // A, X and Y register forms.
            for (int i = 0; i < rom.Length; i++)
            {
                //LDA Imm A
                if (i < (rom.Length - 4))
                {
                    // The bound i < Length - 4 leaves the last four start positions unscanned, so
                    // a pattern ending at the final byte is missed.
                    if ((rom[i] == 0xA9 && rom[i + 1] == 0x01) && (rom[i + 2] == 0x85 && rom[i + 3] == 0x0D))
                    {
                        counter++;
                        i += 3;
                    }
                    else if ((rom[i] == 0xA2 && rom[i + 1] == 0x01) && (rom[i + 2] == 0x86 && rom[i + 3] == 0x0D))
                    {
                        counter++;
                        i += 3;
                    }
                    else if ((rom[i] == 0xA0 && rom[i + 1] == 0x01) && (rom[i + 2] == 0x84 && rom[i + 3] == 0x0D))
                    {
                        counter++;
                        i += 3;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //LDA INS A - LDX INS A - LDY INS A - STA Abs A
                if (i < (rom.Length - 5))
                {
                    // Opcode pairs are checked independently, so mixed pairs such as A9 followed
                    // by 8E also match.
                    if ((rom[i] == 0xA9 || rom[i] == 0xA2) && (rom[i + 2] == 0x8D || rom[i + 2] == 0x8E) &&
                        (rom[i + 1] == 0x01 && rom[i + 3] == 0x0D && rom[i + 4] == 0x42))
                    {
                        counter++;
                        i += 4;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //Various LDA/STA Abs A
                if (i < (rom.Length - 5))
                {
                    if (rom[i] == 0xA9 && rom[i + 1] == 0x01 && rom[i + 2] == 0x00 && rom[i + 3] == 0x8D && rom[i + 4] == 0x0D && rom[i + 5] == 0x42)
                    {
                        counter++;
                        i += 5;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //Various LDA/STA Long A
                if (i < (rom.Length - 5))
                {
                    if (rom[i] == 0xA9 && rom[i + 1] == 0x01 && rom[i + 2] == 0x8F && rom[i + 3] == 0x0D && rom[i + 4] == 0x42 && rom[i + 5] == 0x00)
                    {
                        counter++;
                        i += 5;
                    }
                }
            }

            return counter;
        }

        /// <summary>
        /// Rewrites the image in place. The passes run in a fixed order, and an earlier rewrite can
        /// stop a later pattern from matching.
        /// </summary>
        internal static void ApplyPatches(ref byte[] rom)
        {
            for (int i = 0; i < rom.Length; i++)
            {
                //STA Direct - STA Absolute - STA Absolute Long
                if (i < (rom.Length - 3))
                {
                    if ((rom[i] == 0x8C || rom[i] == 0x8D || rom[i] == 0x8E || rom[i] == 0x8F) &&
                        (rom[i + 1] == 0x0D && rom[i + 2] == 0x42))
                    {
                        // Turns the store opcode into 9C, a store of zero, while keeping the
                        // target operand 0D 42.
                        rom[i] = 0x9C;	//Zero out Byte that is not expected to compare to rom address
                        i += 2;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //LDA DP,A - LDA ABS,A -LDA ABSL,A - SBC ABS,A - SBC DP,A - SBC ABSL,A - CMP ABS,A - CMP DP,A - CMP ABSL,A
                if (i < (rom.Length - 3))
                {
                    if ((rom[i] == 0x01) && (rom[i + 1] == 0x0D && rom[i + 2] == 0x42))
                    {
                        // Clears the leading 01 byte that the counting pass matched.
                        rom[i] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 2;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //LDA Imm A
                if (i < (rom.Length - 4))
                {
                    if ((rom[i] == 0xA9 && rom[i + 1] == 0x01) && (rom[i + 2] == 0x85 && rom[i + 3] == 0x0D))
                    {
                        // Zeroes the immediate operand so the following store writes 0 instead of
                        // 1.
                        rom[i + 1] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 3;
                    }
                    else if ((rom[i] == 0xA2 && rom[i + 1] == 0x01) && (rom[i + 2] == 0x86 && rom[i + 3] == 0x0D))
                    {
                        rom[i + 1] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 3;
                    }
                    else if ((rom[i] == 0xA0 && rom[i + 1] == 0x01) && (rom[i + 2] == 0x84 && rom[i + 3] == 0x0D))
                    {
                        rom[i + 1] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 3;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //LDA INS A
                if (i < (rom.Length - 5))
                {
                    if ((rom[i] == 0xA9 || rom[i] == 0xA2) && (rom[i + 2] == 0x8D || rom[i + 2] == 0x8E) &&
                        (rom[i + 1] == 0x01 && rom[i + 3] == 0x0D && rom[i + 4] == 0x42))
                    {
                        rom[i + 1] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 4;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {
                //LDA - Abs A
                if (i < (rom.Length - 5))
                {
                    if (rom[i] == 0xA9 && rom[i + 1] == 0x01 && rom[i + 2] == 0x00 &&
                        rom[i + 3] == 0x8D && rom[i + 4] == 0x0D && rom[i + 5] == 0x42)
                    {
                        // By this pass the 01 has usually been zeroed already by the pass before
                        // it, which checks the same first five bytes.
                        rom[i + 1] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 5;
                    }
                }
            }

            for (int i = 0; i < rom.Length; i++)
            {//LDA - Long A
                if (i < (rom.Length - 5))
                {
                    if (rom[i] == 0xA9 && rom[i + 1] == 0x01 && rom[i + 2] == 0x8F &&
                        rom[i + 3] == 0x0D && rom[i + 4] == 0x42 && rom[i + 5] == 0x00) //ROM (00)
                    {
                        rom[i + 1] = 0x00;	//Zero out Byte that is not expected to compare to rom address
                        i += 5;
                    }
                }
            }


        }

        #endregion

        #region Map Detection

        /// <summary>
        /// Tries the LoROM header first, then ExHiROM, and falls back to HiROM without checking the
        /// HiROM header, when the image holds one. Offsets here are shifted past a copier header.
        /// </summary>
        private RomMapping DetectMapping()
        {
            byte[] cartridgeTitle = new byte[21];
            uint pointer = (uint)(GetHasCopierHeader() ? 0x200 : 0) + lo_mask;

            //Reads the LoROM header location first.
            System.Array.Copy(GetData(), pointer, cartridgeTitle, 0, 21);
            // Sets title, map mode and chipset as a side effect; GetInternalHeaderInformation
            // overwrites them afterwards.
            SetTitle(Encoding.Default.GetString(cartridgeTitle));
            pointer += 21;
            SetTitle(GetTitle().TrimEnd(' '));
            SetMapMode(GetData()[pointer]);
            pointer++;
            SetChipset(GetData()[pointer]);
            pointer++;

            byte mode = GetMapMode();
            // LoROM is accepted only if the mode is a known LoROM value, the chipset is listed and
            // the title's first byte is neither 0x00 nor 0x86.
            if ((mode == 0x20 || mode == 0x23 || mode == 0x30 || mode == 0x32 || mode == 0x41 || mode == 0x44 || mode == 0x45 || mode == 0x46 || mode == 0x52 || mode == 0x53)
                && chipsetNames.ContainsKey(GetChipset()) && cartridgeTitle[0] != 0x00 && cartridgeTitle[0] != 0x86)
            {
                return RomMapping.LoRom;
            }

            //Large images may hold the header at the ExHiROM location.
            if (GetData().Length > ex_mask)
            {
                pointer = (uint)(GetHasCopierHeader() ? 0x200 : 0) + ex_mask;
                System.Array.Copy(GetData(), pointer, cartridgeTitle, 0, 21);
                SetTitle(Encoding.Default.GetString(cartridgeTitle));
                pointer += 21;
                SetTitle(GetTitle().TrimEnd(' '));
                SetMapMode(GetData()[pointer]);
                pointer++;
                SetChipset(GetData()[pointer]);
                pointer++;

                mode = GetMapMode();
                if (mode == 0x21 || mode == 0x31 || mode == 0x35)
                {
                    return RomMapping.ExHiRom;
                }
            }

            // An image too small to hold the HiROM header keeps the LoROM one.
            if (GetData().Length < (GetHasCopierHeader() ? 0x200 : 0) + 0x10000)
                return RomMapping.LoRom;
            return RomMapping.HiRom;
        }

        /// <summary>
        /// A divisor of 0 throws DivideByZeroException.
        /// </summary>
        private static bool IsMultipleOf(int value, int divisor)
        {
            return value % divisor == 0;
        }

        #endregion

        #region Lookup Tables

        private static Dictionary<Country, string> regionNames = new Dictionary<Country, string>()
        {
            { Country.Indonesia, Constants.Strings.RegionIndonesia() },
            { Country.Germany, Constants.Strings.RegionGermany() },
            { Country.Netherlands, Constants.Strings.RegionNetherlands() },
            { Country.NorthAmerica, Constants.Strings.RegionNorthAmerica() },
            { Country.Europe, Constants.Strings.RegionEurope() },
            { Country.Finland, Constants.Strings.RegionFinland() },
            { Country.Denmark, Constants.Strings.RegionDenmark() },
            { Country.Spain, Constants.Strings.RegionSpain() },
            { Country.Japan, Constants.Strings.RegionJapan() },
            { Country.Italy, Constants.Strings.RegionItaly() },
            { Country.China, Constants.Strings.RegionChina() },
            { Country.France, Constants.Strings.RegionFrance() },
            { Country.Korea, Constants.Strings.RegionKorea() },
            { Country.Sweden, Constants.Strings.RegionSweden() }
        };

        /// <summary>
        /// The key 0x35 reuses the Chipset32 text.
        /// </summary>
        private static Dictionary<byte, string> chipsetNames = new Dictionary<byte, string>()
        {
            { 0x00, Constants.Strings.Chipset00() },
            { 0x01, Constants.Strings.Chipset01() },
            { 0x02, Constants.Strings.Chipset02() },
            { 0x03, Constants.Strings.Chipset03() },
            { 0x04, Constants.Strings.Chipset04() },
            { 0x05, Constants.Strings.Chipset05() },
            { 0x13, Constants.Strings.Chipset13() },
            { 0x14, Constants.Strings.Chipset14() },
            { 0x15, Constants.Strings.Chipset15() },
            { 0x1A, Constants.Strings.Chipset1A() },
            { 0x25, Constants.Strings.Chipset25() },
            { 0x32, Constants.Strings.Chipset32() },
            { 0x34, Constants.Strings.Chipset34() },
            { 0x35, Constants.Strings.Chipset32() },
            { 0x43, Constants.Strings.Chipset43() },
            { 0x45, Constants.Strings.Chipset45() },
            { 0x55, Constants.Strings.Chipset55() },
            { 0xE3, Constants.Strings.ChipsetE3() },
            { 0xE5, Constants.Strings.ChipsetE5() },
            { 0xF3, Constants.Strings.ChipsetF3() },
            { 0xF5, Constants.Strings.ChipsetF5() },
            { 0xF6, Constants.Strings.ChipsetF6() },
            { 0xF9, Constants.Strings.ChipsetF9() }
        };

        #endregion

        #region Enums

        internal enum RomMapping
        {
            LoRom,   //LoROM
            HiRom,   //HiROM
            ExHiRom, //ExHiROM
        }

        #endregion
    }

    #endregion
}
