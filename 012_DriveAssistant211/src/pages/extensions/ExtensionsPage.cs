/*
 * Supplies the additional-settings page to the page switcher: a fixed ID, a localized name looked
 * up under that same key, a toolbar image, and one ExtensionsEasy control built in the
 * constructor, with no expert view or sidebar.
 */
using DriveAssistant_2_0_1.util;
using System.Windows.Media;
using FenroNor.component;
using DriveAssistant_2_0_1.communication;

namespace DriveAssistant_2_0_1.pages.extensions
{
    /// <summary>
    /// A page for the exensions setting.
    /// </summary>
    class ExtensionsPage : PageInterface
    {
        /// <summary>
        /// Static, so each ExtensionsPage constructed overwrites the switcher shared by all
        /// instances.
        /// </summary>
        public static PageSwitchInterface pageSwitch;

        private ExtensionsEasy easy;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pageSwitch"></param>
        public ExtensionsPage(PageSwitchInterface pageSwitch)
        {
            ExtensionsPage.pageSwitch = pageSwitch;

            // Created once here, so getEasyPage returns this same control on every call.
            easy = new ExtensionsEasy();
        }

        public string getID()
        {
            return "PAGE_ADDITIONAL";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_ADDITIONAL");
        }

        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_extensions"];
        }

        public System.Windows.Controls.UserControl getEasyPage()
        {
            return easy;
        }

        public System.Windows.Controls.UserControl getExpertPage()
        {
            // Null: no expert view is provided.
            return null;
        }

        public System.Windows.Controls.UserControl getSidebar()
        {
            return null;
        }
    }
}
