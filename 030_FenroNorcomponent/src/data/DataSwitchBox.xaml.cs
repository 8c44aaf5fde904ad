/*
 * A WPF control that draws a two-state switch from four box elements and binds it to one provider
 * key as 0 or 1. A mouse down flips the state, redraws, writes 1 or 0 to the provider and raises
 * Click. Provider ValueAvailable and ValueChange events call updateValue, which reads the key on
 * the UI thread and re-evaluates the visibility condition. Setting CommunicationName builds the
 * tooltip and subscribes, and Loaded and Unloaded re-add and remove the subscriptions.
 */
using FenroNor.component.data.provider;
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenroNor.component.data
{
    /// <summary>
    /// Interaction logic for DataSwitchBox.xaml
    /// </summary>
    public partial class DataSwitchBox : UserControl, DataComponent
    {

        string communicationName;
        private bool communicationValueAvailableRegistered = false;
        private bool communicationValueChangeRegistered = false;

        private string visibilityCondition = "";
        private DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        IDataProvider communicationProvider;


        /// <summary>
        /// The switch's only state; updateState turns it into the visibility of the four box
        /// elements.
        /// </summary>
        bool ischecked = false;

        SolidColorBrush boxInnerFillInactive = new SolidColorBrush(Color.FromRgb(224, 224, 224));
        SolidColorBrush boxInnerFillActive = new SolidColorBrush(Color.FromRgb(44, 90, 145));

        public DataSwitchBox()
        {
            InitializeComponent();

            // Null if no "default" provider is registered; CommunicationName then neither builds
            // the tooltip nor subscribes.
            communicationProvider = DataProvider.getProvider();

            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

            // Draws the initial off state, so the elements do not keep the visibility they were
            // loaded with.
            updateState();

            Unloaded += OnUnloaded;
            Loaded += OnLoaded;

        }

        /// <summary>
        /// Remove then add keeps one handler per event; only the first Loaded with AutoUpdateOnLoad
        /// pulls the provider value.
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

        /// <summary>
        /// Detaches while off the visual tree; OnLoaded re-attaches from the flags.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (communicationValueAvailableRegistered)
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
            if (communicationValueChangeRegistered)
                communicationProvider.ValueChange -= OnSystemConfiguration;
        }


        /// <summary>
        /// Set this before CommunicationName, because the tooltip and subscriptions use the
        /// provider held at that moment; an unknown name gives a null provider.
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
                    // The tooltip is built once, from description and name only, and later
                    // provider changes do not refresh it.
                    ToolTip = UITool.createTooltip(communicationProvider.getDescription(value), communicationProvider.getName(value), "", 220);
                    // Each non-empty assignment adds another ValueAvailable subscription.
                    communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;
                    // Re-applies the stored condition now that a key exists, subscribing to
                    // ValueChange if the condition is non-empty.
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

        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }
        private void internal_updateValue()
        {
            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                // Only a provider value of exactly 1 turns the switch on; 0, 2 or -1 all show off.
                // setValue neither writes back nor raises Click.
                setValue((int)communicationProvider.getValue(CommunicationName) == 1 ? true : false);
            }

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






        public bool getValue()
        {
            return ischecked;
        }
        /// <summary>
        /// Programmatic set: it redraws only, without writing to the provider or raising Click.
        /// </summary>
        public void setValue(bool value)
        {
            ischecked = value;
            updateState();
        }
        public bool IsChecked
        {
            get { return getValue(); }
            set { setValue(value); }
        }

        /// <summary>
        /// Off shows the right-hand pair and collapses the left-hand pair; on does the reverse.
        /// </summary>
        private void updateState()
        {
            BoxInnerRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
            BoxRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
            BoxInnerLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
            BoxLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Flips and redraws before writing, so getValue already returns the new state; Click is
        /// raised even when no key or provider is set.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            ischecked = !ischecked;
            updateState();
            if (CommunicationName != null && CommunicationName != "" && communicationProvider != null)
            {
                communicationProvider.setValue(CommunicationName, getValue() ? 1 : 0);
            }

            Click?.Invoke(this, EventArgs.Empty);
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
        /// Inside a FoldableGroup the group handles showing and hiding; otherwise hidden means
        /// Collapsed.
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

        public bool AutoUpdateOnLoad { get; set; }

        /// <summary>
        /// Raised after each user toggle and never by provider refreshes.
        /// </summary>
        public event EventHandler Click;
        public event EventHandler ValueChange;
    }
}
