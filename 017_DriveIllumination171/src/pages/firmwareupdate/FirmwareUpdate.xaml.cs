using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_Dispatcher.util;

namespace DriveIllumination_1_7_1.pages.firmwareupdate
{
	/// <summary>
	/// The firmware versions shipped in app_dir\driveillumination, newest first. Choosing one
	/// hands it to the dispatcher (launcher data "driveillumination_firmwareupdate") and restarts
	/// the device into its bootloader, where the dispatcher writes it.
	/// </summary>
	public partial class FirmwareUpdate : UserControl
	{
		private StackPanel firmwareList;

		public FirmwareUpdate()
		{
			InitializeComponent();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			firmwareList = rootExpander.getChild<StackPanel>("FIRMWARELIST");
			firmwareList.Children.Clear();
			string root = Path.Combine(DeviceInterface.launcher.getData()["app_dir"], "driveillumination");
			if(!Directory.Exists(root))
			{
				return;
			}
			List<string> directories = new List<string>(Directory.EnumerateDirectories(root));
			directories.Sort(new VersionHelper.DirectorySort());
			foreach(string directory in directories)
			{
				if(File.Exists(Path.Combine(directory, "firmware.info")))
				{
					FirmwareInfoFile info = new FirmwareInfoFile(Path.Combine(directory, "firmware.info"));
					Button item = new Button();
					item.Tag = Path.GetFileName(directory);
					item.Content = item.Tag + "  " + info.get("date", "---");
					item.ToolTip = info.get(DeviceInterface.launcher.getData()["locale"], "");
					item.Click += OnFirmwareUpdateClicked;
					firmwareList.Children.Add(item);
				}
			}
		}

		private void OnFirmwareUpdateClicked(object sender, RoutedEventArgs e)
		{
			DeviceInterface.launcher.setData("driveillumination_firmwareupdate", (string)((Button)sender).Tag);
			DriveIlluminationDevice.getInstance().sendMessage(DeviceModeMessage.START_BOOTLOADER, null);
			DriveIlluminationDevice.getInstance().close();
		}
	}
}
