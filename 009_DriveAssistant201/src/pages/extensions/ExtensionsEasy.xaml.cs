/*
 * A user control with two handlers that copy the device's current motor RPM reading into a system
 * configuration entry, one for forward and one for the "maxreward" entry, and then raise the
 * device's system-config notification. Both handlers act only when status data exists and its RPM
 * valid flag is nonzero. Otherwise the click does nothing.
 */
using DriveAssistant_2_0_1.component.data;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.component;

namespace DriveAssistant_2_0_1.pages.extensions
{
	/// <summary>
	/// Interaction logic for ExtensionsEasy.xaml
	/// </summary>
	public partial class ExtensionsEasy : UserControl
	{
		public ExtensionsEasy()
		{
			this.InitializeComponent();
			// Merging the shared device dictionary lets the XAML resolve resources defined there.
			this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

			this.Loaded += new RoutedEventHandler(this.OnLoaded);			
		}


		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The handler detaches itself on its first run, so later Loaded events do not call it
			// again.
			this.Loaded -= new RoutedEventHandler(this.OnLoaded);
		}

        private void OnSetMotorRPMMaxForward(object sender, RoutedEventArgs e)
        {
            // A missing status message or a zero valid flag means there is no usable RPM reading
            // to store.
            if (communication.DriveAssistantDevice.getInstance().statusData != null && communication.DriveAssistantDevice.getInstance().statusData.motor_rpm_valid!=0)
            {
                communication.DriveAssistantDevice.getInstance().setConfigValue("system.motor_rpm_maxforward", communication.DriveAssistantDevice.getInstance().statusData.motor_rpm);
                // The notification is raised only after the value has been written.
                communication.DriveAssistantDevice.getInstance().fireSystemConfigAvailable();
            }
        }
        private void OnSetMotorRPMMaxReward(object sender, RoutedEventArgs e)
        {
            if (communication.DriveAssistantDevice.getInstance().statusData != null && communication.DriveAssistantDevice.getInstance().statusData.motor_rpm_valid != 0)
            {
                communication.DriveAssistantDevice.getInstance().setConfigValue("system.motor_rpm_maxreward", communication.DriveAssistantDevice.getInstance().statusData.motor_rpm);
                communication.DriveAssistantDevice.getInstance().fireSystemConfigAvailable();
            }
        }
	}
}
