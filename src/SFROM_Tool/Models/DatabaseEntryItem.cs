/*
 * Holds one selectable row: a display name and its list position as text.
 */
namespace SFROM_Tool.Models
{
    public class DatabaseEntryItem
    {
        public string Name { get; set; }
        public string Index { get; set; }

    }
}
