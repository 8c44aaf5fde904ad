/*
 * Describes the miscellaneous extension page with a fixed ID, a localized name and a toolbar icon.
 * It offers only an easy view, built once in the constructor, and returns null for both the expert
 * page and the sidebar. The page switcher is kept in a static field, so each new instance replaces
 * the one used by all instances.
 */
using DriveAssistant_2_1_0.util;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveAssistant_2_1_0.pages.extensions {
    class MiscPage : PageInterface {
        public static PageSwitchInterface pageSwitch;

        private MiscEasy easy;

        public MiscPage(PageSwitchInterface pageSwitch) {
            MiscPage.pageSwitch = pageSwitch;
            easy = new MiscEasy();
        }

        public string getID() { 
            return "PAGE_MISC";
        }

        public string getName() {
            return LocaleManager.getResourceString("PAGE_MISC");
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
