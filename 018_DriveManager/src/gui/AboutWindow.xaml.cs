/*
 * Shows an about dialog. The constructor takes the major.minor build from the running assembly's
 * file version, lists each configured update server as a label and widens the window to fit the
 * longest one. The scale factor passes through Tag to the first Activated event, which applies it
 * once and clears it. Every activation centers the window over its owner and copies the owner's
 * title into the header and name labels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;

using FenroNor.util;

using OnlineUpdate;

namespace DriveManager.gui
{
	public partial class AboutWindow : Window
	{
		public AboutWindow(Dictionary<string, string> data, ResourceDictionary dict, string builddate, double scale)
		{
			this.InitializeComponent();
			
			// Insert code required on object creation below this point.
			this.Resources.MergedDictionaries.Add(dict);
			new NoBorderWindowMoveHandler(this, new UIElement[] { this.header, this.headerIcon });
			
			string[] version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.Split(new Char[] {'.'});
			string build = version[0]+"."+version[1];
			this.lblBuild.Content = build;
			// Tag holds the scale only until the first activation.
			this.Tag = scale;
			// Update configuration info data
			configOptions.Visibility = Visibility.Collapsed;

			try
			{
				// Both "app_dir" and "locale" must be in data. A missing key throws, the empty
				// catch swallows it, and the server section stays collapsed.
				UpdateManager manager = new UpdateManager(data["app_dir"], data["locale"]);
				if (manager.UpdateConfiguration.Loaded)
				{
					// The width starts from the window's current width, so the window can only
					// grow.
					int width = (int)this.Width;
					configOptions.Visibility = Visibility.Visible;
					foreach (OnlineUpdate.configuration.UpdateServer server in manager.UpdateConfiguration.UpdateServerList)
					{
						Label l = new Label();
						l.Foreground = Brushes.Black;
						l.FontSize = 14;
						l.Margin = new Thickness(30, -8, 0, 0);
						string content = server.URL;
						if (string.IsNullOrEmpty(content)) content = server.URL;
						// Trailing slashes are removed, then the group is appended. A URL ending
						// in "/" with group "beta" shows without the slash and is followed by " :
						// beta".
						content = content.TrimEnd(new char[]{'/'});
						if (!string.IsNullOrEmpty(server.Group)) content += " : "+server.Group;
						l.Content = content;
						int neededWidth = (int)UITool.measureString(content, l.FontFamily, l.FontStyle, l.FontWeight, l.FontStretch, l.FontSize).Width;
						if (neededWidth > width) width = neededWidth;
						configOptions.Children.Add(l);
					}
					// 60 is added for the label margin and border, even when no label beat the
					// starting width. For example, a widest label of 400 gives a width of 460.
					this.Width = 60 + width;
				}
			}
			catch { }
			this.KeyDown += new System.Windows.Input.KeyEventHandler(OnKeyDown);
		}
		
		private void OnOKClick(object sender, RoutedEventArgs e)
		{
			Close();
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
					// Pinning MinWidth and MaxWidth to the scaled width stops horizontal resizing.
					// With a scale of 1.5 and an ActualWidth of 400, the width becomes 600.
					this.MinWidth = this.MaxWidth = this.Width = this.ActualWidth * scale;
					this.Height = this.ActualHeight * scale;
					UpdateLayout();
				}
				catch (Exception)
				{
				}
				// Clearing Tag means later activations only recenter the window.
				this.Tag = null;
			}
			// center window
			Point dpi = UITool.getDisplayScaling(Owner);
			Point p = Owner.PointToScreen(new Point(0, 0));
			// The owner's screen origin is in device pixels, so it is divided by the display
			// scaling to get WPF units before centering.
			Left = (p.X/dpi.X) + Owner.ActualWidth / 2 - (this.ActualWidth / 2);
			Top = (p.Y/dpi.Y) + 150;
			this.header.Content = this.Owner.Title;
			lblName.Content = this.Owner.Title;
		}
		
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Escape) Close();
		}
	}
}
