/*
 * Supplies the miscellaneous-settings page to the page switcher in the same way: a fixed ID, a
 * localized name looked up under that key, the toolbar config image, and one MiscEasy control.
 */
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.util;
using FenroNor.component;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.misc
{
    /// <summary>
    /// A page for miscellaneous setting.
    /// </summary>
    class MiscPage : PageInterface
    {
        /// <summary>
        /// Static and reassigned by every constructor call, so the last MiscPage built sets the
        /// shared switcher.
        /// </summary>
        public static PageSwitchInterface pageSwitch;

        private MiscEasy easy;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pageSwitch"></param>
        public MiscPage(PageSwitchInterface pageSwitch)
        {
            MiscPage.pageSwitch = pageSwitch;
            // Built once; getEasyPage hands back this same instance.
            easy = new MiscEasy();
        }

        public string getID()
        {
            return "PAGE_MISC";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_MISC");
        }

        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_config"];
        }

        public System.Windows.Controls.UserControl getEasyPage()
        {
            return easy;
        }

        public System.Windows.Controls.UserControl getExpertPage()
        {
            return null;
        }

        public System.Windows.Controls.UserControl getSidebar()
        {
            // Null: no sidebar is provided.
            return null;
        }
    }
}
