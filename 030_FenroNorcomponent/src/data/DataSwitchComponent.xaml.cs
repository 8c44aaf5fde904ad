/*
 * A WPF control that binds a checkable element named value, shown with a label, to a provider key.
 * It binds either the whole key or, when BitPosition is 0 or more, one bit of it. A click writes
 * the new state to the provider (for a bit, by read-modify-write of the current key value) and
 * raises ValueChange. Provider events call updateValue, which sets the check state on the UI
 * thread with noevent set, so a click event raised meanwhile is not written back. The tooltip is
 * rebuilt on each opening from the provider's default value, name, description and item name.
 */
using FenroNor.component.data.provider;
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenroNor.component.data
{
    /// <summary>
    /// Interaction logic for DataSwitchComponent.xaml
    /// </summary>
    public partial class DataSwitchComponent : UserControl, DataComponent
    {

        string communicationName;
        private bool communicationValueAvailableRegistered = false;
        private bool communicationValueChangeRegistered = false;

        private string visibilityCondition = "";
        private DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        IDataProvider communicationProvider;

        /// <summary>
        /// True while internal_updateValue pushes a provider value into the check state;
        /// OnValueChange then neither writes to the provider nor raises ValueChange.
        /// </summary>
        bool noevent = false;

        public DataSwitchComponent()
        {
            InitializeComponent();

            // User clicks on the inner element drive OnValueChange, and the tooltip is built on
            // demand in OnToolTipOpening.
            value.Click += OnValueChange;
            value.ToolTipOpening += OnToolTipOpening;
            value.ToolTip = "";
            AlternameResourceName = "";

            // -1 selects whole-value mode until a bit position of 0 or more is assigned.
            BitPosition = -1;

            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

            // Null when no "default" provider is registered.
            communicationProvider = DataProvider.getProvider();


            Unloaded += OnUnloaded;
            Loaded += OnLoaded;

        }

        /// <summary>
        /// Remove then add keeps a single handler per event; AutoUpdateOnLoad makes only the first
        /// Loaded read the provider.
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
            if (AutoUpdateOnLoad)
            {
                updateValue();
                AutoUpdateOnLoad = false;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (communicationValueAvailableRegistered)
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
            if (communicationValueChangeRegistered)
                communicationProvider.ValueChange -= OnSystemConfiguration;
        }

        public string InputName
        {
            get { return inputName.Content.ToString(); }
            set
            {
                inputName.Content = value;
            }
        }

        /// <summary>
        /// Attached property with default "def"; its callback forwards new values to the label via
        /// InputName.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataSwitchComponent), new FrameworkPropertyMetadata("def", OnInputNameChanged));

        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((DataSwitchComponent)source).InputName = (string)e.NewValue;
        }



        /// <summary>
        /// Set this before CommunicationName, which subscribes on the provider held at that moment;
        /// an unknown name gives null.
        /// </summary>
        public string CommunicationProviderName
        {
            get
            {
                string name = "default";
                if (communicationProvider != null)
                {
                    name = communicationProvider.getCommunicationProviderName();
                }
                return name;
            }
            set
            {
                communicationProvider = DataProvider.getProvider(value);
            }
        }


        public string CommunicationName
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                if (communicationName != null && communicationName != "" && communicationProvider!=null)
                {

                    // Each non-empty assignment adds another ValueAvailable subscription.
                    communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;

                    // Re-applies the stored condition now that a key exists.
                    VisibilityCondition = visibilityCondition;
                }
            }
        }


        public string VisibilityCondition
        {
            get { return visibilityCondition; }
            set
            {
                visibilityCondition = value;
                visibilityConditionCalculation.setCondition(value);
                // A non-empty condition with a key adds a ValueChange subscription on each
                // assignment; visibility is applied at once.
                if (visibilityCondition != "" && CommunicationName != null && CommunicationName != "" && communicationProvider != null)
                {
                    registerValueChange();
                }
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
        /// In bit mode the lookup name gets "_" and the bit number appended: key "Flags" with
        /// BitPosition 3 becomes "Flags_3". Description, name and item name are all looked up under
        /// that name.
        /// </summary>
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (CommunicationName != null && CommunicationName != "")
            {
                long defaultValue = communicationProvider.getDefaultValue(CommunicationName);

                string name = CommunicationName;
                if (AlternameResourceName != "")
                {
                    name = AlternameResourceName;
                }
                if (BitPosition>=0)
                    name = name + "_" + BitPosition.ToString();
                string desc = communicationProvider.getDescription(name);
                if (desc == "")
                {
                    desc = VALLATECControlManager.getText("TOOLTIP_MISSING");
                }

                string further = "";
                if (BitPosition>=0)
                {
                    // The default's bit picks item 0 or 1: for default 10 (binary 1010), bit 3
                    // gives 10 & 8 = 8, so item 1, and bit 2 gives 10 & 4 = 0, so item 0.
                    int setValue = ((defaultValue & (1 << BitPosition))==0) ? 0 : 1;
                    further = communicationProvider.getItemName(name, setValue);
                    // Without an item name the whole default is shown, 10 rather than the bit's 1.
                    if (further == null || further == "")
                    {   
                        further = defaultValue.ToString();
                    }
                }
                else
                {
                    // Whole-value mode looks up the item for the full default value and falls back
                    // to the number.
                    further = communicationProvider.getItemName(name, defaultValue);
                    if (further == null || further == "")
                    {
                        further = defaultValue.ToString();
                    }
                }
                // No range line is added here; the text ends with a carriage return.
                further = VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + further + "\r";
                
                
                value.ToolTip = UITool.createTooltip(desc, communicationProvider.getName(name), further, 220);
            }
        }


        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }
        private void internal_updateValue()
        {
            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                noevent = true;
                // The value is masked to one bit: a provider value of 10 (1010) gives 2 for bit 1,
                // which setValue treats as checked, and 0 for bit 2, which is unchecked.
                if (BitPosition >= 0)
                {
                    setValue((int)communicationProvider.getValue(CommunicationName) & (1 << BitPosition));
                }
                else
                {
                    setValue((int)communicationProvider.getValue(CommunicationName));
                }
                noevent = false;
            }

            // Visibility is re-evaluated on every refresh, with or without a key.
            setVisible(getVisibilityConditionResult());
        }

        /// <summary>
        /// Off the UI thread the refresh is queued with BeginInvoke and finishes after this
        /// returns.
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

        private void OnValueChange(object sender, EventArgs e)
        {
            if (!noevent)
            {
                if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
                {
                    if (BitPosition >= 0)
                    {
                        // Reads the current provider value so the other bits survive. For 10 with
                        // bit 0 checked: 10 & ~1 = 10, then 10 | 1 = 11. For 10 with bit 3
                        // unchecked: 10 & ~8 = 2.
                        long currentValue = communicationProvider.getValue(CommunicationName);
                        currentValue = currentValue & (~(1 << BitPosition));
                        if (getValue() != 0)
                            currentValue = currentValue | (1 << BitPosition);
                        communicationProvider.setValue(CommunicationName, currentValue);
                    }
                    else
                    {
                        // Whole-value mode writes 1 or 0.
                        communicationProvider.setValue(CommunicationName, getValue());
                    }
                }
                    

                // Raised for user clicks even without a key or provider, but not while noevent is
                // set.
                ValueChange?.Invoke(this, EventArgs.Empty);
            }

        }

        public int getValue()
        {
            return value.IsChecked ? 1 : 0;
        }
        /// <summary>
        /// Any nonzero value checks the element, so masked values such as 8 count as on.
        /// </summary>
        public void setValue(int value)
        {
            this.value.IsChecked = (value == 0) ? false : true;
        }

        /// <summary>
        /// Inside a FoldableGroup the group handles visibility; otherwise hidden means Collapsed.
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
        /// A negative value binds the whole key; 0 or more binds that single bit.
        /// </summary>
        public int BitPosition { get;set; }
        public bool AutoUpdateOnLoad { get; set; }
        /// <summary>
        /// When non-empty, replaces CommunicationName only in tooltip lookups, not in value reads
        /// or writes.
        /// </summary>
        public string AlternameResourceName { get; set; }


        public event EventHandler ValueChange;
    }

}
