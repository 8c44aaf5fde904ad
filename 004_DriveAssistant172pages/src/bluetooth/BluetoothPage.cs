/*
 * Supplies the Bluetooth entry for the page switcher, which covers an ID, a localized name, a
 * toolbar icon and an easy view, with no expert view or sidebar. The page switcher passed in is
 * kept and handed to each easy view this page builds.
 */
using System;
using DriveAssistant_1_7_2.util;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_7_2.wrapper;
using DriveAssistant_1_7_2.communication;
using DriveAssistant_1_7_2.communication.messages;

namespace DriveAssistant_1_7_2.pages.bluetooth {
    public class BluetoothPage : PageInterface {
        private PageSwitchInterface pageSwitch;

        public BluetoothPage(PageSwitchInterface pageSwitch) {
            this.pageSwitch = pageSwitch;
        }

        public string getID() {
            return "PAGE_BLUETOOTH";
        }

        public string getName() {
            return StringResource.getResourceString("PAGE_BLUETOOTH");
        }

        public ImageSource getImage() {
            return UITool.getImageResource("res/toolbar/bluetooth.png");
        }

        /// <summary>
        /// A new BluetoothEasy is built on every call, so each caller gets its own control rather
        /// than a shared one.
        /// </summary>
        public UserControl getEasyPage() {
            BluetoothEasy easy = new BluetoothEasy(pageSwitch);
            return easy;
        }

        public UserControl getExpertPage()
        {
            return null;
        }

        public UserControl getSidebar() {
            return null;
        }
        /// <summary>
        /// Switches to a freshly built easy view instead of reusing one shown before.
        /// </summary>
        public void OnServoChange(object sender, EventArgs args) {
            pageSwitch.switchTo(getEasyPage());
        }
    }
}
