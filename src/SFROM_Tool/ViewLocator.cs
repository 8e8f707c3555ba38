using Avalonia.Controls;
using Avalonia.Controls.Templates;
using SFROM_Tool.ViewModels;

namespace SFROM_Tool
{
	public partial class ViewLocator : IDataTemplate, ITemplate<object, IControl>
	{
		/// <summary>
		/// A new view is built each time rather than reusing an existing one.
		/// </summary>
		public bool SupportsRecycling => false;
		public bool Match(object data) => data is ViewModelBase;
	}
}
