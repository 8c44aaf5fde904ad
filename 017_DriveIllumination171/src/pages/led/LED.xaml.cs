using System.Windows.Controls;
using DriveAssistant_2_0_1.pages;
using DriveIllumination_1_7_1.util;

namespace DriveIllumination_1_7_1.pages.led
{
	/// <summary>
	/// The page of one LED in the mode being edited (LEDPage.currentMode): its four function
	/// configurations.
	/// </summary>
	public partial class LED : UserControl
	{
		public LED(int led, PageSwitchInterface pageSwitch)
		{
			InitializeComponent();
			for(int config = 0; config < 4; config++)
			{
				LEDFunction function = new LEDFunction();
				function.LEDMode = LEDPage.currentMode;
				function.LEDNumber = led;
				function.LEDConfig = config;
				function.Title = StringResource.getString("CONFIG_LED_" + led) + " " + (config + 1);
				panel.Children.Add(function);
			}
		}
	}
}
