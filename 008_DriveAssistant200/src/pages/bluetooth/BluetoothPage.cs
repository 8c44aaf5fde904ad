/*
 * Describes the Bluetooth page to the page framework through PageInterface: its ID, a localized
 * name, a toolbar icon and an easy view. It has no expert view or sidebar. The page switcher given
 * to the constructor is shared with every easy view built here and is used to swap in a fresh view
 * when the servo changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using DriveAssistant_2_0_0.settings;
using DriveAssistant_2_0_0.util;

using Launcher;
using System.IO.Ports;
using DriveAssistant_2_0_0.device.protocol;
using DriveAssistant_2_0_0.uidatabinding.uiinput;
using DriveAssistant_2_0_0.smartserial;
using DriveAssistant_2_0_0.uidatabinding;
using DriveAssistant_2_0_0.uidatabinding.valuecheck;
using DriveAssistant_2_0_0.uidatabinding.fileloader;
using Microsoft.Win32;
using DriveAssistant_2_0_0.device.servo;
using DriveAssistant_2_0_0.uidatabinding.uistate;

using QueryPerformanceCounter;
using System.Windows.Threading;
using DriveAssistant_2_0_0.pages.bluetooth;
using DriveAssistant_2_0_0.splashscreen;
using DriveAssistant_2_0_0.workers.update;

namespace DriveAssistant_2_0_0.pages.bluetooth
{
    public class BluetoothPage : PageInterface
	{
        /// <summary>
        /// Kept only to be handed to each BluetoothEasy and to OnServoChange; it is not
        /// null-checked here.
        /// </summary>
        private PageSwitchInterface pageSwitch;

		public BluetoothPage(PageSwitchInterface pageSwitch)
		{
            this.pageSwitch = pageSwitch;
		}

        /// <summary>
        /// The same string is used as the locale resource key in getName.
        /// </summary>
        public string getID()
        {
            return "PAGE_BLUETOOTH";
        }

        public String getName()
        {
            return LocaleManager.getResourceString("PAGE_BLUETOOTH");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/bluetooth.png");
        }

        /// <summary>
        /// Builds a new BluetoothEasy on every call, so no view state survives between calls.
        /// </summary>
        public UserControl getEasyPage()
		{
            return new BluetoothEasy(pageSwitch);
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
		/// Ignores sender and args; any servo change rebuilds the easy view and tells the switcher
		/// to show it.
		/// </summary>
		public void OnServoChange(object sender, System.EventArgs args)
		{
            pageSwitch.switchTo(getEasyPage());
		}

	}
}
