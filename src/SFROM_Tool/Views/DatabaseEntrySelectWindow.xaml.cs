/*
 * Shows a window with one button per option string and returns a task that yields the zero-based
 * index of the clicked option, or -1 if the window closes without a click. The task completes only
 * when the window closes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SFROM_Tool.Views
{
    public class DatabaseEntrySelectWindow : Window
    {
        public DatabaseEntrySelectWindow()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        internal static Task<int> SelectAsync(Window parentW, List<string> options)
        {
            var dbs = new DatabaseEntrySelectWindow();

            var panel = dbs.FindControl<StackPanel>("Buttons");
            int opt = -1;

            for (int i = 0; i < options.Count; i++)
            {
                var txt = options[i];
                // Copies i so each click handler captures its own index instead of the shared loop
                // variable.
                var index = i;
                var btn = new Button
                {
                    Content = txt
                };
                btn.Click += delegate
                {
                    opt = index;
                    dbs.Close();
                };
                panel.Children.Add(btn);
            }

            var tcs = new TaskCompletionSource<int>();
            // Completing on Closed covers both button clicks and any other way the window is
            // closed.
            dbs.Closed += delegate
            {
                tcs.TrySetResult(opt);
            };

            // Without a parent window, it opens as a non-modal window.
            if (parentW != null)
                dbs.ShowDialog(parentW);
            else
                dbs.Show();


            return tcs.Task;
        }
    }
}
