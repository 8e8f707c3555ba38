using System.IO;

/// <summary>
/// The names, file names and texts the program uses, and the regions a preset can name.
/// PatchFile imports it with "using static", the other files name it in full.
/// </summary>
internal static class Constants
{
    /// <summary>
    /// A preset's region. The numbers are those of SNES.SNESROMRegion and Core.Code.
    /// </summary>
    internal enum RomMapMode
    {
        Japan = 0,
        Usa = 1,
        Europe = 2,
        Taiwan = 3,
        France = 6,
        Netherlands = 7,
        Spain = 8,
        Germany = 9,
        Italy = 10,
        China = 11,
        Korea = 13,
        JapanImport = 15,
        Brazil = 16,
        Australia = 17,
        None = 255
    }

    internal static class Strings
    {
        // Files and folders next to the program (AppHelper.GetAppFilePath)
        internal static string v() => "settings";
        internal static string q() => Path.Combine(v(), "database.cache.xml");
        internal static string CX() => Path.Combine(v(), "tip.count");
        internal static string Cy() => Path.Combine(v(), "banner.count");
        internal static string PatchFolder() => "patches";

        // Preset database
        internal static string a() => "name";
        internal static string FlaggedNodeName() => "flagged";

        // Patch ids a preset lists, their group names and their entries in a patch archive
        internal static string MainPatchKey() => "main";
        internal static string MainPatchGroup() => MainPatchKey();
        internal static string HeaderPatchKey() => "pcm";
        internal static string HeaderPatchGroup() => HeaderPatchKey();
        internal static string TrailerPatchKey() => "extra";
        internal static string TrailerPatchGroup() => TrailerPatchKey();
        internal static string Cu() => "builtin";
        internal static string IgnoredPatchKey() => Cu();
        internal static string ao() => "Built-in fix";
        internal static string BuiltInPatchGroup() => ao();
        internal static string CV() => "Stores to register $420D are cleared, so the image keeps its speed setting.";
        internal static string aP() => HeaderPatchKey();
        internal static string aD() => MainPatchKey();
        internal static string at() => "fastrom";
        internal static string aq() => "skipintro";
        internal static string aX() => "cheats";
        internal static string PatchSuffix() => ".ips";
        internal static string HeaderPatchSuffix() => "_pcm.ips";
        internal static string HeaderDataSuffix() => "_pcm.hdr";
        internal static string BodyDataSuffix() => "_pcm.bin";
        internal static string TrailerPatchSuffix() => "_extra.ips";
        internal static string TrailerDataSuffix() => "_extra.bin";
        internal static string ForwardPatchSuffix() => "_undo.ips";
        internal static string ReversePatchSuffix() => "_redo.ips";
        internal static string TempFileSuffix() => ".tmp";

        // Titles and names PatchFile builds from a preset
        internal static string DefaultTitle() => "UNTITLED";
        internal static string DefaultBaseName() => "untitled";
        internal static string JapanPrefix() => "J-";
        internal static string UsaPrefix() => "U-";
        internal static string EuropePrefix() => "E-";
        internal static string PrimaryPlatform() => "snes";
        internal static string PrimaryPlatformName() => "Super NES";
        internal static string PrimaryPlatformPrefix() => "N-";
        internal static string PrimaryBasePrefix() => "S";
        internal static string SecondaryPlatform() => "sfc";
        internal static string SecondaryPlatformName() => "Super Famicom";
        internal static string SecondaryPlatformPrefix() => "F-";
        internal static string SecondaryBasePrefix() => "F";
        internal static string AlternatePlatform() => "snes-pal";
        internal static string AlternatePlatformName() => "Super NES (PAL)";
        internal static string AlternatePlatformPrefix() => "P-";

