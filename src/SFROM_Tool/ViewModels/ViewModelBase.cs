using ReactiveUI;

namespace SFROM_Tool.ViewModels
{
	/// <summary>
	/// Base for view models; ViewLocator matches only instances of this type.
	/// </summary>
	public partial class ViewModelBase : ReactiveObject
	{
	}
}
