/*
 * Describes the firmware update page with a fixed ID, a localized name and a toolbar image; expert
 * and sidebar requests return null.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using DriveAssistant_2_0_2.util;

namespace DriveAssistant_2_0_2.pages.firmwareupdate {
	
	public class FirmwareUpdatePage : PageInterface {

        private FirmwareUpdate easy;

		public FirmwareUpdatePage() {
		}

		public string getID() {
			return "PAGE_FIRMWAREUPDATE";
		}

		public string getName() {
			return LocaleManager.getResourceString("PAGE_FIRMWAREUPDATE");
		}

		public ImageSource getImage() {
			return UITool.getImageResource("res/toolbar/firmwareupdate.png");
		}

		/// <summary>
		/// Creates the FirmwareUpdate control on the first request and returns that same instance
		/// afterwards, so its state is kept between requests.
		/// </summary>
		public UserControl getEasyPage() {
			if(easy == null) {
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