        // PatchFile's console messages
        internal static string PresetFoundMessage() => "Preset found: ";
        internal static string NoPresetMessage() => "No preset for this image.";
        internal static string NoPatchesMessage() => "The preset lists no patches.";
        internal static string ArchiveMessage() => "Patch archive: ";
        internal static string ArchiveMessageEnd() => "";
        internal static string BuiltInPatchMessage() => "Applying the built-in fix";
        internal static string MainPatchMessage() => "Applying the main patch";
        internal static string HeaderPatchMessage() => "Applying the PCM patch";
        internal static string TrailerPatchMessage() => "Applying the extra patch";
        internal static string NamedPatchMessage() => "Applying patch ";
        internal static string FilePatchMessage() => "Applying patch file ";
        internal static string ToolTipOpen() => " (";
        internal static string ToolTipClose() => ")";
        internal static string NoToolTip() => "";
        internal static string WrotePatchMessage() => "Wrote ";
        internal static string MessageEnd() => ".";

        // RomImage
        internal static string Error_InvalidSNES() => "The file is too small to be a SNES image.";
        internal static string ProgressReading() => "Reading the image.";
        internal static string MessageBytesRead() => "Read ";
        internal static string MessageInArray() => " bytes.";
        internal static string MessageMode() => "Mapping: ";
        internal static string MessageHeader() => "Removing the copier header.";
        internal static string Unknown() => "Unknown";
        internal static string MapModeLoRom() => "LoROM";
        internal static string MapModeFastLoRom() => "LoROM (FastROM)";
        internal static string MapModeExLoRom() => "ExLoROM";
        internal static string MapModeHiRom() => "HiROM";
        internal static string MapModeFastHiRom() => "HiROM (FastROM)";
        internal static string MapModeExHiRom() => "ExHiROM";
        internal static string RegionJapan() => "Japan";
        internal static string RegionNorthAmerica() => "North America";
        internal static string RegionEurope() => "Europe";
        internal static string RegionSweden() => "Sweden";
        internal static string RegionFinland() => "Finland";
        internal static string RegionDenmark() => "Denmark";
        internal static string RegionFrance() => "France";
        internal static string RegionNetherlands() => "Netherlands";
        internal static string RegionSpain() => "Spain";
        internal static string RegionGermany() => "Germany";
        internal static string RegionItaly() => "Italy";
        internal static string RegionChina() => "China";
        internal static string RegionIndonesia() => "Indonesia";
        internal static string RegionKorea() => "Korea";
        internal static string Chipset00() => "ROM";
        internal static string Chipset01() => "ROM + RAM";
        internal static string Chipset02() => "ROM + RAM + Battery";
        internal static string Chipset03() => "ROM + DSP";
        internal static string Chipset04() => "ROM + DSP + RAM";
        internal static string Chipset05() => "ROM + DSP + RAM + Battery";
        internal static string Chipset13() => "ROM + SuperFX";
        internal static string Chipset14() => "ROM + SuperFX + RAM";
        internal static string Chipset15() => "ROM + SuperFX + RAM + Battery";
        internal static string Chipset1A() => "ROM + SuperFX + RAM + Battery (GSU-2)";
        internal static string Chipset25() => "ROM + OBC1 + RAM + Battery";
        internal static string Chipset32() => "ROM + SA-1 + RAM + Battery";
        internal static string Chipset34() => "ROM + SA-1 + RAM";
        internal static string Chipset43() => "ROM + S-DD1";
        internal static string Chipset45() => "ROM + S-DD1 + RAM + Battery";
        internal static string Chipset55() => "ROM + S-RTC + RAM + Battery";
        internal static string ChipsetE3() => "ROM + Game Boy adapter";
        internal static string ChipsetE5() => "ROM + Satellaview BIOS";
        internal static string ChipsetF3() => "ROM + CX4";
        internal static string ChipsetF5() => "ROM + SPC7110 + RAM + Battery";
        internal static string ChipsetF6() => "ROM + ST010/ST011 + Battery";
        internal static string ChipsetF9() => "ROM + SPC7110 + RTC + RAM + Battery";

