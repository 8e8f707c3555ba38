/*
 * Declares an internal int-backed enum whose members are named after their own decimal values: 0
 * to 3, 6 to 11, 13, 15 to 17, and 255.
 */
using System.Security.Cryptography;
namespace Core
{
    internal enum Code : int
    {
        Code0 = 0x00,
        Code1 = 0x01,
        Code2 = 0x02,
        Code3 = 0x03,
        Code6 = 0x06,
        Code7 = 0x07,
        Code8 = 0x08,
        Code9 = 0x09,
        Code10 = 0x0A,
        Code11 = 0x0B,
        Code13 = 0x0D,
        Code15 = 0x0F,
        Code16 = 0x10,
        Code17 = 0x11,
        Code255 = 0xFF
    }
}
