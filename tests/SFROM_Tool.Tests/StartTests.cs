/*
 * Drives the program headlessly through its start-up and dialogs: building MainWindow, calling
 * Program.Load_SFROM_Tool with argument arrays, answering a MessageDialog, and invoking private
 * file-dialog handlers by reflection. The tests share Application.Current.MainWindow and the
 * static MainWindow.AdvancedWindow, so they set or clear these before use, and the last test
 * resets the advanced window when it ends. Some tests delete or write files next to the program
 * first, so a result cannot come from an earlier run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.Headless.XUnit;
using Core;
using SFROM_Tool.Views;
using Xunit;

namespace SFROM_Tool.Tests
{
    public class StartTests
    {
        [AvaloniaFact]
        public void MainWindowShowsTheVersionAndMakesTheSettingsFolderAndCache()
        {
            string settings = AppHelper.GetAppFilePath(Constants.Strings.SettingsFolder());
            // Removed first so that the cache file checked below has to be created by the
            // constructor.
            if (Directory.Exists(settings)) Directory.Delete(settings, true);

            MainWindow window = new MainWindow();

            Assert.Equal("SFROM Tool v" + typeof(MainWindow).Assembly.GetName().Version, window.Title);
            Assert.True(File.Exists(AppHelper.GetAppFilePath(Constants.Strings.DatabaseCacheFile())));
        }

        [AvaloniaFact]
        public void DashCPrintsTheUsageAndLoadsNothing()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Captured so the usage text can be searched; the finally block restores the console
            // even if loading throws.
            Console.SetOut(output);
            // Cleared so the null check at the end shows that this call set no window.
            Application.Current.MainWindow = null;
            try
            {
                Program.Load_SFROM_Tool(Application.Current, new[] { "exe", "-cu", "missing.sfc" });
            }
            finally { Console.SetOut(console); }

            Assert.Contains("SFROM Tool - Command Line:", output.ToString());
            // No window is shown: the main window is set only where it is shown.
            Assert.Null(Application.Current.MainWindow);
        }

        [AvaloniaFact]
        public void OptionsWithoutAPathOpenTheWindowWithNothingLoaded()
        {
            Application.Current.MainWindow = null;
            bool shown = false;
            // The posted check runs from the dispatcher while Load_SFROM_Tool is working, after it
            // has set a main window; the window is closed once checked.
            Dispatcher.UIThread.Post(() =>
            {
                shown = Application.Current.MainWindow.IsVisible && ((MainWindow)Application.Current.MainWindow).CurrentRom == null;
                Application.Current.MainWindow.Close();
            });

            Program.Load_SFROM_Tool(Application.Current, new[] { "exe", "-p" });

            Assert.True(shown);
        }

        [AvaloniaFact]
        public async Task AYesNoDialogAnswersTheButtonClickedAndNoWhenClosed()
        {
            MessageDialog dialog = null;
            using IDisposable opened = Window.WindowOpenedEvent.AddClassHandler<MessageDialog>((window, _) => dialog = window);
            async Task<MessageDialog.DialogResult> Answer(string button)
            {
                // ShowAsync returns a pending task; the opened-window handler has already set
                // dialog by the next line.
                Task<MessageDialog.DialogResult> answer = MessageDialog.ShowAsync(null, "Go on?", "Question", MessageDialog.ButtonSet.YesNo);
                // A null button closes the window instead, which the third case expects to answer
                // No.
                if (button == null) dialog.Close();
                else dialog.Get<StackPanel>("StackPanel").Children.OfType<Button>().Single(b => (string)b.Content == button).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                return await answer;
            }

            Assert.Equal(MessageDialog.DialogResult.Yes, await Answer("Yes"));
            Assert.Equal(MessageDialog.DialogResult.No, await Answer("No"));
            Assert.Equal(MessageDialog.DialogResult.No, await Answer(null));
        }

        [AvaloniaFact]
        public async Task CancellingAFileDialogChangesNothing()
        {
            byte[] rom = TestFiles.Rom();
            TestFiles.PresetWithPatches(rom);
            MainWindow window = new MainWindow();
            Application.Current.MainWindow = window;
            // Cleared before use, and again at the end, since it is shared between tests.
            MainWindow.AdvancedWindow = null;
            await window.LoadRomAsync(TestFiles.Write(TestFiles.NewFolder(), "game.sfc", rom));
            PatchFile loaded = window.CurrentRom;
            int patches = window.Patches.Count;
            window.ShowAdvancedWindow();
            // The headless platform's file dialogs answer as a cancelled one does.
            Task Run(object target, string name, params object[] args) =>
                (Task)target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

            // Each private handler is invoked by name and awaited; OpenSfromAsync gets false as
            // its one argument.
            await Run(window, "OpenRomAsync");
            await Run(window, "OpenSfromAsync", false);
            await Run(window, "SaveSfromAsync");
            await Run(window, "PickSrmFileAsync");
            await Run(window, "PickSramFileAsync");
            await Run(MainWindow.AdvancedWindow, "OpenPatchFile_Click");

            // The same object and patch count show that no cancelled dialog reloaded or changed
            // anything.
            Assert.Same(loaded, window.CurrentRom);
            Assert.Equal(patches, window.Patches.Count);
            MainWindow.AdvancedWindow.Close();
            MainWindow.AdvancedWindow = null;
        }
    }
}
