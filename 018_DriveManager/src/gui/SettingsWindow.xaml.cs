/*
 * Settings dialog whose options are read and written only through its properties. The caller sets
 * them, shows the window and reads them back after it closes. OK, Return and Escape all just close
 * it, so the values read afterwards are whatever the controls show. The scale passes through Tag
 * to the first activation, as in the about dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using FenroNor.component;
using FenroNor.util;

using DriveManager.communication;

namespace DriveManager.gui
{
	public partial class SettingsWindow : Window
	{
		public SettingsWindow(ResourceDictionary dict, double scale)
		{
			this.InitializeComponent();
			
			// Insert code required on object creation below this point.
			this.Resources.MergedDictionaries.Add(dict);
			new NoBorderWindowMoveHandler(this, new UIElement[] { this.header, this.headerIcon });

			language.Items.Add("deutsch");
			language.Items.Add("english");
			language.SelectedIndex = 0;
			// FindResource needs the merged dictionary added above. A missing key throws.
			update.Items.Add((string)this.FindResource("SETTINGS_ONLINEUPDATE_NEVER"));
			update.Items.Add((string)this.FindResource("SETTINGS_ONLINEUPDATE_DAILY"));
			update.Items.Add((string)this.FindResource("SETTINGS_ONLINEUPDATE_WEEKLY"));
			update.Items.Add((string)this.FindResource("SETTINGS_ONLINEUPDATE_MONTHLY"));
			// The index maps 0 to never, 1 to daily, 2 to weekly and 3 to monthly. The Update
			// property uses this index directly.
			update.SelectedIndex = 0;
			this.Tag = scale;
			
			this.KeyDown += new System.Windows.Input.KeyEventHandler(OnKeyDown);
		}
		
		#region getter / setter
		public string Language
		{
			// This returns the item text, for example "english". With no selection, SelectedItem
			// is null and this throws.
			get { return language.SelectedItem.ToString(); }
			set { language.SelectedItem = value; }
		}
		
		public int Update
		{
			get { return update.SelectedIndex; }
			set { update.SelectedIndex = value; }
		}
		
		public bool Fullscreen
		{
			get { return fullscreen.IsChecked; }
			set { fullscreen.IsChecked = value; }
		}
		
		public bool LockWindow
		{
			get { return lockwindow.IsChecked; }
			set { lockwindow.IsChecked = value; }
		}
		
		public int Scaling
		{
			// Scaling is an integer setting on a custom control, separate from the double scale
			// passed to the constructor.
			get { return scaling.getValue(); }
			set { scaling.setValue(value); }
		}
		
		public bool SoftKeyboard
		{
			get { return softkeyboard.IsChecked; }
			set { softkeyboard.IsChecked = value; }
		}
		
		public bool AutoOpenExpert
		{
			get { return openexpert.IsChecked; }
			set { openexpert.IsChecked = value; }
		}
		
		public string COMPort
		{
			get { return comport.ComPort; }
			set { comport.ComPort = value; }
		}
		#endregion

		private void OnOKClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
		
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Escape) Close();
		}
		
		private void OnActivated(object sender, EventArgs e)
		{
			if (this.Tag != null)
			{
				try
				{
					double scale = (double)this.Tag;
					ScaleTransform scaler = new ScaleTransform(scale, scale, 0, 0);
					this.windowGrid.RenderTransform = scaler;
					// Unlike the about dialog, the width is not pinned after scaling.
					this.Width = this.ActualWidth * scale;
					this.Height = this.ActualHeight * scale;
					UpdateLayout();
				}
				catch (Exception)
				{
				}
				// Clearing Tag means the scale is applied only on the first activation.
				this.Tag = null;
			}
			
			// center window
			Point dpi = UITool.getDisplayScaling(Owner);
			Point p = Owner.PointToScreen(new Point(0, 0));
			// Centered horizontally in WPF units and placed 150 units below the owner's top edge.
			Left = (p.X/dpi.X) + Owner.ActualWidth / 2 - (this.ActualWidth / 2);
			Top = (p.Y/dpi.Y) + 150;
		}
	}
}
