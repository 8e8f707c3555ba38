/*
 * Shows a message box and reports which button closed it through a task. ShowAsync loads the
 * window from markup, puts the text in the Message block and adds one button per choice in the
 * requested set to StackPanel. The local answer variable is shared: each button's click handler
 * writes it, and the Closed handler reads it to complete the task. Closing the window by any means
 * completes the task, so a window closed without a click yields the default button's value.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Threading.Tasks;

namespace Core
{
	internal class MessageDialog : Window
	{
		public enum ButtonSet
		{
			Ok,
			OkCancel,
			YesNo,
			YesNoCancel
		}

		public enum DialogResult
		{
			Ok,
			Cancel,
			Yes,
			No
		}

		public MessageDialog()
		{
			this.InitializeComponent();
			this.SizeToContent = SizeToContent.WidthAndHeight;
		}
		private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
		internal static Task<DialogResult> ShowAsync(Window owner, string message, string title, ButtonSet buttons, int width = -1, int height = -1)
		{
			// Passing -1 for a size picks the default, giving a 300 by 160 window.
			if (width == -1)
				width = 300;
			if (height == -1)
				height = 160;
			var DialogHelper = new MessageDialog
			{
				Title = title,
				Width = width,
				Height = height
			};
			DialogHelper.FindControl<TextBlock>("Message").Text = message;
			var StackPanel = DialogHelper.FindControl<StackPanel>("StackPanel");
			DialogResult answer = DialogResult.Ok;
			void Mk_Button(string Text, DialogResult Answer, bool Default)
			{
				var Button = new Button()
				{
					Content = Text
				};
				Button.Click += delegate
				{
					answer = Answer;
					DialogHelper.Close();
				};
				StackPanel.Children.Add(Button);
				// The last button added with Default set gives the result for a close without a
				// click: for YesNoCancel, No sets it and then Cancel overrides it.
				if (Default)
					answer = Answer;
			};
			if (buttons == ButtonSet.Ok || buttons == ButtonSet.OkCancel)
				Mk_Button("OK", DialogResult.Ok, true);
			if (buttons == ButtonSet.YesNo || buttons == ButtonSet.YesNoCancel)
			{
				Mk_Button("Yes", DialogResult.Yes, false);
				Mk_Button("No", DialogResult.No, true);
			}
			if (buttons == ButtonSet.OkCancel || buttons == ButtonSet.YesNoCancel)
				Mk_Button("Cancel", DialogResult.Cancel, true);
			var Tcs = new TaskCompletionSource<DialogResult>();
			DialogHelper.Closed += delegate
			{
				Tcs.TrySetResult(answer);
			};
			// Without an owner the window is not modal, but the task still completes when it
			// closes.
			if (owner != null)
				DialogHelper.ShowDialog(owner);
			else
				DialogHelper.Show();
			return Tcs.Task;
		}
	}
}
