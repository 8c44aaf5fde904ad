/*
 * Registers the miscellaneous page with the page framework by supplying its ID, its localized name
 * and its toolbar icon. The page offers only an easy view, one MiscEasy built in the constructor
 * and returned on every request, and no expert page or sidebar.
 */
using System.Windows.Controls;
using DriveAssistant_1_7_1;
using DriveAssistant_1_7_1.util;
using System.Windows.Media;
using System.Windows;

namespace DriveAssistant_1_7_1.pages.misc
{
    class MiscPage : PageInterface
    {
        /// <summary>
        /// This field is static, so each new MiscPage replaces the switcher that every instance and
        /// any other reader of MiscPage.pageSwitch sees.
        /// </summary>
        public static PageSwitchInterface pageSwitch;
        MiscEasy easy;
        public MiscPage(PageSwitchInterface pageSwitch)
        {
            MiscPage.pageSwitch = pageSwitch;
            easy = new MiscEasy();
        }

        public string getID()
        {
            return "PAGE_MISC";
        }

        public string getName()
        {
            return StringResource.getResourceString("PAGE_MISC");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/misc.png");
        }

        public UserControl getEasyPage()
        {
            return easy;
        }

        public UserControl getExpertPage()
        {
            // Returns null because this page has no expert view.
            return null;
        }

        public UserControl getSidebar()
        {
            return null;
        }
    }
}
