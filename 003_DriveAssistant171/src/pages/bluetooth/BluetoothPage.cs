/*
 * Describes the Bluetooth page: its ID doubles as the resource key for its display name, and each
 * request for the easy view builds a new BluetoothEasy, while the expert view and sidebar are
 * null.
 */
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_7_1.util;
using System;

namespace DriveAssistant_1_7_1.pages.bluetooth
{
	public class BluetoothPage : PageInterface
	{
		private PageSwitchInterface pageSwitch;

		public BluetoothPage(PageSwitchInterface pageSwitch)
		{
			this.pageSwitch = pageSwitch;
		}

		public System.String getID()
		{
			return "PAGE_BLUETOOTH";
		}

		public System.String getName()
		{
			return StringResource.getResourceString("PAGE_BLUETOOTH");
		}

		public ImageSource getImage()
		{
			return UITool.getImageResource("res/toolbar/bluetooth.png");
		}

		public UserControl getEasyPage()
		{
			BluetoothEasy bluetoothEasy = new BluetoothEasy(pageSwitch);
			return bluetoothEasy;
		}

		public UserControl getExpertPage()
		{
			return null;
		}

		public UserControl getSidebar()
		{
			return null;
		}

		/// <summary>
		/// Shows a freshly built easy view through the stored page switcher.
		/// </summary>
		public void OnServoChange(object sender, EventArgs args)
		{
			pageSwitch.switchTo(getEasyPage());
		}
	}
}
