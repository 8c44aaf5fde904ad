/*
 * A user control for one mode's throttle settings. It binds three child controls to names under
 * "mode" plus the mode number, and hides limit_accel while limit_accel_enable holds 0.
 */
using DriveAssistant_1_3_0.communication;
using DriveAssistant_1_3_0.communication.messages;
using DriveAssistant_1_3_0.framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using DriveAssistant_1_3_0.pages;

namespace DriveAssistant_1_3_0 {
    public partial class ThrottleSettingsEasy : UserControl {
        private String communicationName = null;

        public ThrottleSettingsEasy(int mode) {
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);

            // The handler is attached before the names are set and the value is refreshed, so a
            // change raised during that setup already updates visibility.
            limit_accel_enable.ValueChange += new EventHandler(OnChange);

            this.CommunicationName = "mode" + mode;

            limit_accel_enable.registerValueChange();
            limit_accel_enable.updateValue();
            // Called once directly so that limit_accel's visibility matches the current value even
            // if no ValueChange event fired.
            OnChange(this, null);
        }

        public void OnChange(Object sender, EventArgs args) {
            // A value of 0 collapses limit_accel; any other value shows it.
            limit_accel.Visibility = limit_accel_enable.getValue() == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        public String CommunicationName {
            get {
                return communicationName;
            }

            set {
                communicationName = value;
                // With mode 1, for example, the three children bind to
                // "mode1.throttle_accel_reduction_enable", "mode1.throttle_accel_reduction" and
                // "mode1.throttle_curve_reduction".
                limit_accel_enable.CommunicationName = value + ".throttle_accel_reduction_enable";
                limit_accel.CommunicationName = value + ".throttle_accel_reduction";
                reduce_curve.CommunicationName = value + ".throttle_curve_reduction";
            }
        }
    }
}
