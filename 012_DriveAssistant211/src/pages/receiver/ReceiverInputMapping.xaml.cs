/*
 * A row that pairs a function label with a channel selector. The FunctionName dependency property
 * drives the label, the selector's tooltip and its ChannelName. Once CommunicationName is set to a
 * non-empty value, each selection change is written to the device configuration under that name.
 * Configuration-available and configuration-changed events then read the stored value back into
 * the selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.util;
using FenroNor.component;
using FenroNor.util;

namespace DriveAssistant_2_0_1.pages.receiver
{
	public partial class ReceiverInputMapping : UserControl
	{
		/// <summary>
		/// The configuration key for the selected index; while it is null or empty, nothing is
		/// written and no device events are subscribed.
		/// </summary>
		private String communicationName;

        /// <summary>
        /// Defaults to "def"; the change callback forwards each new value into the FunctionName
        /// setter, so values set in XAML update the child controls.
        /// </summary>
        public static readonly DependencyProperty FunctionNameProperty =
        DependencyProperty.RegisterAttached("FunctionName", typeof(string), typeof(ReceiverInputMapping), new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnFunctionNameChanged)));

		public ReceiverInputMapping()
		{
			this.InitializeComponent();

            // The dictionary is merged only when present; the tooltip lookup in the FunctionName
            // setter needs a dictionary that defines RECEIVER_SELECTION_TOOLTIP.
            if (DeviceInterface.dict != null)
            {
                Resources.MergedDictionaries.Add(DeviceInterface.dict);
            }
			functionSelection.SelectionChanged += OnSelectionChanged;
		}

		public void OnSelectionChanged(Object sender, EventArgs args)
		{
			if (communicationName != null && !communicationName.Equals(""))
			{
				// Stores the selector's index as the configuration value for this row's key.
				DriveAssistantDevice.getInstance().setConfigValue(communicationName, functionSelection.SelectedIndex);
			}
		}

        public string FunctionName
        {
            get { return functionName.Content.ToString(); }
            set { 
				functionName.Content = value;
				functionSelection.ToolTip = UITool.createTooltip((string)FindResource("RECEIVER_SELECTION_TOOLTIP") + " " + value, "", "", 220);
				functionSelection.ChannelName = value;
			}
        }

        private static void OnFunctionNameChanged(DependencyObject source,
           DependencyPropertyChangedEventArgs e)
        {
            ((ReceiverInputMapping)source).FunctionName = (string)e.NewValue;
        }

        public int FunctionChannel
        {
            get { return functionSelection.SelectedIndex; }
            set { functionSelection.SelectedIndex = value; }
        }

		public String CommunicationName
		{
			get { return communicationName; }
			set {
				communicationName = value;
				if (communicationName != null && !communicationName.Equals("")) {
					// Both events use the same handler, so the row refreshes from configuration on
					// initial availability and on every later change.
					DriveAssistantDevice.getInstance().SystemConfigAvailable += OnSystemConfiguration;
					DriveAssistantDevice.getInstance().SystemConfigChanged += OnSystemConfiguration;
				}
			}
		}

		private void OnSystemConfiguration(Object sender, EventArgs e)
		{
			updateValues();
		}

		public void updateValues()
		{
            // Applied on this control's dispatcher because it changes the selector's state.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                long? value = DriveAssistantDevice.getInstance().getConfigValue(CommunicationName);
				// If the configuration has no value for the key, the current selection is left
				// unchanged.
				if (value.HasValue)
				{
					functionSelection.SelectedIndex = (int)value.Value;
				}
            }));
		}
	}
}
