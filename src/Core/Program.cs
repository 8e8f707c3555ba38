/*
 * Starts the Avalonia application and reads the command line to choose among the plain window, a
 * window with a file preloaded, the advanced dialog, or a conversion with no window shown. Main
 * passes control to RunWithArgs through the app's Start callback, and RunWithArgs sets
 * MainWindow's public flags and file fields before any window is shown. args[0] is the program
 * path, because Environment.GetCommandLineArgs supplies it. An optional args[1] that starts with
 * '-' holds flag letters, followed by an input file and an optional output .xml path.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Logging.Serilog;
using SFROM_Tool.Views;
using System;
using System.Diagnostics;
using System.IO;

namespace Core
{
	class Program
	{
		public static void Main(string[] args) => BuildAvaloniaApp().Start(AppMain, Environment.GetCommandLineArgs());

		public static AppBuilder BuildAvaloniaApp()
			=> AppBuilder.Configure<SFROM_Tool.App>().UsePlatformDetect()
				.LogToDebug();

		static void AppMain(Avalonia.Application app, string[] args)
		{
			RunWithArgs(app, args);
		}

		internal static void RunWithArgs(Avalonia.Application app, string[] args)
		{
			// The log file name is relative, so it lands in the current working directory;
			// AutoFlush writes each trace line immediately.
			Trace.Listeners.Add(new TextWriterTraceListener("SFROM_Log.log"));
			Trace.AutoFlush = true;
			AppHelper.Log("Starting SFROM Tool...");
			// start the window and processing
			MainWindow Window = new MainWindow();

			// CLI
			if (args.Length <= 1)
			{
				// Only the program path is present, so the window opens with nothing loaded.
				app.Run(Window);
				return;
			}
			else
			{
				// Shifts the file argument indexes by one when a flag argument is present: for
				// "tool -b in.ips out.xml" the length 4 equals 3 + 1.
				int additional_indent = 0;
				// check for args
				if (args[1][0] == '-')
				{
					// Letters are matched anywhere in the argument, so "-bi" sets both flags, and
					// a lone "-" sets none.
					if (args[1].Contains("b"))
						Window.showAdvancedWindow = true;
					if (args[1].Contains("i"))
						Window.fixSFROM = true;
					if (args[1].Contains("c"))
						Window.usePCMAudio = true;
					if (args[1].Contains("s"))
						Window.consoleDebug = true;
					if (args[1].Contains("p"))
						Window.generateUndoPatch = true;
					// With the s letter, the run stops here: the message is logged and the app
					// exits before any file is read.
					if (Window.consoleDebug == true)
					{
						AppHelper.Log("Silent Mode Enabled");
						app.Exit();
						return;
					}
					additional_indent++;
				}

				// get file to be processed
				if (args.Length == 2 + additional_indent)
				{
					// One file argument: it must exist, otherwise the app exits.
					if (File.Exists(args[1 + additional_indent]))
						Window.inputFile = args[1 + additional_indent];
					else
					{
						app.Exit();
						return;
					}
				}
				else if (args.Length == 3 + additional_indent)
				{
					// The output must end in ".xml", and its folder must exist; a bare file name
					// has an empty directory name, which Directory.Exists rejects.
					if (File.Exists(args[1 + additional_indent]) && Directory.Exists(Path.GetDirectoryName(args[2 + additional_indent])) && Path.GetExtension(args[2 + additional_indent]) == ".xml")
					{
						Window.inputFile = args[1 + additional_indent];
						Window.outputFile = args[2 + additional_indent];
					}
					else
					{
						app.Exit();
						return;
					}
				}

				if (Window.inputFile != string.Empty && Window.outputFile == string.Empty)
				{
					// determine patch type
					string extension = Path.GetExtension(Window.inputFile);
					// Extensions are compared case-sensitively, so "in.IPS" exits here.
					if (extension != ".ips" && extension != ".bps" && extension != ".ppf" && extension != ".ups" && extension != ".aspatch0" && extension != ".mod" && extension != ".xml")
					{
						app.Exit();
						return;
					}

					// LoadSfromAsync's second argument is the i flag; the returned task is not
					// awaited, so the load runs on while the window is shown.
					if (extension == ".xml")
					{
						if (!Window.fixSFROM)
							Window.LoadSfromAsync(Window.inputFile, false);
						else
							Window.LoadSfromAsync(Window.inputFile, true);
					}
					else
						Window.LoadRomAsync(Window.inputFile);
					app.Run(Window);
				}
				else if (Window.inputFile != string.Empty && Window.outputFile != string.Empty)
				{
					if (Window.showAdvancedWindow)
					{
						// determine patch type
						string extension = Path.GetExtension(Window.inputFile);
						if (extension != ".ips" && extension != ".bps" && extension != ".ppf" && extension != ".ups" && extension != ".aspatch0" && extension != ".mod" && extension != ".xml")
						{
							app.Exit();
							return;
						}

						if (extension == ".xml")
						{
							if (!Window.fixSFROM)
								SFROM_Tool.Program.RunUntilLoaded(app, Window.LoadSfromAsync(Window.inputFile, false));
							else
								SFROM_Tool.Program.RunUntilLoaded(app, Window.LoadSfromAsync(Window.inputFile, true));
						}
						else
							SFROM_Tool.Program.RunUntilLoaded(app, Window.LoadRomAsync(Window.inputFile));
						// MainWindow is set before the advanced window is built, because Advanced
						// finds its owner through Application.Current.MainWindow and reads
						// CurrentRom at once.
						app.MainWindow = Window;
						Window.ShowAdvancedWindow();
						app.Run(Window);
					}
					else
					{
						// determine patch type
						if (Path.GetExtension(Window.inputFile) != ".xml")
						{
							// Here any extension other than .xml goes to LoadRomAsync, and the i
							// flag is not passed on.
							SFROM_Tool.Program.RunUntilLoaded(app, Window.LoadRomAsync(Window.inputFile));
						}
						else
						{
							SFROM_Tool.Program.RunUntilLoaded(app, Window.LoadSfromAsync(Window.inputFile, false));
						}
						// Headless conversion: once the load has ended, the file is written (if
						// anything loaded) and the app exits without showing the window.
						if (Window.CurrentRom != null)
							Window.WriteSfromFile(Window.outputFile);
						app.Exit();
					}
				}
			}
		}
	}
}
