/*
 * Application class whose content loads from its paired markup file.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SFROM_Tool.Views;

namespace SFROM_Tool
{
	public class App : Application
	{
		public override void Initialize() => AvaloniaXamlLoader.Load(this);
	}
}
