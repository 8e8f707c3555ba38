/*
 * Wraps a sequence of entries in an observable collection for binding. A null sequence leaves
 * Items null, so the caller must assign Items itself, as PatchSelectWindow does.
 */
using SFROM_Tool.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ReactiveUI;

namespace SFROM_Tool.ViewModels
{
    public class PatchSelectViewModel : ViewModelBase
    {
        public PatchSelectViewModel(IEnumerable<DatabaseEntryItem> items)
        {
            if(items != null)
                Items = new ObservableCollection<DatabaseEntryItem>(items);
        }
        
        public ObservableCollection<DatabaseEntryItem> Items { get; set; }
    }
}
