/*
 * Plain settable fields for one named entry, with a list of other entries linked to it; as
 * ordinary auto-properties, none raise Avalonia property change notifications.
 */
using Avalonia;
using System.Collections.Generic;

namespace SNES
{
    public class PatchGroup : AvaloniaObject
    {
        public string Name
        {
            get; set;
        }
        public bool IsEnabled
        {
            get; set;
        }
        public bool IsExpanded
        {
            get; set;
        }
        public string ToolTip
        {
            get; set;
        }
        public string Required
        {
            get; set;
        }
        /// <summary>
        /// Starts as null because nothing here creates the list, so callers must assign one before
        /// adding entries.
        /// </summary>
        public List<PatchGroup> RequiredBy
        {
            get; set;
        }
        public bool IsChecked
        {
            get; set;
        }
        public string FilePath
        {
            get; set;
        }
    }
}
