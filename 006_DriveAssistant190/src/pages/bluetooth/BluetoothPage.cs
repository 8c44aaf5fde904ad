/*
 * Describes the Bluetooth page to the page framework: a fixed ID, a display name localized under
 * that same key, a toolbar icon, and an easy view; it offers no expert view or sidebar. The stored
 * page switcher is handed to each easy view and also used by OnServoChange to navigate.
 */
using DriveAssistant_1_9_0.util;
using System;
using System.Windows.Media;
using System.Windows.Controls;

namespace DriveAssistant_1_9_0.pages.bluetooth
{
    public class BluetoothPage : PageInterface
    {
        private PageSwitchInterface pageSwitch;
        
        public BluetoothPage(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
        }

        public string getID()
        {
            return "PAGE_BLUETOOTH";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_BLUETOOTH");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/bluetooth.png");
        }

        public UserControl getEasyPage()
        {
            // A new BluetoothEasy is built on every call, so callers never share an instance.
            BluetoothEasy easy = new BluetoothEasy(pageSwitch);


            return easy;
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
        /// Builds a fresh easy view through getEasyPage and passes it to pageSwitch.switchTo.
        /// </summary>
        public void OnServoChange(object sender, EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }
    }
}
