using Avalonia;
using Avalonia.Headless;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(SFROM_Tool.Tests.TestApp))]
// The tests share the files next to the program (settings, database, patches) and the main window.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SFROM_Tool.Tests
{
    public class TestApp
    {
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
