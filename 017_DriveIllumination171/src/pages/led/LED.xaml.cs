using System.Windows.Controls;
using System;
using DriveAssistant_2_0_1.pages;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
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
				function.DeleteClicked += OnDeleteClicked;
				panel.Children.Add(function);
			}
		}

		/// <summary>
		/// Clears the function of the configuration whose delete button was clicked.
		/// </summary>
		private void OnDeleteClicked(object sender, EventArgs e)
		{
			LEDFunction function = (LEDFunction)sender;
			DriveIlluminationDevice.getInstance().setConfigValue("mode" + function.LEDMode + ".led." + function.LEDNumber + ".config." + function.LEDConfig + ".function", LEDFunctionConfiguration.FUNCTION_DISABLED);
			function.updateValues();
		}
	}
}
