/*
 * Describes the Bluetooth page to the page framework with a fixed ID, a localized name and a
 * toolbar image; expert and sidebar requests return null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using DriveAssistant_2_0_2.util;

namespace DriveAssistant_2_0_2.pages.bluetooth {
	
	public class BluetoothPage : PageInterface {
		private PageSwitchInterface pageSwitch;

		public BluetoothPage(PageSwitchInterface pageSwitch) {
			this.pageSwitch = pageSwitch;
		}
		
		public string getID() {
			return "PAGE_BLUETOOTH";
		}
		
		public string getName() {
			return LocaleManager.getResourceString("PAGE_BLUETOOTH");
		}
		
		public ImageSource getImage() {
			return UITool.getImageResource("res/toolbar/bluetooth.png");
		}
		
		/// <summary>
		/// Builds a new BluetoothEasy on every call, so OnServoChange switches to a fresh instance
		/// instead of reusing an earlier one.
		/// </summary>
		public UserControl getEasyPage() {
			return new BluetoothEasy(pageSwitch);
		}
		
		public UserControl getExpertPage() {
			return null;
		}
		
		public UserControl getSidebar() {
			return null;
		}

		public void OnServoChange(object sender, EventArgs args) {
			pageSwitch.switchTo(getEasyPage());
		}
	}

}
