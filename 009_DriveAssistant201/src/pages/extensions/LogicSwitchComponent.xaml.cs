/*
 * A control for one logic switch, whose zero-based index (LogicSwitchNr) fills in the labels and
 * device configuration names of its child inputs. While the control is loaded it sets the shared
 * static DeviceInterface.rcInputEnabled flag to true, and it clears the flag on unload. Every
 * change of the function input re-evaluates whether the RC channel selector is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenroNor.component.data;
using DriveAssistant_2_0_1.pages.receiver;

namespace DriveAssistant_2_0_1.pages.extensions
{
	/// <summary>
	/// Interaction logic for LogicSwitchComponent.xaml
	/// </summary>
	public partial class LogicSwitchComponent : UserControl
	{
		public LogicSwitchComponent()
		{
			this.InitializeComponent();
			this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

			// The subscription is made in the constructor, so the selector's visibility follows
			// every later function change.
			function.ValueChange += new EventHandler(this.OnFunctionChange);

			this.Loaded		+= new RoutedEventHandler(this.OnLoaded);
			this.Unloaded	+= new RoutedEventHandler(this.OnUnloaded);
		}

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DeviceInterface.rcInputEnabled = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The flag is static, so unloading any one of these controls clears it for all of
            // them.
            DeviceInterface.rcInputEnabled = false;
        }

		private void OnFunctionChange(object sender, EventArgs e)
		{
			// The selector is visible only for function values 30 through 34 inclusive. For
			// example, 34 shows it, and 35 or 29 collapses it.
			this.rcchannel.Visibility =
                this.function.getValue() >= 30 && this.function.getValue() <= 34 ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// This property is write-only, and each set rewrites all five names. For example, value 0
		/// gives "system.logicswitch.0.activation" and "system.logicswitch.0.rcchannel", while the
		/// visible labels end in " 1".
		/// </summary>
		public int LogicSwitchNr
		{
			set
			{
                this.name.InputName             =  this.FindResource("LOGICSWITCH_SWITCH_ACTIVATE").ToString() + " " + (value + 1);
                this.name.TextResourceID        = value;
                this.function.InputName         =  this.FindResource("LOGICSWITCH_SWITCH_NAME").ToString() + " " + (value + 1);
                this.function.CommunicationName = "system.logicswitch." + value + ".activation";
				this.rcchannel.FunctionName     =  this.FindResource("LOGICSWITCH_SWITCH_CHANNEL").ToString() + " " + (value + 1);
				this.rcchannel.CommunicationName = "system.logicswitch." + value + ".rcchannel";
			}
		}
	}
}