        // IpsPatcher.ExtractMatchingEntry: an archive entry that holds an image
        internal static string aj() => ".smc";
        internal static string aK() => ".sfc";
        internal static string ak() => ".sfrom";

        // MainWindow: control names, as in MainWindow.axaml
        internal static string Cj() => "SaveMenuItem";
        internal static string CK() => "AdvancedMenuItem";
        internal static string Ck() => "CardInfoTextBox";
        internal static string CL() => "StatusTextBox";
        internal static string Cl() => "DatabaseTextBox";
        internal static string CM() => "DefaultImage";
        internal static string Cm() => "FlaggedImage";
        internal static string CN() => "DejaVu Sans Mono, Courier New, monospace";
        internal static string bU() => " v";
        internal static string Cn() => "";

        // MainWindow: the info card
        internal static string CO() => "Title: ";
        internal static string Co() => "\nRegion: ";
        internal static string CP() => "\nVersion: ";
        internal static string Cp() => "\nMap mode: ";
        internal static string CQ() => "\nChipset: ";
        internal static string Cq() => "\nROM size: ";
        internal static string CR() => " Mbit";
        internal static string Cr() => "\nRAM size: ";
        internal static string Cs() => " KB";
        internal static string CS() => "-";
        internal static string aS() => "";
        internal static string bl() => "\n";
        internal static string CT() => "\nCRC32: ";
        internal static string Ct() => "\nMD5: ";
        internal static string CU() => "\nSHA-1: ";

        // MainWindow: file dialogs
        internal static string cF() => "ROM images";
        internal static string cf() => "sfc";
        internal static string cG() => "smc";
        internal static string cg() => "zip";
        internal static string cE() => "All files";
        internal static string W() => "*";
        internal static string ci() => ".zip";
        internal static string ch() => "SFROM files";
        internal static string cI() => "sfrom";
        internal static string cr() => "SRM saves";
        internal static string cS() => "srm";
        internal static string cu() => "SRAM saves";
        internal static string cV() => "sram";
        internal static string cs() => "cartridge.sram";
        internal static string cT() => "cartridge.sram.hash";
        internal static string cv() => ".srm";

        // MainWindow: loading and saving
        internal static string cH() => "Opening ";
        internal static string cJ() => "Presets matched: ";
        internal static string cK() => "Preset picked: ";
        internal static string cj() => "Preset \"";
        internal static string CW() => "\".";
        internal static string BC() => " Several presets match: pick one.";
        internal static string ck() => "Loaded ROM \"";
        internal static string cL() => " - ROM";
        internal static string cl() => "ROM loaded.";
        internal static string cM() => " Its 512-byte copier header was removed.";
        internal static string cm() => "Loaded SFROM \"";
        internal static string cN() => "SFROM loaded and set up again from the database.";
        internal static string cn() => " - SFROM [stage ";
        internal static string cO() => "]";
        internal static string co() => "SFROM loaded: stage 0, the basic header.";
        internal static string cP() => "SFROM loaded: stage 2, no trailer marker.";
        internal static string cp() => "SFROM loaded: stage 3, with a capacity.";
        internal static string cQ() => "SFROM loaded [stage ";
        internal static string cq() => " - SFROM [not valid]";
        internal static string cR() => "SFROM loaded, but its sizes are not aligned: it is not valid.";
        internal static string Cv() => "Saved \"";
        internal static string Cw() => "Database reimported.";

        // MainWindow: message boxes
        internal static string CY() => "Tip";
        internal static string Cx() => "A patch with no name is checked. It is applied as it is, with no preset behind it.";
        internal static string CZ() => "Patches added here are applied last, after the preset's patches, in the order of the list. Save writes them into the file; uncheck one to leave it out.";
        internal static string ca() => "About";
        internal static string Cz() => "SFROM Tool\nVersion ";
        internal static string cA() => "";
        internal static string cU() => "Done";
        internal static string ct() => "cartridge.sram and cartridge.sram.hash were written beside the save.";
        internal static string cW() => "The .srm save was written beside the file.";
    }
}
