/*
 * Builds the throttle settings panel for one mode, following the same sequence as the steering
 * panel: the constructor sets the title, and the first Loaded event maps named controls, assigns
 * keys prefixed "mode<n>", registers descriptors, loads values and queues a visibility pass. Most
 * controls sit inside the throttle reduction group. Three switches drive OnSettingsChange, which
 * nests visibility so brake settings appear only when both throttle reduction and braking are
 * enabled.
 */
using FenroNor.component;
using FenroNor.component.data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;


namespace DriveAssistant_2_0_1.pages.mode
{
    /// <summary>
    /// Interaktionslogik für ThrottleSettings.xaml
    /// </summary>
    public partial class ThrottleSettings : UserControl
    {
        // internal values
        private int mode;

        // elements
        private FoldableGroup throttleReduction;
        private DataSwitchComponent limit_accel_enable;
        private DataNumberSliderComponent limit_accel;

        private DataNumberSliderComponent reduce_curve;

        private DataSwitchComponent throttlereduction_enable;
        private DataNumberSliderComponent gain;
        private DataNumberSliderComponent div;
        private DataNumberSliderComponent integrator;
        private DataNumberSliderComponent decay;
        private DataSwitchComponent clipping;

        private DataPointCurve5Component curve;
        private DataSwitchComponent curve_smooth;

        private DataSwitchComponent brake_enable;
        private DataNumberSliderComponent brake_start;
        private DataNumberSliderComponent brake_throttlepos_min;
        private DataNumberSliderComponent brake_throttlepos_max;
        private DataPointCurve5Component brake_curve;
        /// <summary>
        /// The brake timing values are plain number components, not sliders like the other numeric
        /// settings.
        /// </summary>
        private DataNumberComponent brake_duration;
        private DataNumberComponent brake_pause;

        public ThrottleSettings(int mode)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.mode = mode;

            // title
            TextBlock title = new TextBlock();
            title.Inlines.Add(new Run(FindResource("THROTTLE_CONTROL_LABEL").ToString() + "  "));
            Run run_title = new Run(FindResource("PAGE_MODESETTINGS" + mode.ToString()).ToString());
            run_title.Foreground = new SolidColorBrush(Color.FromRgb(0x55, 0x55, 0x55));
            run_title.FontSize = 20;
            run_title.FontWeight = FontWeights.Normal;
            title.Inlines.Add(run_title);
            rootExpander.Title = title;

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removed on first run so that a repeated Loaded event cannot map the controls again
            // or attach the ValueChange handlers twice.
            Loaded -= OnLoaded;

            // mapping elements
            throttleReduction = rootExpander.getChild<FoldableGroup>("THROTTLEREDUCTION");
            limit_accel_enable = rootExpander.getChild<DataSwitchComponent>("LIMIT_ACCEL_ENABLE");
            limit_accel = rootExpander.getChild<DataNumberSliderComponent>("LIMIT_ACCEL");
            reduce_curve = rootExpander.getChild<DataNumberSliderComponent>("REDUCE_CURVE");
            throttlereduction_enable = throttleReduction.getChild<DataSwitchComponent>("THROTTLEREDUCTION_ENABLE");
            gain = throttleReduction.getChild<DataNumberSliderComponent>("GAIN");
            div = throttleReduction.getChild<DataNumberSliderComponent>("DIV");
            integrator = throttleReduction.getChild<DataNumberSliderComponent>("INTEGRATOR");
            decay = throttleReduction.getChild<DataNumberSliderComponent>("DECAY");
            clipping = throttleReduction.getChild<DataSwitchComponent>("CLIPPING");
            curve = throttleReduction.getChild<DataPointCurve5Component>("CURVE");
            curve_smooth = throttleReduction.getChild<DataSwitchComponent>("CURVE_SMOOTH");
            brake_enable = throttleReduction.getChild<DataSwitchComponent>("BRAKE_ENABLE");
            brake_start = throttleReduction.getChild<DataNumberSliderComponent>("BRAKE_START");
            brake_throttlepos_min = throttleReduction.getChild<DataNumberSliderComponent>("BRAKE_THROTTLE_POS_MIN");
            brake_throttlepos_max = throttleReduction.getChild<DataNumberSliderComponent>("BRAKE_THROTTLE_POS_MAX");
            brake_curve = throttleReduction.getChild<DataPointCurve5Component>("BRAKE_CURVE");
            brake_duration = throttleReduction.getChild<DataNumberComponent>("BRAKE_DURATION");
            brake_pause = throttleReduction.getChild<DataNumberComponent>("BRAKE_PAUSE");

            // registering communication
            String mode_prefix = "mode" + mode.ToString();

