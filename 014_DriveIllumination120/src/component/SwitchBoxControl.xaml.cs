/*
 * A two-state switch that shows it is on or off by collapsing either its left or its right box
 * elements, bound to a named configuration value on DriveIlluminationDevice. A mouse press flips
 * the state, writes 1 or 0 to the device and raises Click. Device configuration comes back through
 * SystemConfigAvailable and updateValue into setValue, which only redraws, so it neither writes
 * back nor raises Click.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

using DriveIllumination_1_2_0.communication;
using DriveIllumination_1_2_0.util;
using System.Timers;
using System.Windows.Media.Animation;
using DriveIllumination_1_2_0.communication.messages;

namespace DriveIllumination_1_2_0.component
{
    public partial class SwitchBoxControl : UserControl
    {

        public event EventHandler Click;
   
        private  String  communicationName;
        private bool ischecked;

        private SolidColorBrush boxInnerFillInactive = new SolidColorBrush(Color.FromRgb(224,224,224));
        private SolidColorBrush boxInnerFillActive = new SolidColorBrush(Color.FromRgb(44,90,145));


        public SwitchBoxControl()
        {
            InitializeComponent();
            // Draws the initial unchecked state.
            this.updateState();

        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ischecked = !this.ischecked;
            updateState();
            if (this.CommunicationName != null && this.CommunicationName != "")
            {
                // Sent as 1 for checked and 0 for unchecked, matching what internal_updateValue
                // reads back.
                DriveIlluminationDevice.getInstance().setConfigValue(this.CommunicationName, getValue() ? 1 : 0);
            }
            if(this.Click != null)
            {
                this.Click(this, EventArgs.Empty);
            }
        }

        public String CommunicationName
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                if (communicationName != null && communicationName != "")
                {
                    // The tooltip is built once, from the "<name>.info" and "<name>" resources,
                    // when the name is assigned.
                    this.ToolTip = UITool.createTooltip(StringResource.getString(value + ".info"), StringResource.getString(value), "", 220);
                    // Each non-empty assignment adds one more subscription.
                    DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfiguration;
                }
            }
        }

        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }
        private void internal_updateValue()
        {
            long? value = DriveIlluminationDevice.getInstance().getConfigValue(this.CommunicationName);
            if (value != null)
            {
                // Only exactly 1 means checked, so any other value, such as 2, shows unchecked.
                setValue((int)value == 1);
            }
        }
        public void updateValue()
        {
            // BeginInvoke moves device-thread calls onto the UI thread, which the visibility
            // changes in updateState require.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            internal_updateValue();
                        }));
            }
            else
            {
                internal_updateValue();
            }
        }

        public bool getValue()
        {
            return ischecked;
        }
        /// <summary>
        /// Changes only the visual state, with no device write and no Click.
        /// </summary>
        public void setValue(bool value)
        {
            ischecked = value;
            updateState();
        }

        public bool IsChecked
        {
            get
            {
                return getValue();
            }
            set
            {
                setValue(value);
            }
        }

        private void updateState()
        {
            // Checked shows the left box elements and unchecked shows the right ones, so exactly
            // one pair is visible.
            this.BoxInnerRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
            this.BoxRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
            this.BoxInnerLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
            this.BoxLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
