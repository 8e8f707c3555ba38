/*
 * Static helpers for console logging, dropping messages, and building paths beside the running
 * assembly's file.
 */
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

		public static void Log(string message)
		{
			Console.WriteLine(message);
		}

		public static string GetAppFilePath(string fileName)
		{
			return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
		}
	}
}
