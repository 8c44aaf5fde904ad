/*
 * Describes the firmware-update page: a fixed ID, a localized name, a toolbar icon and one lazily
 * created easy view; expert view and sidebar are null.
 */
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_9_1.util;

namespace DriveAssistant_1_9_1.pages.firmwareupdate
{
    public class FirmwareUpdatePage : PageInterface
    {
        /// <summary>
        /// Null until the first getEasyPage call, then reused.
        /// </summary>
        private FirmwareUpdate easy;

        public FirmwareUpdatePage() {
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
            // Created only on first request, so later calls return the same instance with its
            // state.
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
