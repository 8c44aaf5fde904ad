/*
 * Supplies the settings page for one numbered mode, with a SwitchPanel sidebar that chooses
 * between a ModeSettings view and a ThrottleSettings view. When the panel's selection changes, the
 * page asks its switcher to show the matching view. When the panel raises ActivateMode, the page
 * sends a mode-switch message to the device. The mode number also selects the page ID, the
 * resource name and the toolbar icon.
 */
using System;
using System.Windows.Controls;
using DriveAssistant_1_4_2.util;
using System.Windows.Media;
using DriveAssistant_1_4_2.pages.mode;
using DriveAssistant_1_4_2.communication.messages;
using System.Windows;
using DriveAssistant_1_4_2.communication;

namespace DriveAssistant_1_4_2.pages.phase {
    public class ModeSettingsPage : PageInterface {

        PageSwitchInterface pageSwitch;
        /// <summary>
        /// The ID and name use this number directly, but the icon path and the device message use
        /// mode - 1. So mode 1 gives mode0.png and sends mode 0.
        /// </summary>
        int mode;
        ModeSettings easy;
        ThrottleSettings easyThrottle;
        SwitchPanel switchPanel;

        public ModeSettingsPage(PageSwitchInterface pageSwitch, int mode) {
            this.pageSwitch = pageSwitch;
            this.mode = mode;
            easy = new ModeSettings(mode);
            easyThrottle = new ThrottleSettings(mode);
            switchPanel = new SwitchPanel();
            switchPanel.SelectionChange += new EventHandler(onSelectionChange);
            switchPanel.ActivateMode += new EventHandler(onActivateMode);
        }

        public String getID() {
            return "PAGE_MODESETTINGS" + mode;
        }

        public String getName() {
            return StringResource.getResourceString("PAGE_MODESETTINGS" + mode);
        }

        public ImageSource getImage() {
            return UITool.getImageResource("res/toolbar/mode" + (mode - 1) + ".png");
        }

        public UserControl getEasyPage() {
            // Selection 1 gives the throttle view, and any other value gives the general mode
            // settings.
            return switchPanel.getSelected() == 1 ? (UserControl)easyThrottle : (UserControl)easy;
        }

        public UserControl getExpertPage() {
            return null;
        }

        public UserControl getSidebar() {
            return switchPanel;
        }

        public void onSelectionChange(Object sender, EventArgs args) {
            pageSwitch.switchTo(getEasyPage());
        }

        public void onActivateMode(Object sender, EventArgs args) {
            ModeSwitchMessage msg = new ModeSwitchMessage();
                msg.mode = mode - 1;                    

                // The reply from sendMessageAndReceive is not used.
                DriveAssistantDevice.getInstance().sendMessageAndReceive(ModeSwitchMessage.SET_MODE, msg.getBuffer());
        }

    }
}
