/*
 * Presents the sensor screen as a page. The name comes from the string resources under the ID key,
 * and the icon comes from a resource path. It offers only an easy-mode view.
 */
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using DriveAssistant_1_7_1.util;

namespace DriveAssistant_1_7_1.pages.sensor
{
    public class SensorPage : PageInterface
    {
        private Sensor easy;

        public SensorPage()
        {
            // Built here, so every getEasyPage call returns this same control.
            easy = new Sensor();
        }

        public string getID()
        {
            return "PAGE_SENSOR";
        }

        public string getName()
        {
            return StringResource.getResourceString("PAGE_SENSOR");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/sensor.png");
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
