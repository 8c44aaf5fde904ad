/*
 * Wraps a labelled NumberBox, named value in the markup, and binds it to one named provider value.
 * It adds a unit, an alternate resource name for tooltip texts and a public ValueChange event. Two
 * flags record which provider events are subscribed, so the Unloaded handler can detach them and
 * the Loaded handler can attach them again when the control comes back into the tree. Edits flow
 * from the inner box to the provider and then out through ValueChange. Provider events flow back
 * through updateValue on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using FenroNor.component.data.provider;
using VALLATECControlManager = FenroNor.component.VALLATECControlManager;
using FenroNor.util;


namespace FenroNor.component.data
{
    /// <summary>
    /// Interaction logic for DataNumberComponent.xaml
    /// </summary>
    public partial class DataNumberComponent : UserControl, DataComponent
    {
        // components input Property
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataNumberComponent), new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnInputNameChanged)));


        public DataNumberComponent()
        {
            InitializeComponent();
            // Edits and tooltip requests of the inner box are routed through this control, so they
            // use its provider binding, unit and alternate resource name.
            this.value.ValueChange += new EventHandler(OnValueChange);
            this.value.ToolTipSetup += new ToolTipEventHandler(OnToolTipOpening);
            this.value.setToolTip(" ","","");

            // Empty means tooltip texts are looked up under CommunicationName itself.
            AlternameResourceName = "";
            // The initial refresh is done once on the first Loaded, when
            // VALLATECControlManager.AUTOUPDATE_ONLOAD is set, and not on later reloads.
            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

            communicationProvider = DataProvider.getProvider("default");
            // Unloaded and Loaded detach and reattach the provider subscriptions, so the provider
            // does not call the control while it is out of the visual tree.
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// These flags are set by the CommunicationName setter and by registerValueChange, and
        /// ValueChange is cleared by unregisterValueChange. They stay set across Unloaded, so
        /// Loaded knows what to restore.
        /// </summary>
        private bool communicationValueAvailableRegistered = false;
        private bool communicationValueChangeRegistered = false;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded also fires the first time after the setters already subscribed, so any existing
            // handler is removed before it is added again.
            if( communicationValueAvailableRegistered )
            {
                this.communicationProvider.ValueAvailable -= OnSystemConfiguration;
                this.communicationProvider.ValueAvailable += OnSystemConfiguration;
            }
            if( communicationValueChangeRegistered)
            {
                this.communicationProvider.ValueChange -= OnSystemConfiguration;
                this.communicationProvider.ValueChange += OnSystemConfiguration;
            }
            // After the first refresh the flag is cleared, so later reloads rely on the restored
            // subscriptions alone.
            if( AutoUpdateOnLoad )
            {
                this.updateValue();
                AutoUpdateOnLoad = false;
            }
        }
        /// <summary>
        /// Only detaches; the flags stay true so the next Loaded restores the same subscriptions.
        /// </summary>
        private void OnUnloaded( object sender, RoutedEventArgs e )
        {
            if (communicationValueAvailableRegistered)
            {
                this.communicationProvider.ValueAvailable -= OnSystemConfiguration;
            }
            if (communicationValueChangeRegistered)
            {
                this.communicationProvider.ValueChange -= OnSystemConfiguration;
            }
        }

        // component's input Property handling
        public string InputName
        {
            // Returns the label's content as text, so the label needs content before this is read.
            get { return inputName.Content.ToString(); }
            set { inputName.Content = value; }
        }
        /// <summary>
        /// Forwards values set through the dependency property, for example from markup, into the
        /// label.
        /// </summary>
        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((DataNumberComponent)source).InputName = (string)e.NewValue;
        }

        
        private string communicationName;

        private IDataProvider communicationProvider;
        public string CommunicationProviderName
        {
            get
            {
                String pname = "default";
                if( communicationProvider != null)
                {
                    pname = communicationProvider.getCommunicationProviderName();
                }
                return pname;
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
                // Binding copies the provider range into the inner box, subscribes ValueAvailable,
                // records that, and then re-applies the stored condition so that a condition set
                // before the name gets its ValueChange subscription.
                if (this.communicationName != null && this.communicationName != "" && communicationProvider != null)
                {
                    this.value.MinValue = (int)communicationProvider.getMinValue(this.CommunicationName);
                    this.value.MaxValue = (int)communicationProvider.getMaxValue(this.CommunicationName);
                    this.communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;

                    VisibilityCondition = visibilityCondition;
                }
            }
        }

        string visibilityCondition = "";
        DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        public string VisibilityCondition
        {
            get
            {
                return visibilityCondition;
            }
            set
            {
                visibilityCondition = value;
                visibilityConditionCalculation.setCondition(value);

                // ValueChange is subscribed only when a condition and a name are both present;
                // without a condition, refreshes come from ValueAvailable alone.
                if (visibilityCondition != "" && communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    registerValueChange();
                }

                setVisible(getVisibilityConditionResult());
            }
        }
        public bool getVisibilityConditionResult()
        {
            return visibilityConditionCalculation.calculate(communicationProvider,this);
        }
        /// <summary>
        /// Records the subscription so that Loaded and Unloaded handle it too.
        /// </summary>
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
        /// Rebuilds the inner box's tooltip just before display and refreshes the box range from
        /// the provider along the way.
        /// </summary>
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                long minValue = communicationProvider.getMinValue(this.CommunicationName);
                long maxValue = communicationProvider.getMaxValue(this.CommunicationName);

                value.MinValue = (int)minValue;
                value.MaxValue = (int)maxValue;

                long defaultValue = communicationProvider.getDefaultValue(this.communicationName);

                // For "servo" input only the displayed numbers are halved, using integer division;
                // the box range set above keeps the full values.
                if (this.InputType == "servo")
                {
                    minValue /= 2;
                    maxValue /= 2;
                    defaultValue /= 2;
                }

                // AlternameResourceName redirects only the description and name lookups; the
                // default value and the range are still read under CommunicationName.
                String resname = communicationName;
                if (this.AlternameResourceName != "")
                {
                    resname = this.AlternameResourceName;
                }

                String description = communicationProvider.getDescription(resname);
                if (description == "")
                {
                    description = VALLATECControlManager.getText("TOOLTIP_MISSING");
                }
                // The unit is given a trailing space and appended straight after the numbers: with
                // Unit "mm", default 10 and range 0..100, the parts read "10mm " and "0..100mm ",
                // each after its localized label, joined by a carriage return.
                String unit = "";
                if( Unit != null && Unit != "")
                {
                    unit = Unit + " ";
                }
                value.setToolTip(description, communicationProvider.getName(resname),
                    VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + defaultValue.ToString() + unit +  "\r" + VALLATECControlManager.getText("TOOLTIP_RANGE") + " " + minValue.ToString() + ".." + maxValue.ToString()+unit);
            }
        }
        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }

        private void internal_updateValue()
        {
            // Visibility below is re-evaluated even when nothing is bound.
            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                setValue( (int)communicationProvider.getValue(this.communicationName) );
            }

            setVisible(getVisibilityConditionResult());
        }
        /// <summary>
        /// Off the UI thread the refresh is queued with BeginInvoke and runs later; on it, the
        /// refresh runs at once.
        /// </summary>
        public void updateValue()
        {
            if (this.Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() => { internal_updateValue(); }));
            }

        }


        /// <summary>
        /// Raised after every edit of the inner box, after any write to the bound provider, with
        /// this control as sender and empty arguments.
        /// </summary>
        public event EventHandler ValueChange;
        private void OnValueChange(object sender, EventArgs e)
        {
            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                communicationProvider.setValue(this.communicationName, this.getValue());
            }
            // Also raised when no name is bound, so listeners see edits of unbound controls too.
            if(ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// getValue and setValue pass straight through to the inner box.
        /// </summary>
        public int getValue()
        {
            return this.value.getValue();
        }
        public void setValue(int value)
        {
            this.value.setValue(value);
        }

        public string InputType
        {
            get
            {
                return this.value.InputType;
            }
            set
            {
                this.value.InputType = value;
            }
        }

        /// <summary>
        /// NumberBorder reads and writes the inner box's Background brush.
        /// </summary>
        public Brush NumberBorder
        {
            get
            {
                return this.value.Background;
            }
            set
            {
                this.value.Background = value;
            }

        }
        public Brush NumberBackground
        {
            get
            {
                return this.value.NumberBackground;
            }
            set
            {
                this.value.NumberBackground = value;
            }
        }

        public string Unit
        {
            get
            {
                return this.value.Unit;
            }
            set
            {
                this.value.Unit = value;
            }
        }

        /// <summary>
        /// Sets only the inner box's width, not the width of the whole control.
        /// </summary>
        public double EditWidth
        {
            get
            {
                return value.Width;
            }
            set
            {
                this.value.Width = value;
            }
        }

        /// <summary>
        /// Inside a FoldableGroup the group handles showing and hiding; otherwise a hidden control
        /// is collapsed.
        /// </summary>
        public void setVisible(bool visible)
        {
            FoldableGroup fg = UITool.findParent<FoldableGroup>(this);
            if (fg != null)
            {
                fg.setVisible(this, visible);
            }
            else
            {
                this.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Cleared after the first Loaded refresh; setting it true again makes the next Loaded
        /// refresh once more.
        /// </summary>
        public bool AutoUpdateOnLoad
        {
            get;
            set;
        }

        /// <summary>
        /// When non-empty, this key replaces CommunicationName for tooltip description and name
        /// lookups.
        /// </summary>
        public String AlternameResourceName
        {
            get;
            set;
        }
    }
}
