/*
 * Reads and writes a patched-ROM container laid out as a 48-byte header, the ROM image, an
 * optional pair of header and body payloads, a 35-byte metadata block with padding, and an
 * optional trailer block behind a 16-byte trailer header. Initialize starts from a RomImage and an
 * XML preset, and LoadPreset turns the preset into a list of archive paths and patch ids.
 * LoadFromFile or LoadFromBytes instead parse an existing container, recovering the ROM, payloads
 * and metadata fields and setting a stage that records which optional fields were present. Save
 * applies the checked patch groups to a copy of the ROM, then BuildHeader and BuildMetadata
 * recompute the shared header and metadata fields and write them out around it. BuildHeader has to
 * run before BuildTrailerHeader, because it sets the metadataStart value that the trailer header
 * encodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SNES;
using static Constants;

namespace Core
{
    /// <summary>
    /// The byte-array and file-list fields stay null until Initialize, once past its empty-ROM
    /// check, or Parse sets them. HasHeaderPayload, HasTrailerPayload and BuildHeader read their
    /// lengths, so one of those two must run first.
    /// </summary>
    class PatchFile
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        int stage;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        RomImage info;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        string romName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        PresetEntry source;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        byte[] headerBytes;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        byte[] bodyBytes;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        byte[] trailerBytes;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        List<string> files;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool flagged;


        internal int GetStage( ) => stage;
        void SetStage ( int value ) => stage = value;
        internal RomImage GetInfo( ) => info;
        void SetInfo ( RomImage value ) => info = value;
        internal string GetRomName( ) => romName;
        void SetRomName ( string value ) => romName = value;
        internal PresetEntry GetSource( ) => source;
        void SetSource ( PresetEntry value ) => source = value;
        internal byte[] GetHeaderBytes( ) => headerBytes;
        void SetHeaderBytes ( byte[] value ) => headerBytes = value;
        internal byte[] GetBodyBytes( ) => bodyBytes;
        void SetBodyBytes ( byte[] value ) => bodyBytes = value;
        internal byte[] GetTrailerBytes( ) => trailerBytes;
        void SetTrailerBytes ( byte[] value ) => trailerBytes = value;
        internal List<string> GetFiles( ) => files;
        void SetFiles ( List<string> value ) => files = value;
        internal bool HasHeaderPayload() {
            // True when both extracted payload arrays hold data, or when LoadPreset found both
            // payload entries in an archive even though Save has not extracted them yet.
            return ((GetHeaderBytes().Length != 0 && GetBodyBytes().Length != 0) || hasHeaderPatch) ? true : false;
        }
        internal bool HasTrailerPayload() {
            // Same rule as the header check, but only a single trailer array is involved.
            return (GetTrailerBytes().Length != 0 || hasTrailerPatch) ? true : false;
        }
        internal string BuildDisplayName() {
            // A known platform gets its own prefix; otherwise a product id selects a region prefix
            // from the map mode, with anything other than Japan or Usa falling to the Europe
            // prefix; with neither, the default title is used.
            if (platformPrefixes.ContainsKey(GetSource().GetPlatform())) return platformPrefixes[GetSource().GetPlatform()] + BuildBaseName();
            else if (GetSource().GetProductId() != null) {
                if (GetSource().GetMapMode() == RomMapMode.Japan) return Strings.JapanPrefix() + BuildBaseName();
                else if (GetSource().GetMapMode() == RomMapMode.Usa) return Strings.UsaPrefix() + BuildBaseName();
                else return Strings.EuropePrefix() + BuildBaseName();
            }
            return Strings.DefaultTitle();
        }
        internal string BuildBaseName() {
            // For the primary and alternate platforms the name is prefix + product id + map
            // letter. When the map mode is None, ToMapChar returns '\0', so a NUL character is
            // appended rather than nothing.
            if (GetSource().GetPlatform() == Strings.PrimaryPlatform() || GetSource().GetPlatform() == Strings.AlternatePlatform()) return Strings.PrimaryBasePrefix() + GetSource().GetProductId() + ToMapChar(GetSource().GetMapMode()).ToString();
            else if (GetSource().GetPlatform() == Strings.SecondaryPlatform()) return Strings.SecondaryBasePrefix() + GetSource().GetProductId() + ToMapChar(GetSource().GetMapMode()).ToString();
            else if (GetSource().GetProductId() != null) return GetSource().GetProductId();
            return Strings.DefaultBaseName();
        }
        internal bool GetFlagged( ) => flagged;
        void SetFlagged ( bool value ) => flagged = value;


        /// <summary>
        /// These fields mirror the container's header and metadata slots. The defaults apply to a
        /// fresh container from Initialize, Parse overwrites them from a file, and BuildHeader and
        /// BuildMetadata recompute several of them before writing.
        /// </summary>
        internal uint formatVersion = 256;
        internal uint bodyLength = 0;
        /// <summary>
        /// Defaults to HeaderSize, but Parse replaces it with the stored value and BuildHeader
        /// writes back whatever it holds.
        /// </summary>
        internal uint headerLength = 48;
        internal uint sourceLength = 0;
        internal uint targetOffset = 0;
        internal uint dataStart = 0;
        internal uint metadataStart = 0;
        internal uint trailerMarker = 0;
        internal uint trailerStart = 0;

        /// <summary>
        /// Only the first 8 ASCII bytes of this title reach the header; Parse reads back exactly 8
        /// bytes, so shorter titles come back padded with NUL characters.
        /// </summary>
        internal string romTitle = Strings.DefaultTitle();
        internal uint mapLength = 0;

        /// <summary>
        /// Initialize overwrites this with 60 or 50 by region, and Parse takes the stored byte.
        /// </summary>
        internal uint headerTypeCode = 60;
        internal uint bodyLengthField = 0;
        internal uint headerBodyLength = 0;
        internal uint trailerLength = 0;
        internal uint checksumValue = 0;

        internal uint patchVersion = 2;
        internal uint outputCapacity = 100;
        internal uint outputSpeed = 20;
        internal uint optionsFlags = 0;
        internal uint extraBlockOne = 0;
        internal uint extraBlockTwo = 0;
        internal uint stepCount = 1;
        internal uint stepLimit = 1;

        /// <summary>
        /// The header has nine 4-byte slots from 0 to 32, an 8-byte title at 36, and a 4-byte map
        /// length at 44 that ends exactly at 48.
        /// </summary>
        const uint HeaderSize = 48;
        /// <summary>
        /// The last metadata slot, the step limit, starts at 31 and is 4 bytes long, so the block
        /// ends at 35.
        /// </summary>
        const uint MetadataSize = 35;

        const uint TrailerHeaderSize = 16;
        /// <summary>
        /// Byte offsets inside the 48-byte header, each a 4-byte slot read and written as a uint.
        /// </summary>
        const uint FormatVersionOffset = 0;
        const uint BodyLengthOffset = 4;
        const uint HeaderLengthOffset = 8;
        const uint SourceLengthOffset = 12;
        const uint TargetPositionOffset = 16;
        const uint DataStartOffset = 20;
        const uint MetadataStartOffset = 24;
        const uint TrailerMarkerOffset = 28;
        const uint TrailerStartOffset = 32;
        const uint RomTitleOffset = 36;
        const uint MapLengthOffset = 44;
        /// <summary>
        /// Offsets relative to dataStart. Parse reads the type code, version, capacity, speed and
        /// options as single bytes, the checksum as 2 bytes, and the remaining slots as 4 bytes.
        /// </summary>
        const uint MetaHeaderType = 0;
        const uint MetaBodyLength = 1;
        const uint MetaHeaderBodyLength = 5;
        const uint MetaTrailerLength = 9;
        const uint MetaChecksum = 13;
        const uint MetaPatchVersion = 15;
        const uint MetaOutputCapacity = 16;
        const uint MetaOutputSpeed = 17;
        const uint MetaOptions = 18;
        const uint MetaExtraBlockOne = 19;
        const uint MetaExtraBlockTwo = 23;
        const uint MetaStepCount = 27;
        const uint MetaStepLimit = 31;

        /// <summary>
        /// Stage values that Parse and Initialize assign as literals; higher stages mean more
        /// optional metadata was found.
        /// </summary>
        const int StageExtended = 5;
        const int StageSpeed = 4;
        const int StageCapacity = 3;
        const int StageNoMarker = 2;
        const int StageBasic = 0;
        const int StageInvalid = -1;
        const int StageUnloaded = -2;

        /// <summary>
        /// Only Parse and the Read helpers use this stream, and Parse closes it at the end, so the
        /// helpers work only during a parse.
        /// </summary>
        MemoryStream stream;
        /// <summary>
        /// Filled by LoadPreset, in preset order, with full paths under the patch folder; it stays
        /// empty for a container that was only parsed.
        /// </summary>
        List<string> archivePaths = new List<string>();
        /// <summary>
        /// Set by LoadPreset when an archive holds the raw data entries for a payload, as opposed
        /// to only an IPS patch.
        /// </summary>
        bool hasHeaderPatch = false;
        bool hasTrailerPatch = false;
        /// <summary>
        /// Set only by Parse when the loaded container already carried payloads. Save then writes
        /// those payloads back, and BuildPatchedRom skips the matching IPS patches.
        /// </summary>
        bool hasEmbeddedHeader = false;
        bool hasEmbeddedTrailer = false;

        internal PatchFile() { }

        /// <summary>
        /// Prepares a fresh container for a ROM image using the preset XML node, then leaves the
        /// stage at -1 because nothing has been parsed.
        /// </summary>
        internal void Initialize( RomImage rom, XmlNode node ) {
            SetInfo(rom);
            // An empty ROM returns here before the arrays and file list are created, so they stay
            // null.
            if (GetInfo().GetDataLength() == 0) return;
            SetHeaderBytes(new byte[0]);
            SetBodyBytes(new byte[0]);
            SetTrailerBytes(new byte[0]);
            SetFiles(new List<string>());
            // Must follow SetFiles, because LoadPreset adds ids to that list.
            LoadPreset(node);

            // Japan and North America get type code 60; every other region gets 50.
            headerTypeCode = (GetInfo().GetRegion() == Country.Japan || GetInfo().GetRegion() == Country.NorthAmerica) ? 60u : 50u;

            // With a matching preset, its values override the defaults; otherwise only speed and
            // options are derived from the ROM itself.
            if (GetSource().HasCurrentNode()) {
                if (GetSource().GetTitle() == string.Empty) romTitle = BuildDisplayName();
                else romTitle = GetSource().GetTitle();
                // The preset stores hex strings with a two-character prefix, which Remove(0, 2)
                // strips; for example, "0x1A2B" becomes "1A2B", which parses to 6699.
                checksumValue = uint.Parse(GetSource().GetChecksum().Remove(0, 2), NumberStyles.HexNumber);
                patchVersion = GetSource().GetVersion();
                outputCapacity = GetSource().GetCapacity();
                outputSpeed = GetSource().GetSpeed();
                optionsFlags = uint.Parse(GetSource().GetOptions().Remove(0, 2), NumberStyles.HexNumber);
                stepCount = uint.Parse(GetSource().GetStepCount().Remove(0, 2), NumberStyles.HexNumber);
                stepLimit = uint.Parse(GetSource().GetStepLimit().Remove(0, 2), NumberStyles.HexNumber);
                // Assumes the node has a parent and a grandparent; a preset listed under the
                // flagged group name keeps its own speed when saved.
                if (node.ParentNode.ParentNode.Name == Strings.FlaggedNodeName()) SetFlagged(true);
            }
            else {
                // Mapping 0 gives speed 20 and any other mapping gives 21, the same rule
                // BuildMetadata applies to unflagged presets.
                outputSpeed = (GetInfo().mapping == 0) ? 20u : 21u;
                // Chipset codes 0x13, 0x14, 0x15 and 0x1A get option flags 12; any other chipset
                // gets 0.
                optionsFlags = ((GetInfo().GetChipset() == 0x13 || GetInfo().GetChipset() == 0x14 || GetInfo().GetChipset() == 0x15 || GetInfo().GetChipset() == 0x1A) ? 12u : 0u);
            }

            SetStage(-1);
        }

        internal void LoadFromFile( string path ) {
            SetRomName(Path.GetFileNameWithoutExtension(path));
            // The file is copied into memory and closed before parsing; Parse seeks before each
            // read, so the stream position left after CopyTo does not matter.
            FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read);
            stream = new MemoryStream();
            input.CopyTo(stream);
            input.Close();
            Parse();
        }

        internal void LoadFromBytes( byte[] data ) {
            SetRomName(string.Empty);
            // Wraps the caller's array directly, and Parse closes the stream when it finishes.
            stream = new MemoryStream(data);
            Parse();
        }

        void Parse() {
            // An empty stream changes nothing, so the stage and all fields keep their previous
            // values.
            if (stream.Length > 0) {
                SetHeaderBytes(new byte[0]);
                SetBodyBytes(new byte[0]);
                SetTrailerBytes(new byte[0]);

                // Stage starts at 0 and is raised as optional features are found, so the highest
                // feature found determines the final stage.
                SetStage(0);
                formatVersion = ReadUInt32(FormatVersionOffset);
                bodyLength = ReadUInt32(BodyLengthOffset);
                headerLength = ReadUInt32(HeaderLengthOffset);
                sourceLength = ReadUInt32(SourceLengthOffset);
                targetOffset = ReadUInt32(TargetPositionOffset);
                dataStart = ReadUInt32(DataStartOffset);
                metadataStart = ReadUInt32(MetadataStartOffset);
                trailerMarker = ReadUInt32(TrailerMarkerOffset);
                // A zero marker means the step values and end of metadata come from trailerStart
                // instead, recorded as stage 2.
                if (trailerMarker == 0) SetStage(2);
                trailerStart = ReadUInt32(TrailerStartOffset);

                romTitle = ReadString(RomTitleOffset, 8);
                mapLength = ReadUInt32(MapLengthOffset);

                // From here on, reads are relative to dataStart, where the 35-byte metadata block
                // begins.
                headerTypeCode = ReadByte(dataStart);
                bodyLengthField = ReadUInt32(dataStart + MetaBodyLength);
                headerBodyLength = ReadUInt32(dataStart + MetaHeaderBodyLength);
                trailerLength = ReadUInt32(dataStart + MetaTrailerLength);
                checksumValue = ReadUInt16(dataStart + MetaChecksum);
                patchVersion = ReadByte(dataStart + MetaPatchVersion);

                // For a file written by Save, the marker slot is zero, so metadataEnd is
                // trailerStart, which equals dataStart + 27. The capacity, speed and options
                // checks then all pass, the equality test below selects stage 5, and the step
                // values are read at dataStart + 27 and + 31.
                uint metadataEnd = trailerMarker == 0 ? trailerStart : trailerMarker;
                if (metadataEnd > dataStart + MetaOutputCapacity) {
                    uint capacity = ReadByte(dataStart + MetaOutputCapacity);
                    // A zero byte means the slot is unused, so the earlier value and the stage are
                    // both kept.
                    if (capacity != 0) {
                        outputCapacity = capacity;
                        SetStage(3);
                    }
                }
                if (metadataEnd > dataStart + MetaOutputSpeed) {
                    uint speed = ReadByte(dataStart + MetaOutputSpeed);
                    if(speed != 0) {
                        outputSpeed = speed;
                        SetStage(4);
                    }
                }
                if (metadataEnd > dataStart + MetaOptions) {
                    uint options = ReadByte(dataStart + MetaOptions);
                    if (options != 0) optionsFlags = options;
                }
                // This uses equality, not "greater than": the extra blocks are read only when
                // metadata ends exactly at the step-count slot.
                if (metadataEnd == dataStart + MetaStepCount) {
                    extraBlockOne = ReadUInt32(dataStart + MetaExtraBlockOne);
                    extraBlockTwo = ReadUInt32(dataStart + MetaExtraBlockTwo);
                    SetStage(5);
                }

                // Stage 0 remains only when the marker is nonzero and no capacity, speed or extra
                // blocks were found; the step values then default to 1 instead of being read.
                if (GetStage() == 0) {
                    stepCount = 1;
                    stepLimit = 1;
                }
                else {
                    stepCount = ReadUInt32(metadataEnd);
                    stepLimit = ReadUInt32(metadataEnd + 4);
                }

                int trailerOffset = 0;
                // The uint at metadataStart is the first slot of the trailer header, which holds
                // the offset of the trailer data. If fewer than four bytes remain there, as when
                // nothing follows the padded metadata, trailerOffset stays 0.
                if ((long)metadataStart <= (stream.Length - 4)) trailerOffset = (int)ReadUInt32(metadataStart);

                // The ROM image occupies the bytes from 48 up to sourceLength; ReadBytes turns a
                // negative or oversized length into an empty or shortened array.
                SetInfo(new RomImage(ReadBytes(HeaderSize, (int)sourceLength - 48)));

                // Payloads are read only when both stored lengths are nonzero: the header payload
                // starts at sourceLength and the body payload at targetOffset.
                if (headerBodyLength > 0 && trailerLength > 0) {
                    SetHeaderBytes(ReadBytes(sourceLength, (int)headerBodyLength));
                    SetBodyBytes(ReadBytes(targetOffset, (int)trailerLength));
                    hasEmbeddedHeader = ((GetHeaderBytes().Length != 0 && GetBodyBytes().Length != 0) ? true : false);
                }

                if (trailerOffset > 0) {
                    // BuildHeader stores the total container size in bodyLength, so the trailer
                    // runs from its offset to that end; any padding counted in that total is
                    // included.
                    SetTrailerBytes(ReadBytes((uint)trailerOffset, (int)bodyLength - trailerOffset));
                    hasEmbeddedTrailer = ((GetTrailerBytes().Length != 0) ? true : false);
                }

                // The check is whether the ROM length and the stored total size need no padding
                // from Checksums.GetPadding.
                bool romAligned = (Checksums.GetPadding(GetInfo().GetDataLength()) == 0) ? true : false;
                bool bodyAligned = (Checksums.GetPadding(bodyLength) == 0) ? true : false;

                // An unaligned ROM always invalidates the file; an unaligned total size is
                // tolerated only at stages 0 and 3. For example, a stage 5 file with an unaligned
                // total drops to -1.
                if (!romAligned || (!bodyAligned && !(GetStage( ) == 0 || GetStage( ) == 3))) {
                    SetStage(-1);
                }

                // The source entry is built from the parsed ROM and the patch list is emptied.
                SetSource(new PresetEntry(GetInfo()));
                SetFiles(new List<string>());

                stream.Close();
            }
        }

        internal void Save( string path, List<PatchGroup> groups, bool createPatches = false, bool useTempFile = false ) {
            // With useTempFile, the data is written to a sibling file named with the temp suffix,
            // and only copied to the real path at the end.
            string outputPath = useTempFile ? Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + Strings.TempFileSuffix()) : path;

            PatchGroup headerGroup = FindPatchGroup(groups, Strings.HeaderPatchGroup());
            PatchGroup trailerGroup = FindPatchGroup(groups, Strings.TrailerPatchGroup());

            // A group that is missing from the tree counts as unchecked.
            bool useHeader = (headerGroup != null) ? headerGroup.IsChecked : false;
            bool useTrailer = (trailerGroup != null) ? trailerGroup.IsChecked : false;

            if (File.Exists(outputPath)) File.Delete(outputPath);

            if (!File.Exists(outputPath)) {
                using FileStream output = File.Create(outputPath);
                string baseName = BuildBaseName();

                // Tries each archive in preset order and keeps the first one that yields both
                // non-empty payloads; if none does, the arrays hold whatever the last attempt
                // returned.
                if (useHeader && hasHeaderPatch) {
                    foreach (string archive in archivePaths) {
                        string entryName = GetSource().GetPatchEntry(Strings.HeaderPatchKey());
                        // An explicit entry name in the preset takes precedence over the name
                        // built from the ROM's platform, product id and map mode.
                        string prefix = (entryName != string.Empty) ? entryName : baseName;
                        SetHeaderBytes(IpsPatcher.ExtractArchiveEntry(archive, prefix + Strings.HeaderDataSuffix()));
                        SetBodyBytes(IpsPatcher.ExtractArchiveEntry(archive, prefix + Strings.BodyDataSuffix()));
                        if (GetHeaderBytes() != null && GetBodyBytes() != null) if (GetHeaderBytes().Length != 0 && GetBodyBytes().Length != 0) break;
                    }
                }
                if (useTrailer && hasTrailerPatch) {
                    foreach(string archive in archivePaths) {
                        string entryName = GetSource().GetPatchEntry(Strings.TrailerPatchKey());
                        string prefix = entryName != string.Empty ? entryName : baseName;
                        SetTrailerBytes(IpsPatcher.ExtractArchiveEntry(archive, prefix + Strings.TrailerDataSuffix()));
                        if (GetTrailerBytes() != null) if (GetTrailerBytes().Length != 0) break;
                    }
                }

                // The patched ROM is built first because BuildHeader sizes the container from its
                // length and from the payloads extracted above, and it sets metadataStart, which
                // BuildTrailerHeader uses later.
                byte[] rom = BuildPatchedRom(groups);
                byte[] header = BuildHeader(useHeader, rom);
                byte[] metadata = BuildMetadata(useHeader, rom);

                output.Write(header, 0, header.Length);
                output.Write(rom, 0, rom.Length);
                // Payloads are written right after the ROM, matching the sourceLength and
                // targetOffset values BuildHeader computed.
                if ((useHeader && HasHeaderPayload()) || hasEmbeddedHeader) {
                    output.Write(GetHeaderBytes(), 0, GetHeaderBytes().Length);
                    output.Write(GetBodyBytes(), 0, GetBodyBytes().Length);
                }
                output.Write(metadata, 0, metadata.Length);
                // Padding after the metadata brings the position to the metadataStart value
                // BuildHeader computed, because both use Checksums.GetPadding on the same running
                // size.
                byte[] padding = BuildPadding((uint)output.Position);
                output.Write(padding, 0, padding.Length);
                // The trailer block is the 16-byte trailer header, then the trailer data, then
                // padding measured from the new position.
                if ((useTrailer && HasTrailerPayload()) || hasEmbeddedTrailer) {
                    byte[] trailerHeader = BuildTrailerHeader();
                    output.Write(trailerHeader, 0, trailerHeader.Length);
                    output.Write(GetTrailerBytes(), 0, GetTrailerBytes().Length);
                    padding = BuildPadding((uint)output.Position);
                    output.Write(padding, 0, padding.Length);
                }

                output.Close();

                // The IPS files are named from the requested path, not from the temp file.
                if (createPatches) WritePatchFiles(rom, Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)));
                if (useTempFile) {
                    if (File.Exists(path)) File.Delete(path);
                    IpsPatcher.ReserveOutput(path, outputPath);
                    File.Delete(outputPath);
                }
            }
        }

        /// <summary>
        /// For example, with a 1,048,576-byte ROM and no payloads, size is 48 + 1,048,576 =
        /// 1,048,624, then 1,048,659 after the metadata. sourceLength, targetOffset and dataStart
        /// all equal 1,048,624, and trailerStart is 1,048,651. metadataStart is 1,048,659 plus the
        /// padding Checksums.GetPadding returns for that size.
        /// </summary>
        byte[] BuildHeader( bool includeHeader, byte[] rom ) {
            byte[] header = new byte[HeaderSize];

            uint size = (uint)(HeaderSize + rom.Length);
            // Payload lengths count toward the size when the header group is checked or the
            // payloads came from a parsed file.
            if (includeHeader || hasEmbeddedHeader) size = size + (uint)(GetHeaderBytes().Length + GetBodyBytes().Length);
            size += MetadataSize;
            size += Checksums.GetPadding(size);
            metadataStart = size;

            if (GetTrailerBytes().Length != 0) {
                // The trailer adds its 16-byte header, its data, and padding computed from the
                // trailer length alone.
                size += (uint)(TrailerHeaderSize + GetTrailerBytes().Length) + Checksums.GetPadding((uint)GetTrailerBytes().Length);
            }
            bodyLength = size;

            sourceLength = (uint)(HeaderSize + rom.Length);
            targetOffset = ((!includeHeader && !hasEmbeddedHeader) ? sourceLength : (sourceLength + (uint)GetHeaderBytes().Length));
            dataStart = ((!includeHeader && !hasEmbeddedHeader) ? targetOffset : (targetOffset + (uint)GetBodyBytes().Length));
            // The trailer-marker slot at 28 is never written and stays zero, so Parse takes the
            // end of the metadata from this value, dataStart + 27.
            trailerStart = dataStart + MetaStepCount;

            BitConverter.GetBytes(formatVersion).CopyTo(header, FormatVersionOffset);
            BitConverter.GetBytes(bodyLength).CopyTo(header, BodyLengthOffset);
            BitConverter.GetBytes(headerLength).CopyTo(header, HeaderLengthOffset);
            BitConverter.GetBytes(sourceLength).CopyTo(header, SourceLengthOffset);
            BitConverter.GetBytes(targetOffset).CopyTo(header, TargetPositionOffset);
            BitConverter.GetBytes(dataStart).CopyTo(header, DataStartOffset);
            BitConverter.GetBytes(metadataStart).CopyTo(header, MetadataStartOffset);
            BitConverter.GetBytes(trailerStart).CopyTo(header, TrailerStartOffset);
            byte[] title = Encoding.ASCII.GetBytes(romTitle);
            // The ASCII title goes in at offset 36, cut to its 8 bytes so that it stays out of the
            // map length slot at 44.
            Array.Copy(title, 0, header, RomTitleOffset, Math.Min(title.Length, 8));

            return header;
        }

        byte[] BuildMetadata( bool includeHeader, byte[] rom ) {
            // The header body length and trailer length slots hold the two payload lengths, or
            // zero when no payloads are written.
            bodyLengthField = (uint)rom.Length;

            headerBodyLength = (uint)((includeHeader || hasEmbeddedHeader) ? GetHeaderBytes().Length : 0);
            trailerLength = (uint)((includeHeader || hasEmbeddedHeader) ? GetBodyBytes().Length : 0);

            // Unflagged presets get speed 20 for mapping 0 and 21 otherwise, overriding any preset
            // or parsed value.
            if (!GetFlagged()) outputSpeed = (uint)(GetInfo().mapping == 0 ? 20 : 21);

            byte[] metadata = new byte[MetadataSize];

            // Each call copies four bytes, so a write spills into the following slots until the
            // next write overwrites them. Keep this ascending order: on a little-endian machine,
            // only the low two checksum bytes and the single low byte of version, capacity and
            // speed survive, matching what Parse reads.
            BitConverter.GetBytes(headerTypeCode).CopyTo(metadata, MetaHeaderType);
            BitConverter.GetBytes(bodyLengthField).CopyTo(metadata, MetaBodyLength);
            BitConverter.GetBytes(headerBodyLength).CopyTo(metadata, MetaHeaderBodyLength);
            BitConverter.GetBytes(trailerLength).CopyTo(metadata, MetaTrailerLength);
            
            BitConverter.GetBytes(checksumValue).CopyTo(metadata, MetaChecksum);
            BitConverter.GetBytes(patchVersion).CopyTo(metadata, MetaPatchVersion);
            BitConverter.GetBytes(outputCapacity).CopyTo(metadata, MetaOutputCapacity);
            BitConverter.GetBytes(outputSpeed).CopyTo(metadata, MetaOutputSpeed);
            BitConverter.GetBytes(optionsFlags).CopyTo(metadata, MetaOptions);
            BitConverter.GetBytes(stepCount).CopyTo(metadata, MetaStepCount);
            BitConverter.GetBytes(stepLimit).CopyTo(metadata, MetaStepLimit);

            return metadata;
        }

        /// <summary>
        /// Only the first four bytes are set. Because the trailer header is written at
        /// metadataStart, the value metadataStart + 16 is the offset of the trailer data, which
        /// Parse reads back as trailerOffset.
        /// </summary>
        byte[] BuildTrailerHeader() {
            byte[] trailerHeader = new byte[TrailerHeaderSize];
            BitConverter.GetBytes(metadataStart + TrailerHeaderSize).CopyTo(trailerHeader, 0);
            return trailerHeader;
        }

        /// <summary>
        /// Returns a zero-filled array whose length is whatever Checksums.GetPadding reports for
        /// the current position.
        /// </summary>
        byte[] BuildPadding( uint position ) {
            return new byte[Checksums.GetPadding(position)];
        }

        byte[] BuildPatchedRom( List<PatchGroup> groups ) {
            // The patches are applied to this copy, leaving the RomImage data untouched;
            // WritePatchFiles later compares the two.
            byte[] rom = new byte[GetInfo().GetData().Length];
            Array.Copy(GetInfo().GetData(), 0, rom, 0, GetInfo().GetData().Length);

            PatchGroup builtInGroup = FindPatchGroup(groups, Strings.BuiltInPatchGroup());
            PatchGroup mainGroup = FindPatchGroup(groups, Strings.MainPatchGroup());
            PatchGroup headerGroup = FindPatchGroup(groups, Strings.HeaderPatchGroup());
            PatchGroup trailerGroup = FindPatchGroup(groups, Strings.TrailerPatchGroup());

            bool useBuiltIn = (builtInGroup != null) ? builtInGroup.IsChecked : false;
            bool useMain = (mainGroup != null) ? mainGroup.IsChecked : false;
            bool useHeader = (headerGroup != null) ? headerGroup.IsChecked : false;
            bool useTrailer = (trailerGroup != null) ? trailerGroup.IsChecked : false;

            // Built-in patches run before any archive or file patch.
            if (useBuiltIn) {
                Console.WriteLine(Strings.BuiltInPatchMessage() + ((builtInGroup.ToolTip != null) ? Strings.ToolTipOpen() + builtInGroup.ToolTip + Strings.ToolTipClose() : Strings.NoToolTip()));
                RomImage.ApplyPatches(ref rom);
            }

            // For each archive in preset order, the patches are applied in this order: main,
            // trailer, header, then named patches. A later patch sees the result of the earlier
            // ones.
            foreach (string archive in archivePaths) {
                string baseName = BuildBaseName();
                string mainName = GetSource().GetPatchEntry(Strings.MainPatchGroup());
                string trailerName = GetSource().GetPatchEntry(Strings.TrailerPatchGroup());
                string headerName = GetSource().GetPatchEntry(Strings.HeaderPatchGroup());

                string prefix = (mainName != string.Empty) ? mainName : baseName;
                if (useMain && GetFiles().Contains(Strings.MainPatchKey(), StringComparer.OrdinalIgnoreCase)) {
                    byte[] mainPatch = IpsPatcher.ExtractArchiveEntry(archive, prefix + Strings.PatchSuffix());
                    if (mainPatch != null && mainPatch.Length > 0) {
                        Console.WriteLine(Strings.MainPatchMessage() + ((mainGroup.ToolTip != null) ? Strings.ToolTipOpen() + mainGroup.ToolTip + Strings.ToolTipClose() : Strings.NoToolTip()));
                        rom = IpsPatcher.ApplyIpsPatch(mainPatch, rom);
                    }
                }

                prefix = (trailerName != string.Empty) ? trailerName : baseName;
                // Skipped when the loaded container already carries a trailer payload, so the
                // trailer is not applied twice.
                if (useTrailer && GetFiles().Contains(Strings.TrailerPatchKey(), StringComparer.OrdinalIgnoreCase) && !hasEmbeddedTrailer) {
                    byte[] trailerPatch = IpsPatcher.ExtractArchiveEntry(archive, prefix + Strings.TrailerPatchSuffix());
                    if (trailerPatch != null && trailerPatch.Length > 0) {
                        Console.WriteLine(Strings.TrailerPatchMessage() + ((trailerGroup.ToolTip != null) ? Strings.ToolTipOpen() + trailerGroup.ToolTip + Strings.ToolTipClose() : Strings.NoToolTip()));
                        rom = IpsPatcher.ApplyIpsPatch(trailerPatch, rom);
                    }
                }

                prefix = (headerName != string.Empty) ? headerName : baseName;
                if (useHeader && GetFiles().Contains(Strings.HeaderPatchKey(), StringComparer.OrdinalIgnoreCase) && !hasEmbeddedHeader) {
                    byte[] headerPatch = IpsPatcher.ExtractArchiveEntry(archive, prefix + Strings.HeaderPatchSuffix());
                    if (headerPatch != null && headerPatch.Length > 0) {
                        Console.WriteLine(Strings.HeaderPatchMessage() + ((headerGroup.ToolTip != null) ? Strings.ToolTipOpen() + headerGroup.ToolTip + Strings.ToolTipClose() : Strings.NoToolTip()));
                        rom = IpsPatcher.ApplyIpsPatch(headerPatch, rom);
                    }
                }

                // Named patches run in the order of the file list, which LoadPreset reversed. Ids
                // matching the main, header, trailer or ignored keys in lower case are handled
                // elsewhere or skipped.
                foreach (string entry in GetFiles()) {
                    string targetName = entry;
                    if (!targetName.ToLower().Equals(Strings.MainPatchKey()) &&
                        !targetName.ToLower().Equals(Strings.HeaderPatchKey()) && !targetName.ToLower().Equals(Strings.TrailerPatchKey()) &&
                        !targetName.ToLower().Equals(Strings.IgnoredPatchKey()))
                    {

                        PatchGroup group = FindPatchGroup(groups, targetName);
                        if (group != null && GetFiles().Contains(targetName, StringComparer.OrdinalIgnoreCase)) {
                            if (group.IsChecked) {
                                Console.WriteLine(Strings.NamedPatchMessage() + targetName + ((group.ToolTip != null) ? Strings.ToolTipOpen() + group.ToolTip + Strings.ToolTipClose() : Strings.NoToolTip()));
                                // Unlike the main, header and trailer patches, a named patch uses
                                // only the preset's entry name, with no fallback to the base name.
                                rom = IpsPatcher.ApplyIpsPatch(IpsPatcher.ExtractArchiveEntry(archive, GetSource().GetPatchEntry(targetName) + Strings.PatchSuffix()), rom);
                            }
                        }
                    }
                }
            }

            // Only top-level groups are scanned for a FilePath here, and these external IPS files
            // are applied last, after every archive patch.
            foreach (PatchGroup group in groups) {
                if (group.FilePath != null) {
                    FileStream patchStream = new FileStream(group.FilePath, FileMode.Open, FileAccess.Read);
                    byte[] patch = new byte[patchStream.Length];
                    patchStream.Read(patch, 0, patch.Length);
                    patchStream.Close();

                    Console.WriteLine(Strings.FilePatchMessage() + Path.GetFileName(group.FilePath));
                    rom = IpsPatcher.ApplyIpsPatch(patch, rom);
                }
            }

            return rom;
        }

        /// <summary>
        /// Writes two IPS files next to the output, one from each argument order of the patched and
        /// original ROM.
        /// </summary>
        void WritePatchFiles( byte[] rom, string basePath ) {
            byte[] forwardPatch = IpsPatcher.CreateIpsPatch(rom, GetInfo().GetData());
            // An IPS patch with no records is just the 5-byte PATCH header and the 3-byte EOF
            // marker, so anything longer than 8 bytes contains changes. The reverse file is
            // considered only if the forward file was written.
            if (forwardPatch.Length > 8) {
                FileStream forwardFile = File.Create(basePath + Strings.ForwardPatchSuffix());
                forwardFile.Write(forwardPatch, 0, forwardPatch.Length);
                forwardFile.Close();

                Console.WriteLine(Strings.WrotePatchMessage() + Path.GetFileName(basePath) + Strings.ForwardPatchSuffix() + Strings.MessageEnd());

                byte[] reversePatch = IpsPatcher.CreateIpsPatch(GetInfo().GetData(), rom);
                if (reversePatch.Length > 8) {
                    FileStream reverseFile = File.Create(basePath + Strings.ReversePatchSuffix());
                    reverseFile.Write(reversePatch, 0, reversePatch.Length);
                    reverseFile.Close();

                    Console.WriteLine(Strings.WrotePatchMessage() + Path.GetFileName(basePath) + Strings.ReversePatchSuffix() + Strings.MessageEnd());
                }
            }
        }

        /// <summary>
        /// Fills archivePaths and the file list from the preset node; a node that does not match
        /// only prints a message.
        /// </summary>
        void LoadPreset( XmlNode node ) {
            SetSource(new PresetEntry(node));

            if (GetSource().HasCurrentNode()) {
                List<string> presetIds = GetSource().GetPatchIds();

                Console.WriteLine(Strings.PresetFoundMessage() + GetSource().GetName() + Strings.MessageEnd());
                if (!(presetIds.Count > 0)) Console.WriteLine(Strings.NoPatchesMessage());
                else {
                    string baseName = BuildBaseName();
                    foreach (string fileName in GetSource().GetArchiveNames()) {
                        archivePaths.Add(AppHelper.GetAppFilePath(Path.Combine(Strings.PatchFolder(), fileName)));
                        Console.WriteLine(Strings.ArchiveMessage() + Path.GetFileName(archivePaths[archivePaths.Count - 1]) + Strings.ArchiveMessageEnd());
                    }
                    foreach (string archive in archivePaths) {
                        List<string> entries = IpsPatcher.ListArchiveEntries(archive);
                        if (entries != null) {
                            foreach (string presetId in presetIds) {
                                // The match is case-sensitive. An id already added from an earlier
                                // archive is skipped, so later archives cannot change its flags.
                                if (GetFiles().Contains(presetId)) continue;

                                if (presetId.ToLower().Equals(Strings.MainPatchKey())) {
                                    string entryName = GetSource().GetPatchEntry(presetId);
                                    string prefix = (entryName != string.Empty) ? entryName : baseName;

                                    // The main patch is dropped from this archive only when its
                                    // entry is missing and the preset gives no explicit entry
                                    // name.
                                    if(!entries.Contains(prefix + Strings.PatchSuffix()))
                                        if(GetSource().GetPatchEntry(presetId) == string.Empty) continue;
                                }
                                else if (presetId.ToLower().Equals(Strings.HeaderPatchKey())) {
                                    string entryName = GetSource().GetPatchEntry(presetId);
                                    string prefix = (entryName != string.Empty) ? entryName : baseName;

                                    // Both the header data and the body data must be present.
                                    // Because of the skip above, the last archive that evaluates
                                    // the id sets this flag.
                                    hasHeaderPatch = (entries.Contains(prefix + Strings.HeaderDataSuffix()) && entries.Contains(prefix + Strings.BodyDataSuffix()));

                                    // This existence check uses the base name, not the prefix
                                    // chosen above, and an explicit entry name keeps the id even
                                    // when the entry is missing.
                                    if(!entries.Contains(baseName + Strings.HeaderPatchSuffix()))
                                        if(GetSource().GetPatchEntry(presetId) == string.Empty) continue;
                                }
                                else if (presetId.ToLower().Equals(Strings.TrailerPatchKey())) {
                                    string entryName = GetSource().GetPatchEntry(presetId);
                                    string prefix = (entryName != string.Empty) ? entryName : baseName;

                                    // Set when the archive has the trailer data entry,
                                    // independently of whether the trailer IPS patch exists.
                                    hasTrailerPatch = entries.Contains(prefix + Strings.TrailerDataSuffix());

                                    if (!entries.Contains(baseName + Strings.TrailerPatchSuffix()))
                                        if (GetSource().GetPatchEntry(presetId) == string.Empty) continue;
                                }
                                else if (presetId.ToLower().Equals(Strings.IgnoredPatchKey())) { } 
                                else {
                                    // Any other id is kept only when the preset names an archive
                                    // entry for it.
                                    if (GetSource().GetPatchEntry(presetId) == string.Empty) continue;
                                }

                                GetFiles().Add(presetId);
                            }
                        }
                    }
                    // Reversal makes named patches apply in the opposite order from the one in
                    // which ids were found.
                    GetFiles().Reverse();
                }
            }
            else Console.WriteLine(Strings.NoPresetMessage());
        }

        /// <summary>
        /// If the offset is at or past the end, Read returns nothing and the zero-filled buffer
        /// yields 0; the wider readers behave the same way for missing bytes.
        /// </summary>
        byte ReadByte( uint offset ) {
            byte[] buffer = new byte[1];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, 1);
            return buffer[0];
        }

        ushort ReadUInt16( uint offset ) {
            byte[] buffer = new byte[2];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, 2);
            return BitConverter.ToUInt16(buffer, 0);
        }

        uint ReadUInt32( uint offset ) {
            byte[] buffer = new byte[4];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, 4);
            return BitConverter.ToUInt32(buffer, 0);
        }

        ulong ReadUInt64( uint offset ) {
            byte[] buffer = new byte[8];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, 8);
            return BitConverter.ToUInt64(buffer, 0);
        }

        /// <summary>
        /// Decodes using Encoding.Default, whereas BuildHeader encodes the title as ASCII.
        /// </summary>
        string ReadString( uint offset, int length ) {
            byte[] buffer = new byte[length];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, length);
            return Encoding.Default.GetString(buffer);
        }

        /// <summary>
        /// Clamps the length to between zero and the bytes available. For example, with a 100-byte
        /// stream, offset 90 and length 20 return 10 bytes, and an offset past the end returns an
        /// empty array.
        /// </summary>
        byte[] ReadBytes( uint offset, int length ) {
            long available = Math.Max(0L, stream.Length - offset);
            if (length < 0) length = 0;
            if (length > available) length = (int)available;
            byte[] buffer = new byte[length];
            stream.Seek(offset, SeekOrigin.Begin);
            stream.Read(buffer, 0, length);
            return buffer;
        }

        /// <summary>
        /// Maps each region to the single letter BuildBaseName appends; None maps to '\0'.
        /// </summary>
        static Dictionary<RomMapMode, char> mapChars = new Dictionary<RomMapMode, char>() {
            { RomMapMode.Brazil, 'B' },
            { RomMapMode.China, 'C' },
            { RomMapMode.Germany, 'D' },
            { RomMapMode.Usa, 'E' },
            { RomMapMode.Europe, 'P' },
            { RomMapMode.France, 'F' },
            { RomMapMode.Netherlands, 'H' },
            { RomMapMode.Italy, 'I' },
            { RomMapMode.Japan, 'J' },
            { RomMapMode.Korea, 'K' },
            { RomMapMode.JapanImport, 'N' },
            { RomMapMode.Spain, 'S' },
            { RomMapMode.Australia, 'U' },
            { RomMapMode.Taiwan, 'W' },
            { RomMapMode.None, '\0' }
        };
        static Dictionary<string, string> platformAliasPrefixes = new Dictionary<string, string>() {
            { Strings.PrimaryPlatformName(), Strings.PrimaryPlatformPrefix() },
            { Strings.SecondaryPlatformName(), Strings.SecondaryPlatformPrefix() },
            { Strings.AlternatePlatformName(), Strings.AlternatePlatformPrefix() }
        };
        /// <summary>
        /// BuildDisplayName looks up the prefix here by the preset's platform value.
        /// </summary>
        static Dictionary<string, string> platformPrefixes = new Dictionary<string, string>() {
            { Strings.PrimaryPlatform(), Strings.PrimaryPlatformPrefix() },
            { Strings.SecondaryPlatform(), Strings.SecondaryPlatformPrefix() },
            { Strings.AlternatePlatform(), Strings.AlternatePlatformPrefix() }
        };
        /// <summary>
        /// Any mode missing from the table also yields '\0'.
        /// </summary>
        internal static char ToMapChar ( RomMapMode mode ) {
            return mapChars.ContainsKey(mode) ? mapChars[mode] : '\0';
        }

        /// <summary>
        /// A depth-first search in list order: each group is checked before the groups in its
        /// RequiredBy list, and the first match wins. It returns null when no group in the tree has
        /// the name.
        /// </summary>
        static PatchGroup FindPatchGroup( List<PatchGroup> groups, string name ) {
            for (int index = 0; index < groups.Count; index++) {
                if (groups[index].Name == name) return groups[index];
                if (groups[index].RequiredBy.Count > 0) {
                    PatchGroup found = FindPatchGroup(groups[index].RequiredBy, name);
                    if (found != null) return found;
                }
            }
            return null;
        }
    }
}
