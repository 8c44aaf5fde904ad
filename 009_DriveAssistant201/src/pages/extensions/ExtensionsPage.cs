/*
 * Describes the additional-features page for the toolbar: a fixed ID, a localized name and an
 * icon. It offers only an easy view, built once in the constructor and reused on every request.
 */
using DriveAssistant_2_0_1.Properties;
using System.Windows.Controls;
using System.Windows.Media;

using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.extensions
{
    class ExtensionsPage : PageInterface
    {
        /// <summary>
        /// Static, so every instance shares it; each new construction replaces it.
        /// </summary>
        public static PageSwitchInterface pageSwitch;
        private ExtensionsEasy easy;

        public ExtensionsPage(PageSwitchInterface pageSwitch)
        {
            ExtensionsPage.pageSwitch = pageSwitch;
            easy = new ExtensionsEasy();
        }

        public string getID()
        {
            // The same key serves as the ID and as the resource name in getName.
            return "PAGE_ADDITIONAL";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_ADDITIONAL");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/extensions.png");
        }

        public UserControl getEasyPage()
        {
            return this.easy;
        }

        public UserControl getExpertPage()
        {
            // This page has no expert view or sidebar, so these return null.
            return null;
        }

        public UserControl getSidebar()
        {
            return null;
        }

    }
}
