/*
 * Shows a three-point curve with one number box per point. The points are bound to provider values
 * named CommunicationName followed by ".point1", ".point2" and ".point3". An optional second
 * value, named by CommunicationNameSmooth, switches the curve's smoothing, with nonzero meaning
 * smooth. Provider events lead to updateValue, which copies each point into its box and into the
 * curve on the UI thread. An edit in any box writes all three points back, updates the curve and
 * raises ValueChange. Three flags record the subscriptions so that Unloaded can detach them and
 * Loaded can attach them again. The curve is stretched to the control's width on Loaded and on
 * every size change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using FenroNor.component.data.provider;
using VALLATECControlManager = FenroNor.component.VALLATECControlManager;
using FenroNor.util;


namespace FenroNor.component.data
{
    /// <summary>
    /// Interaction logic for DataPointCurve3Component.xaml
    /// </summary>
    public partial class DataPointCurve3Component : UserControl, DataComponent
    {
        // components input Property
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataPointCurve3Component), new FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnInputNameChanged)));


        public DataPointCurve3Component()
        {
            InitializeComponent();
            // Loaded and SizeChanged share one handler; SizeChangedEventArgs is a RoutedEventArgs,
            // so the same method fits both events.
            this.Loaded += OnSizeChanged;
            this.SizeChanged += OnSizeChanged;

            // This sets the curve's initial scale and point count only; the number boxes keep
            // their own range until PointMinValue or PointMaxValue is set.
            pointcurve.PointMaxValue = 100;
            pointcurve.PointCount = 3;
            // Maps point numbers to boxes, with index 0 holding point 1, so every per-point method
            // subtracts one from the 1-based number.
            this.numerbox[0] = this.point1;
            this.numerbox[1] = this.point2;
            this.numerbox[2] = this.point3;
            for ( int i = 0; i < numerbox.Length; i++ )
            {
                this.numerbox[i].ValueChange += new EventHandler(OnValueChange);
                this.numerbox[i].ToolTipSetup += new ToolTipEventHandler(OnToolTipOpening);

                this.numerbox[i].setToolTip(" ", "", "");
            }

            // Empty means tooltip texts are looked up under CommunicationName.
            AlternameResourceName = "";
            // When set, the first Loaded pulls all values once and then clears it.
            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

            communicationProvider = DataProvider.getProvider("default");

            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        private bool communicationValueAvailableRegistered = false;
        private bool communicationValueChangeRegistered = false;
        /// <summary>
        /// Smoothing has its own flag because its handler listens to both ValueAvailable and
        /// ValueChange, separately from the point subscriptions.
        /// </summary>
        private bool communicationSmoothRegistered = false;
        /// <summary>
        /// Loaded also fires the first time after the setters already subscribed, so each handler
        /// is removed before it is added again.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (communicationValueAvailableRegistered)
            {
                this.communicationProvider.ValueAvailable -= OnSystemConfiguration;
                this.communicationProvider.ValueAvailable += OnSystemConfiguration;
            }
            if (communicationValueChangeRegistered)
            {
                this.communicationProvider.ValueChange -= OnSystemConfiguration;
                this.communicationProvider.ValueChange += OnSystemConfiguration;
            }
            // The smoothing handler is removed from both events before being added back, so Loaded
            // does not stack a second copy after the setter's subscription.
            if( communicationSmoothRegistered)
            {
                this.communicationProvider.ValueAvailable -= OnConfigurationChangeSmooth;
                this.communicationProvider.ValueChange -= OnConfigurationChangeSmooth;
                this.communicationProvider.ValueAvailable += OnConfigurationChangeSmooth;
                this.communicationProvider.ValueChange += OnConfigurationChangeSmooth;
            }
            if (AutoUpdateOnLoad)
            {
                this.updateValue();
                AutoUpdateOnLoad = false;
            }
        }
        /// <summary>
        /// Only detaches; all three flags stay true, so the next Loaded restores the same
        /// subscriptions.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (communicationValueAvailableRegistered)
            {
                this.communicationProvider.ValueAvailable -= OnSystemConfiguration;
            }
            if (communicationValueChangeRegistered)
            {
                this.communicationProvider.ValueChange -= OnSystemConfiguration;
            }
            if (communicationSmoothRegistered)
            {
                this.communicationProvider.ValueAvailable -= OnConfigurationChangeSmooth;
                this.communicationProvider.ValueChange -= OnConfigurationChangeSmooth;
            }
        }
        private void OnSizeChanged(object sender, RoutedEventArgs e)
        {
            pointcurve.Width = this.ActualWidth;
        }

        // component's input Property handling
        public string InputName
        {
            get { return inputName.Content.ToString(); }
            set { inputName.Content = value; }
        }
        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((DataPointCurve3Component)source).InputName = (string)e.NewValue;
        }

        // This component has to differnt communication source. One for the coefficience and one for a boolen smoothing value
        private IDataProvider communicationProvider;

        private string communicationName;
        private string communicationNameSmooth;

        public string CommunicationProviderName
        {
            get
            {
                String pname = "default";
                if (communicationProvider != null)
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
                // Binding only subscribes ValueAvailable. No range is read from the provider here,
                // so the boxes' range comes from PointMinValue and PointMaxValue.
                if (communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;

                    // Re-applying the stored condition gives a condition set before the name its
                    // ValueChange subscription.
                    VisibilityCondition = visibilityCondition;
                }
            }
        }

        public string CommunicationNameSmooth
        {
            get { return communicationNameSmooth; }
            set
            {
                communicationNameSmooth = value;
                // The flag is cleared first, so it ends up true only when the new name is
                // non-empty and a provider is held.
                communicationSmoothRegistered = false;
                if (communicationNameSmooth != null && communicationNameSmooth != "" && communicationProvider != null)
                {
                    // Smoothing follows both first availability and later changes of its value.
                    communicationProvider.ValueAvailable += OnConfigurationChangeSmooth;
                    communicationProvider.ValueChange += OnConfigurationChangeSmooth;
                    communicationSmoothRegistered = true;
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

                // ValueChange for the points is subscribed only when a condition and a name are
                // both present.
                if (visibilityCondition != "" && communicationName != null && communicationName != "" && communicationProvider != null)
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
        /// Filled in the constructor with point1 to point3; its length of three drives every
        /// per-point loop.
        /// </summary>
        NumberBox[] numerbox = new NumberBox[3];

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {

            if (communicationName != null && communicationName != "")
            {
                // A sender that is none of the three boxes falls back to point 1.
                int pointNr = 1;
                for (int i = 0; i < numerbox.Length; i++)
                {
                    if (sender == numerbox[i])
                    {
                        pointNr = i + 1;
                        break;
                    }
                }

                // The default is always read under CommunicationName plus the point suffix, even
                // when an alternate resource name is set: for name "curve" and the second box the
                // key is "curve.point2".
                long defaultValue = communicationProvider.getDefaultValue(communicationName + ".point" + pointNr.ToString());

                String resname = communicationName;
                if (this.AlternameResourceName != "")
                {
                    resname = this.AlternameResourceName;
                }

                // The description falls back from the point key to the shared key, and then to the
                // localized TOOLTIP_MISSING text.
                String description = communicationProvider.getDescription(resname + ".point" + pointNr.ToString());
                if (description == "")
                {
                    description = communicationProvider.getDescription(resname);
                    if (description == "")
                    {
                        description = VALLATECControlManager.getText("TOOLTIP_MISSING");
                    }
                }
                // The same text, for the point whose box raised the request, is written to all
                // three boxes. It has a default line but no range line.
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].setToolTip(description, communicationProvider.getName(resname + ".point" + pointNr.ToString()),
                        VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + defaultValue.ToString()+"\r");
                }
            }
        }
        private void OnConfigurationChangeSmooth(object sender, EventArgs e)
        {
            // A nonzero provider value turns smoothing on and zero turns it off; the curve is
            // redrawn either way.
            if (CommunicationNameSmooth != null && CommunicationNameSmooth != "" && communicationProvider != null)
            {
                pointcurve.Smooth = communicationProvider.getValue(CommunicationNameSmooth) != 0L;
                pointcurve.InvalidateVisual();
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
                // For each point N from 1 to 3, the provider value "name.pointN" goes into box N.
                // It is then read back from that box into curve index N-1.
                for (int pointNr = 1; pointNr <= numerbox.Length; pointNr++)
                {
                    setValue(pointNr, (int)communicationProvider.getValue(communicationName + ".point" + pointNr.ToString()));
                    pointcurve.setPoint(pointNr - 1, getValue(pointNr));
                }
                // Smoothing is refreshed here only when a smooth name is set, so a curve without
                // one keeps its current Smooth setting.
                if (CommunicationNameSmooth != null)
                {
                    pointcurve.Smooth = communicationProvider.getValue(CommunicationNameSmooth) != 0L;
                    pointcurve.InvalidateVisual();
                }
            }
            // Visibility is re-evaluated even when no name is bound.
            setVisible(getVisibilityConditionResult());
        }
        public void updateValue()
        {
            // Off the UI thread the refresh is queued with BeginInvoke and runs later.
            if (this.Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() => { internal_updateValue(); }));
            }

        }

        public event EventHandler ValueChange;
        private void OnValueChange(object sender, EventArgs e)
        {

            if (CommunicationName != null && CommunicationName != "")
            {
                // Any single edit writes all three points back, not only the edited one, and
                // redraws them so the curve matches the boxes.
                for (int pointNr = 1; pointNr <= numerbox.Length; pointNr++)
                {
                    communicationProvider.setValue(CommunicationName + ".point" + pointNr.ToString(), getValue(pointNr));
                    pointcurve.setPoint(pointNr - 1, getValue(pointNr));
                }
            }
            // Raised after every edit, whether or not a name is bound, with this control as
            // sender.
            if( ValueChange != null )
            {
                ValueChange(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// The point number is 1-based and valid only from 1 to 3; any other number falls outside
        /// the array.
        /// </summary>
        public int getValue(int point)
        {
            return this.numerbox[point-1].getValue();
        }
        public void setValue(int point, int value)
        {
            this.numerbox[point-1].setValue(value);
        }

        /// <summary>
        /// The getter reports the first box's limit. The setter applies one limit to the curve and
        /// to all three boxes, so they share a single range.
        /// </summary>
        public int PointMinValue
        {
            get { return numerbox[0].MinValue; }
            set
            {
                pointcurve.PointMinValue = value;
                for( int i = 0; i < numerbox.Length; i++ )
                {
                    numerbox[i].MinValue = value;
                }
            }
        }
        public int PointMaxValue
        {
            get { return numerbox[0].MaxValue; }
            set
            {
                pointcurve.PointMaxValue = value;
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].MaxValue = value;
                }
            }
        }

        public string Unit
        {
            // Reports the first box's unit; the setter gives all three boxes the same unit.
            get { return numerbox[0].Unit; }
            set
            {
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].Unit = value;
                }
            }
        }

        public void setVisible(bool visible)
        {
            // Inside a FoldableGroup the group handles showing and hiding; otherwise a hidden
            // control is collapsed.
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
        /// When non-empty, this key replaces CommunicationName in the tooltip description and name
        /// lookups, keeping the ".pointN" suffix.
        /// </summary>
        public String AlternameResourceName
        {
            get;
            set;
        }
    }
}
