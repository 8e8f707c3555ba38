/*
 * Edits the header fields of the main window's current ROM and its shared patch list, and keeps
 * the patch tree's check boxes consistent. Advanced copies MainWindow.CurrentRom into its controls
 * when built, and each control event then writes straight back into CurrentRom. The hex boxes and
 * the name box check their text on caret moves and restore the text stored at the previous Text
 * change. CheckBoxTreeItem attaches three properties to PatchGroup items: an uncheck spreads to
 * the dependent patches, and the children's states roll up to their parent as checked or
 * indeterminate.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.ObjectModel;
using SNES;
using System.Linq;
using Avalonia.Interactivity;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Reflection;
using Core;
using System.Threading.Tasks;
using Avalonia.Controls.Platform;

namespace SFROM_Tool.Views
{
	public class Advanced : Window
	{
		/// <summary>
		/// The main window whose CurrentRom every control reads and writes; CurrentRom must be set
		/// before construction, because RefreshFromSettings dereferences it.
		/// </summary>
		internal MainWindow Owner;
		/// <summary>
		/// Hides Window.Title; it holds the markup title with the version and suffix appended, and
		/// is also written to base.Title.
		/// </summary>
		string Title;
		TextBox NameTextbox;
		TextBox ExportedTextbox;
		ComboBox HackTypeComboBox;
		TextBox TypeTextBox;
		Slider ExtraSlider;
		ComboBox ExtraComboBox;
		ComboBox VendorComboBox;
		ComboBox RomSpeedComboBox;
		TextBox ExpansionTextBox;
		TextBox FlashTextBox;
		Button AddPatchButton;
		Button RemovePatchButton;
		Button CloseButton;
		/// <summary>
		/// Forwards to the owner's collection, so patches added or removed here show in the main
		/// window's list too.
		/// </summary>
		public ObservableCollection<PatchGroup> Patches
		{
			get { return Owner.Patches; }
			set { Owner.Patches = value; }
		}
		/// <summary>
		/// The text each box held before its last Text change, restored when an edit is rejected.
		/// </summary>
		string Name = "";
		string ExportedString = "";
		string ExpansionPreviousString = "";
		string FlashPreviousString = "";

		internal Advanced()
		{
			// Assumes the application's main window is a MainWindow; otherwise this cast throws.
			// Set before the markup loads: the patch list binds to Owner's patches there.
			Owner = (MainWindow)Avalonia.Application.Current.MainWindow;
			InitializeComponent();
			// These handlers receive every property change, not only Text; SetText and SetNameText
			// sort them by property name.
			NameTextbox.PropertyChanged += OnTextBoxPropertyChanged;
			ExportedTextbox.PropertyChanged += OnTextBoxPropertyChanged;
			ExpansionTextBox.PropertyChanged += OnTextBoxPropertyChanged;
			FlashTextBox.PropertyChanged += OnTextBoxPropertyChanged;
			ExtraSlider.PropertyChanged += OnSliderPropertyChanged;
			ExtraComboBox.SelectionChanged += OnComboBoxSelectionChanged;
			VendorComboBox.SelectionChanged += OnComboBoxSelectionChanged;
			RomSpeedComboBox.SelectionChanged += OnComboBoxSelectionChanged;
			HackTypeComboBox.SelectionChanged += OnComboBoxSelectionChanged;
			Title = base.Title + " v" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " Advanced Dialog";
			base.Title = Title;
			// The handlers are attached first, so filling the controls also fires them: for
			// example, a headerTypeCode other than 0x32 selects index 0 and is written back as
			// 0x3C.
			RefreshFromSettings();
		}
		/// <summary>
		/// Get throws if the markup lacks a control of the given name.
		/// </summary>
		private void InitializeComponent()
		{
			AvaloniaXamlLoader.Load(this);
			NameTextbox = this.Get<TextBox>("NameTextbox");
			ExportedTextbox = this.Get<TextBox>("ExportedTextbox");
			HackTypeComboBox = this.Get<ComboBox>("HackTypeComboBox");
			TypeTextBox = this.Get<TextBox>("TypeTextBox");
			ExtraSlider = this.Get<Slider>("ExtraSlider");
			ExtraComboBox = this.Get<ComboBox>("ExtraComboBox");
			VendorComboBox = this.Get<ComboBox>("VendorComboBox");
			RomSpeedComboBox = this.Get<ComboBox>("RomSpeedComboBox");
			ExpansionTextBox = this.Get<TextBox>("ExpansionTextBox");
			FlashTextBox = this.Get<TextBox>("FlashTextBox");
			AddPatchButton = this.Get<Button>("AddPatchButton");
			RemovePatchButton = this.Get<Button>("RemovePatchButton");
			CloseButton = this.Get<Button>("CloseButton");
		}
		internal void RefreshFromSettings()
		{
			// The file holds 8 bytes of title (a preset's may be longer): the box shows what it keeps.
			NameTextbox.Text = Owner.CurrentRom.romTitle.Substring(0, Math.Min(Owner.CurrentRom.romTitle.Length, 8));
			// Uppercase hex with no prefix, so 255 shows as "FF".
			ExportedTextbox.Text = Owner.CurrentRom.checksumValue.ToString("X");
			TypeTextBox.Text = Owner.CurrentRom.outputCapacity.ToString() + " Bytes";
			ExtraSlider.Value = Owner.CurrentRom.outputCapacity;
			ExtraComboBox.SelectedIndex = Owner.CurrentRom.headerTypeCode == 0x32 ? 1 : 0;
			// patchVersion 2 selects the first entry, and the write-back adds 2 again.
			VendorComboBox.SelectedIndex = (int)Owner.CurrentRom.patchVersion - 2;
			// Speeds other than 0x14 and 0x15 leave the selection as it was.
			if (Owner.CurrentRom.outputSpeed == 0x14)
				RomSpeedComboBox.SelectedIndex = 0;
			else if (Owner.CurrentRom.outputSpeed == 0x15)
				RomSpeedComboBox.SelectedIndex = 1;
			// Flags 0 selects index 0, and 0x02 through 0x0C select index flags - 1 (0x04 gives
			// 3); 0x01 and values above 0x0C leave the selection unchanged.
			if (Owner.CurrentRom.optionsFlags == 0x00)
				HackTypeComboBox.SelectedIndex = 0;
			else if (Owner.CurrentRom.optionsFlags == 0x02)
				HackTypeComboBox.SelectedIndex = 1;
			else if (Owner.CurrentRom.optionsFlags == 0x03)
				HackTypeComboBox.SelectedIndex = 2;
			else if (Owner.CurrentRom.optionsFlags == 0x04)
				HackTypeComboBox.SelectedIndex = 3;
			else if (Owner.CurrentRom.optionsFlags == 0x05)
				HackTypeComboBox.SelectedIndex = 4;
			else if (Owner.CurrentRom.optionsFlags == 0x06)
				HackTypeComboBox.SelectedIndex = 5;
			else if (Owner.CurrentRom.optionsFlags == 0x07)
				HackTypeComboBox.SelectedIndex = 6;
			else if (Owner.CurrentRom.optionsFlags == 0x08)
				HackTypeComboBox.SelectedIndex = 7;
			else if (Owner.CurrentRom.optionsFlags == 0x09)
				HackTypeComboBox.SelectedIndex = 8;
			else if (Owner.CurrentRom.optionsFlags == 0x0A)
				HackTypeComboBox.SelectedIndex = 9;
			else if (Owner.CurrentRom.optionsFlags == 0x0B)
				HackTypeComboBox.SelectedIndex = 10;
			else if (Owner.CurrentRom.optionsFlags == 0x0C)
				HackTypeComboBox.SelectedIndex = 11;
			ExpansionTextBox.Text = Owner.CurrentRom.stepCount.ToString("X");
			FlashTextBox.Text = Owner.CurrentRom.stepLimit.ToString("X");
		}
		internal void OnSliderPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			// Owner is null only when the application has no main window.
			if (Owner != null)
			{
				// Runs on every slider property change, not only Value, and each time rewrites the
				// capacity; the cast truncates the double, so 1024.7 gives 1024.
				Owner.CurrentRom.outputCapacity = (uint)ExtraSlider.Value;
				TypeTextBox.Text = Owner.CurrentRom.outputCapacity.ToString() + " Bytes";
			}
		}
		/// <summary>
		/// Writes each selection back, the mapping of RefreshFromSettings the other way round.
		/// </summary>
		private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// With no selection (index -1), VendorComboBox writes 1 and HackTypeComboBox writes 0;
			// otherwise HackType index n writes n + 1, so index 3 gives 0x04.
			if (sender == ExtraComboBox)
				Owner.CurrentRom.headerTypeCode = ExtraComboBox.SelectedIndex == 1 ? 0x32u : 0x3Cu;
			else if (sender == VendorComboBox)
				Owner.CurrentRom.patchVersion = (uint)(VendorComboBox.SelectedIndex + 2);
			else if (sender == RomSpeedComboBox)
				Owner.CurrentRom.outputSpeed = RomSpeedComboBox.SelectedIndex == 1 ? 0x15u : 0x14u;
			else if (sender == HackTypeComboBox)
				Owner.CurrentRom.optionsFlags = HackTypeComboBox.SelectedIndex == 0 ? 0u : (uint)(HackTypeComboBox.SelectedIndex + 1);
		}
		/// <summary>
		/// The box's text read as hex; text that is not hex, such as an emptied box, keeps the value.
		/// </summary>
		private static uint HexValue(TextBox box, uint value) =>
			uint.TryParse(box.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uint parsed) ? parsed : value;

		/// <summary>
		/// Adds the chosen file as a new checked top-level patch with no dependents; Name carries a
		/// "- " prefix and ToolTip the full path.
		/// </summary>
		private async Task OpenPatchFile_Click()
		{
			// Select files
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.AllowMultiple = false;
			// The patch filter offers only .ips, and the second filter offers .xml.
			ofd.Filters.Add(new FileDialogFilter() { Name = "Supported Patch Formats", Extensions = { "ips" } });
			ofd.Filters.Add(new FileDialogFilter() { Name = "Supported Config Formats", Extensions = { "xml" } });
			var patch = await ofd.ShowAsync(this);
			// ShowAsync returns null or an empty array on cancel.
			if (patch?.Length > 0 && patch[0].Length > 0)
			{
				MainWindow.ShowStartupBanner();
				PatchGroup info = new PatchGroup
				{
					Name = "- " + Path.GetFileNameWithoutExtension(patch[0]),
					IsEnabled = true,
					ToolTip = patch[0],
					RequiredBy = new List<PatchGroup>(),
					IsExpanded = false,
					IsChecked = true,
					FilePath = patch[0]
				};
				// Setting the state fires CheckBoxTreeItem's handler; with no parent set, that
				// handler marks the resolved check true, which sets IsChecked.
				CheckBoxTreeItem.SetCheckState(info, true);
				Owner.Patches.Add(info);
			}
		}

		private void OnAddPatchButtonClick(object sender, RoutedEventArgs e)
		{
			if (sender == AddPatchButton)
			{
				// The task is started but not awaited, and OnCompleted gets an empty action, so
				// the task's outcome, including any exception, is dropped.
				OpenPatchFile_Click().GetAwaiter().OnCompleted(() => { });
			}
		}
		private void OnRemovePatchButtonClick(object sender, RoutedEventArgs e)
		{
			// With nothing selected, the as-cast gives null and Remove finds nothing to take out.
			if (sender == RemovePatchButton)
			{
				// A patch nested under the one it requires is not in the shared list, and stays.
				Owner.Patches.Remove(this.Get<TreeView>("PatchTreeView").SelectedItem as PatchGroup);
			}
		}
		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			if (sender == CloseButton)
			{
				Close();
				MainWindow.AdvancedWindow = null;
			}
		}
		/// <summary>
		/// Each box's checker runs first, then its current text goes into CurrentRom; caret moves
		/// also take this path, so they rewrite the value too.
		/// </summary>
		private void OnTextBoxPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			if (sender == NameTextbox)
			{
				SetNameText((TextBox)sender, e);
				Owner.CurrentRom.romTitle = NameTextbox.Text;
			}
			else if (sender == ExportedTextbox)
			{
				SetText((TextBox)sender, e);
				// HexValue keeps the previous checksum when the box is empty or not hex.
				Owner.CurrentRom.checksumValue = HexValue(ExportedTextbox, Owner.CurrentRom.checksumValue);
			}
			else if (sender == ExpansionTextBox)
			{
				SetText((TextBox)sender, e);
				Owner.CurrentRom.stepCount = HexValue(ExpansionTextBox, Owner.CurrentRom.stepCount);
			}
			else if (sender == FlashTextBox)
			{
				SetText((TextBox)sender, e);
				Owner.CurrentRom.stepLimit = HexValue(FlashTextBox, Owner.CurrentRom.stepLimit);
			}
		}
		private void SetText(TextBox sender, AvaloniaPropertyChangedEventArgs e)
		{
			AvaloniaProperty property = e.Property;
			// The Text change event usually arrives before the caret event, so the previous value is
			// already stored when the check runs. When an edit leaves the caret past the new end
			// (deleting a selection), the caret event comes first and the check compares with the
			// text stored at the previous edit; the window's first fill (from null) stores nothing.
			if (property.Name == TextBox.TextProperty.Name)
			{
				if (sender == ExportedTextbox)
					ExportedString = (string)e.OldValue ?? ExportedString;
				else if (sender == ExpansionTextBox)
					ExpansionPreviousString = (string)e.OldValue ?? ExpansionPreviousString;
				else if (sender == FlashTextBox)
					FlashPreviousString = (string)e.OldValue ?? FlashPreviousString;
			}
			else if (property.Name == TextBox.CaretIndexProperty.Name)
			{
				string text = sender.Text;
				int i = sender.CaretIndex;
				if (sender == ExportedTextbox)
				{
					// Text that is not hex and is no shorter than the stored text reverts: with
					// "1F" stored, typing G gives "1FG", which is 3 long against 2, so the text
					// becomes "1F". int.TryParse takes at most 8 hex digits, so a ninth digit
					// reverts too. Shorter text that is not hex, such as an emptied box, is kept.
					if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out _) && (text.Length >= ExportedString.Length))
					{
						text = ExportedString;
						i++;
						sender.CaretIndex = i;
					}
				}
				else if (sender == ExpansionTextBox)
				{
					if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out _) && (text.Length >= ExpansionPreviousString.Length))
					{
						text = ExpansionPreviousString;
						i++;
						sender.CaretIndex = i;
					}
				}
				else if (sender == FlashTextBox)
				{
					if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out _) && (text.Length >= FlashPreviousString.Length))
					{
						text = FlashPreviousString;
						i++;
						sender.CaretIndex = i;
					}
				}
				// Lowercase input is raised to uppercase, so "1f" becomes "1F"; setting Text
				// raises another Text change, which stores "1f" as the previous text.
				if (sender.Text != text.ToUpper())
				{
					sender.Text = text.ToUpper();
				}
			}
			else if (property.Name == TemplatedControl.BackgroundProperty.Name)
			{
				return;
			}
		}
		private void SetNameText(TextBox sender, AvaloniaPropertyChangedEventArgs e)
		{
			// A title the file can't hold: it is written as ASCII and read back as 8 bytes.
			Regex regex = new Regex(@"[^\x00-\x7F]|[\x00-\x7F]{9}");
			// The pattern matches any non-ASCII character or any run of nine ASCII characters, so
			// a name is accepted only with at most 8 ASCII characters; "ABCDEFGHI" reverts to the
			// stored name.
			AvaloniaProperty property = e.Property;
			if (property.Name == TextBox.TextProperty.Name)
			{
				if (sender == NameTextbox)
					Name = (string)e.OldValue ?? Name;
			}
			else if (property.Name == TextBox.CaretIndexProperty.Name)
			{
				// The check is made on caret moves, mostly after the previous name was stored by the
				// Text event (see SetText for when it comes first).
				bool invalid = regex.IsMatch(sender.Text);
				if (invalid)
				{
					if (sender == NameTextbox)
						sender.Text = Name;
				}
			}
		}
	}
	/// <summary>
	/// Attached properties on PatchGroup items: CheckStateProperty is the three-state tree value,
	/// ParentProperty the group an item sits under, and ResolvedCheckProperty the two-state result
	/// copied into IsChecked.
	/// </summary>
	public class CheckBoxTreeItem : AvaloniaObject
	{
		internal static readonly AvaloniaProperty<bool?> CheckStateProperty;
		internal static readonly AvaloniaProperty ParentProperty;
		internal static readonly AvaloniaProperty ResolvedCheckProperty;
		static CheckBoxTreeItem()
		{
			CheckStateProperty = AvaloniaProperty.RegisterAttached<CheckBoxTreeItem, bool?>(
				"IsChecked",
				typeof(CheckBoxTreeItem),
				false);
			ParentProperty = AvaloniaProperty.RegisterAttached<CheckBoxTreeItem, object>(
				"Parent",
				typeof(CheckBoxTreeItem),
				null);
			ResolvedCheckProperty = AvaloniaProperty.RegisterAttached<CheckBoxTreeItem, bool?>(
				"Previous",
				typeof(CheckBoxTreeItem),
				false);
			((AvaloniaProperty)CheckStateProperty).Changed.Subscribe(args =>
			{
				AvaloniaObject itemChanged = args.Sender;

				// Unchecking a patch unchecks every patch in its RequiredBy list, and each of
				// those passes through this same handler in turn. The handler then returns before
				// the parent roll-up.
				if ((bool?)args.NewValue == false && itemChanged is PatchGroup && ((bool?)args.NewValue).HasValue)
				{
					foreach (PatchGroup req_by in ((PatchGroup)itemChanged).RequiredBy)
					{
						SetCheckState(req_by, (bool?)args.NewValue);
					}
					SetResolvedCheck(itemChanged, false);
					return;
				}

				PatchGroup Item = itemChanged as PatchGroup;
				PatchGroup Parent = Item.GetValue(ParentProperty) as PatchGroup;

				if (Parent != null)
				{
					// Counts the parent's RequiredBy items: checked and unchecked mixed, such as
					// [true, false], makes the parent null (indeterminate). Some checked with none
					// unchecked, such as [true, null], makes it true. With none checked the parent
					// is left alone.
					int PatchesEnabledCount = (((PatchGroup)Item.GetValue(ParentProperty)).RequiredBy.Where(T => GetCheckState(T) == true)).Count();
					int PatchesDisabledCount = (((PatchGroup)Item.GetValue(ParentProperty)).RequiredBy.Where(T => GetCheckState(T) == false)).Count();
					if (PatchesDisabledCount > 0 && PatchesEnabledCount > 0)
					{
						SetCheckState((AvaloniaObject)Item.GetValue(ParentProperty), (bool?)null);
						// A null new state, as on a parent set to indeterminate, leaves that
						// item's resolved check and IsChecked unchanged.
						if (args.NewValue is bool) SetResolvedCheck(Item, true);
					}
					else if (PatchesEnabledCount > 0)
					{
						SetCheckState((AvaloniaObject)Item.GetValue(ParentProperty), true);
						if (args.NewValue is bool) SetResolvedCheck(Item, true);
					}
				}
				else
				{
					if (args.NewValue is bool) SetResolvedCheck(Item, true);
				}
			});
		}
		internal static void SetCheckState(AvaloniaObject control, bool? value) =>
			control.SetValue(CheckStateProperty, value);
		internal static bool? GetCheckState(AvaloniaObject control) =>
			(bool?)control.GetValue(CheckStateProperty);
		internal static void SetParent(AvaloniaObject control, object value)
		{
			control.SetValue(ParentProperty, value);
		}
		internal static object GetParent(AvaloniaObject control)
		{
			return control.GetValue(ParentProperty);
		}
		/// <summary>
		/// Stores the two-state result and copies it to IsChecked, null counting as unchecked;
		/// checking an item whose Name is empty also calls MainWindow.ShowStartupTip.
		/// </summary>
		internal static void SetResolvedCheck(AvaloniaObject control, bool? value)
		{
			control.SetValue(ResolvedCheckProperty, value);
			PatchGroup item = (PatchGroup)control;
			item.IsChecked = value.HasValue ? value.Value : false;
			if (item.IsChecked && item.Name == "")
				MainWindow.ShowStartupTip();
		}
		internal static bool? GetResolvedCheck(AvaloniaObject control)
		{
			return (bool?)control.GetValue(ResolvedCheckProperty);
		}
	}
}
