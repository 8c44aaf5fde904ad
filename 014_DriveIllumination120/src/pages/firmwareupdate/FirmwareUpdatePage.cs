/*
 * Supplies the firmware update page to the page framework: a fixed ID, a name looked up under that
 * same key, a toolbar icon, and one lazily created easy page, while the expert page and sidebar
 * are both null.
 */
using DriveIllumination_1_7_1.util;
using FenroNor.util;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.firmwareupdate {
    public class FirmwareUpdatePage : PageInterface {
        private FirmwareUpdate easy;

        public FirmwareUpdatePage() { 
        }

        public string getID() {
            return "PAGE_FIRMWAREUPDATE";
        }

        public string getName() {
            return StringResource.getResourceString("PAGE_FIRMWAREUPDATE");
        }

        public ImageSource getImage() {
            return new BitmapImage(UITool.getResourceURI(this, "res/toolbar/firmwareupdate.png"));
        }

        public UserControl getEasyPage() {
            // The control is built on the first request and kept in the field, so every later call
            // returns the same instance.
            if (easy == null) {
                easy = new FirmwareUpdate();
            }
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
