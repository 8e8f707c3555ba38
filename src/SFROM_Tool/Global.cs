/*
 * Static helpers: MyDebug drops its text, and MyConsole adds a carriage return before printing.
 */
using System;
using System.IO;
using System.Reflection;


namespace SFROM_Tool
{
    class Global
    {
        public static void MyDebug(string s)
        {
        }
        public static void MyConsole(string s)
        {
            Console.WriteLine(s + "\r");
        }
        public static string GetDataDirectoryPath(string fileName)
        {
            // Example: an assembly in /app/bin with name db.xml gives /app/bin/../db.xml.
            string value = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "..", fileName);
            return value;
        }


    }
}
