/*
 * An information page that shows the connected device's name, version and serial number, together
 * with live status: mode, uptime, temperature, gain, RC inputs, a gyro diagram, error flags, drive
 * voltage and motor RPM. The constructor subscribes to three events on the device singleton. Each
 * handler queues its work through Dispatcher.BeginInvoke and reads the latest data from the
 * singleton rather than from the event arguments. The status handler rebuilds the error text only
 * when the error bits change, tracking them in lastErrormode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.util;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    ///  einfache Informationsseite
    /// </summary>
    public partial class InformationEasy : UserControl
    {
        /// <summary>
        /// komponentenübergreifendes Seitenwechselinterface
        /// </summary>
        private PageSwitchInterface pageSwitch;

        //diagram lines
        private DiagrammComponent.Line diagramSensorAileron  = new DiagrammComponent.Line();
        private DiagrammComponent.Line diagramSensorElevator = new DiagrammComponent.Line();
        private DiagrammComponent.Line diagramSensorRudder   = new DiagrammComponent.Line();

        /// <summary>
        /// konstruktor
        /// </summary>
        /// <param name="pageSwitch">das komponentenübergreifende Seitenwechselinterface</param>
        public InformationEasy(PageSwitchInterface pageSwitch)
        {
            this.InitializeComponent();            
            this.pageSwitch = pageSwitch;

            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

            // Each line gets its own color so the three traces can be told apart.
            diagramSensorAileron.color   = Colors.Red;
            diagramSensorAileron.visible = true;

            diagramSensorElevator.color   = Colors.Blue;
            diagramSensorElevator.visible = true;

            diagramSensorRudder.color   = Colors.Green;
            diagramSensorRudder.visible = true;

            // Adding the lines to lineList is what makes the diagram draw them.
            diagramm.lineList.Add(diagramSensorAileron);
            diagramm.lineList.Add(diagramSensorElevator);
            diagramm.lineList.Add(diagramSensorRudder);


            // These handlers only queue UI work, so the events may be raised from any thread.
            communication.DriveAssistantDevice.getInstance().VersionInfoAvailable += new EventHandler(OnVersionInfoAvailable);
            communication.DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);
            communication.DriveAssistantDevice.getInstance().DeviceInfoAvailable += new EventHandler(OnDeviceInfoAvailable);

            // Clicking the expander switches to the expert view through the shared page switch
            // interface.
            this.rootExpander.expandClicked += new EventHandler(OnExpertSwitch);
        }

        /// <summary>
        /// erweiterung der informationsansicht angefordert
        /// </summary>
        /// <param name="sender">der sender</param>
        /// <param name="e">die eventargs</param>
        private void OnExpertSwitch(object sender, EventArgs e)
        {
            this.pageSwitch.showExpert();
        }

		/// <summary>
		/// teach-in button pressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnTeachin_Click(object sender, RoutedEventArgs e)
		{
			// The command value 1 is sent as given.
			communication.messages.TeachinControlMessage msg = new communication.messages.TeachinControlMessage();
			msg.command = 1;

			// The message buffer goes out under the TEACHIN_SETSTATE identifier, with both boolean
			// flags set to true.
			communication.DriveAssistantDevice.getInstance().sendMessageAndReceive(communication.messages.TeachinControlMessage.TEACHIN_SETSTATE, msg.getBuffer(), true, true);
		}

        /// <summary>
        /// device info eingetroffen
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void OnDeviceInfoAvailable(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Device info is read when the queued action runs, so it reflects the newest data
                // at that moment.
                communication.messages.DeviceInfoMessage device = communication.DriveAssistantDevice.getInstance().deviceInfo;
                if (device != null)
                {
                    // A null or empty name hides the name row instead of showing a blank entry.
                    if (device.name != null && device.name != "")
                    {
                        this.devicename.Content = device.name;                        
                        this.devicename.ToolTip = FenroNor.util.UITool.createTooltip(device.description,"","",400);
                        this.devicenamelabel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.devicenamelabel.Visibility = Visibility.Collapsed;
                    }
                }
            }));
        }

        /// <summary>
        /// versioninformation available
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void OnVersionInfoAvailable(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                communication.messages.VersionMessage version = communication.DriveAssistantDevice.getInstance().versionInfo;
                if (version != null)
                {
                    // The device label joins the device name and the hardware version with a
                    // space.
                    this.device.Content = util.VersionHelper.getDeviceNameString(version) + " " + util.VersionHelper.getHardwareVersionString(version);

                    TextBlock blockSoftware = new TextBlock();
                    // The software version is bold and followed by a comma, while the date is
                    // plain text.
                    blockSoftware.Inlines.Add(new Bold(new Run(util.VersionHelper.getSoftwareVersionString(version) + ",   ")));
                    string date = util.VersionHelper.getSoftwareDateString(version);
                    // The date is cut at its first comma, so "abc,def" shows "abc". A comma at
                    // index 0 is left in place because the check requires an index greater than 0.
                    if (date.IndexOf(',') > 0) date = date.Substring(0, date.IndexOf(','));
                    blockSoftware.Inlines.Add(new Run(date));
                    this.software.Content = blockSoftware;

                    this.serial.Content = util.VersionHelper.getDeviceSerialStringDisplay(version);
                }
            }));
        }

        /// <summary>
        /// status data available
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                communication.messages.StatusMessage status = communication.DriveAssistantDevice.getInstance().statusData;
                communication.messages.Configuration systemConfig = communication.DriveAssistantDevice.getInstance().systemConfig;
                // The system config is required as well, because the motor RPM figure divides by
                // its pole count.
                if (status != null && systemConfig != null)
                {
                    // Any exception aborts the rest of this update silently, for example
                    // FindResource failing for an unknown mode key. The next status event then
                    // tries again.
                    try
                    {
                        // While teachin is 0 the teach-in button is offered. Otherwise the button
                        // is replaced by the gain display.
                        if (status.teachin == 0)
                        {
							this.btnTeachin.Visibility = Visibility.Visible;
                            this.gainLabel.Visibility  = Visibility.Collapsed;
                            this.gain.Visibility       = Visibility.Collapsed;
                        }
                        else
                        {
							this.btnTeachin.Visibility = Visibility.Collapsed;
                            this.gainLabel.Visibility  = Visibility.Visible;
                            this.gain.Visibility       = Visibility.Visible;                            
                        }
                        
                        // The resource key is built from the mode number, so mode 2 looks up
                        // "INFOEASY_MODE2".
                        this.gyromode.Content = this.FindResource("INFOEASY_MODE" + status.mode).ToString();
                        this.uptime.Content = this.calculate_uptime(status.uptime);
                        this.temperature.Content = status.temperature.ToString() + "°";
                        this.gain.Value = status.gain;
                        // The second argument passed to each RC input is the processed value
                        // doubled.
                        this.rcinputStear.setValue(status.rcin_stear_processed, status.rcin_stear_processed * 2);
                        this.rcinputThrottle.setValue(status.rcin_throttle, status.rcin_throttle_processed * 2);

                        // The same gyro sample is appended to all three lines on each status
                        // update.
                        this.diagramSensorAileron.data.Add(status.gyro);
                        this.diagramSensorElevator.data.Add(status.gyro);
                        this.diagramSensorRudder.data.Add(status.gyro);

                        // The lines are cropped after appending, and InvalidateVisual then forces
                        // a redraw with the new samples.
                        this.diagramm.cropLines();
                        this.diagramm.InvalidateVisual();
                        
                        // The error area is rebuilt only when the bits differ from the last
                        // rendered value.
                        if (status.errormode != this.lastErrormode)
                        {
                            string text = "";

                            // Green is used only when no bit at all is set, including bit 0x80.
                            error.Foreground = new SolidColorBrush(status.errormode == 0 ? Colors.Green : Colors.Red);

                            // Bit 0x80 only highlights the drive voltage and adds no text. So
                            // errormode 0x80 shows red text that still reads READY.
                            if ((status.errormode & 0x80) != 0)
                            {
                                drive_voltage.Foreground = Brushes.Red;
                                drive_voltage.FontWeight = FontWeights.Bold;
                            }
                            else
                            {
                                drive_voltage.Foreground = Brushes.Black;
                                drive_voltage.FontWeight = FontWeights.Normal;
                            }


                            // Each remaining bit appends one line, in the order 0x40, 0x01, 0x02,
                            // 0x04, 0x08, 0x10, 0x20. For example, 0x05 gives the brownout line
                            // followed by the I2C line.
                            if ((status.errormode & 0x40) != 0)
                            {
                                text = text + (string)this.FindResource("INFOEASY_STATE_NOCONFIG") + "\n";
                            }
                            if ((status.errormode & 0x01) != 0)
                            {
                                text = text + (string)this.FindResource("INFOEASY_STATE_BROWNOUT") + "\n";
                            }
                            if ((status.errormode & 0x02) != 0)
                            {
                                text = text + (string)this.FindResource("INFOEASY_STATE_WATCHDOG") + "\n";
                            }
                            if ((status.errormode & 0x04) != 0)
                            {
                                text = text + (string)this.FindResource("INFOEASY_STATE_I2C") + "\n";
                            }
                            if ((status.errormode & 0x08) != 0)
                            {

                                text = text + (string)this.FindResource("INFOEASY_STATE_GYROCALIB") + "\n";
                            }
                            if ((status.errormode & 0x10) != 0)
                            {
                                text = text + (string)this.FindResource("INFOEASY_STATE_RCCALIB") + "\n";
                            }
                            if ((status.errormode & 0x20) != 0)
                            {
                                text = text + (string)this.FindResource("INFOEASY_STATE_RCINPUT") + "\n";
                            }
                            // When no text-producing bit is set, the ready message is shown.
                            if (text=="")
                            {
                                text = (string)this.FindResource("INFOEASY_STATE_READY"); 
                            }
                            error.Content = text;
                            // Storing the rendered value means identical status updates skip this
                            // block.
                            lastErrormode = status.errormode;
                        }

                        // Visibility follows the valid flag, while the content depends only on the
                        // raw value.
                        this.drive_voltage_grid.Visibility = status.voltage_drive_valid != 0 ? Visibility.Visible : Visibility.Collapsed;
                        if (status.voltage_drive != 0)
                        {
                            // The voltage arrives in hundredths, so 1234 is shown as "12.34 V". A
                            // value of 0 shows "-".
                            this.drive_voltage.Content = (status.voltage_drive / 100.0).ToString("0.00")+ " V";
                        } else
                        {
                            this.drive_voltage.Content = "-";
                        }

                        this.motor_rpm_grid.Visibility = status.motor_rpm_valid != 0 ? Visibility.Visible : Visibility.Collapsed;
                        // The displayed RPM is the absolute reading divided by the configured pole
                        // count and multiplied by 60. For example, 100 with 2 poles gives 3000
                        // rpm. The processed value divided by 10 gives the percent, so 450 shows
                        // 45 %.
                        this.motor_rpm.Content = ((System.Math.Abs(status.motor_rpm)/(systemConfig.system.motor_rpm_poles)*60)).ToString() + " rpm (" + (status.motor_rpm_processed/10).ToString() + " %)";

                    }
                    catch (Exception) { };
                }
            }));     		
        }


        /// <summary>
        /// The initial value differs from any real error byte, which forces the first status update
        /// to render the error area.
        /// </summary>
        private int lastErrormode = 0xffffff;
        
        /// <summary>
        /// berechne die laufzeit
        /// </summary>
        /// <param name="uptime">die laufzeit des geräts</param>
        /// <returns>ein String mit der laufzeit</returns>
        private string calculate_uptime(long uptime)
        {
            string text = "";
            // Uptime is divided by 30 and cast to int, and the result is taken as whole seconds.
            // For example, 5400 becomes 180 seconds.
            TimeSpan span = new TimeSpan(0, 0, (int) (uptime / 30L));
            // Only the largest nonzero unit decides the format. For example, 180 seconds is shown
            // as "3:00" with the minutes label.
            if (span.Days > 0)
            {
                text = span.ToString(@"d\:hh\:mm\:ss")+" "+(string)this.FindResource("INFOEASY_TIME_DAYS");
            }
            else
            {
                if (span.Hours > 0)
                {
                    text = span.ToString(@"h\:mm\:ss") + " " + (string)this.FindResource("INFOEASY_TIME_HOURS");
                }
                else
                {
                    if (span.Minutes > 0)
                    {
                        text = span.ToString(@"m\:ss") + " " + (string)this.FindResource("INFOEASY_TIME_MINUTES");
                    }
                    else
                    {
                        text = span.ToString(@"ss") + " " + (string)this.FindResource("INFOEASY_TIME_SECONDS");
                        // The "ss" format always yields two digits, so a leading zero is dropped:
                        // 7 seconds shows "7" and 0 seconds shows "0".
                        if (text.StartsWith("0")) text = text.Substring(1);
                    }
                }
                
            }
            return text;
        }
    }
}
