using System;
using System.Windows.Controls;
using System.Windows.Media;
using DriveIllumination_1_7_1;
using DriveIllumination_1_7_1.util;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.information
{
    /// <summary>
    /// The easy and expert views are created once in the constructor and then reused on every
    /// request.
    /// </summary>
    public class InformationPage : PageInterface
    {
        /// <summary>
        /// This field is static, so it holds the switch given to the most recently constructed
        /// page.
        /// </summary>
        public static PageSwitchInterface pageSwitch;

        private InformationEasy easy;
        private InformationExpert expert;

        public InformationPage(PageSwitchInterface pageSwitch)
        {
            InformationPage.pageSwitch = pageSwitch;
            easy = new InformationEasy(pageSwitch);
            expert = new InformationExpert(pageSwitch);
        }

        /// <summary>
        /// ID of the page - must be fixed!
        /// </summary>
        /// <returns></returns>
        public string getID()
        {
            return "PAGE_INFO";
        }

        /// <summary>
        /// easy name which is displayed for the page, can be Numbering or a STR-String-Reference
        /// </summary>
        /// <returns></returns>
        public string getName()
        {
            return StringResource.getResourceString("PAGE_INFO");
        }

        /// <summary>
        /// image displayed in page switch bar
        /// </summary>
        /// <returns></returns>
        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbarImages["toolbar_info"];
        }

        /// <summary>
        /// Easy Mode UI - should look like the designs!
        /// </summary>
        /// <returns></returns>
        public UserControl getEasyPage()
        {
            return easy;
        }

        /// <summary>
        /// Expert Mode UI - if not available, show "not available view" (do not return null!)
        /// </summary>
        /// <returns></returns>
        public UserControl getExpertPage()
        {
            return expert;
        }

        /// <summary>
        /// Sidebar, if needed, else null
        /// </summary>
        /// <returns></returns>
        public UserControl getSidebar()
        {
            // This page has no sidebar.
            return null;
        }

    }
}
