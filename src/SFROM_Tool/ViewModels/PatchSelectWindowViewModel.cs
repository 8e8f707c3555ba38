/*
 * Window-level view model whose only state is the list view model, which the window assigns after
 * construction.
 */
using Resources;
using ReactiveUI;
using SFROM_Tool.Views;

namespace SFROM_Tool.ViewModels
{
    public class PatchSelectWindowViewModel : ViewModelBase
    {
        public PatchSelectViewModel List { get; set; }

        public PatchSelectWindowViewModel()
        {
        }

    }
}
