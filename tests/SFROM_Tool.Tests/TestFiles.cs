using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using Core;

namespace SFROM_Tool.Tests
{
    /// <summary>
    /// Images, patches, archives and database entries made for the tests, written next to the
    /// program where it looks for them.
    /// </summary>
    static class TestFiles
    {
        internal static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sfrom-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// An image whose internal header names a LoROM or HiROM game; 8D 0D 42 at 0x100 is a
        /// site for the built-in fix.
        /// </summary>
        internal static byte[] Rom(int size = 0x80000, bool hiRom = false, string title = "TEST GAME", byte map = 0x20,
            byte chip = 0x02, byte sizeCode = 0x09, byte ramCode = 0x03, byte country = 0x01)
        {
            byte[] rom = new byte[size];
            for (int i = 0; i < size; i++) rom[i] = (byte)(i * 7);
            int header = hiRom ? 0xFFC0 : 0x7FC0;
            System.Text.Encoding.ASCII.GetBytes(title.PadRight(21)).CopyTo(rom, header);
            rom[header + 21] = map;
            rom[header + 22] = chip;
            rom[header + 23] = sizeCode;
            rom[header + 24] = ramCode;
            rom[header + 25] = country;
            rom[header + 27] = 1;
            new byte[] { 0x8D, 0x0D, 0x42 }.CopyTo(rom, 0x100);
            return rom;
        }

        internal static string Write(string folder, string name, byte[] data)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        internal static byte[] Ips(int offset, params byte[] data) =>
            new byte[] { 0x50, 0x41, 0x54, 0x43, 0x48, (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, 0, (byte)data.Length }
                .Concat(data).Concat(new byte[] { 0x45, 0x4F, 0x46 }).ToArray();

        internal static void Zip(string path, params (string Name, byte[] Data)[] entries)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            using ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create);
            foreach (var (name, data) in entries)
                using (Stream stream = zip.CreateEntry(name).Open()) stream.Write(data, 0, data.Length);
        }

        internal static string Sha1(byte[] data) => Convert.ToHexString(SHA1.HashData(data));

        /// <summary>
        /// Makes the database hold only this file's sections, and rebuilds the cache from it.
        /// </summary>
        internal static void Database(string sections)
        {
            Directory.CreateDirectory(AppHelper.GetAppFilePath(Constants.Strings.SettingsFolder()));
            string folder = AppHelper.GetAppFilePath("database");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "tests.xml"), "<database>" + sections + "</database>");
            File.Delete(AppHelper.GetAppFilePath(Constants.Strings.DatabaseCacheFile()));
            PresetEntry.MergeDatabaseFiles();
        }

        internal static string Preset(byte[] rom, string name = "Test Game (USA)", string extra = "") =>
            $"<preset name=\"{name}\" sha1=\"{Sha1(rom)}\" product=\"ABCD\" region=\"Usa\" checksum=\"0x1A2B\" options=\"0x03\" steps=\"0x10\" limit=\"0x20\" version=\"0x3\" capacity=\"0x50\" speed=\"0x14\">{extra}</preset>";

        /// <summary>
        /// The image's preset with a main patch, a PCM patch with its data blocks, and an optional
        /// patch that requires the main one; their archive goes into the patch folder.
        /// </summary>
        internal static void PresetWithPatches(byte[] rom)
        {
            Zip(AppHelper.GetAppFilePath(Path.Combine("patches", "test.zip")),
                ("SABCDE.ips", Ips(0x200, 0x55, 0x55)),
                ("SABCDE_pcm.ips", Ips(0x300, 0x66)),
                ("SABCDE_pcm.hdr", Enumerable.Range(0, 16).Select(i => (byte)i).ToArray()),
                ("SABCDE_pcm.bin", Enumerable.Range(0, 32).Select(i => (byte)i).ToArray()),
                ("intro.ips", Ips(0x400, 0x77)));
            Database("<presets><platform name=\"snes\">" + Preset(rom, extra:
                "<archive name=\"test.zip\"/><patch id=\"main\" level=\"1\" tip=\"Main fix\"/><patch id=\"pcm\" level=\"0\"/>" +
                "<patch id=\"skipintro\" entry=\"intro\" requires=\"main\" level=\"2\"/>") + "</platform></presets>");
        }
    }
}
