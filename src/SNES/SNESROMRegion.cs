/*
 * Names region codes by explicit numbers; the values skip 4, 5, 12 and 14, and None is 255.
 */
namespace SNES
{
    internal enum SNESROMRegion
    {
        JNTSC = 0,
        ENTSC = 1,
        EPAL = 2,
        WPAL = 3,
        FPAL = 6,
        HPAL = 7,
        SPAL = 8,
        DPAL = 9,
        IPAL = 10,
        CPAL = 11,
        KNTSC = 13,
        NNTSC = 15,
        BNTSC = 16,
        UPAL = 17,
        None = 255
    }

}
