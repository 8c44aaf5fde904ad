/*
 * Describes the firmware-update page to the page framework: fixed ID, localized name, toolbar
 * icon, and a single easy view, with no expert view or sidebar.
 */
using System.Windows.Media;
using System.Windows.Controls;
using DriveAssistant_1_9_0.util;

namespace DriveAssistant_1_9_0.pages.firmwareupdate
{
    public class FirmwareUpdatePage : PageInterface
    {
        private FirmwareUpdate easy;

        public FirmwareUpdatePage()
        {
        }

        public string getID()
        {
            return "PAGE_FIRMWAREUPDATE";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_FIRMWAREUPDATE");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/firmwareupdate.png");
        }

        public UserControl getEasyPage()
        {
            // Created lazily on the first call, then the same FirmwareUpdate instance is returned
            // every time, so its state carries over between visits.
            if (easy == null)
            {
                easy = new FirmwareUpdate();
            }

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
