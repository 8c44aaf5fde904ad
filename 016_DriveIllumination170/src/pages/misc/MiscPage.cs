/*
 * Registers the Misc page with the page switcher. It supplies a fixed ID, a localized name and a
 * toolbar icon. It builds a single MiscEasy view in the constructor and hands that same instance
 * back on every request. It offers no expert page and no sidebar, returning null for both.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using FenroNor.util;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.misc
{
    class MiscPage : PageInterface
    {
        /// <summary>
        /// Public and static, so each new MiscPage overwrites the value other code reads here.
        /// </summary>
        public static PageSwitchInterface pageSwitch;
        private MiscEasy easy;

        public MiscPage(PageSwitchInterface pageSwitch)
        {
            MiscPage.pageSwitch = pageSwitch;
            this.easy = new MiscEasy(pageSwitch);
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
            // A new BitmapImage is created on every call from a resource URI resolved relative to
            // this object.
            return new BitmapImage(UITool.getResourceURI(this, "res/toolbar/misc.png"));
        }

        public UserControl getEasyPage()
        {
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
    }
}
