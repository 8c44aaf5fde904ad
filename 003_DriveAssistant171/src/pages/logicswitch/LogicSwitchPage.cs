/*
 * Describes the logic switch page: the constructor builds one LogicSwitchEasy, and every
 * getEasyPage call returns that same instance; the expert view and sidebar are null.
 */
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_7_1.util;

namespace DriveAssistant_1_7_1.pages.logicswitch
{
	class LogicSwitchPage : PageInterface
	{
		/// <summary>
		/// Static, so each new LogicSwitchPage replaces the switcher shared by all readers of this
		/// field.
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
			return StringResource.getResourceString("PAGE_LOGICSWITCH");
		}
		
		public ImageSource getImage()
		{
			return UITool.getImageResource("res/toolbar/logicswitch.png");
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
