/*
 * Registers the logic-switch page with the page switcher, supplying an ID, a localized name and a
 * toolbar image from a shared image table. Its single easy view is created once in the constructor
 * and returned on every request. No expert view or sidebar is offered.
 */
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;
using FenroNor.component;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.logicswitch
{
    class LogicSwitchPage : PageInterface
    {
        /// <summary>
        /// This field is static, so the switcher from the most recently constructed instance is
        /// reachable without a reference to any page.
        /// </summary>
        public static PageSwitchInterface pageSwitch;
        private LogicSwitchEasy easy;
        public LogicSwitchPage(PageSwitchInterface pageSwitch)
        {
            LogicSwitchPage.pageSwitch = pageSwitch;
            easy = new LogicSwitchEasy();
        }

        public string getID()
        {
            return "PAGE_LOGICSWITCH";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_LOGICSWITCH");
        }

        public ImageSource getImage()
        {
            // The cast requires the entry under this key to be an ImageSource.
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_logicswitch"];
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
