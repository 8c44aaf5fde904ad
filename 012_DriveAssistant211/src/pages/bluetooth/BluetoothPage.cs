/*
 * Represents the Bluetooth entry in the page system: it supplies an id, a localized name and a
 * toolbar image, and builds a BluetoothEasy view wired to the page switcher. There is no expert
 * view and no sidebar. When OnServoChange fires, a new easy view is built and handed to the
 * switcher.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DriveAssistant_2_0_1.communication;
using System.Windows;
using DriveAssistant_2_0_1.pages.bluetooth;
using FenroNor.component;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.bluetooth
{
    public class BluetoothPage : PageInterface
    {
        #region Globals
        /// <summary>
        /// Used in two places: it is passed into every BluetoothEasy view, and OnServoChange uses
        /// it to swap the displayed view.
        /// </summary>
        private PageSwitchInterface pageSwitch;
        #endregion

        public BluetoothPage(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
        }

        #region PageInterface
        /**
         * <returns>id which is also used by the ressource name</returns>
         */
        public String getID()
        {
            return "PAGE_BLUETOOTH";
        }

        public String getName()
        {
            // The id doubles as the resource key, so changing getID also changes which localized
            // string is shown.
            return LocaleManager.getResourceString(getID());
        }
        
        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_bluetooth"];
        }

        public UserControl getEasyPage()
        {
            // Builds a new control on every call instead of caching one, so each switch starts
            // from fresh view state.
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
        #endregion

        #region Logic

        public void OnServoChange(object sender, EventArgs args) {
            // Replaces whatever the switcher shows with a newly built easy view, discarding the
            // old instance's state.
            pageSwitch.switchTo(getEasyPage());
        }
        #endregion
    }
}
