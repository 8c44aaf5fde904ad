/*
 * Throttle settings for one numbered mode. The setter names each child control by appending a
 * parameter suffix to the mode name, for example "mode1.throttle_accel_reduction". When
 * limit_accel_enable reads 0, limit_accel is collapsed. When throttlereduction_enable reads 0, the
 * four fields gain_i, div_i, integrator_size_i and decay_i are collapsed. The constructor names
 * the controls, subscribes the handlers and calls each enable control's registerValueChange and
 * updateValue. It then runs both handlers once so that the starting visibility matches the current
 * values.
 */
using FenroNor.component;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1
{
    /// <summary>
    /// Interaction logic for ThrottleSettingsEasy.xaml
    /// </summary>
    public partial class ThrottleSettingsEasy : UserControl
    {
        private String communicationName;
        public ThrottleSettingsEasy(int mode)
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // The names are set before the handlers are wired, so the enable controls already have
            // their names when registerValueChange and updateValue are called.
            this.CommunicationName = "mode" + mode;

            limit_accel_enable.ValueChange += OnChange;
            limit_accel_enable.registerValueChange();
            limit_accel_enable.updateValue();

            throttlereduction_enable.ValueChange += OnThrottleReductionChange;
            throttlereduction_enable.registerValueChange();
            throttlereduction_enable.updateValue();

            // The handlers are called directly with null args, which they never read.
            OnChange(this, null);
            OnThrottleReductionChange(this, null);
        }
        public void OnChange(Object sender, EventArgs args)
        {
            limit_accel.Visibility = limit_accel_enable.getValue() == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        public void OnThrottleReductionChange(Object sender, EventArgs args)
        {
            gain_i.Visibility = throttlereduction_enable.getValue() == 0 ? Visibility.Collapsed : Visibility.Visible;
            // The other three fields copy gain_i's result, so all four show or hide together.
            div_i.Visibility = gain_i.Visibility;
            integrator_size_i.Visibility = gain_i.Visibility;
            decay_i.Visibility = gain_i.Visibility;
        }

        public String CommunicationName
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                limit_accel_enable.CommunicationName = value + ".throttle_accel_reduction_enable";
                limit_accel.CommunicationName = value + ".throttle_accel_reduction";
                reduce_curve.CommunicationName = value + ".throttle_curve_static_reduction";

                throttlereduction_enable.CommunicationName = value + ".throttle_curve_reduction_enable";
                gain_i.CommunicationName = value + ".throttle_curve_reduction_gain";
                div_i.CommunicationName = value + ".throttle_curve_reduction_div";
                integrator_size_i.CommunicationName = value + ".throttle_curve_reduction_max";
                decay_i.CommunicationName = value + ".throttle_curve_reduction_decay";
            }
        }
    }
}
