/*
 * Gives the view models a ReactiveUI ReactiveObject base and an empty parameterless constructor.
 */
using ReactiveUI;
namespace SFROM_Tool.ViewModels
{
    public partial class ViewModelBase : ReactiveObject
    {
        public ViewModelBase()
        {
        }
    }
}