            limit_accel_enable.CommunicationName = mode_prefix + ".throttle_accel_reduction_enable";
            limit_accel.CommunicationName = mode_prefix + ".throttle_accel_reduction";
            reduce_curve.CommunicationName = mode_prefix + ".throttle_curve_static_reduction";
            throttlereduction_enable.CommunicationName = mode_prefix + ".throttle_curve_reduction_enable";
            gain.CommunicationName = mode_prefix + ".throttle_curve_reduction_gain";
            div.CommunicationName = mode_prefix + ".throttle_curve_reduction_div";
            integrator.CommunicationName = mode_prefix + ".throttle_curve_reduction_max";
            decay.CommunicationName = mode_prefix + ".throttle_curve_reduction_decay";
            clipping.CommunicationName = mode_prefix + ".throttle_curve_reduction_clipping";
            curve.CommunicationName = mode_prefix + ".throttle_curve_reduction_pointcurve";
            // The curve's smoothing key is the same key assigned to curve_smooth below, so both
            // controls refer to one setting.
            curve.CommunicationNameSmooth = mode_prefix + ".throttle_curve_reduction_pointcurve_smooth";
            curve_smooth.CommunicationName = mode_prefix + ".throttle_curve_reduction_pointcurve_smooth";
            brake_enable.CommunicationName = mode_prefix + ".brake_enable";
            brake_start.CommunicationName = mode_prefix + ".brake_startpoint";
            brake_throttlepos_min.CommunicationName = mode_prefix + ".brake_throttlepos_min";
            brake_throttlepos_max.CommunicationName = mode_prefix + ".brake_throttlepos_max";
            brake_curve.CommunicationName = mode_prefix + ".brake_throttlepos_pointcurve";
            brake_duration.CommunicationName = mode_prefix + ".brake_duration";
            brake_pause.CommunicationName = mode_prefix + ".brake_pause";

            // regist all descriptor
            rootExpander.convertDescriptors();

            // binding visibility
            limit_accel_enable.ValueChange += OnSettingsChange;
            throttlereduction_enable.ValueChange += OnSettingsChange;
            brake_enable.ValueChange += OnSettingsChange;

            // update initial value
            updateValue();
            // The first visibility pass is queued until after OnLoaded returns, so the panel opens
            // with dependent controls already matching the loaded switch values.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                OnSettingsChange(this, EventArgs.Empty);
            }));
            // Unlike the steering page, only the throttle reduction group's expansion follows
            // expert_autoopen; rootExpander is left unchanged here.
            throttleReduction.Expand = DeviceInterface.expert_autoopen;
        }

        /// <summary>
        /// Loads every mapped control's current value. A new field also needs a call here, or it
        /// starts without its value.
        /// </summary>
        private void updateValue()
        {
            limit_accel_enable.updateValue();
            limit_accel.updateValue();
            reduce_curve.updateValue();
            throttlereduction_enable.updateValue();
            gain.updateValue();
            div.updateValue();
            integrator.updateValue();
            decay.updateValue();
            clipping.updateValue();
            curve.updateValue();
            curve_smooth.updateValue();
            brake_enable.updateValue();
            brake_start.updateValue();
            brake_throttlepos_min.updateValue();
            brake_throttlepos_max.updateValue();
            brake_curve.updateValue();
            brake_duration.updateValue();
            brake_pause.updateValue();
        }

        private void OnSettingsChange(object source, EventArgs e)
        {
            // Any nonzero value of the switch counts as enabled, not just 1.
            rootExpander.setVisible(limit_accel, limit_accel_enable.getValue() != 0);

            bool throttleReductionEnabled = throttlereduction_enable.getValue() != 0;
            throttleReduction.setVisible(gain, throttleReductionEnabled);
            throttleReduction.setVisible(div, throttleReductionEnabled);
            throttleReduction.setVisible(integrator, throttleReductionEnabled);
            throttleReduction.setVisible(decay, throttleReductionEnabled);
            throttleReduction.setVisible(clipping, throttleReductionEnabled);
            throttleReduction.setVisible(curve, throttleReductionEnabled);
            throttleReduction.setVisible(curve_smooth, throttleReductionEnabled);
            // The brake switch itself is hidden while throttle reduction is off, so its own state
            // cannot be changed from the panel then.
            throttleReduction.setVisible(brake_enable, throttleReductionEnabled);

            // Example: reduction 0 and brake 1 gives false, so the brake fields stay hidden even
            // though the brake switch is set. Both switches must be nonzero to show them.
            bool brakeEnabled = throttleReductionEnabled && brake_enable.getValue() != 0;
            throttleReduction.setVisible(brake_start, brakeEnabled);
            throttleReduction.setVisible(brake_throttlepos_min, brakeEnabled);
            throttleReduction.setVisible(brake_throttlepos_max, brakeEnabled);
            throttleReduction.setVisible(brake_curve, brakeEnabled);
            throttleReduction.setVisible(brake_duration, brakeEnabled);
            throttleReduction.setVisible(brake_pause, brakeEnabled);
        }
    }
}
