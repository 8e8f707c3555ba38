using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Core;
using SFROM_Tool.Views;
using SNES;
using Xunit;

namespace SFROM_Tool.Tests
{
    public class AdvancedTests
    {
        static async Task<MainWindow> LoadedMainWindow(byte[] rom)
        {
            TestFiles.PresetWithPatches(rom);
            MainWindow window = new MainWindow();
            Application.Current.MainWindow = window;
            MainWindow.AdvancedWindow = null;
            await window.LoadRomAsync(TestFiles.Write(TestFiles.NewFolder(), "game.sfc", rom));
            return window;
        }

        static PatchFile SavedAndReadBack(MainWindow window)
        {
            string output = Path.Combine(TestFiles.NewFolder(), "out.sfrom");
            window.WriteSfromFile(output);
            PatchFile saved = new PatchFile();
            saved.LoadFromFile(output);
            return saved;
        }

        [AvaloniaFact]
        public async Task AdvancedShowsThePresetsValuesAndItsSliderSetsTheCapacity()
        {
            MainWindow window = await LoadedMainWindow(TestFiles.Rom());

            window.MenuItem_Click_Advanced();

            Advanced advanced = MainWindow.AdvancedWindow;
            Assert.Equal(new[] { "N-SABCDE", "1A2B", "80 Bytes", "10", "20" },
                new[] { "NameTextbox", "ExportedTextbox", "TypeTextBox", "ExpansionTextBox", "FlashTextBox" }.Select(name => advanced.Get<TextBox>(name).Text));
            Assert.Equal(new[] { 0, 1, 0, 2 },
                new[] { "ExtraComboBox", "VendorComboBox", "RomSpeedComboBox", "HackTypeComboBox" }.Select(name => advanced.Get<ComboBox>(name).SelectedIndex));
            Assert.EndsWith(" Advanced Dialog", advanced.Title);
            advanced.Get<Slider>("ExtraSlider").Value = 200;
            Assert.Equal(200u, window.CurrentRom.outputCapacity);
            Assert.Equal("200 Bytes", advanced.Get<TextBox>("TypeTextBox").Text);

            advanced.Get<Button>("CloseButton").RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
            Assert.Null(MainWindow.AdvancedWindow);
        }

        [AvaloniaFact]
        public async Task APatchFileInTheSharedListIsAppliedWhenSaving()
        {
            byte[] rom = TestFiles.Rom();
            MainWindow window = await LoadedMainWindow(rom);
            string folder = TestFiles.NewFolder();
            // As Add patch puts a picked file into the list: checked through the tree's rules.
            PatchGroup added = new PatchGroup { Name = "- extra", IsEnabled = true, RequiredBy = new System.Collections.Generic.List<PatchGroup>(),
                FilePath = TestFiles.Write(folder, "extra.ips", TestFiles.Ips(0x500, 0x88)) };
            CheckBoxTreeItem.SetCheckState(added, true);
            window.Patches.Add(added);

            PatchFile saved = SavedAndReadBack(window);
            Assert.Equal(0x88, saved.GetInfo().GetData()[0x500]);
            Assert.Equal(0x55, saved.GetInfo().GetData()[0x200]);
        }

        [AvaloniaFact]
        public async Task EditsTypedInTheAdvancedWindowAreInTheSavedFile()
        {
            MainWindow window = await LoadedMainWindow(TestFiles.Rom());
            window.MenuItem_Click_Advanced();
            Advanced advanced = MainWindow.AdvancedWindow;
            TextBox title = advanced.Get<TextBox>("NameTextbox");
            title.Focus();

            advanced.KeyPressQwerty(PhysicalKey.End, RawInputModifiers.None);
            advanced.KeyTextInput("X");
            // A ninth character is more than the file holds: rolled back.
            Assert.Equal("N-SABCDE", title.Text);
            advanced.KeyPressQwerty(PhysicalKey.Backspace, RawInputModifiers.None);
            advanced.KeyTextInput("Q");
            advanced.Get<TextBox>("FlashTextBox").Text = "7F";
            advanced.Get<ComboBox>("HackTypeComboBox").SelectedIndex = 4;
            PatchFile saved = SavedAndReadBack(window);
            Assert.Equal("N-SABCDQ", saved.romTitle);
            Assert.Equal(0x7Fu, saved.stepLimit);
            Assert.Equal(5u, saved.optionsFlags);
            advanced.Close();
        }

