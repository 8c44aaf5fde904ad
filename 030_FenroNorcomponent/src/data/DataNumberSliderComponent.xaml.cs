/*
 * A WPF control that pairs a slider with a numeric entry element named value and binds both to one
 * key of an IDataProvider. A user change in either element is copied to the other and reported
 * through ValueChange. It is also written to the provider unless the updating flag marks it as
 * programmatic. Provider ValueAvailable and ValueChange events call updateValue, which reads the
 * key on the UI thread, clamps it into minValue..maxValue and re-evaluates the visibility
 * condition. Setting CommunicationName loads the range and subscribes, Loaded and Unloaded re-add
 * and remove those subscriptions, and the provider must be chosen before the key.
 */
using FenroNor.component.data.provider;
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenroNor.component.data
{
    /// <summary>
    /// Interaction logic for DataNumberSliderComponent.xaml
    /// </summary>
    public partial class DataNumberSliderComponent : UserControl, DataComponent
    {

        /// <summary>
        /// Backing field for CommunicationName; internal_updateValue reads it directly rather than
        /// through the property.
        /// </summary>
        string communicationName;
        /// <summary>
        /// Set when the ValueAvailable subscription is made, so that OnLoaded and OnUnloaded know
        /// to re-add or remove it.
        /// </summary>
        private bool communicationValueAvailableRegistered = false;
        /// <summary>
        /// Same role for the ValueChange subscription; registerValueChange sets it and
        /// unregisterValueChange clears it.
        /// </summary>
        private bool communicationValueChangeRegistered = false;

        /// <summary>
        /// An empty condition means the VisibilityCondition setter does not call
        /// registerValueChange; the CommunicationName setter re-applies whatever is stored here.
        /// </summary>
        private string visibilityCondition = "";
        private DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        IDataProvider communicationProvider;
        /// <summary>
        /// Clamp bounds used by setValue; the constructor sets them to 0 and 100, and a non-empty
        /// CommunicationName or each tooltip opening reloads them from the provider.
        /// </summary>
        int minValue = 0;
        int maxValue = int.MaxValue;
        /// <summary>
        /// While true, changes of the slider or the value element are not written to the provider,
        /// so values pushed into the controls by code are not echoed back.
        /// </summary>
        bool updating = false;

        public DataNumberSliderComponent()
        {
            // Held true while the markup loads, so value events raised during InitializeComponent
            // are not sent to the provider.
            updating = true;
            InitializeComponent();
            updating = false;
            value.ValueChange += OnTextBoxValueChange;

            // Goes through the setters so the slider and the value element get the same 0..100
            // range as the clamp fields.
            CommunicationMinValue = 0;
            CommunicationMaxValue = 100;
            value.setToolTip(" ", "", "");
            slider.ToolTip = " ";
            AlternameResourceName = "";

            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

            // Null when no provider is registered as "default"; the CommunicationName setter then
            // skips loading the range and subscribing.
            communicationProvider = DataProvider.getProvider();

            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Removing before adding keeps exactly one handler attached, even when Loaded follows a
        /// subscription made before the first load. AutoUpdateOnLoad is cleared after use, so only
        /// the first Loaded pulls the provider value.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (communicationValueAvailableRegistered)
            {
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
                communicationProvider.ValueAvailable += OnSystemConfiguration;
            }
            if (communicationValueChangeRegistered)
            {
                communicationProvider.ValueChange -= OnSystemConfiguration;
                communicationProvider.ValueChange += OnSystemConfiguration;
            }
            if (AutoUpdateOnLoad) {
                updateValue();
                AutoUpdateOnLoad = false;
            }
        }

        /// <summary>
        /// Detaching on unload stops refreshes of a control that is off the visual tree and drops
        /// the provider's reference to it; OnLoaded restores both from the flags.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (communicationValueAvailableRegistered)
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
            if (communicationValueChangeRegistered)
                communicationProvider.ValueChange -= OnSystemConfiguration;
        }



        /// <summary>
        /// Copies from the slider to the value element; the cast truncates, so 12.7 becomes 12. The
        /// provider is written only when a key is set and no programmatic update is running, but
        /// ValueChange is raised in every case.
        /// </summary>
        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            value.setValue((int)slider.Value);
            if (CommunicationName != null && CommunicationName != "" && !updating)
                communicationProvider.setValue(CommunicationName, getValue());

            ValueChange?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Reverse of OnSliderValueChanged: the value element's number is copied into the slider,
        /// then the same provider write and event follow.
        /// </summary>
        private void OnTextBoxValueChange(object sender, EventArgs e)
        {
            slider.Value = value.getValue();

            if (CommunicationName != null && CommunicationName != "" && !updating)
                communicationProvider.setValue(CommunicationName, getValue());

            ValueChange?.Invoke(this, EventArgs.Empty);
        }

        public string InputName
        {
            get { return inputName.Content.ToString(); }
            set
            {
                inputName.Content = value;
            }
        }
        public string Unit
        {
            get { return value.Unit; }
            set { this.value.Unit = value; }
        }

        /// <summary>
        /// Attached property with default "def"; its change callback copies each new value into the
        /// label through InputName, which writes the label and not this property.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataNumberSliderComponent), new FrameworkPropertyMetadata("def", OnInputNameChanged));

        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((DataNumberSliderComponent)source).InputName = (string)e.NewValue;
        }


        #region DataComponent Members

        /// <summary>
        /// The getter reports "default" only when no provider is held. The setter takes whatever
        /// getProvider returns, so an unregistered name leaves a null provider, and subscriptions
        /// made earlier stay on the previous provider.
        /// </summary>
        public string CommunicationProviderName
        {
            get {
                string name = "default";
                if (communicationProvider != null) {
                    name = communicationProvider.getCommunicationProviderName();
                }
                return name;
            }
            set
            {
                communicationProvider = DataProvider.getProvider(value);
            }
        }

        public string CommunicationName { get { return communicationName; }
            set
            {
                // Range changes can move the slider's value: a slider at 50 given the provider
                // range 0..20 is coerced to 20 and raises ValueChanged, and this flag keeps that
                // 20 from being written to the provider.
                updating = true;
                communicationName = value;
                if (communicationName != null && communicationName != "" && communicationProvider!=null)
                {
                    int _minv = (int)communicationProvider.getMinValue(communicationName);
                    int _maxv = (int)communicationProvider.getMaxValue(communicationName);
                    minValue = _minv;
                    maxValue = _maxv;
                    
                    this.value.MinValue = _minv;
                    this.value.MaxValue = _maxv;
                    slider.Minimum = _minv;
                    slider.Maximum = _maxv;

                    // Each non-empty assignment adds one more ValueAvailable subscription.
                    communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;

                    // Re-applies the stored condition now that a key and provider exist, which
                    // registers ValueChange when the condition is non-empty and updates
                    // visibility.
                    VisibilityCondition = visibilityCondition;
                }
                updating = false;
            }
        }


        public string VisibilityCondition
        {
            get { return visibilityCondition; }
            set
            {
                visibilityCondition = value;
                visibilityConditionCalculation.setCondition(value);
                // The ValueChange handler re-reads this key and re-evaluates the condition
                // whenever the provider raises the event; each such assignment adds another
                // subscription.
                if (visibilityCondition != "" && CommunicationName != null && CommunicationName != "" && communicationProvider != null)
                {
                    registerValueChange();                    
                }
                // Visibility is applied at once, even before a key is set.
                setVisible(getVisibilityConditionResult());
            }
        }
        public bool getVisibilityConditionResult()
        {
            return visibilityConditionCalculation.calculate(communicationProvider, this);
        }
        public void registerValueChange()
        {
            communicationProvider.ValueChange += OnSystemConfiguration;
            communicationValueChangeRegistered = true;
        }

        public void unregisterValueChange()
        {
            communicationProvider.ValueChange -= OnSystemConfiguration;
            communicationValueChangeRegistered = false;
        }
        public void unregisterValueAvailable()
        {
            communicationProvider.ValueAvailable -= OnSystemConfiguration;
        }

        /// <summary>
        /// Runs on each tooltip opening and reloads the range into the clamp fields and both
        /// elements. Description and name are looked up under AlternameResourceName when it is
        /// non-empty, while range and default always use CommunicationName.
        /// </summary>
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (CommunicationName != null && CommunicationName != "")
            {
                try
                {
                    int _minv = (int)communicationProvider.getMinValue(CommunicationName);
                    int _maxv = (int)communicationProvider.getMaxValue(CommunicationName);
                    minValue = _minv;
                    maxValue = _maxv;
                    value.MinValue = _minv;
                    value.MaxValue = _maxv;
                    slider.Minimum = _minv;
                    slider.Maximum = _maxv;

                    long defaultValue = communicationProvider.getDefaultValue(CommunicationName);
                    // For "servo" only the displayed numbers are halved by integer division: range
                    // 0..1001 and default 301 show as 0..500 and 150, while the slider keeps the
                    // full range.
                    if (InputType == "servo")
                    {
                        _minv /= 2;
                        _maxv /= 2;
                        defaultValue /= 2;
                    }

                    string unit = "";
                    if (Unit != null && Unit != "")
                    {
                        unit = Unit + " ";
                    }
                    string name = CommunicationName;
                    if (AlternameResourceName != "")
                    {
                        name = AlternameResourceName;
                    }
                    string desc = communicationProvider.getDescription(name);
                    string pname = communicationProvider.getName(name);
                    // With Unit "ms", default 150 and range 0..500 this gives the default text, "
                    // 150ms ", a carriage return, then the range text and " 0..500ms ".
                    string further = VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + defaultValue.ToString() + unit + "\r" + VALLATECControlManager.getText("TOOLTIP_RANGE") + " " + _minv.ToString() + ".." + _maxv.ToString() + unit;
                    // An empty description is replaced by the TOOLTIP_MISSING text.
                    if (desc == "")
                    {
                        desc = VALLATECControlManager.getText("TOOLTIP_MISSING");
                    }
                    value.setToolTip(desc, pname, further);
                    slider.ToolTip = UITool.createTooltip(desc, pname, further, 220);
                }
                catch (Exception)
                {
                    // Reached when any provider call above throws; the tooltip is rebuilt without
                    // the default and range line, and a failure of the calls here leaves the
                    // handler.
                    string name = CommunicationName;
                    if (AlternameResourceName != "")
                    {
                        name = AlternameResourceName;
                    }
                    string desc = communicationProvider.getDescription(name);
                    if (desc == "")
                    {
                        desc = VALLATECControlManager.getText("TOOLTIP_MISSING");
                    }
                    value.setToolTip(desc, communicationProvider.getName(name), "");
                    slider.ToolTip = UITool.createTooltip(desc, communicationProvider.getName(name), "", 220);
                }
            }
            
        }

        /// <summary>
        /// Shared handler for both provider events; it ignores which key changed and always
        /// re-reads this control's own key.
        /// </summary>
        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }

        /// <summary>
        /// setValue clamps the provider value and sets the updating flag, so the value is not
        /// written back, though the change handlers still raise ValueChange. Visibility is
        /// re-evaluated even when no key is set.
        /// </summary>
        private void internal_updateValue()
        {

            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                setValue((int)communicationProvider.getValue(communicationName));
            }

            setVisible(getVisibilityConditionResult());
        }

        /// <summary>
        /// Provider events may arrive off the UI thread; the update is then queued with BeginInvoke
        /// and runs after this call returns.
        /// </summary>
        public void updateValue()
        {
            if (Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() => internal_updateValue()));
            }
        }

        #endregion

        /// <summary>
        /// Setting this is a programmatic update: it is clamped and not written to the provider.
        /// </summary>
        public int CommunicationValue
        {
            get { return getValue(); }
            set { setValue(value); }
        }
        /// <summary>
        /// Changes only the range; the slider's own coercion moves the current value, and the
        /// updating flag keeps that move from reaching the provider.
        /// </summary>
        public int CommunicationMinValue
        {
            get { return minValue; }
            set {
                updating = true;
                minValue = value;
                slider.Minimum = value;
                this.value.MinValue = value;
                updating = false;
            }
        }
        public int CommunicationMaxValue
        {
            get { return maxValue; }
            set {
                updating = true;
                maxValue = value;
                slider.Maximum = value;
                this.value.MaxValue = value;
                updating = false;
            }
        }
        public bool AutoUpdateOnLoad { get; set; }
        public string AlternameResourceName { get; set; }

        /// <summary>
        /// The slider holds the value; its double is truncated toward zero.
        /// </summary>
        public int getValue()
        {
            return (int)slider.Value;
        }
        /// <summary>
        /// Clamps to minValue..maxValue first: with 0..100, 150 becomes 100 and -5 becomes 0.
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
            get { return this.value.InputType; }
            set
            {
                this.value.InputType = value;
            }
        }
        public double EditWidth
        {
            get { return this.value.Width; }
            set
            {
                this.value.Width = value;
            }
        }

        /// <summary>
        /// Inside a FoldableGroup the group decides how to show or hide this control; otherwise
        /// hidden means Collapsed, which takes no layout space.
        /// </summary>
        public void setVisible(bool visible)
        {
            FoldableGroup foldableGroup = UITool.findParent<FoldableGroup>(this);
            if (foldableGroup != null)
            {
                foldableGroup.setVisible(this, visible);
            }
            else
            {
                Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Raised after each change of the slider or the value element, including changes caused by
        /// provider refreshes.
        /// </summary>
        public event EventHandler ValueChange;



    }
}
