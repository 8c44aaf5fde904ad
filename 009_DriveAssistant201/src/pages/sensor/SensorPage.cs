/*
 * Registers the sensor screen as a page. A single Sensor control is created up front and returned
 * as the easy view on every call, and the page offers no expert view or sidebar. Its title comes
 * from the application resource dictionary and its icon from the toolbar image table.
 */
using System.Windows.Media;
using System.Windows.Controls;
using DriveAssistant_2_0_1.util;
using System.Windows;

namespace DriveAssistant_2_0_1.pages.sensor
{
    public class SensorPage : PageInterface
    {
        private Sensor easy;

        public SensorPage()
        {
            easy = new Sensor();
        }
        
        public string getID()
        {
            return "PAGE_SENSOR";
        }

        public string getName()
        {
            return LocaleManager.getResourceString("PAGE_SENSOR");
        }

        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbar_images["toolbar_sensor"];
        }


        public UserControl getEasyPage()
        {
            return easy;
        }

        public UserControl getExpertPage()
        {
            // Returns null because this page has no expert view.
            return null;
        }

        public UserControl getSidebar()
        {
            return null;
        }
    }
}
