/*
 * Page descriptor for the tools view. Unlike the sensor and servo pages, getEasyPage builds a new
 * ToolsEasy control, handing it the page switcher, on every call. Its expert page and sidebar are
 * both null.
 */
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_4_2.util;

namespace DriveAssistant_1_4_2.pages.tools
{
	public class ToolsPage : PageInterface
	{
		private PageSwitchInterface pageSwitch;

		public ToolsPage( PageSwitchInterface pageSwitch )
		{
			this.pageSwitch = pageSwitch;
		}

		public string getID()
		{
			return "PAGE_TOOLS";
		}

		public string getName()
		{
			return StringResource.getResourceString( "PAGE_TOOLS" );
		}

		public ImageSource getImage()
		{
			return UITool.getImageResource( "res/toolbar/tools.png" );
		}

		public UserControl getEasyPage()
		{
			return new ToolsEasy( pageSwitch );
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
