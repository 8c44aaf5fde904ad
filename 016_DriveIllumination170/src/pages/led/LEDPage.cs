/*
 * Provides the LED page. A sidebar LEDSwitchPanel picks an index, and getEasyPage builds one LED
 * control per index on demand, caching it in a static 16-slot array. A change on the panel
 * switches the view to the control for the selected index. setMode stores the mode and empties the
 * cache so controls are rebuilt. It is also called with 1 whenever the device reports its system
 * configuration. The fields are static, so the latest constructed instance's panel and page switch
 * are shared by all.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using DriveIllumination_1_7_0.communication;
using DriveIllumination_1_7_0.util;

namespace DriveIllumination_1_7_0.pages.led
{
    public class LEDPage : PageInterface
    {
        public static int currentMode = 1;

        private static PageSwitchInterface pageSwitch;
        private static LEDSwitchPanel panel;
        private static LED[] easy;


        public LEDPage(PageSwitchInterface pageSwitch)
        {
            LEDPage.pageSwitch = pageSwitch;
            panel = new LEDSwitchPanel(pageSwitch);
            // The panel's selected index must lie in 0 to 15, or indexing this array throws
            // IndexOutOfRangeException.
            easy = new LED[16];
            panel.LEDChange += new EventHandler(OnServoChange);
            DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfigAvailable;
            
        }

        public string getID()
        {
            return "PAGE_LED";
        }

        public string getName()
        {
            return StringResource.getResourceString("PAGE_LED");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/leds.png");
        }

        public UserControl getEasyPage()
        {
            int curMode = panel.getSelected();
            // On the first request for index 3 this creates LED(3, pageSwitch); later requests
            // return that same control until setMode clears the cache.
            if (easy[curMode] == null)
            {
                easy[curMode] = new LED(curMode,pageSwitch);
            }
            return easy[curMode];
        }

        public UserControl getExpertPage()
        {
            return null;
        }

        public UserControl getSidebar()
        {
            return panel;
        }

        public static void setMode(int mode)
        {
            currentMode = mode;
            // Guards the call made before any LEDPage has been constructed, when the array does
            // not exist yet.
            if (easy != null)
            {
                for (int i = 0; i < easy.Length; i++)
                {
                    easy[i] = null;
                }
            }
        }

        public void OnServoChange(object sender, EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }

        private void OnSystemConfigAvailable(object sender, EventArgs e)
        {
            LEDPage.setMode(1);
        }
    }
}
