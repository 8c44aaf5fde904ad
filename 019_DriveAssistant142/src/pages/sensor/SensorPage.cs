/*
 * Page descriptor for the sensor view: its identifier, localized name and toolbar icon, plus one
 * Sensor control built in the constructor and returned on every call, with null for the expert
 * page and sidebar.
 */
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_4_2.util;

namespace DriveAssistant_1_4_2.pages.sensor
{
	public class SensorPage : PageInterface
	{
		private Sensor easy;

		public SensorPage()
		{
			this.easy = new Sensor();
		}

		public string getID()
		{
			return "PAGE_SENSOR";
		}

		public string getName()
		{
			return StringResource.getResourceString( "PAGE_SENSOR" );
		}

		public ImageSource getImage()
		{
			return UITool.getImageResource( "res/toolbar/sensor.png" );
		}

		public UserControl getEasyPage()
		{
			return this.easy;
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
