/*
 * Servo page whose sidebar panel picks one of 16 servos. Each selection change asks the page
 * switcher to show the view for that index. The view is built on first use and then cached for
 * reuse, so the same instance comes back on later visits.
 */
using System;

using DriveAssistant_1_7_1.util;

using System.Windows.Media;
using System.Windows.Controls;

namespace DriveAssistant_1_7_1.pages.servo
{
    public class ServoPage : PageInterface
    {
        
        private PageSwitchInterface pageSwitch;
        private ServoSwitchPanel panel;
        /// <summary>
        /// One cached view per servo index, filled lazily; a selected index outside 0 to 15 would
        /// throw IndexOutOfRangeException.
        /// </summary>
        private Servo[] easy;
        public ServoPage(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;
            panel = new ServoSwitchPanel();
            easy = new Servo[16];
            panel.ServoChange += new EventHandler(OnServoChange);
        }
        public String getID() { return "PAGE_SERVO"; }
        public String getName() { return StringResource.getResourceString("PAGE_SERVO"); }
        public ImageSource getImage() { return UITool.getImageResource("res/toolbar/servo.png"); }
        public UserControl getEasyPage() {
            int index = panel.getSelected();
            // Only the first visit creates the view and loads its values; later calls return the
            // same instance without refreshing it.
            if (easy[index] == null)
            {
                easy[index] = new Servo(index, pageSwitch);
                easy[index].updateValues();
            }
            return easy[index];
        }
        public UserControl getExpertPage() { return null; }
        public UserControl getSidebar() { return panel; }

        public void OnServoChange(object sender, EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }
    }
}
