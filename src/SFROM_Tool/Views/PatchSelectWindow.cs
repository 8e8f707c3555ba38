/*
 * Shows a window listing names and reports which one the user picks. ShowPatchDialog creates the
 * window, gives it the name list, and links the window's Closed event to a task that completes
 * with SelectedIndex. The show methods turn each name into a row whose Index is its position as
 * text, then open the window either modally or on its own. Picking a row runs OnItemSelected
 * through the reactive command, which parses that position back, records it and closes the window,
 * completing the task.
 */
using System;
using System.Threading.Tasks;
using System.Reflection;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using ReactiveUI;
using System.Reactive;
using SFROM_Tool.Models;
using Resources;
using SFROM_Tool.ViewModels;

namespace SFROM_Tool.Views
{
    public class PatchSelectWindow : Window
    {
        PatchSelectWindowViewModel Model;
        string Verstring;


        /// <summary>
        /// Stays -1 unless a row is picked, so a window closed any other way completes the task
        /// with -1.
        /// </summary>
        internal int SelectedIndex = -1;

        internal List<string> Entries = new List<string>();

        readonly ReactiveCommand<string,Unit> OpenSelectedPatch;

        internal PatchSelectWindow()
        {
            Model = new PatchSelectWindowViewModel();
            DataContext = Model;
            Model.List = new PatchSelectViewModel(null);
            Model.List.Items = new System.Collections.ObjectModel.ObservableCollection<DatabaseEntryItem>();
            InitializeComponent();
            // Reads Title after InitializeComponent, so it builds on the title from the markup.
            // Version.ToString() gives all four parts: major, minor, build and revision.
            Verstring = this.Title + Strings.Text196() + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Strings.Text235();
            this.Title = Verstring;
            this.OpenSelectedPatch = ReactiveCommand.Create<string>(this.OnItemSelected);

            for (int i = 0; i < Entries.Count; ++i)
            {
                var dlName = Entries[i];
                Model.List.Items.Add(new DatabaseEntryItem() { Name = dlName, Index = i.ToString() });
            }
           this.SizeToContent = SizeToContent.Height;
            
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);

        }
        /// <summary>
        /// Rows are appended, not replaced, so a second call here or in ShowWithEntries lists every
        /// entry again, with Index values restarting at 0.
        /// </summary>
        internal Task ShowDialogWithEntries(Window w)
        {
            for (int i = 0; i < Entries.Count; ++i)
            {
                var dlName = Entries[i];
                Model.List.Items.Add(new DatabaseEntryItem() { Name = dlName, Index = i.ToString() });
            }
            this.SizeToContent = SizeToContent.Height;
            return base.ShowDialog(w);
        }
        internal void ShowWithEntries()
        {
            for (int i = 0; i < Entries.Count; ++i)
            {
                var dlName = Entries[i];
                Model.List.Items.Add(new DatabaseEntryItem() { Name = dlName, Index = i.ToString() });
            }
            this.SizeToContent = SizeToContent.Height;
            this.Show();
        }

        internal static Task<int> ShowPatchDialog(Window owner, List<string> database)
        {
            var window = new PatchSelectWindow();
            window.Entries = database;
            var DialogTask = new TaskCompletionSource<int>();
            // TrySetResult returns false instead of throwing if Closed fires again. The task
            // completes only when the window closes, not when ShowDialog's own task returns.
            window.Closed += delegate { DialogTask.TrySetResult(window.SelectedIndex); };
            // With no owner the window opens modeless; either way the caller awaits the same task.
            if (owner != null)
            {
                window.ShowDialogWithEntries(owner);
            }
            else
            {
                window.ShowWithEntries();
            }
            return DialogTask.Task;
        }

        internal ReactiveCommand<string, Unit> GetSelectCommand() => OpenSelectedPatch;

        internal void OnItemSelected(string listIndex)
        {
            // Index holds the row's position as text, so "2" selects Items[2]. A non-numeric value
            // throws FormatException, and an out-of-range one throws from the collection indexer.
            int index = Int32.Parse(listIndex);
            var outputPath = Strings.Text262() + Model.List.Items[index].Name + Strings.Text252();
            Console.WriteLine(outputPath + Strings.Text108()); 
            // Set before Close so that the Closed handler from ShowPatchDialog reads this index
            // instead of -1.
            this.SelectedIndex = index;

            this.Close();

        }


    }
}
