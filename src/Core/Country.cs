namespace Core
{
    /// <summary>
    /// The destination byte of a ROM's internal header, by the header's numbering.
    /// </summary>
    internal enum Country : byte
    {
        Japan = 0,
        NorthAmerica = 1,
        Europe = 2,
        Sweden = 3,
        Finland = 4,
        Denmark = 5,
        France = 6,
        Netherlands = 7,
        Spain = 8,
        Germany = 9,
        Italy = 10,
        China = 11,
        Indonesia = 12,
        Korea = 13
    }
}
