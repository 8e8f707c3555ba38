using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using ReactiveUI;
using System.Reactive;
using Resources;

namespace SFROM_Tool.Views
{
    /// <summary>
    /// Window for choosing a save format. FormatId holds the chosen format's id (the item's Tag),
    /// and 0, the first entry, is the whole file.
    /// </summary>
    public class SRMFormatSelect : Window
    {
        ComboBox Dropdown;
        Button Click;

        internal uint FormatId = 0;

        internal SRMFormatSelect()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named controls exist only once the
            // XAML is loaded. The names come from Text263 and Text264 and must match names in the
            // XAML.
            Dropdown = this.Get<ComboBox>(Strings.Text263());
            Click = this.Get<Button>(Strings.Text264());
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        private void OnSelectClick(object sender, RoutedEventArgs e)
        {
            FormatId = System.Convert.ToUInt32((string)((ComboBoxItem)Dropdown.SelectedItem).Tag, 16);
            Close();
        }
    }
}
