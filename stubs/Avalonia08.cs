// Stand-in for the Avalonia 0.8 members that this program calls and Avalonia 11 no longer has:
// Application.MainWindow, Application.Exit() and AppBuilder.LogToDebug(). Each hands on to
// Avalonia 11. This is not Avalonia's code.
using Avalonia.Controls;

namespace Avalonia
{
    public static class Avalonia08Extensions
    {
        static Window mainWindow;

        extension(Application app)
        {
            /// <summary>The window that Run(window) was given; the program sets it where it creates it.</summary>
            public Window MainWindow
            {
                get => mainWindow;
                set => mainWindow = value;
            }

            /// <summary>Ends the application: closes the main window, which ends Run(window).</summary>
            public void Exit() => mainWindow?.Close();
        }

        extension(AppBuilder builder)
        {
            public AppBuilder LogToDebug() => builder.LogToTrace();
        }
    }
}

// Core/Program.cs, another version's start, names this namespace; its logger is LogToDebug above.
namespace Avalonia.Logging.Serilog
{
}
