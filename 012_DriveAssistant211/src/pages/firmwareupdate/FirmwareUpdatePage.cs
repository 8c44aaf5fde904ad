/*
 * Represents the firmware update entry in the page system: it supplies an id, a localized name and
 * a toolbar image. Its easy view is a single FirmwareUpdate control created on first request and
 * reused afterwards. There is no expert view and no sidebar.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_2_0_1.pages.firmwareupdate;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.firmwareupdate
{
    public class FirmwareUpdatePage : PageInterface
    {

        #region Globals

        /// <summary>
        /// Stays null until the first getEasyPage call, then holds the same instance for the page's
        /// lifetime, so the control's state survives switching away and back.
        /// </summary>
        private FirmwareUpdate easy = null;

        #endregion

        public FirmwareUpdatePage()
        {

        }

        #region PageInterface
        /**
         * <returns>id which is also used by the ressource name</returns>
         */
        public String getID()
        {
            return "PAGE_FIRMWAREUPDATE";
        }

        public String getName()
        {
            // Looks up the localized name using the id as the resource key.
            return LocaleManager.getResourceString(getID());
        }

        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_firmwareupdate"];
        }

        public UserControl getEasyPage()
        {
            // Lazy creation: only the first call constructs the control, and later calls return
            // the cached one.
            if (easy == null)
            {
                easy = new FirmwareUpdate();
            }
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
        #endregion
    }
}
