/*
 * Data template that turns any ViewModelBase into a view by reflection, using the type named per
 * the summary below; a missing type yields a text block that names it.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using SFROM_Tool.ViewModels;
using System;

namespace SFROM_Tool
{
	public partial class ViewLocator : IDataTemplate, ITemplate<object, Control>
	{
		public bool SupportsRecycling => false;
		public bool Match(object data) => data is ViewModelBase;

		/// <summary>
		/// Builds the view named after the view model: SFROM_Tool.ViewModels.XViewModel gives
		/// SFROM_Tool.Views.XView.
		/// </summary>
		public Control Build(object data)
		{
			string name = data.GetType().FullName.Replace("ViewModel", "View");
			Type type = Type.GetType(name);
			return type != null ? (Control)Activator.CreateInstance(type) : new TextBlock { Text = "Not found: " + name };
		}
	}
}
