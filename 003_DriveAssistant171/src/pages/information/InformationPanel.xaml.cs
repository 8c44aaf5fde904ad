/*
 * Shows one summary row for the device error log. The constructor builds a PanelItem, subscribes
 * to ErrorLogAvailable and runs the handler once. The handler totals four error counters, sets the
 * row's error state and replaces its italic text. PanelItem keeps an error flag and a hover flag,
 * and setError repaints from both, so hover events reuse the stored error flag. A click hands a
 * lazily created ErrorLog to the page switcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;

using DriveAssistant_1_7_1.communication;

using DriveAssistant_1_7_1.communication.messages;
using DriveAssistant_1_7_1.util;

namespace DriveAssistant_1_7_1.pages.information
{
	/// <summary>
	/// Interaction logic for InformationPanel.xaml
	/// </summary>
	public partial class InformationPanel : UserControl
	{
		private PanelItem item;

		public InformationPanel()
		{
			InitializeComponent();
			// The dictionary is merged before the FindResource calls below, so the INFO_ERRORLOG
			// keys can be found in it.
			Resources.MergedDictionaries.Add(DeviceInterface.dict);
			item = new PanelItem((string) FindResource("INFO_ERRORLOG"));
			contentPanel.Children.Add(item);
			DriveAssistantDevice.getInstance().ErrorLogAvailable += new EventHandler(OnErrorLogAvailable);
			// The handler ignores its arguments, so passing null works here; this shows a log that
			// was already loaded before the subscription.
			OnErrorLogAvailable(null, null);
		}


		private void OnErrorLogAvailable(object sender, EventArgs args)
		{
			DriveAssistant_1_7_1.communication.messages.ErrorLog errorLog = DriveAssistantDevice.getInstance().errorLog;
			// With no log yet, the row keeps the text and colours set in its constructor.
			if (errorLog != null)
			{
				// For example, 1 brownout and 2 watchdog errors give a sum of 3, so the row reads
				// "3" plus the INFO_ERRORLOG_ERROR text and turns red.
				int sum = errorLog.errorcount_brownout + errorLog.errorcount_watchdog + errorLog.errorcount_i2c + errorLog.errorcount_rcinput;
				string s;
				if (sum == 0)
				{
					s = (string)FindResource("INFO_ERRORLOG_NO_ERRORS");
				}
				else
				{
					s = "" + sum + " " + (string) FindResource("INFO_ERRORLOG_ERROR");
				}
				item.setError(sum != 0);
				// Clearing first makes each update replace the text instead of appending to it.
				item.functionBlock.Inlines.Clear();
				item.functionBlock.Inlines.Add(new Italic(new Run(" " + s)));
			}
		}




		private class PanelItem : StackPanel
		{

			public TextBlock headerBlock;
			public TextBlock functionBlock;

			/// <summary>
			/// The error and highlighted flags are remembered so that hover handlers can repaint
			/// without the caller passing the state again.
			/// </summary>
			bool error = false;

			private ErrorLog errorLog;

			SolidColorBrush normal = new SolidColorBrush(Color.FromRgb(230, 230, 230));
			SolidColorBrush highlight = new SolidColorBrush(Color.FromArgb(255, 130, 187, 236));
			SolidColorBrush error_normal = new SolidColorBrush(Colors.Red);
			SolidColorBrush error_highlight = new SolidColorBrush(Color.FromArgb(255, 200, 0, 0));
			
			bool highlighted = false;
			public PanelItem(string title)
			{
				Resources.MergedDictionaries.Add(DeviceInterface.dict);

				Margin = new Thickness(0, 2, 0, 0);

				headerBlock = new TextBlock(new Bold(new Run(title)));
				headerBlock.TextWrapping = TextWrapping.Wrap;
				headerBlock.FontSize = 14.4;
				headerBlock.MouseDown += onMouseDown;
				headerBlock.Padding = new Thickness(5, 2, 5, 2);
				Children.Add(headerBlock);

				functionBlock = new TextBlock(new Italic(new Run((string)FindResource("INFO_ERRORLOG_NO_ERRORS"))));
				functionBlock.TextWrapping = TextWrapping.Wrap;
				functionBlock.FontSize = 12;
				functionBlock.Foreground = new SolidColorBrush(Color.FromRgb(120, 120, 120));
				functionBlock.MouseDown += onMouseDown;
				functionBlock.Padding = new Thickness(5, 0, 5, 2);
				Children.Add(functionBlock);

				// This paints the initial non-error, unhighlighted colours.
				setError(false);

				MouseEnter += onMouseEnter;
				MouseLeave += onMouseLeave;
				MouseDown += onMouseDown;
			}

			/// <summary>
			/// The ErrorLog is created on the first click and the same instance is reused on later
			/// clicks.
			/// </summary>
			public void onMouseDown(object sender, MouseEventArgs args)
			{
				if (errorLog == null)
				{
					errorLog = new ErrorLog();
				}
				InformationPage.pageSwitch.switchTo(errorLog);
			}

			public void onMouseEnter(object sender, MouseEventArgs args)
			{
				highlighted = true;
				setError(error);
			}

			public void onMouseLeave(object sender, MouseEventArgs args)
			{
				highlighted = false;
				setError(error);
			}

			/// <summary>
			/// This picks one of four backgrounds from the error and highlighted flags. Both text
			/// blocks share the header brush, which replaces the grey set on functionBlock earlier.
			/// </summary>
			public void setError(bool error)
			{
				this.error = error;
				if (error)
				{
					Background = highlighted ? error_highlight : error_normal;
					headerBlock.Foreground = new SolidColorBrush((Colors.White));
					functionBlock.Foreground = headerBlock.Foreground;
				}
				else
				{
					Background = highlighted ? highlight : normal;
					headerBlock.Foreground = new SolidColorBrush((Colors.Black));
					functionBlock.Foreground = headerBlock.Foreground;
				}
			}
		}
	}
}
