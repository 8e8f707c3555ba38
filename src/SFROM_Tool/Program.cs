/*
 * Starts the Avalonia app and reads the command line to pick a mode. With no arguments the main
 * window opens empty, and a leading dash argument sets flags on that window. One path loads that
 * file and shows the window. An input plus an .sfrom output either loads, writes and exits, or
 * opens the advanced window first. RunUntilLoaded pumps the dispatcher so that a load, and any
 * picker it opens, ends before the next step.
 */
using Avalonia;
using Avalonia.Controls;

using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace SFROM_Tool
{
    class Program
    {
        /// <summary>
        /// GetCommandLineArgs is passed instead of args, so index 0 holds the program's path and
        /// the first real argument sits at index 1; every index check below depends on that shift.
        /// </summary>
        public static void Main(string[] args) => BuildAvaloniaApp().Start(AppMain, System.Environment.GetCommandLineArgs());

        // Avalonia configuration, don't remove; also used by visual designer.
        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>().UsePlatformDetect().LogToDebug();

        // Your application's entry point. Here you can initialize your MVVM framework, DI
        // container, etc.
        private static void AppMain(Application app, string[] args)
        {
            Load_SFROM_Tool(app, args);
        }

        internal static void Load_SFROM_Tool(Application app, string[] args)
        {
            // For Mac, piping to file
            Trace.Listeners.Add(new TextWriterTraceListener("debug.log"));
            Trace.AutoFlush = true;

            Global.MyConsole("\r\n");

            SFROM_Tool.Views.MainWindow startWindow = new SFROM_Tool.Views.MainWindow();
            // A length of 1 means only the program's path, so the window opens with nothing
            // loaded.
            if (args.Length <= 1)
            {
                app.MainWindow = startWindow;
                app.Run(startWindow); //Perform as normal
            }
            else
            {
                // argsPre counts option arguments before the paths: 0, or 1 after a dash argument,
                // so file paths start at 1 + argsPre.
                int argsPre = 0;
                //Option -ADP
                if (args[1][0] == '-')
                {
                    //-a
                    if (args[1].Contains("a"))
                        startWindow.showAdvancedWindow = true;
                    //-d
                    if (args[1].Contains("d"))
                        startWindow.fixSFROM = true;
                    //-p
                    if (args[1].Contains("p"))
                        startWindow.usePCMAudio = true;
                    //-c
                    if (args[1].Contains("c"))
                        startWindow.consoleDebug = true;
                    //-u
                    if (args[1].Contains("u"))
                        startWindow.generateUndoPatch = true;
                    //console return
                    if (startWindow.consoleDebug)
                    {
                        // Each letter is matched anywhere in the dash argument, so -da equals -ad;
                        // with c set, only this help is printed and the app exits, ignoring any
                        // paths.
                        Global.MyConsole("SFROM Tool - Command Line:\r\n exe -adpu <input>\r\n exe -adpu <input> <output>\r\n\r\n -a : Show Advanced Window, requiring user to press a save button to save <output>.\r\n -d : Use Database. Used with a sfrom inputFile." +
                                             "       Means to use the database info over existing info. aka, just rip the rom and use that to make a new sfrom.\r\n -p : Use PCM patch if available.\r\n -u : Generate Undo/Redo patches.");
                        app.Exit(); return;
                    }
                    argsPre++;
                }

                // Example: 'tool -p game.sfc' gives length 3 and argsPre 1, so game.sfc becomes
                // the input; a missing file ends the program.
                if (args.Length == 2 + argsPre)
                {
                    if (File.Exists(args[1 + argsPre]))//Windows fix
                    {
                        startWindow.inputFile = args[1 + argsPre];
                    }
                    else
                    {
                        app.Exit(); return;
                    }
                }
                else if (args.Length == 3 + argsPre)
                {
                    // Two paths need an existing input, an existing output folder and an output
                    // ending exactly in .sfrom; the string comparison is case-sensitive, so .SFROM
                    // exits.
                    if (File.Exists(args[1+argsPre]) && Directory.Exists(Path.GetDirectoryName(args[2 + argsPre])) && Path.GetExtension(args[2 + argsPre]) == ".sfrom")
                    {
                        startWindow.inputFile = args[1 + argsPre];
                        startWindow.outputFile = args[2 + argsPre];
                    }
                    else
                    {
                        app.Exit(); return;
                    }
                }
                else
                {
                    //show window and as normal
                    app.MainWindow = startWindow;
                    // Any other count opens the window as usual; once Run returns, control still
                    // falls through to the checks below.
                    app.Run(startWindow);
                }


                if (startWindow.inputFile != string.Empty && startWindow.outputFile == string.Empty) //Load Info
                {
                    string exIn = Path.GetExtension(startWindow.inputFile);
                    // Extensions are compared exactly as returned, so only these lowercase forms
                    // pass; anything else exits without a window.
                    if (exIn != ".sfc" && exIn != ".smc" && exIn != ".rom" && exIn != ".fig" && exIn != ".mgd" && exIn != ".swc" && exIn != ".sfrom") //Exit on no program load
                    {
                        app.Exit(); return;
                    }
                    // LoadSfromAsync gets fixSFROM as its second argument, true when -d was given.
                    if (exIn == ".sfrom")
                    {
                        if (!startWindow.fixSFROM)
                            startWindow.LoadSfromAsync(startWindow.inputFile, false);
                        else startWindow.LoadSfromAsync(startWindow.inputFile, true);
                    }
                    else
                        startWindow.LoadRomAsync(startWindow.inputFile);
                    // Set once the load has started: a preset picker that the load opens has no
                    // owner that is not yet shown.
                    app.MainWindow = startWindow;
                    // The load task is not awaited here; it goes on while Run keeps the window
                    // open.
                    app.Run(startWindow);
                }
                else if (startWindow.inputFile != string.Empty && startWindow.outputFile != string.Empty) //SAVE into a file
                {
                    if (startWindow.showAdvancedWindow)
                    {
                        string exIn = Path.GetExtension(startWindow.inputFile);
                        if (exIn != ".sfc" && exIn != ".smc" && exIn != ".rom" && exIn != ".fig" && exIn != ".mgd" && exIn != ".swc" && exIn != ".sfrom") //Exit on no program load
                        {
                            app.Exit(); return;
                        }
                        if (exIn == ".sfrom")
                        {
                            // Here each load is finished through RunUntilLoaded, so it has ended
                            // before the advanced window is opened.
                            if (!startWindow.fixSFROM)
                                RunUntilLoaded(app, startWindow.LoadSfromAsync(startWindow.inputFile, false));
                            else RunUntilLoaded(app, startWindow.LoadSfromAsync(startWindow.inputFile, true));
                        }
                        else
                            RunUntilLoaded(app, startWindow.LoadRomAsync(startWindow.inputFile));
                        app.MainWindow = startWindow;
                        startWindow.ShowAdvancedWindow();
                        // Per the -a help text, the output is saved only when the user presses
                        // save in the advanced window.
                        app.Run(startWindow);
                    }
                    else
                    {
                        // Without -a, an .sfrom input is always loaded with false whatever -d set,
                        // and every other extension goes to LoadRomAsync without the list check
                        // above.
                        if (Path.GetExtension(startWindow.inputFile) == ".sfrom") RunUntilLoaded(app, startWindow.LoadSfromAsync(startWindow.inputFile, false));
                        else RunUntilLoaded(app, startWindow.LoadRomAsync(startWindow.inputFile));
                        // Nothing loaded (the preset picker was closed without a pick): nothing is written.
                        if (startWindow.CurrentRom != null)
                            startWindow.WriteSfromFile(startWindow.outputFile);
                        app.Exit(); return;
                    }

                }
            }
        }

        /// <summary>
        /// Runs the dispatcher until the load has ended, so that the preset picker it may open can
        /// be answered before the start goes on.
        /// </summary>
        internal static void RunUntilLoaded(Application app, Task load)
        {
            if (load.IsCompleted) return;
            CancellationTokenSource loaded = new CancellationTokenSource();
            // Completion of the load, whether it succeeds or fails, cancels the token, which ends
            // the Run call below.
            load.GetAwaiter().OnCompleted(loaded.Cancel);
            // Run processes UI events, such as a picker the load may open, until the token is
            // cancelled.
            app.Run(loaded.Token);
        }
    }
}
