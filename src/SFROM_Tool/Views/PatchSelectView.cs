/*
 * User control whose constructor loads its XAML markup through AvaloniaXamlLoader; it holds no
 * state or logic of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;

namespace SFROM_Tool.Views
{
    public class PatchSelectView : UserControl
    {
        public PatchSelectView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
