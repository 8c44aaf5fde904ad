/*
 * Supplies a toolbar page whose only view is a MiscEasy control, created once in the constructor
 * and returned on every request. It has no expert view or sidebar.
 */
using System;
using System.Windows.Controls;
using DriveAssistant_1_4_2.util;
using System.Windows.Media;
using DriveAssistant_1_4_2.pages.mode;
using DriveAssistant_1_4_2.communication;

namespace DriveAssistant_1_4_2.pages.misc {
    class MiscPage : PageInterface {

        /// <summary>
        /// This field is static, so each new MiscPage replaces the switcher shared by all instances
        /// and read through MiscPage.pageSwitch.
        /// </summary>
        public static PageSwitchInterface pageSwitch;
		MiscEasy easy;

        public MiscPage(PageSwitchInterface pageSwitch) {
            MiscPage.pageSwitch = pageSwitch;
            easy = new MiscEasy();
        }

        public String getID() {
            return "PAGE_MISC";
        }

        public String getName() {
            return StringResource.getResourceString("PAGE_MISC");
        }

        public ImageSource getImage() {
            return UITool.getImageResource("res/toolbar/misc.png");
        }

        public UserControl getEasyPage() {
			return easy;
        }

        public UserControl getExpertPage() {
            return null;
        }

        public UserControl getSidebar() {
            return null;
        }

    }
}
