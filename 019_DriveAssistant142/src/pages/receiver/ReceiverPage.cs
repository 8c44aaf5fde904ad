/*
 * Supplies the receiver toolbar page, whose single view is a ReceiverEasy control built once in
 * the constructor. It has no expert view or sidebar.
 */
using System;
using System.Windows.Controls;
using DriveAssistant_1_4_2.util;
using System.Windows.Media;
using DriveAssistant_1_4_2.pages.mode;
using DriveAssistant_1_4_2.communication;

namespace DriveAssistant_1_4_2.pages.receiver {
    public class ReceiverPage : PageInterface {

        /// <summary>
        /// This field is static, so constructing another ReceiverPage replaces the switcher for
        /// every instance and for code reading ReceiverPage.pageSwitch.
        /// </summary>
        public static PageSwitchInterface pageSwitch;
		ReceiverEasy easy;

        public ReceiverPage(PageSwitchInterface pageSwitch) {
            ReceiverPage.pageSwitch = pageSwitch;
            easy = new ReceiverEasy();
        }

        public String getID() {
            return "PAGE_RECEIVER";
        }

        public String getName() {
            return StringResource.getResourceString("PAGE_RECEIVER");
        }

        public ImageSource getImage() {
            return UITool.getImageResource("res/toolbar/receiver.png");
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