        [AvaloniaFact]
        public async Task ALongPresetTitleShowsAsTheFileHoldsItAndACaretMoveKeepsIt()
        {
            MainWindow window = await LoadedMainWindow(TestFiles.Rom());
            // As a preset's title sets it.
            window.CurrentRom.romTitle = "A LONG GAME TITLE";
            window.MenuItem_Click_Advanced();
            Advanced advanced = MainWindow.AdvancedWindow;
            advanced.Get<TextBox>("NameTextbox").Focus();

            advanced.KeyPressQwerty(PhysicalKey.End, RawInputModifiers.None);

            Assert.Equal("A LONG G", SavedAndReadBack(window).romTitle);
            advanced.Close();
        }

        [AvaloniaFact]
        public async Task EmptyingAHexBoxByItsSelectionAsItsFirstEditKeepsTheValueFromBefore()
        {
            MainWindow window = await LoadedMainWindow(TestFiles.Rom());
            window.MenuItem_Click_Advanced();
            Advanced advanced = MainWindow.AdvancedWindow;
            TextBox limit = advanced.Get<TextBox>("FlashTextBox");
            limit.Focus();

            // With the caret at the end, as a click there leaves it, deleting the selection moves
            // the caret before the text changes.
            advanced.KeyPressQwerty(PhysicalKey.End, RawInputModifiers.None);
            advanced.KeyPressQwerty(PhysicalKey.A, RawInputModifiers.Control);
            advanced.KeyPressQwerty(PhysicalKey.Backspace, RawInputModifiers.None);
            Assert.True(advanced.IsVisible);
            Assert.Equal("", limit.Text);
            PatchFile saved = SavedAndReadBack(window);
            Assert.Equal(0x20u, saved.stepLimit);
            advanced.Close();
        }

        [AvaloniaFact]
        public async Task RemovePatchTakesTheSelectedPatchOutOfTheSharedList()
        {
            MainWindow window = await LoadedMainWindow(TestFiles.Rom());
            window.MenuItem_Click_Advanced();
            Advanced advanced = MainWindow.AdvancedWindow;

            advanced.Get<TreeView>("PatchTreeView").SelectedItem = window.Patches[0];
            advanced.Get<Button>("RemovePatchButton").RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));

            Assert.Equal(new[] { "main" }, window.Patches.Select(group => group.Name));
            advanced.Close();
        }

        [AvaloniaFact]
        public async Task TheHexBoxesRollBackTextThatIsNotHex()
        {
            await LoadedMainWindow(TestFiles.Rom());
            Advanced advanced = new Advanced();
            TextBox box = advanced.Get<TextBox>("ExportedTextbox");

            box.Text = "1A2BG";
            box.CaretIndex = 5;
            Assert.Equal("1A2B", box.Text);
            box.Text = "1a2bc";
            box.CaretIndex = 4;
            Assert.Equal("1A2BC", box.Text);
            // Deleting is always allowed.
            box.Text = "1A";
            box.CaretIndex = 2;
            Assert.Equal("1A", box.Text);
        }

        [AvaloniaFact]
        public void DashAOpensTheAdvancedWindowBesideTheRunningMainWindow()
        {
            byte[] rom = TestFiles.Rom();
            TestFiles.PresetWithPatches(rom);
            string folder = TestFiles.NewFolder();
            bool bothShown = false;
            void CloseBothOnceShown()
            {
                MainWindow.AdvancedWindow = null;
                Application.Current.MainWindow = null;
                bothShown = false;
                Dispatcher.UIThread.Post(() =>
                {
                    bothShown = Application.Current.MainWindow.IsVisible && MainWindow.AdvancedWindow.IsVisible;
                    MainWindow.AdvancedWindow.Close();
                    Application.Current.MainWindow.Close();
                });
            }

            CloseBothOnceShown();
            Program.Load_SFROM_Tool(Application.Current, new[] { "exe", "-a", TestFiles.Write(folder, "game.sfc", rom), Path.Combine(folder, "out.sfrom") });
            Assert.True(bothShown);

            // The other version's start does the same with -b, for an image under one of its extensions.
            CloseBothOnceShown();
            Core.Program.RunWithArgs(Application.Current, new[] { "exe", "-b", TestFiles.Write(folder, "game.ips", rom), Path.Combine(folder, "out.xml") });
            Assert.True(bothShown);
        }
    }
}
