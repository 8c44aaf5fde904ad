/*
 * Provides the servo screen, with a ServoSwitchPanel sidebar that selects a servo index. For each
 * index, a Servo control is built on first request and cached in a 16-slot array. When the panel
 * raises ServoChange, the page fetches the control for the newly selected index and hands it to
 * the page switcher. The same PageSwitchInterface passed to the constructor is also given to each
 * Servo control it creates.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using DriveAssistant_2_0_1.util;
using System.Windows;

namespace DriveAssistant_2_0_1.pages.servo
{
    public class ServoPage : PageInterface
    {
        private ServoSwitchPanel panel;
        private Servo[] easy;

        PageSwitchInterface pageSwitch;

        public ServoPage(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;

            panel = new ServoSwitchPanel();
            // Sixteen slots, so getSelected must return 0 to 15 or getEasyPage throws
            // IndexOutOfRangeException.
            easy = new Servo[16];

            panel.ServoChange += OnServoChange;
        }

        public string getID()
        {
            return "PAGE_SERVO";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_SERVO");
        }

        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_servo"];
        }

        public UserControl getEasyPage()
        {
            int current = panel.getSelected();
            if (easy[current] == null)
            {
                easy[current] = new Servo(current, pageSwitch);
                // updateValues runs only when the control is first created, and a cached control
                // is returned as it is on later selections.
                easy[current].updateValues();
            }
            return easy[current];
        }

        public UserControl getExpertPage()
        {
            return null;
        }

        public UserControl getSidebar()
        {
            return panel;
        }

        #region events

        public void OnServoChange(object sender, EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }

        #endregion
    }
}
