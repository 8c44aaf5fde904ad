using System;
using System.Windows.Controls;
using DriveAssistant_2_0_1.pages;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_Dispatcher.util;

namespace DriveIllumination_1_7_1.pages.information
{
	/// <summary>
	/// The information page: the connected device and its firmware.
	/// </summary>
	public class InformationEasy : UserControl
	{
		private Label device = new Label();
		private Label software = new Label();

		public InformationEasy(PageSwitchInterface pageSwitch)
		{
			StackPanel panel = new StackPanel();
			panel.Children.Add(device);
			panel.Children.Add(software);
			Content = panel;
			DriveIlluminationDevice.getInstance().VersionInfoAvailable += OnVersionInfoAvailable;
		}

		private void OnVersionInfoAvailable(object sender, EventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				VersionMessage info = DriveIlluminationDevice.getInstance().versionInfo;
				if(info != null)
				{
					DriveIllumination_Dispatcher.communication.messages.BootloaderVersionMessage version = new DriveIllumination_Dispatcher.communication.messages.BootloaderVersionMessage(info.getBuffer());
					device.Content = VersionHelper.getDeviceNameString(version) + "  " + VersionHelper.getDeviceSerialStringDisplay(version);
					software.Content = VersionHelper.getSoftwareVersionString(version) + ",  " + VersionHelper.getSoftwareDateString(version);
				}
			}));
		}
	}
}
