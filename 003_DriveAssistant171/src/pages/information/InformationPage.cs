/*
 * Exposes the information section to the page switcher. It builds the easy and expert views once
 * in the constructor and returns the same instances on every call. It supplies a localized name
 * and a toolbar image, and has no sidebar.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages.information
{
	public class InformationPage : PageInterface
	{
		public static PageSwitchInterface pageSwitch;
		private InformationEasy easy;
		private InformationExpert expert;

		public InformationPage(PageSwitchInterface pageSwitch)
		{
			// The field is static, so every instance shares it and the most recently constructed
			// page's switcher wins.
			InformationPage.pageSwitch = pageSwitch;
			easy = new InformationEasy(pageSwitch);
			expert = new InformationExpert(pageSwitch);
		}

		public string getID()
		{
			return "PAGE_INFO";
		}

		public string getName()
		{
			return LocaleManager.getResourceString("PAGE_INFO");
		}

		public ImageSource getImage()
		{
			return (ImageSource)DeviceInterface.toolbar_images["toolbar_info"];
		}

		public UserControl getEasyPage()
		{
			return easy;
		}

		public UserControl getExpertPage()
		{
			return expert;
		}

		public UserControl getSidebar()
		{
			// Null means this page has no sidebar.
			return null;
		}
	}
}
