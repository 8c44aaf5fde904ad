using DriveAssistant_2_0_1.communication;
using FenroNor.component;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.extensions
{
    /// <summary>
    /// Interaction logic for ReceiverRangeComponent.xaml
    /// </summary>
    public partial class ReceiverRangeComponent : UserControl
    {
        /// <summary>Is used to identify the "InputName" property for the data binding.</summary>
        public static readonly DependencyProperty InputNameProperty =
            DependencyProperty.RegisterAttached("InputName",
                                                typeof(String),
                                                typeof(ReceiverRangeComponent),
                                                new FrameworkPropertyMetadata("def", OnInputNameChanged));

        /// <summary>
        /// Smallest allowed gap between the minimum and maximum, in number box units. In
        /// configuration units it is 100, because stored values are doubled.
        /// </summary>
        public const int MINRANGE = 50;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReceiverRangeComponent()
        {
            InitializeComponent();

            // The device is a singleton, so the control subscribes on load and unsubscribes on
            // unload. Otherwise the device's event lists would keep the control referenced after
            // it leaves the page.
            Loaded += OnLoaded;
            Unloaded += OnUnload;

            // Register the events of the number boxes.
            rangemin.ValueChange += OnRangeChange;
            rangemax.ValueChange += OnRangeChange;
        }

        /// <summary>
        /// Called when this control is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Register for events from the device interface
            DriveAssistantDevice.getInstance().SystemConfigAvailable += OnSystemConfigChanged;
            // Both the first arrival and later changes of the configuration refresh the view
            // through the same handler.
            DriveAssistantDevice.getInstance().SystemConfigChanged += OnSystemConfigChanged;

            // Update the display to the current state of the configuration
            OnSystemConfigChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when this control is unloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnload(object sender, RoutedEventArgs e)
        {
            // Deregister for events from the device interface
            DriveAssistantDevice.getInstance().SystemConfigAvailable -= OnSystemConfigChanged;
            DriveAssistantDevice.getInstance().SystemConfigChanged -= OnSystemConfigChanged;
        }

        /// <summary>
        /// Called when this control must update its gui inputs with the current configuration.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSystemConfigChanged(object sender, EventArgs e)
        {
            // The configuration keys are built from LogicSwitchNr, so it must be set before the
            // control is loaded.
            long? cnr = DriveAssistantDevice.getInstance().getConfigValue("system.logicswitch." + LogicSwitchNr.ToString() + ".rcchannel");
            if (cnr != null && cnr.HasValue)
            {
                rangeview.channel = (int)cnr.Value;
            }

            long? from = DriveAssistantDevice.getInstance().getConfigValue("system.logicswitch." + LogicSwitchNr.ToString() + ".rcchannel_range_from");
            long? to = DriveAssistantDevice.getInstance().getConfigValue("system.logicswitch." + LogicSwitchNr.ToString() + ".rcchannel_range_to");
            if (from != null && from.HasValue && to != null && to.HasValue)
            {
                // The configuration stores the range doubled and the boxes show half. For example,
                // 3000 is shown as 1500. Integer division drops an odd remainder, so 3001 is also
                // shown as 1500.
                rangemin.setValue((int)from.Value / 2);
                rangeview.minValue = (int)from.Value;

                rangemax.setValue((int)to.Value / 2);
                rangeview.maxValue = (int)to.Value;

                rangeview.InvalidateVisual();
            }
        }

        /// <summary>
        /// Called when the ranges have changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRangeChange(object sender, EventArgs e)
        {
            // Min is clamped to 900..2050 and max to 950..2100. A reversed pair is swapped, then
            // the gap is widened to MINRANGE. Min never ends above 2050, so min + 50 stays within
            // 2100.
            int min = Math.Max(900, Math.Min(2050, rangemin.getValue()));
            int max = Math.Min(2100, Math.Max(950, rangemax.getValue()));
            if (min > max)
            {
                int h = min;
                min = max;
                max = h;
            }

            if ((max - min) < MINRANGE)
            {
                max = min + MINRANGE;
            }

            rangemin.setValue(min);
            rangemax.setValue(max);

            // The number box values are doubled back into configuration units, so 1000..1500 is
            // stored as 2000..3000.
            rangeview.minValue = min * 2;
            rangeview.maxValue = max * 2;
            rangeview.InvalidateVisual();

            DriveAssistantDevice.getInstance().setConfigValue("system.logicswitch." + LogicSwitchNr.ToString() + ".rcchannel_range_from", min * 2);
            DriveAssistantDevice.getInstance().setConfigValue("system.logicswitch." + LogicSwitchNr.ToString() + ".rcchannel_range_to", max * 2);
        }

        /// <summary>
        /// The InputName property of the Logicswitch
        /// </summary>
        public string InputName
        {
            get
            {
                return inputName.Content.ToString();
            }
            set
            {
                inputName.Content = value;
            }
        }

        /// <summary>
        /// This forwards a change of the dependency property to the label content.
        /// </summary>
        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((ReceiverRangeComponent)source).InputName = (String)e.NewValue;
        }

        /// <summary>
        /// This selects which logic switch's configuration keys the control reads and writes.
        /// </summary>
        public int LogicSwitchNr
        {
            get;
            set;
        }
    }
}
