/*
 * A row that ties one named device configuration entry to a channel picker. FunctionName sets the
 * label, the tooltip and the picker's name, and CommunicationName holds the config key. Once a key
 * is set, config available and config changed events pull the stored value into the picker, and
 * picks made by the user are written back with setConfigValue. Neither direction does anything
 * until CommunicationName is non-empty.
 */
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using Launcher;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.receiver
{
    /// <summary>
    /// Interaction logic for ReceiverInputMapping.xaml
    /// </summary>
    public partial class ReceiverInputMapping : UserControl
    {
        private String communicationName;


        /// <summary>
        /// Registered as an attached property with the default "def"; any change is passed through
        /// OnFunctionNameChanged to the FunctionName setter, so a value set in XAML updates the
        /// label, tooltip and picker.
        /// </summary>
        public static readonly DependencyProperty FunctionNameProperty =
       DependencyProperty.RegisterAttached(
       "FunctionName",
       typeof(String),
       typeof(ReceiverInputMapping),
       new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnFunctionNameChanged)));

        public ReceiverInputMapping()
        {
            InitializeComponent();
            // The shared dictionary is merged only when it exists; a null dictionary is skipped.
            if(DeviceInterface.dict != null)
                this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            functionSelection.SelectionChanged += new EventHandler(OnSelectionChanged);
        }


        public void OnSelectionChanged(Object sender, EventArgs args)
        {
            // With no key there is nothing to write to, so the pick is ignored.
            if(communicationName != null && communicationName != "")
                DriveAssistantDevice.getInstance().setConfigValue(communicationName, functionSelection.SelectedIndex);
        }

        public string FunctionName
        {
            get
            {
                return functionName.Content.ToString();
            }
            set
            {
                functionName.Content = value;
                // Tooltip text is the RECEIVER_SELECTION_TOOLTIP resource, a space, then the name;
                // FindResource throws if that resource key cannot be found.
                this.functionSelection.ToolTip = DriveAssistant_2_0_1.util.UITool.createTooltip((string)this.FindResource("RECEIVER_SELECTION_TOOLTIP") + " " + value, "", "", 220);

                // The picker passes this name to the channel window it opens.
                functionSelection.ChannelName = value;
            }
        }

        private static void OnFunctionNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((ReceiverInputMapping)source).FunctionName = (string)e.NewValue;
        }

        public int FunctionChannel
        {
            get
            {
                return functionSelection.SelectedIndex;
            }
            set
            {
                functionSelection.SelectedIndex = value;
            }
        }

        public String CommunicationName
        {
            get
            {
                return communicationName;
            }
            set
            {
                communicationName = value;
                // Each non-empty assignment adds another pair of handlers, so setting the key
                // twice makes every config event run updateValues twice.
                if(communicationName != null && communicationName != "")
                {
                    DriveAssistantDevice.getInstance().SystemConfigAvailable += new EventHandler(OnSystemConfiguration);
                    DriveAssistantDevice.getInstance().SystemConfigChanged += new EventHandler(OnSystemConfiguration);
                }
            }
        }

        private void OnSystemConfiguration(Object sender, EventArgs e)
        {
            this.updateValues();
        }

        public void updateValues()
        {
            // BeginInvoke queues the read and the assignment on this control's dispatcher, where
            // functionSelection may be touched.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                long? selection = DriveAssistantDevice.getInstance().getConfigValue(this.CommunicationName);
                // Null means the device has no value for this key, and the current pick is kept.
                if(selection != null)
                {
                    // The picker's SelectedIndex setter does not raise SelectionChanged, so
                    // loading a value here does not write it back to the device.
                    functionSelection.SelectedIndex = (int)selection;
                }
            }));
        }
    }
}
