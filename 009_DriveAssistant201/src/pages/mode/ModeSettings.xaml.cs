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
    /// Interaktionslogik für ModeSettings.xaml
    /// </summary>
    public partial class ModeSettings : UserControl
    {
        // internal values
        private int mode;

        // elements
        private FoldableGroup part_P;
        private FoldableGroup part_I;
        private FoldableGroup part_D;
        private DataSelectionComponent gain_fromrc;
        private DataSelectionComponent gain_type;
        private DataNumberSliderComponent gain;
        private DataNumberSliderComponent gain_minspeed;
        private DataSwitchComponent gain_minspeed_enable;
        private DataNumberSliderComponent suppression;
        private DataNumberSliderComponent dualrate;
        private DataNumberSliderComponent stopfilter;
        private DataSwitchComponent directPartial;
        private DataSwitchComponent nipMode;
        private DataNumberSliderComponent directPart;
        private DataNumberSliderComponent p_gain;
        private DataNumberSliderComponent i_gain;
        private DataNumberSliderComponent i_integrator;
        private DataSwitchComponent i_dynamic;
        private DataNumberSliderComponent i_decay;
        private DataNumberSliderComponent i_decay_increment;
        private DataNumberSliderComponent i_decay_increment_delay;
        private DataNumberSliderComponent d_gain;
        private DataNumberSliderComponent d_duration;

        /// <summary>
        /// Only the title is built here. Child controls are looked up later, in OnLoaded.
        /// </summary>
        public ModeSettings(int mode)
        {
            InitializeComponent();
            // The merge must come before the FindResource calls so that keys from the shared
            // dictionary can resolve. WPF's FindResource throws if a key is found nowhere.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.mode = mode;

            // title
            TextBlock title = new TextBlock();
            title.Inlines.Add(new Run(FindResource("MODE_STEAR").ToString() + "  "));
            // The key is composed from the mode, e.g. mode 3 gives "PAGE_MODESETTINGS3", so every
            // mode this page is created for needs a matching resource.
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
            // Loaded can fire again when the control re-enters the visual tree. Unsubscribing
            // keeps the mapping and the ValueChange subscriptions below from running twice, which
            // would attach duplicate handlers.
            Loaded -= OnLoaded;

            // mapping elements
            // groups
            part_P = rootExpander.getChild<FoldableGroup>("P");
            part_I = rootExpander.getChild<FoldableGroup>("I");
            part_D = rootExpander.getChild<FoldableGroup>("D");
            part_P.Expand = DeviceInterface.expert_autoopen;
            part_I.Expand = DeviceInterface.expert_autoopen;
            part_D.Expand = DeviceInterface.expert_autoopen;

            gain_fromrc = rootExpander.getChild<DataSelectionComponent>("GAIN_RC");
            gain_type = rootExpander.getChild<DataSelectionComponent>("GAIN_TYPE");
            gain = rootExpander.getChild<DataNumberSliderComponent>("GAIN");
            gain_minspeed = rootExpander.getChild<DataNumberSliderComponent>("GAIN_MINSPEED");
            gain_minspeed_enable = rootExpander.getChild<DataSwitchComponent>("GAIN_MINSPEED_ENABLED");
            suppression = rootExpander.getChild<DataNumberSliderComponent>("SUPPRESSION");
            dualrate = rootExpander.getChild<DataNumberSliderComponent>("DUALRATE");
            stopfilter = rootExpander.getChild<DataNumberSliderComponent>("STOPFILTER");
            directPartial = rootExpander.getChild<DataSwitchComponent>("DIRECTPART_PARTITIAL");
            nipMode = rootExpander.getChild<DataSwitchComponent>("NIPMODE");
            directPart = rootExpander.getChild<DataNumberSliderComponent>("DIRECTPART");
            p_gain = part_P.getChild<DataNumberSliderComponent>("P_GAIN");
            i_gain = part_I.getChild<DataNumberSliderComponent>("I_GAIN");
            i_integrator = part_I.getChild<DataNumberSliderComponent>("I_INTEGRATOR");
            i_dynamic = part_I.getChild<DataSwitchComponent>("I_DYNAMIC");
            i_decay = part_I.getChild<DataNumberSliderComponent>("I_DECAY");
            i_decay_increment = part_I.getChild<DataNumberSliderComponent>("I_DECAY_INCREMENT");
            i_decay_increment_delay = part_I.getChild<DataNumberSliderComponent>("I_DECAY_INCREMENT_DELAY");
            d_gain = part_D.getChild<DataNumberSliderComponent>("D_GAIN");
            d_duration = part_D.getChild<DataNumberSliderComponent>("D_DURATION");

            // registering communication
            String mode_prefix = "mode" + mode.ToString() + ".stear";

            // gain
            gain_fromrc.CommunicationName = mode_prefix + ".gain_channel";
            gain_type.CommunicationName = mode_prefix + ".gain_type";
            gain_minspeed.CommunicationName = mode_prefix + ".gain_minspeed";
            // gain_minspeed's visibility is tied to the enable switch's key through this condition
            // string, not through OnSettingsChange.
            gain_minspeed.VisibilityCondition = mode_prefix + ".gain_minspeed_enable";
            gain_minspeed_enable.CommunicationName = mode_prefix + ".gain_minspeed_enable";
            gain.CommunicationName = mode_prefix + ".gain";
            // The condition carries a comparison, linking gain's visibility to gain_type not being
            // 0.
            gain.VisibilityCondition = mode_prefix + ".gain_type!=0";

            // rate
            dualrate.CommunicationName = mode_prefix + ".rc_dual_rate";

            // suppression
            suppression.CommunicationName = mode_prefix + ".gyro_supression";

            // filter
            stopfilter.CommunicationName = mode_prefix + ".input_filter";

            // partial
            directPartial.CommunicationName = mode_prefix + ".gain_direct_enable";
            nipMode.CommunicationName = mode_prefix + ".no_input";
            directPart.CommunicationName = mode_prefix + ".gain_direct";

            // P
            p_gain.CommunicationName = mode_prefix + ".gain_p";

            // I
            i_gain.CommunicationName = mode_prefix + ".gain_i";
            i_integrator.CommunicationName = mode_prefix + ".max_i";
            i_dynamic.CommunicationName = mode_prefix + ".dynamic_i";
            i_decay.CommunicationName = mode_prefix + ".decay";
            i_decay_increment.CommunicationName = mode_prefix + ".decay_increment";
            i_decay_increment_delay.CommunicationName = mode_prefix + ".decay_increment_delay";

            // D
            d_gain.CommunicationName = mode_prefix + ".gain_d";
            d_duration.CommunicationName = mode_prefix + ".duration_d";

            // regist all descriptor
            rootExpander.convertDescriptors();

            // binding visibility
            i_gain.ValueChange += OnSettingsChange;
            i_decay_increment.ValueChange += OnSettingsChange;
            d_gain.ValueChange += OnSettingsChange;
            directPartial.ValueChange += OnSettingsChange;

            // update initial value
            updateValue();
            // The dispatcher queues the first visibility pass to run after OnLoaded returns.
            // Without it, dependent controls would keep their default visibility until a user
            // changes one of the four hooked controls.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                OnSettingsChange(this, EventArgs.Empty);
            }));
            rootExpander.Expand = DeviceInterface.expert_autoopen;
        }

        /// <summary>
        /// Loads each mapped control's current value. A control added as a field also needs a call
        /// here, or it starts without its value.
        /// </summary>
        private void updateValue()
        {
            gain_fromrc.updateValue();
            gain_type.updateValue();
            gain_minspeed.updateValue();
            gain_minspeed_enable.updateValue();
            gain.updateValue();
            suppression.updateValue();
            dualrate.updateValue();
            stopfilter.updateValue();
            directPartial.updateValue();
            nipMode.updateValue();
            directPart.updateValue();
            p_gain.updateValue();
            i_gain.updateValue();
            i_integrator.updateValue();
            i_dynamic.updateValue();
            i_decay.updateValue();
            i_decay_increment.updateValue();
            i_decay_increment_delay.updateValue();
            d_gain.updateValue();
            d_duration.updateValue();
        }

        private void OnSettingsChange(object source, EventArgs e)
        {
            // Example: i_gain 5 with i_decay_increment 0 shows integrator, dynamic, decay and
            // increment but hides the delay. i_gain 0 hides all five regardless of the increment.
            if (i_gain.getValue() > 0)
            {
                part_I.setVisible(i_integrator, true);
                part_I.setVisible(i_dynamic, true);
                part_I.setVisible(i_decay, true);
                part_I.setVisible(i_decay_increment, true);
                part_I.setVisible(i_decay_increment_delay, i_decay_increment.getValue() > 0);
            }
            else
            {
                part_I.setVisible(i_integrator, false);
                part_I.setVisible(i_dynamic, false);
                part_I.setVisible(i_decay, false);
                part_I.setVisible(i_decay_increment, false);
                part_I.setVisible(i_decay_increment_delay, false);
            }

            // d_duration is shown only for a positive D gain; zero or negative hides it.
            if (d_gain.getValue() > 0)
            {
                part_D.setVisible(d_duration, true);
            }
            else
            {
                part_D.setVisible(d_duration, false);
            }

            // Only the exact value 1 counts as enabled here; any other value, 0 or otherwise,
            // shows nipMode and hides directPart. The two controls are never visible together.
            if (directPartial.getValue() == 1)
            {
                rootExpander.setVisible(directPart, true);
                rootExpander.setVisible(nipMode, false);
            }
            else
            {
                rootExpander.setVisible(directPart, false);
                rootExpander.setVisible(nipMode, true);
            }
        }
    }
}
