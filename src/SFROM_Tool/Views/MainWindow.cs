/*
 * Loads a ROM image or an SFROM file, shows its header data and hashes, and builds a tree of patch
 * options the user can tick before writing an SFROM out. Loading goes through LoadRomAsync or
 * LoadSfromAsync. Each builds a PatchFile, matches it against preset database entries (asking the
 * user when several match), stores it in CurrentRom and calls UpdateRomInfo to refill the info box
 * and the Patches tree. UpdateRomInfo derives each group's check and enable state from the patch
 * source, and NestRequiredGroups then hangs each group under the group it requires. Saving passes
 * the current tree to CurrentRom.Save, and two further menu commands convert save files: one
 * appends a checksum, the other drops the last 20 bytes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Reactive;
using ReactiveUI;
using System.Reflection;
using System.Linq;
using System.IO;
using SNES;
using System.Threading.Tasks;
using System.Xml;
using Core;
using static Constants;

namespace SFROM_Tool.Views
{
    public class MainWindow : Window
    {
        /// <summary>
        /// Bound by the markup's patch tree. It holds only top-level groups; dependent groups are
        /// reached through each group's RequiredBy list.
        /// </summary>
        public ObservableCollection<PatchGroup> Patches { get => patches; set => patches = value; }
        /// <summary>
        /// Null until a ROM or SFROM loads. UpdateRomInfo, SaveSfromAsync and WriteSfromFile read
        /// it without a null check, while ShowAdvancedWindow returns early on null.
        /// </summary>
        internal PatchFile CurrentRom;
        /// <summary>
        /// When set, UpdateRomInfo ticks the header patch group whatever its patch level.
        /// </summary>
        internal bool usePCMAudio = false;
        internal bool showAdvancedWindow = false;
        internal bool fixSFROM = false;
        internal bool consoleDebug = false;
        /// <summary>
        /// Passed unchanged to CurrentRom.Save by WriteSfromFile.
        /// </summary>
        internal bool generateUndoPatch = false;
        internal string inputFile = string.Empty;
        /// <summary>
        /// When not empty, SaveSfromAsync opens its dialog on this file's folder and name.
        /// </summary>
        internal string outputFile = string.Empty;
        /// <summary>
        /// Static, so one Advanced window is shared across main windows. ShowAdvancedWindow creates
        /// it only while this is null, and both load methods refresh it after a new file loads.
        /// </summary>
        internal static Advanced AdvancedWindow = null;
        /// <summary>
        /// The markup's title plus the version text. Load methods append to this rather than to
        /// Title, so suffixes from earlier loads don't pile up.
        /// </summary>
        private string baseTitle;
        private ObservableCollection<PatchGroup> patches;
        private MenuItem patchMenuItem1;
        private MenuItem patchMenuItem2;
        private TextBox cardInfoTextBox;
        private TextBox statusTextBox;
        private TextBox databaseTextBox;
        private Image defaultImage;
        private Image flaggedImage;
        private readonly ReactiveCommand<Unit, Unit> patchCommand;

        internal MainWindow()
        {
            // Set before the markup loads: the patch tree binds to it there.
            Patches = new ObservableCollection<PatchGroup>();
            // The control lookups below need the markup loaded first; Get fails if a name isn't in
            // it.
            this.InitializeComponent();
            patchMenuItem1 = this.Get<MenuItem>(Strings.SaveMenuItemName());
            patchMenuItem2 = this.Get<MenuItem>(Strings.AdvancedMenuItemName());
            cardInfoTextBox = this.Get<TextBox>(Strings.CardInfoTextBoxName());
            statusTextBox = this.Get<TextBox>(Strings.StatusTextBoxName());
            databaseTextBox = this.Get<TextBox>(Strings.DatabaseTextBoxName());
            defaultImage = this.Get<Image>(Strings.DefaultImageName());
            flaggedImage = this.Get<Image>(Strings.FlaggedImageName());
            cardInfoTextBox.FontFamily = Strings.CardInfoFont();
            // version print
            baseTitle = Title + Strings.VersionPrefix() + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Strings.VersionSuffix();
            Title = baseTitle;
            // initial config
            InitializeSettings();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        internal ReactiveCommand<Unit, Unit> GetPatchCommand() => patchCommand;

        private void InitializeSettings()
        {
            // Check if directory exists, create otherwise
            string directory = AppHelper.GetAppFilePath(Strings.SettingsFolder());
            // The folder is created before the preset database files are merged, and this runs on
            // every window construction.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            PresetEntry.MergeDatabaseFiles();
        }

        /// <summary>
        /// Refreshes every ROM-dependent part of the window from CurrentRom, so it must run after
        /// CurrentRom is assigned. It enables the save and advanced menu items, fills the card info
        /// text, switches between the default and flagged image, and rebuilds Patches from scratch.
        /// </summary>
        private void UpdateRomInfo()
        {
            // Patch menu items enabled
            patchMenuItem1.IsEnabled = true;
            patchMenuItem2.IsEnabled = true;
            // Card Data box configured
            string info = string.Empty;
            info += Strings.CardTitle() + CurrentRom.GetInfo().GetTitle();
            info += Strings.CardRegion() + RomImage.GetRegionName(CurrentRom.GetInfo());
            info += Strings.CardVersion() + CurrentRom.GetInfo().GetVersion();
            info += Strings.CardMapMode() + RomImage.GetMapModeName(CurrentRom.GetInfo());
            info += Strings.CardChipset() + RomImage.GetChipsetName(CurrentRom.GetInfo());
            // Integer division by 131072: a 1048576-byte ROM shows as 8, and any remainder is
            // dropped.
            info += Strings.CardRomSize() + CurrentRom.GetInfo().GetRomSize() / 131072u + Strings.CardRomSizeUnit();
            // RAM size is shown in units of 1024 bytes, so 8192 shows as 8. A size of zero shows
            // Strings.Dash() instead of a number.
            info += Strings.CardRamSize() + (CurrentRom.GetInfo().GetRamSize() != 0u ? (CurrentRom.GetInfo().GetRamSize() / 1024u).ToString() + Strings.CardRamSizeUnit() : Strings.Dash());
            info += Strings.LineBreak();
            // BitConverter.ToString gives uppercase hex pairs joined by hyphens. Strings.Dash() is
            // replaced with Strings.EmptyText() and the text is lowercased, the same way for each
            // of the three hashes.
            info += Strings.CardCrc32() + BitConverter.ToString(CurrentRom.GetInfo().GetCrc32()).Replace(Strings.Dash(), Strings.EmptyText()).ToLower();
            info += Strings.CardMd5() + BitConverter.ToString(CurrentRom.GetInfo().GetMd5()).Replace(Strings.Dash(), Strings.EmptyText()).ToLower();
            info += Strings.CardSha1() + BitConverter.ToString(CurrentRom.GetInfo().GetSha1()).Replace(Strings.Dash(), Strings.EmptyText()).ToLower();
            cardInfoTextBox.Text = info;
            // Clear list of patch options
            Patches.Clear();
            // Exactly one of the two images is visible, chosen by whether the loaded PatchFile
            // reports itself flagged.
            if (CurrentRom.GetFlagged())
            {
                defaultImage.IsVisible = false;
                flaggedImage.IsVisible = true;
            }
            else
            {
                defaultImage.IsVisible = true;
                flaggedImage.IsVisible = false;
            }
            bool hasPatchSites = HasPatchSites(CurrentRom);
            bool hasDefaultGroup = false;
            // Groups are built when the source lists patch files or the ROM data has patch sites.
            // With patch sites but no files, only the built-in group is added. With neither, the
            // tree stays empty after the Clear above.
            if (CurrentRom.GetFiles().Count > 0 || hasPatchSites == true)
            {
                List<PatchGroup> groups = new List<PatchGroup>();
                foreach (string patchName in CurrentRom.GetFiles())
                {
                    // The patch name is lowercased before it is compared with each key. The fast
                    // ROM, skip intro and cheats keys mark optional patches, and the header key
                    // marks the special one.
                    bool isOptional = patchName.ToLower().Equals(Strings.FastRomPatchKey()) || patchName.ToLower().Equals(Strings.SkipIntroPatchKey()) || patchName.ToLower().Equals(Strings.CheatsPatchKey());
                    bool isSpecial = patchName.ToLower().Equals(Strings.HeaderPatchKey());
                    // Optional patches are enabled only while their patch level is below 2; all
                    // other patches are always enabled. An optional patch at level 2 is therefore
                    // disabled, and because IsExpanded is set to !isEnabled below, its group
                    // starts expanded.
                    bool isEnabled = isOptional ? CurrentRom.GetSource().GetPatchLevel(patchName) < 2 ? true : false : true;   // enabled by default
                    // A level of 1 or more starts the group ticked; level 0 leaves it unticked.
                    bool isChecked = CurrentRom.GetSource().GetPatchLevel(patchName) > 0 ? true : false;    // only checked if higher than 0
                    if (isSpecial && usePCMAudio) { isChecked = true; }
                    string tooltip = CurrentRom.GetSource().GetPatchTip(patchName);
                    PatchGroup group = new PatchGroup()
                    {
                        Name = patchName,
                        IsEnabled = isEnabled,
                        ToolTip = tooltip != string.Empty ? tooltip : null,
                        RequiredBy = new List<PatchGroup>(),
                        IsChecked = isChecked
                    };
                    // The tree's check boxes show the attached check state, so it starts as IsChecked.
                    CheckBoxTreeItem.SetCheckState(group, isChecked);
                    // The ignored patch key is renamed to the built-in group's name. This also
                    // stops a second built-in group from being inserted after the loop.
                    if (group.Name == Strings.IgnoredPatchKey())
                    {
                        group.Name = Strings.BuiltInPatchGroup();
                        hasDefaultGroup = true;
                    }
                    // Required patch settings
                    string required = CurrentRom.GetSource().GetPatchRequirement(patchName);
                    // An explicit requirement from the patch source wins. Failing that, the header
                    // patch requires the main patch whenever the main patch is among the files.
                    // Otherwise Required is empty, which NestRequiredGroups treats as top-level.
                    if (required != string.Empty)
                    {
                        group.Required = required;
                    }
                    else if ((patchName.ToLower() == Strings.HeaderPatchKey()) && CurrentRom.GetFiles().Contains(Strings.MainPatchKey()))
                    {
                        group.Required = Strings.MainPatchKey();
                    }
                    else
                    {
                        group.Required = string.Empty;
                    }
                    group.IsExpanded = !isEnabled;
                    groups.Add(group);
                }
                // Without an ignored-key entry, a built-in group is inserted first, so the tree
                // starts with it either way. It gets the built-in tooltip and no check state is
                // set on it here.
                if (hasDefaultGroup == false)
                {
                    PatchGroup defaultGroup = new PatchGroup() { Name = Strings.BuiltInPatchGroup(), IsEnabled = true, ToolTip = Strings.BuiltInPatchToolTip(), RequiredBy = new List<PatchGroup>() };
                    defaultGroup.IsEnabled = true;
                    groups.Insert(0, defaultGroup);
                }
                // Nesting runs on the finished list, so a requirement can name a group that comes
                // later in it.
                AddPatchGroups(groups);
            }
        }

        /// <summary>
        /// Offers a ROM filter and an all-files filter, then hands the chosen path to LoadRomAsync.
        /// </summary>
        private async Task OpenRomAsync()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.AllowMultiple = false;
            openFileDialog.Filters.Add(new FileDialogFilter
            {
                Name = Strings.RomFilterName(),
                Extensions = { Strings.SfcFilterExtension(), Strings.SmcFilterExtension(), Strings.ZipFilterExtension() }
            });
            openFileDialog.Filters.Add(new FileDialogFilter
            {
                Name = Strings.AllFilesFilterName(),
                Extensions = { Strings.AllFilesFilterExtension() }
            });
            string[] selectedFiles = await openFileDialog.ShowAsync(this);
            // Only the first selected file is used, since multiple selection is turned off. A
            // cancelled dialog gives null or no file.
            if (selectedFiles?.Length > 0 && selectedFiles[0].Length > 0)
            {
                string romPath = selectedFiles[0];
                AppHelper.Discard(Strings.OpeningMessage() + romPath);
                await LoadRomAsync(romPath);
            }
        }

        /// <summary>
        /// useSecondFormat is passed through to LoadSfromAsync, where it makes the loaded file be
        /// matched against the presets again.
        /// </summary>
        private async Task OpenSfromAsync(bool useSecondFormat = false)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.AllowMultiple = false;
            openFileDialog.Filters.Add(new FileDialogFilter
            {
                Name = Strings.SfromFilterName(),
                Extensions = { Strings.SfromFilterExtension() }
            });
            string[] selectedFiles = await openFileDialog.ShowAsync(this);
            if (selectedFiles?.Length > 0 && selectedFiles[0].Length > 0)
            {
                await LoadSfromAsync(selectedFiles[0], useSecondFormat);
            }
        }

        private async Task SaveSfromAsync()
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExtension = Strings.SfromFilterExtension();
            saveFileDialog.Filters.Add(new FileDialogFilter
            {
                Name = Strings.SfromFilterName(),
                Extensions = { Strings.SfromFilterExtension() }
            });
            // The suggested name defaults to the loaded ROM's file name.
            saveFileDialog.InitialFileName = CurrentRom.GetInfo().GetFileName();
            // With -a, the output named on the command line.
            if (outputFile != string.Empty)
            {
                saveFileDialog.Directory = Path.GetDirectoryName(outputFile);
                saveFileDialog.InitialFileName = Path.GetFileName(outputFile);
            }

            string outputPath = await saveFileDialog.ShowAsync(this);
            // A cancelled save dialog gives null or an empty path, and nothing is written.
            if (outputPath?.Length > 0)
            {
                WriteSfromFile(outputPath);
            }
        }

        internal void ShowAdvancedWindow()
        {
            // Returns with no effect when a window is already open or no file has been loaded, so
            // the Advanced window opens only once a file is in CurrentRom.
            if (AdvancedWindow != null || CurrentRom == null)
            {
                return;
            }
            AdvancedWindow = new Advanced();
            AdvancedWindow.Show();
        }

        /// <summary>
        /// Builds a RomImage from the path and picks a preset entry before replacing CurrentRom. A
        /// failed read or a cancelled pick therefore leaves the previously loaded file and the
        /// window untouched.
        /// </summary>
        internal async Task LoadRomAsync(string romPath)
        {
            PatchFile patchFile = new PatchFile();
            RomImage rom;
            // A path containing the zip marker is read through IpsPatcher.ExtractMatchingEntry
            // rather than opened directly.
            if (romPath.Contains(Strings.ZipPathMarker()))
            {
                rom = new RomImage(IpsPatcher.ExtractMatchingEntry(romPath));
            }
            else
            {
                rom = new RomImage(romPath);
            }
            // Null data means the image couldn't be read; the method returns before any window
            // state changes.
            if (rom.GetData() == null)
            {
                return;
            }
            List<XmlNode> entries = PresetEntry.FindEntries(rom);
            AppHelper.Discard(Strings.PresetsMatchedMessage() + entries.Count);
            XmlNode entry = null;
            // With several matching presets, each name is logged and the user picks one.
            // entryNames keeps the same order as entries, so the returned index maps straight
            // back.
            if (entries.Count > 1)
            {
                List<string> entryNames = new List<string>();
                foreach (XmlNode node in entries)
                {
                    string line = Strings.PresetMessage() + node.Attributes[Strings.NameAttribute()].InnerText + Strings.QuoteEnd();
                    Console.WriteLine(line + Strings.PickPresetMessage());
                    entryNames.Add(node.Attributes[Strings.NameAttribute()].InnerText);
                }
                int selectedIndex = await DatabaseEntrySelectWindow.SelectAsync(Application.Current.MainWindow, entryNames);
                // A negative index means the pick was cancelled, and the load is abandoned.
                if (selectedIndex < 0)
                {
                    return;
                }
                AppHelper.Discard(Strings.PresetPickedMessage() + selectedIndex);
                entry = entries[selectedIndex];
            }
            else if (entries.Count == 1)
            {
                entry = entries[0];
            }
            else
            {
                // With no match, entry stays null and Initialize receives it as is.
                entry = null;
            }
            string message = Strings.LoadedRomMessage() + Path.GetFileName(romPath) + Strings.QuoteEnd();
            Console.WriteLine(message);
            // Initialize runs before CurrentRom is set, because UpdateRomInfo reads the info it
            // fills in.
            patchFile.Initialize(rom, entry);
            Title = baseTitle + Strings.RomTitleSuffix();
            // The status adds a note when the ROM's copier header was removed.
            statusTextBox.Text = Strings.RomLoadedStatus() + (patchFile.GetInfo().GetHasCopierHeader() ? Strings.CopierHeaderRemovedStatus() : Strings.EmptyText());
            CurrentRom = patchFile;
            UpdateRomInfo();
            // An open Advanced window re-reads its settings so it reflects the new file.
            if (AdvancedWindow != null)
            {
                AdvancedWindow.RefreshFromSettings();
            }
        }

        /// <summary>
        /// Loads an existing SFROM. With useSecondFormat, the file's info is matched against the
        /// presets again and reinitialized like a freshly opened ROM. Otherwise the stored stage
        /// decides the title and status text.
        /// </summary>
        internal async Task LoadSfromAsync(string sfromPath, bool useSecondFormat = false)
        {
            PatchFile patchFile = new PatchFile();
            patchFile.LoadFromFile(sfromPath);
            // A null info means the file couldn't be read, and nothing changes.
            if (patchFile.GetInfo() == null)
            {
                return;
            }
            if (useSecondFormat)
            {
                List<XmlNode> entries = PresetEntry.FindEntries(patchFile.GetInfo());
                XmlNode entry = null;
                if (entries.Count > 1)
                {
                    // Same choice as in LoadRomAsync, but through PatchSelectWindow. Its Entries
                    // list is filled in preset order, so SelectedIndex indexes entries directly.
                    PatchSelectWindow selectWindow = new PatchSelectWindow();
                    foreach (XmlNode node in entries)
                    {
                        string line = Strings.PresetMessage() + node.Attributes[Strings.NameAttribute()].InnerText + Strings.QuoteEnd();
                        Console.WriteLine(line + Strings.PickPresetMessage());
                        selectWindow.Entries.Add(node.Attributes[Strings.NameAttribute()].InnerText);
                    }
                    await selectWindow.ShowDialogWithEntries(this);
                    int selectedIndex = selectWindow.SelectedIndex;
                    if (selectedIndex < 0)
                    {
                        return;
                    }
                    entry = entries[selectedIndex];
                }
                else if (entries.Count == 1)
                {
                    entry = entries[0];
                }
                else
                {
                    entry = null;
                }
                string message = Strings.LoadedSfromMessage() + Path.GetFileName(sfromPath) + Strings.QuoteEnd();
                Console.WriteLine(message);
                // Reinitializes from the info already in the file, so the chosen preset replaces
                // whatever set-up the file held.
                patchFile.Initialize(patchFile.GetInfo(), entry);
                statusTextBox.Text = Strings.SfromSetUpAgainStatus();
            }
            else
            {
                string message = Strings.LoadedSfromMessage() + Path.GetFileName(sfromPath) + Strings.QuoteEnd();
                Console.WriteLine(message);
                // A stage of 0 or more is shown in the title. Stages 0, 2 and 3 have their own
                // status text; any other stage, such as 1, gets the generic text with its number.
                // A negative stage marks the file invalid.
                if (patchFile.GetStage() >= 0)
                {
                    Title = baseTitle + Strings.StageTitle() + patchFile.GetStage() + Strings.StageEnd();
                    if (patchFile.GetStage() == 0)
                    {
                        statusTextBox.Text = Strings.Stage0Status();
                    }
                    else if (patchFile.GetStage() == 2)
                    {
                        statusTextBox.Text = Strings.Stage2Status();
                    }
                    else if (patchFile.GetStage() == 3)
                    {
                        statusTextBox.Text = Strings.Stage3Status();
                    }
                    else
                    {
                        statusTextBox.Text = Strings.StageStatus() + patchFile.GetStage() + Strings.StageEnd();
                    }
                }
                else
                {
                    Title = baseTitle + Strings.InvalidSfromTitle();
                    statusTextBox.Text = Strings.InvalidSfromStatus();
                }
            }
            // CurrentRom is replaced even for an invalid stage, so the tree and info box are
            // rebuilt for whatever was loaded.
            CurrentRom = patchFile;
            UpdateRomInfo();
            if (AdvancedWindow != null)
            {
                AdvancedWindow.RefreshFromSettings();
            }
        }

        internal void WriteSfromFile(string outputPath)
        {
            // Saves with the current patch tree. generateUndoPatch is passed through, and the last
            // flag is always false here.
            CurrentRom.Save(outputPath, Patches.ToList(), generateUndoPatch, false);
            // Console Log
            string message = Strings.SavedMessage() + Path.GetFileName(outputPath) + Strings.QuoteEnd();
            Console.WriteLine(message);
        }

        private void Reimport()
        {
            // Deleting the cache before MergeDatabaseFiles means the merge runs with no cache file
            // present. A missing cache is simply skipped.
            string cachePath = AppHelper.GetAppFilePath(Strings.DatabaseCacheFile());
            if (File.Exists(cachePath))
            {
                File.Delete(cachePath);
            }
            PresetEntry.MergeDatabaseFiles();
            databaseTextBox.Text = Strings.DatabaseReimportedStatus();
        }

        /// <summary>
        /// Shows the startup tip at most five times, counting showings in a one-byte file in the
        /// app folder.
        /// </summary>
        internal static void ShowStartupTip()
        {
            string counterPath = AppHelper.GetAppFilePath(Strings.TipCounterFile());
            FileStream counterFile;
            int shownCount = 0;
            if (!File.Exists(counterPath))
            {
                counterFile = File.Open(counterPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
            else
            {
                counterFile = File.Open(counterPath, FileMode.Open, FileAccess.ReadWrite);
                // ReadByte gives -1 on an empty file, so an existing empty counter shows the tip
                // and then stores 0. A newly created file stores 1 after the first showing.
                shownCount = counterFile.ReadByte();
            }
            // Counts 0 to 4 show the tip. After the fifth showing the stored byte is 5, and later
            // starts only open and close the file.
            if (shownCount < 5)
            {
                // The dialog isn't awaited, so the counter is updated right after it opens.
                MessageDialog.ShowAsync(Application.Current.MainWindow, Strings.StartupTipText(), Strings.TipTitle(), MessageDialog.ButtonSet.Ok, 515, 180);
                shownCount++;
                // Seeking back to the start makes the new count overwrite the single byte that was
                // read.
                counterFile.Seek(0L, SeekOrigin.Begin);
                counterFile.WriteByte((byte)shownCount);
            }
            counterFile.Close();
        }

        /// <summary>
        /// Same counting scheme as ShowStartupTip, but in a separate counter file, so the banner
        /// and the tip are limited independently.
        /// </summary>
        internal static void ShowStartupBanner()
        {
            string counterPath = AppHelper.GetAppFilePath(Strings.BannerCounterFile());
            FileStream counterFile;
            int shownCount = 0;
            if (!File.Exists(counterPath))
            {
                counterFile = File.Open(counterPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
            else
            {
                counterFile = File.Open(counterPath, FileMode.Open, FileAccess.ReadWrite);
                shownCount = counterFile.ReadByte();
            }
            if (shownCount < 5)
            {
                MessageDialog.ShowAsync(Application.Current.MainWindow, Strings.StartupBannerText(), Strings.TipTitle(), MessageDialog.ButtonSet.Ok, 415, 325);
                shownCount++;
                counterFile.Seek(0L, SeekOrigin.Begin);
                counterFile.WriteByte((byte)shownCount);
            }
            counterFile.Close();
        }

        public void MenuItem_Click_OpenROM()
        {
            // Each async handler starts its task without awaiting it, so the click returns at once
            // and the dialog work carries on by itself.
            _ = OpenRomAsync();
        }

        public void MenuItem_Click_OpenSFROM()
        {
            _ = OpenSfromAsync(false);
        }

        public void MenuItem_Click_OpenSFROM2()
        {
            _ = OpenSfromAsync(true);
        }

        public void MenuItem_Click_SaveSFROM()
        {
            _ = SaveSfromAsync();
        }

        public void MenuItem_Click_Exit()
        {
            Close();
        }

        public void MenuItem_Click_Advanced()
        {
            ShowAdvancedWindow();
        }

        public void MenuItem_Click_Reimport()
        {
            Reimport();
        }

        public void MenuItem_Click_srm2sram()
        {
            _ = PickSrmFileAsync();
        }

        public void MenuItem_Click_sram2srm()
        {
            _ = PickSramFileAsync();
        }

        public void MenuItem_Click_About()
        {
            MessageDialog.ShowAsync(Application.Current.MainWindow, Strings.AboutText() + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Strings.AboutTextEnd(), Strings.AboutTitle(), MessageDialog.ButtonSet.Ok, -1, -1);
        }

        /// <summary>
        /// Converts a picked save file into the SRAM form: the raw bytes followed by a checksum
        /// chosen by the format picked in SRMFormatSelect. It also writes a separate file holding
        /// the checksum alone. Both outputs go into the input file's folder and replace any
        /// existing files there.
        /// </summary>
        internal async Task PickSrmFileAsync()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.AllowMultiple = false;
            openFileDialog.Filters.Add(new FileDialogFilter
            {
                Name = Strings.SrmFilterName(),
                Extensions = { Strings.SrmFilterExtension() }
            });
            string[] selectedFiles = await openFileDialog.ShowAsync(this);
            if (selectedFiles?.Length > 0 && selectedFiles[0].Length > 0)
            {
                // trigger dialog
                var formatSelect = new SRMFormatSelect();
                // The format dialog is modal, so FormatId is read only after the user closes it.
                await formatSelect.ShowDialog(this);
                using FileStream inputFile = new FileStream(selectedFiles[0], FileMode.Open, FileAccess.Read);
                byte[] saveData = new byte[inputFile.Length];
                inputFile.Read(saveData, 0, saveData.Length);
                // The output holds the whole input unchanged, followed by the checksum bytes.
                FileStream outputFile = File.Create(Path.Combine(Path.GetDirectoryName(selectedFiles[0]), Strings.SramFileName()));
                outputFile.Write(saveData, 0, saveData.Length);
                byte[] checksum = ComputeChecksum(saveData, formatSelect.FormatId);
                outputFile.Write(checksum, 0, checksum.Length);
                outputFile.Close();
                // The same checksum bytes also go to their own file beside the output.
                FileStream checksumFile = File.Create(Path.Combine(Path.GetDirectoryName(selectedFiles[0]), Strings.SramHashFileName()));
                checksumFile.Write(checksum, 0, checksum.Length);
                checksumFile.Close();
                inputFile.Close();
                MessageDialog.ShowAsync(Application.Current.MainWindow, Strings.SramWrittenText(), Strings.DoneTitle(), MessageDialog.ButtonSet.Ok, -1, -1);
            }
        }

        /// <summary>
        /// Writes everything except the input's final 20 bytes to a file with the input's base name
        /// and the SRM extension, in the same folder.
        /// </summary>
        internal async Task PickSramFileAsync()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.AllowMultiple = false;
            openFileDialog.Filters.Add(new FileDialogFilter
            {
                Name = Strings.SramFilterName(),
                Extensions = { Strings.SramFilterExtension() }
            });
            string[] selectedFiles = await openFileDialog.ShowAsync(this);
            if (selectedFiles?.Length > 0 && selectedFiles[0].Length > 0)
            {
                using FileStream inputFile = new FileStream(selectedFiles[0], FileMode.Open, FileAccess.Read);
                // A 100-byte input gives 80 bytes of save data. An input shorter than 20 bytes
                // gives a negative size, and the allocation throws.
                byte[] saveData = new byte[inputFile.Length - 20];
                inputFile.Read(saveData, 0, saveData.Length);
                byte[] trailer = new byte[20];
                inputFile.Read(trailer, 0, 20);
                inputFile.Close();
                FileStream outputFile = File.Create(Path.Combine(Path.GetDirectoryName(selectedFiles[0]), Path.GetFileNameWithoutExtension(selectedFiles[0]) + Strings.SrmExtension()));
                outputFile.Write(saveData, 0, saveData.Length);
                outputFile.Close();
                MessageDialog.ShowAsync(Application.Current.MainWindow, Strings.SrmWrittenText(), Strings.DoneTitle(), MessageDialog.ButtonSet.Ok, -1, -1);
            }
        }

        /// <summary>
        /// Only groups left at the top level after nesting are added; nested ones stay reachable
        /// through RequiredBy.
        /// </summary>
        internal void AddPatchGroups(List<PatchGroup> groups)
        {
            List<PatchGroup> nestedGroups = NestRequiredGroups(groups);
            foreach (PatchGroup group in nestedGroups)
            {
                Patches.Add(group);
            }
        }

        /// <summary>
        /// True when RomImage.CountPatchSites finds at least one site in the ROM data.
        /// </summary>
        private bool HasPatchSites(PatchFile patchFile)
        {
            int patchSites = RomImage.CountPatchSites(patchFile.GetInfo().GetData());
            if (patchSites > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works on a copy, so groups can be removed from the top level while the original list is
        /// iterated. Each group with a requirement is added to the RequiredBy list of the group it
        /// names, found anywhere in the tree built so far, and is then removed from the top level
        /// by name. For example, A, B requiring A and C requiring B end as A at the top, B under A
        /// and C under B. A requirement that names no group leaves that group at the top level.
        /// </summary>
        private static List<PatchGroup> NestRequiredGroups(List<PatchGroup> groups)
        {
            List<PatchGroup> result = new List<PatchGroup>(groups);
            foreach (PatchGroup group in groups)
            {
                if (group.Required != string.Empty)
                {
                    PatchGroup requiredGroup = FindRequiredGroup(result, group);
                    if (requiredGroup != null)
                    {
                        requiredGroup.RequiredBy.Add(group);
                        CheckBoxTreeItem.SetParent(group, requiredGroup);
                        foreach (PatchGroup candidate in result)
                        {
                            if (candidate.Name == group.Name)
                            {
                                // The first top-level entry with the same name is removed. The
                                // break ends the loop before the changed list would be enumerated
                                // again.
                                result.Remove(candidate);
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Depth-first search by name: each candidate is checked before its RequiredBy children,
        /// and the first match in that order wins. The group itself is skipped, so a
        /// self-requirement never matches.
        /// </summary>
        private static PatchGroup FindRequiredGroup(List<PatchGroup> groups, PatchGroup group)
        {
            foreach (PatchGroup candidate in groups)
            {
                // Skip self
                if (candidate.Name == group.Name)
                {
                    continue;
                }
                // required root found
                if (candidate.Name == group.Required)
                {
                    return candidate;
                }
                // nested dependency
                if (candidate.RequiredBy.Count > 0)
                {
                    PatchGroup nested = FindRequiredGroup(candidate.RequiredBy, group);
                    if (nested != null)
                    {
                        return nested;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Picks the byte range the checksum covers from formatId: the first 8189 bytes, the first
        /// 255 bytes, 636 bytes from offset 0x7C00 (31744 to 32379), or 308 bytes from 0x3912
        /// (14610 to 14917). Any other id, including the default 0, covers the whole data.
        /// </summary>
        private byte[] ComputeChecksum(byte[] saveData, uint formatId = 0)
        {
            switch (formatId)
            {
                case 0x109C:
                case 0x109D:
                case 0x109E:
                    return Checksums.Compute(saveData.Take(8189).ToArray());

                case 0x109F:
                case 0x10A0:
                    return Checksums.Compute(saveData.Take(255).ToArray());

                case 0x123D:
                case 0x1243:
                    // Take and Skip stop at the end of the array. Shorter save data is checksummed
                    // over only the bytes present, and over none if it ends before the offset.
                    return Checksums.Compute(saveData.Skip(0x7C00).Take(636).ToArray());

                case 0x123C:
                case 0x1245:
                    return Checksums.Compute(saveData.Skip(0x3912).Take(308).ToArray());

                default:
                    return Checksums.Compute(saveData);
            }
        }
    }
}
