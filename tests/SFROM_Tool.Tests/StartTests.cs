using System;
using System.IO;
using System.Reflection;
using Avalonia;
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
            string settings = AppHelper.GetAppFilePath(Constants.Strings.v());
            if (Directory.Exists(settings)) Directory.Delete(settings, true);

            MainWindow window = new MainWindow();

            Assert.Equal("SFROM Tool v" + typeof(MainWindow).Assembly.GetName().Version, window.Title);
            Assert.True(File.Exists(AppHelper.GetAppFilePath(Constants.Strings.q())));
        }

        [AvaloniaFact]
        public void DashCPrintsTheUsageAndLoadsNothing()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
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
    }
}
