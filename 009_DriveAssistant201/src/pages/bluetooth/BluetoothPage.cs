/*
 * Describes the Bluetooth page to the page framework with a fixed ID, a localized name keyed by
 * that same ID, a toolbar icon, and an easy view built around the shared page switcher. It offers
 * no expert view or sidebar.
 */
using System;
using System.Windows.Controls;
using DriveAssistant_2_0_1.util;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.bluetooth
{
    public class BluetoothPage : PageInterface
    {
        private PageSwitchInterface pageSwitch;


        public BluetoothPage(PageSwitchInterface pageSwitch) : base()
        {
            this.pageSwitch = pageSwitch;
        }


        public String getID()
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
        /// Replaces the current view with a newly built easy page, because getEasyPage creates a
        /// fresh BluetoothEasy on every call.
        /// </summary>
        public void OnServoChange(object sender, System.EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }

    }
}
