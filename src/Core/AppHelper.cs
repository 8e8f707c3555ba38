using System;
using System.IO;
using System.Reflection;

namespace Core
{
	internal class AppHelper
	{
		public static void Discard(string message)
		{
		}

		/// <summary>
		/// Writes to the console only; this does not go through the Trace listener that Program
		/// adds.
		/// </summary>
		public static void Log(string message)
		{
			Console.WriteLine(message + "");
		}

		public static string GetAppFilePath(string fileName)
		{
			// The empty segments add no separators, so the result is the assembly's directory
			// joined with fileName.
			string path = Path.Combine(new string[] { Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "", "", "", fileName });
			return path;
		}
	}
}
