/*
 * Presents the receiver screen as a page. It returns a fixed ID, a localized name looked up under
 * that same key, and a toolbar icon from a shared image table. The easy-mode control is created
 * once in the constructor and reused. No expert page or sidebar is offered.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.receiver
{
    public class ReceiverPage : PageInterface
    {
        private ReceiverEasy easy;
        public static PageSwitchInterface pageSwitch;

        public ReceiverPage(PageSwitchInterface pageSwitch)
        {
            // Static, so each new page overwrites the switcher that every user of this field sees.
            ReceiverPage.pageSwitch = pageSwitch;
            easy = new ReceiverEasy(pageSwitch);
        }
        public string getID()
        {
            return "PAGE_RECEIVER";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_RECEIVER");
        }

        public ImageSource getImage()
        {
            // The explicit cast throws if the stored entry is not an ImageSource.
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_receiver"];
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
