using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.pages.mode;
using DriveAssistant_2_0_1.util;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.phase
{
    /// <summary>
    /// Page for the mode adjustment section
    /// </summary>
    public class ModeSettingsPage : PageInterface
    {
        private PageSwitchInterface pageSwitch;

        private int mode;

        private ModeSettings easy;

        private ThrottleSettings easyThrottle;

        private SwitchPanel switchPanel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pageSwitch">Page switching</param>
        /// <param name="mode">Mode to apply on</param>
        public ModeSettingsPage(PageSwitchInterface pageSwitch, int mode)
        {
            this.pageSwitch = pageSwitch;
            this.mode = mode;

            // Both settings pages are created once and reused, so what they hold persists when the
            // side panel switches between them.
            easy = new ModeSettings(mode);
            easyThrottle = new ThrottleSettings(mode);
            switchPanel = new SwitchPanel();

            switchPanel.SelectionChange += onSelectionChange;
            switchPanel.ActivateMode += onActivateMode;
        }

        /// <summary>
        /// Identifier code of the page
        /// </summary>
        /// <returns>The identifier</returns>
        public string getID()
        {
            // The mode number keeps each mode's page ID distinct, and the same string is used as
            // the locale key for the title.
            return "PAGE_MODESETTINGS" + mode;
        }

        /// <summary>
        /// Title of the page
        /// </summary>
        /// <returns>The title</returns>
        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_MODESETTINGS" + mode);
        }

        /// <summary>
        /// Get the icon of the page
        /// </summary>
        /// <returns> The icon image</returns>
        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_mode" + (mode - 1)];
        }

        /// <summary>
        /// Get easy mode page
        /// </summary>
        /// <returns>Easymode page</returns>
        public UserControl getEasyPage()
        {
            // Only selection 1 shows the throttle settings; every other value falls back to the
            // general settings.
            if (switchPanel.getSelected() == 1)
            {
                // Throttle
                return easyThrottle;
            }

            return easy;
        }

        /// <summary>
        /// Get expert mode page
        /// </summary>
        /// <returns>Expertmode page</returns>
        public UserControl getExpertPage()
        {
            return null;
        }

        /// <summary>
        /// Get sidebar element
        /// </summary>
        /// <returns>Sidebar element or <c>null</c> if no sidebar required</returns>
        public UserControl getSidebar()
        {
            return switchPanel;
        }

        /// <summary>
        /// Handle selection change
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Arguments</param>
        public void onSelectionChange(object sender, EventArgs args)
        {
            // The selection is read again here, so the page shown always follows the side panel's
            // current choice.
            pageSwitch.switchTo(getEasyPage());
        }

        /// <summary>
        /// Handle activation of mode
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Arguments</param>
        public void onActivateMode(object sender, EventArgs args)
        {
            // Switch to the selected mode
            ModeSwitchMessage m = new ModeSwitchMessage();
            // The page's mode is shifted down by one for the device, as the icon path also does,
            // so mode 1 is sent as 0.
            m.mode = mode - 1;
            DriveAssistantDevice.getInstance().sendMessageAndReceive(ModeSwitchMessage.SET_MODE, m.getBuffer(), true, true);
        }
    }
}
