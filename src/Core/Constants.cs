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
        internal static string SettingsFolder() => "settings";
        internal static string DatabaseCacheFile() => Path.Combine(SettingsFolder(), "database.cache.xml");
        internal static string TipCounterFile() => Path.Combine(SettingsFolder(), "tip.count");
        internal static string BannerCounterFile() => Path.Combine(SettingsFolder(), "banner.count");
        internal static string PatchFolder() => "patches";

        // Preset database
        internal static string NameAttribute() => "name";
        internal static string FlaggedNodeName() => "flagged";

        // Patch ids a preset lists, their group names and their entries in a patch archive
        internal static string MainPatchKey() => "main";
        internal static string MainPatchGroup() => MainPatchKey();
        internal static string HeaderPatchKey() => "pcm";
        internal static string HeaderPatchGroup() => HeaderPatchKey();
        internal static string TrailerPatchKey() => "extra";
        internal static string TrailerPatchGroup() => TrailerPatchKey();
        internal static string IgnoredPatchKey() => "builtin";
        internal static string BuiltInPatchGroup() => "Built-in fix";
        internal static string BuiltInPatchToolTip() => "Stores to register $420D are cleared, so the image keeps its speed setting.";
        internal static string FastRomPatchKey() => "fastrom";
        internal static string SkipIntroPatchKey() => "skipintro";
        internal static string CheatsPatchKey() => "cheats";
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
        internal static string SmcExtension() => ".smc";
        internal static string SfcExtension() => ".sfc";
        internal static string SfromExtension() => ".sfrom";

        // MainWindow: control names, as in MainWindow.axaml
        internal static string SaveMenuItemName() => "SaveMenuItem";
        internal static string AdvancedMenuItemName() => "AdvancedMenuItem";
        internal static string CardInfoTextBoxName() => "CardInfoTextBox";
        internal static string StatusTextBoxName() => "StatusTextBox";
        internal static string DatabaseTextBoxName() => "DatabaseTextBox";
        internal static string DefaultImageName() => "DefaultImage";
        internal static string FlaggedImageName() => "FlaggedImage";
        internal static string CardInfoFont() => "DejaVu Sans Mono, Courier New, monospace";
        internal static string VersionPrefix() => " v";
        internal static string VersionSuffix() => "";

        // MainWindow: the info card
        internal static string CardTitle() => "Title: ";
        internal static string CardRegion() => "\nRegion: ";
        internal static string CardVersion() => "\nVersion: ";
        internal static string CardMapMode() => "\nMap mode: ";
        internal static string CardChipset() => "\nChipset: ";
        internal static string CardRomSize() => "\nROM size: ";
        internal static string CardRomSizeUnit() => " Mbit";
        internal static string CardRamSize() => "\nRAM size: ";
        internal static string CardRamSizeUnit() => " KB";
        internal static string Dash() => "-";
        internal static string EmptyText() => "";
        internal static string LineBreak() => "\n";
        internal static string CardCrc32() => "\nCRC32: ";
        internal static string CardMd5() => "\nMD5: ";
        internal static string CardSha1() => "\nSHA-1: ";

        // MainWindow: file dialogs
        internal static string RomFilterName() => "ROM images";
        internal static string SfcFilterExtension() => "sfc";
        internal static string SmcFilterExtension() => "smc";
        internal static string ZipFilterExtension() => "zip";
        internal static string AllFilesFilterName() => "All files";
        internal static string AllFilesFilterExtension() => "*";
        internal static string ZipPathMarker() => ".zip";
        internal static string SfromFilterName() => "SFROM files";
        internal static string SfromFilterExtension() => "sfrom";
        internal static string SrmFilterName() => "SRM saves";
        internal static string SrmFilterExtension() => "srm";
        internal static string SramFilterName() => "SRAM saves";
        internal static string SramFilterExtension() => "sram";
        internal static string SramFileName() => "cartridge.sram";
        internal static string SramHashFileName() => "cartridge.sram.hash";
        internal static string SrmExtension() => ".srm";

        // MainWindow: loading and saving
        internal static string OpeningMessage() => "Opening ";
        internal static string PresetsMatchedMessage() => "Presets matched: ";
        internal static string PresetPickedMessage() => "Preset picked: ";
        internal static string PresetMessage() => "Preset \"";
        internal static string QuoteEnd() => "\".";
        internal static string PickPresetMessage() => " Several presets match: pick one.";
        internal static string LoadedRomMessage() => "Loaded ROM \"";
        internal static string RomTitleSuffix() => " - ROM";
        internal static string RomLoadedStatus() => "ROM loaded.";
        internal static string CopierHeaderRemovedStatus() => " Its 512-byte copier header was removed.";
        internal static string LoadedSfromMessage() => "Loaded SFROM \"";
        internal static string SfromSetUpAgainStatus() => "SFROM loaded and set up again from the database.";
        internal static string StageTitle() => " - SFROM [stage ";
        internal static string StageEnd() => "]";
        internal static string Stage0Status() => "SFROM loaded: stage 0, the basic header.";
        internal static string Stage2Status() => "SFROM loaded: stage 2, no trailer marker.";
        internal static string Stage3Status() => "SFROM loaded: stage 3, with a capacity.";
        internal static string StageStatus() => "SFROM loaded [stage ";
        internal static string InvalidSfromTitle() => " - SFROM [not valid]";
        internal static string InvalidSfromStatus() => "SFROM loaded, but its sizes are not aligned: it is not valid.";
        internal static string SavedMessage() => "Saved \"";
        internal static string DatabaseReimportedStatus() => "Database reimported.";

        // MainWindow: message boxes
        internal static string TipTitle() => "Tip";
        internal static string StartupTipText() => "A patch with no name is checked. It is applied as it is, with no preset behind it.";
        internal static string StartupBannerText() => "Patches added here are applied last, after the preset's patches, in the order of the list. Save writes them into the file; uncheck one to leave it out.";
        internal static string AboutTitle() => "About";
        internal static string AboutText() => "SFROM Tool\nVersion ";
        internal static string AboutTextEnd() => "";
        internal static string DoneTitle() => "Done";
        internal static string SramWrittenText() => "cartridge.sram and cartridge.sram.hash were written beside the save.";
        internal static string SrmWrittenText() => "The .srm save was written beside the file.";
    }
}
