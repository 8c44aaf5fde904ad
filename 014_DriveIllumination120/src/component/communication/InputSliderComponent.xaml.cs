/*
 * A labelled slider paired with a numeric box, with each side keeping the other in step. When a
 * configuration field name is set, user changes are sent to the device singleton and device values
 * are pulled back in. The updating flag marks changes made by code (construction, range setup,
 * setValue) so that only user edits are written to the device; ValueChange is raised in both
 * cases. Setting CommunicationName loads the field's range and subscribes to
 * SystemConfigAvailable, and registerValueChange also subscribes to SystemConfigChanged. Device
 * events are marshalled to the UI thread by updateValue, and the tooltip text is built each time
 * it opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_2_0.communication;
using DriveIllumination_1_2_0.communication.messages;
using DriveIllumination_1_2_0.util.numberbox;
using DriveIllumination_1_2_0.util;
using System.Windows.Input;

namespace DriveIllumination_1_2_0.component.communication
{
    /// <summary>
    /// Interaktionslogik für InputSliderComponent.xaml
    /// </summary>
    public partial class InputSliderComponent : UserControl
    {
        /// <summary>
        /// The change callback copies the attached value into the inputName label, so setting
        /// InputName in XAML updates the visible text.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(InputSliderComponent), new FrameworkPropertyMetadata("def", OnInputNameChanged));

        public event EventHandler ValueChange;

        private String communicationName;

        /// <summary>
        /// maxValue starts unbounded so that setValue clamps only at minValue until a range is set,
        /// and the constructor then sets 0..100.
        /// </summary>
        private int maxValue = int.MaxValue, minValue;

        private bool updating;

        public InputSliderComponent()
        {
            // Keeps change events raised while the XAML initial values load from counting as user
            // edits.
            updating = true;
            InitializeComponent();
            updating = false;

            CommunicationMinValue = 0;
            CommunicationMaxValue = 100;

            // Placeholder tooltips give each control a tooltip that can open, which triggers
            // OnToolTipOpening, where the real text is built.
            value.setToolTip(" ", "", "");
            slider.ToolTip = " ";

            AlternateInfoName = "";
        }

        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is truncated into the box, so for example 42.7 shows as 42.
            value.setValue((int)slider.Value);

            // Only a bound control writes, and only for user changes; ValueChange is raised
            // whether or not a write happens.
            if (communicationName != null && communicationName != "" && !updating)
                DriveIlluminationDevice.getInstance().setConfigValue(this.communicationName, this.getValue());

            if (ValueChange != null) ValueChange(this, EventArgs.Empty);
        }

        private void OnTextBoxValueChange(object sender, EventArgs e)
        {
            slider.Value = (double)value.getValue();

            if (communicationName != null && communicationName != "" && !updating)
                DriveIlluminationDevice.getInstance().setConfigValue(this.communicationName, this.getValue());

            if (ValueChange != null) ValueChange(this, EventArgs.Empty);
        }

        public string InputName
        {
            get
            {
                return this.inputName.Content.ToString();
            }
            set
            {
                this.inputName.Content = value;

            }
        }

        public string Unit
        {
            get
            {
                return value.Unit;
            }
            set
            {
                this.value.Unit = value;
            }
        }

        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            InputSliderComponent InputSlider = (InputSliderComponent)source;
            InputSlider.InputName = (string)e.NewValue;
        }

        public string CommunicationName
        {
            get
            {
                return communicationName;
            }
            set
            {
                // Changing the slider's Minimum or Maximum can coerce its Value and raise
                // ValueChanged, and the flag stops that coerced value from being sent to the
                // device.
                updating = true;

                this.communicationName = value;

                if (communicationName != null && communicationName != "")
                {
                    MessageFactory.Field field = MessageFactory.getInstance().getMessage("Configuration").getField(communicationName);
                    int min = (int)field.getMinValue();
                    int max = (int)field.getMaxValue();
                    this.minValue = min;
                    this.maxValue = max;
                    this.value.MinValue = min;
                    this.value.MaxValue = max;
                    this.slider.Minimum = min;
                    this.slider.Maximum = max;

                    // The device value is loaded once the device reports that the system
                    // configuration is available.
                    DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfiguration;
                }

                updating = false;
            }
        }

        /// <summary>
        /// An opt-in that also follows later configuration changes, not just the first
        /// availability.
        /// </summary>
        public void registerValueChange()
        {
            DriveIlluminationDevice.getInstance().SystemConfigChanged += OnSystemConfiguration;
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (communicationName != null && communicationName != "")
            {
                // The range is re-read on every opening. If any lookup throws, the catch builds a
                // tooltip without the default and range footer.
                try
                {
                    MessageFactory.Field field = MessageFactory.getInstance().getMessage("Configuration").getField(communicationName);
                    int min = (int)field.getMinValue();
                    int max = (int)field.getMaxValue();
                    this.minValue = min;
                    this.maxValue = max;
                    this.value.MinValue = min;
                    this.value.MaxValue = max;
                    this.slider.Minimum = min;
                    this.slider.Maximum = max;

                    long defValue = ConfigurationDefaultValues.getDefaults()[communicationName];
                    // Servo inputs show halved figures in the tooltip only, because the fields and
                    // controls already hold the full range. Example: range 0..1000 with default
                    // 500 is shown as 0..500, default 250.
                    if (InputType == "servo")
                    {
                        min /= 2;
                        max /= 2;
                        defValue /= 2;
                    }

                    string unitStr = "";
                    if (Unit != null && Unit != "")
                        unitStr = Unit + " ";
                    string name = communicationName;
                    // AlternateInfoName changes only the resource key for the text and header,
                    // while the range and default still come from communicationName.
                    if (AlternateInfoName != "")
                        name = AlternateInfoName;
                    string toolTipStr = StringResource.getString(name + ".info");
                    string header = StringResource.getString(name);
                    // The footer has two lines separated by "\r": the default value, then
                    // "min..max", each followed by the unit.
                    string footer = StringResource.getResourceString("TOOLTIP_DEFAULT") + " " + defValue.ToString() + unitStr + "\r" + StringResource.getResourceString("TOOLTIP_RANGE") + " " + min.ToString() + ".." + max.ToString() + unitStr;
                    if (toolTipStr == "")
                        toolTipStr = StringResource.getResourceString("TOOLTIP_MISSING");

                    value.setToolTip(toolTipStr, header, footer);
                    slider.ToolTip = UITool.createTooltip(toolTipStr, header, footer, 220);
                }
                catch (Exception)
                {
                    string toolTipStr = StringResource.getString(communicationName + ".info");
                    if (toolTipStr == "")
                        toolTipStr = StringResource.getResourceString("TOOLTIP_MISSING");
                    value.setToolTip(toolTipStr, StringResource.getString(communicationName), "");
                    slider.ToolTip = UITool.createTooltip(toolTipStr, StringResource.getString(communicationName), "", 220);
                }
            }
        }

        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }

        private void internal_updateValue()
        {
            // Null means the device has no value for this field, and the control is then left
            // unchanged.
            long? value = DriveIlluminationDevice.getInstance().getConfigValue(this.CommunicationName);
            if (value != null)
                setValue((int)value);
        }

        public void updateValue()
        {
            // On the UI thread the update runs at once. Otherwise BeginInvoke queues it, so the
            // control changes later and updateValue returns first.
            if (Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    internal_updateValue();
                }));
            }
        }

        public int CommunicationValue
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

        public int CommunicationMinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                updating = true;

                this.minValue = value;
                this.slider.Minimum = value;
                this.value.MinValue = value;
                updating = false;
            }
        }

        public int CommunicationMaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                updating = true;

                this.maxValue = value;
                this.slider.Maximum = value;
                this.value.MaxValue = value;

                updating = false;
            }
        }

        public string AlternateInfoName { get; set; }

        public int getValue()
        {
            return (int)slider.Value;
        }

        /// <summary>
        /// Clamps the value to the range, so with 0..100, setValue(150) shows 100. Setting updating
        /// stops the box and slider change events from echoing this value back to the device.
        /// </summary>
        public void setValue(int value)
        {
            if (value < minValue)
                value = minValue;
            if (value > maxValue)
                value = maxValue;

            updating = true;

            this.value.setValue(value);
            slider.Value = value;

            updating = false;
        }

        public string InputType
        {
            get { return value.InputType; }
            set { this.value.InputType = value; }
        }

        public double EditWidth
        {
            get { return value.Width; }
            set { this.value.Width = value; }
        }
    }
}
