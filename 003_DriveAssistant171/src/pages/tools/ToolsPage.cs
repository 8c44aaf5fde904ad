/*
 * Tools page entry that offers only an easy view, building a new ToolsEasy each time; it returns
 * null for expert view and sidebar.
 */
using DriveAssistant_1_7_1.util;
using System.Windows.Media;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.tools
{
    public class ToolsPage : PageInterface
    {
        
        private PageSwitchInterface pageSwitch;
        public ToolsPage(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
        }
        public string getID() {return "PAGE_TOOLS";}
        public string getName() { return StringResource.getResourceString("PAGE_TOOLS"); }
        public ImageSource getImage() { return UITool.getImageResource("res/toolbar/tools.png"); }
        /// <summary>
        /// Nothing is cached here, so each call gives a fresh control.
        /// </summary>
        public UserControl getEasyPage() { return new ToolsEasy(pageSwitch); }
        public UserControl getExpertPage() { return null; }
        public UserControl getSidebar() { return null; }
    }
}
