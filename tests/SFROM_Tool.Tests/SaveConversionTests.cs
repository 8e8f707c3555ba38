/*
 * Calls the private MainWindow.ComputeChecksum through reflection and checks, for five format ids,
 * that its result equals the SHA-1 of one slice of a 0x8000-byte save, so each id is tied to a
 * start offset and a length.
 */
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Avalonia.Headless.XUnit;
using SFROM_Tool.Views;
using Xunit;

namespace SFROM_Tool.Tests
{
    public class SaveConversionTests
    {
        [AvaloniaFact]
        public void TheSramHashCoversTheByteRangeOfTheChosenFormat()
        {
            // Each value is i*13 cut to a byte, so neighbouring bytes differ.
            byte[] save = Enumerable.Range(0, 0x8000).Select(i => (byte)(i * 13)).ToArray();
            MethodInfo compute = typeof(MainWindow).GetMethod("ComputeChecksum", BindingFlags.NonPublic | BindingFlags.Instance);
            byte[] Checksum(uint formatId) => (byte[])compute.Invoke(new MainWindow(), new object[] { save, formatId });

            Assert.Equal(SHA1.HashData(save), Checksum(0));
            Assert.Equal(SHA1.HashData(save.Take(8189).ToArray()), Checksum(0x109D));
            Assert.Equal(SHA1.HashData(save.Take(255).ToArray()), Checksum(0x10A0));
            Assert.Equal(SHA1.HashData(save.Skip(0x7C00).Take(636).ToArray()), Checksum(0x1243));
            Assert.Equal(SHA1.HashData(save.Skip(0x3912).Take(308).ToArray()), Checksum(0x123C));
        }
    }
}
