/*
 * Describes the Bluetooth page: a fixed ID, a localized name, a toolbar icon and an easy view;
 * expert view and sidebar are null. The page switcher from the constructor is kept for the easy
 * view and for OnServoChange.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_9_1.pages.bluetooth;
using DriveAssistant_1_9_1.util;

namespace DriveAssistant_1_9_1.pages.bluetooth
{
    public class BluetoothPage : PageInterface
    {
        private PageSwitchInterface pageSwitch;

        public BluetoothPage(PageSwitchInterface pageSwitch) {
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
            // Builds a new BluetoothEasy on every call; no instance is cached.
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

        public void OnServoChange(Object sender, EventArgs args)
        {
            // Sender and args are ignored; a fresh easy view is handed to the switcher.
            pageSwitch.switchTo(getEasyPage());
        }

    }
}
