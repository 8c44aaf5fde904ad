using System;
using System.Windows.Controls;
using System.Windows.Media;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.led
{
    /// <summary>
    /// Keeps one LED view per LED index and builds each one only when it is first shown.
    /// </summary>
    public class LEDPage : PageInterface
    {
        /// <summary>
        /// The profile number is 1-based, matching the panel's SelectedIndex + 1.
        /// </summary>
        public static int currentMode = 1;

        /// <summary>
        /// These fields are static, so constructing another LEDPage replaces the shared panel and
        /// cache.
        /// </summary>
        static PageSwitchInterface pageSwitch;
        static LEDSwitchPanel panel;
        static LED[] easy;

        public LEDPage(PageSwitchInterface pageSwitch)
        {
            LEDPage.pageSwitch = pageSwitch;
            panel = new LEDSwitchPanel(pageSwitch);
            // There are 16 slots, but the panel creates only 12 items, so only indices 0–11 are
            // filled.
            easy = new LED[16];

            panel.LEDChange += OnServoChange;

            DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfigAvailable;
        }

        /// <summary>
        /// ID of the page - must be fixed!
        /// </summary>
        public string getID()
        {
            return "PAGE_LED";
        }

        /// <summary>
        /// easy name which is displayed for the page, can be Numbering or a STR-String-Reference
        /// </summary>
        /// <returns></returns>
        public string getName()
        {
            return StringResource.getResourceString("PAGE_LED");
        }

        /// <summary>
        /// image displayed in page switch bar
        /// </summary>
        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbarImages["toolbar_led"];
        }

        /// <summary>
        /// Easy Mode UI - should look like the designs!
        /// </summary>
        public UserControl getEasyPage()
        {
            int led = panel.getSelected();
            if (easy[led] == null)
            {
                easy[led] = new LED(led, pageSwitch);
            }

            return easy[led];
        }

        /// <summary>
        /// Expert Mode UI - not available for this page
        /// </summary>
        public UserControl getExpertPage()
        {
            return null;
        }

        /// <summary>
        /// Sidebar, if needed, else null
        /// </summary>
        public UserControl getSidebar()
        {
            return panel;
        }


        /// <summary>
        /// Clearing the cache makes the next getEasyPage build a fresh view for the new mode. It
        /// does not change the page currently shown.
        /// </summary>
        public static void setMode(int mode)
        {
            currentMode = mode;
            if (easy != null)
            {
                for (int i = 0; i < easy.Length; i++)
                {
                    easy[i] = null;
                }
            }
        }


        public void OnServoChange(Object sender, EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }

        /// <summary>
        /// A system config that arrives drops the views built from the old values; the mode stays
        /// the profile the panel shows.
        /// </summary>
        private void OnSystemConfigAvailable(Object sender, EventArgs e)
        {
            setMode(currentMode);
        }
    }
}
