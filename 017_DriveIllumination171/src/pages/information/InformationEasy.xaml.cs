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
	public partial class InformationEasy : UserControl
	{
		public InformationEasy(PageSwitchInterface pageSwitch)
		{
			InitializeComponent();
			rootExpander.expandClicked += (s, e) => pageSwitch.showExpert();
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
