/*
 * Binds a five-point curve editor to a data provider: five number boxes hold the point values and
 * mirror them into the `pointcurve` drawing. Values flow in from the provider through
 * `updateValue`, which marshals to the UI thread. Values flow out through `OnValueChange`, which
 * writes every point back and raises `ValueChange`. Provider subscriptions are tracked by three
 * flags so that `OnLoaded` and `OnUnloaded` can reattach or detach exactly the handlers that the
 * property setters added. Visibility is recomputed from `VisibilityCondition` after each update
 * and goes through an enclosing `FoldableGroup` when there is one.
 */
using FenroNor.util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FenroNor.component.data {
    /// <summary>
    /// Interaction logic for DataPointCurve5Component.xaml
    /// </summary>
    public partial class DataPointCurve5Component : UserControl, DataComponent {
        // InputName dependency property
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(String), typeof(DataPointCurve5Component), new FrameworkPropertyMetadata("def", new PropertyChangedCallback(DataPointCurve5Component.OnInputNameChanged)));

        /// <summary>
        /// Starts as the "default" provider and is replaced only by the `CommunicationProviderName`
        /// setter; every read, write and subscription uses it.
        /// </summary>
        private provider.IDataProvider communicationProvider;
        /// <summary>
        /// Base key for the points: with "curve" the provider keys are "curve.point1" through
        /// "curve.point5".
        /// </summary>
        private string communicationName;
        /// <summary>
        /// Provider key whose non-zero value switches the curve to smooth drawing.
        /// </summary>
        private string communicationNameSmooth;
        /// <summary>
        /// Boxes in point order, so index i holds point i+1; the public `getValue` and `setValue`
        /// take the 1-based point number.
        /// </summary>
        private NumberBox[] numerbox = new NumberBox[5];
        public DataPointCurve5Component()
        {

            this.InitializeComponent();

            // Hooked to Loaded as well as SizeChanged, so the curve gets the control's width once
            // the first layout has run.
            this.Loaded += OnSizeChanged;
            this.SizeChanged += OnSizeChanged;

            // The curve's range of 100 and its count of 5 are fixed here, while the boxes' range
            // is set separately through `PointMinValue` and `PointMaxValue`.
            pointcurve.PointMaxValue = 100;
            pointcurve.PointCount = 5;

            // assign control in array for easier use
            numerbox[0] = point1;
            numerbox[1] = point2;
            numerbox[2] = point3;
            numerbox[3] = point4;
            numerbox[4] = point5;

            // initial value and default register events
            for (int i = 0; i < numerbox.Length; i++)
            {
                // Any edit in any box goes through the same handler, which writes all five points
                // back to the provider.
                numerbox[i].ValueChange += OnValueChange;
                numerbox[i].ToolTipSetup += OnToolTipOpening;
                // A non-empty placeholder tooltip, whose real text is filled in later by
                // `OnToolTipOpening`.
                numerbox[i].setToolTip (" ", "", "");
            }

            AlternameResourceName = "";
            // Takes the shared default; `OnLoaded` clears it after the first refresh, so a reload
            // does not read the provider again.
            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;
            communicationProvider = FenroNor.component.data.provider.DataProvider.getProvider("default");

            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// These flags record which provider handlers the setters attached, so load and unload can
        /// detach and reattach the same set.
        /// </summary>
        private bool communicationValueAvailableRegistered = false;
        private bool communicationValueChangeRegistered = false;
        private bool communicationSmoothRegistered = false;
        /// <summary>
        /// Runs on every load, including each time the control is re-added to the visual tree after
        /// an unload.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // register value change if needed
            if (communicationValueAvailableRegistered) {
                // Removing before adding keeps a single subscription, whether or not `OnUnloaded`
                // ran in between.
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
                communicationProvider.ValueAvailable += OnSystemConfiguration;
            }

            if (communicationValueChangeRegistered)
            {
                communicationProvider.ValueChange -= OnSystemConfiguration;
                communicationProvider.ValueChange += OnSystemConfiguration;
            }

            if (communicationSmoothRegistered)
            {
                communicationProvider.ValueAvailable -= OnConfigurationChangeSmooth;
                communicationProvider.ValueChange -= OnConfigurationChangeSmooth;
                communicationProvider.ValueAvailable += OnConfigurationChangeSmooth;
                communicationProvider.ValueChange += OnConfigurationChangeSmooth;
            }

            // update value only on first load
            if (AutoUpdateOnLoad)
            {
                // A first-time pull of all point values and the visibility state from the
                // provider.
                updateValue();
                AutoUpdateOnLoad = false;
            }


        }

        /// <summary>
        /// Detaches the provider handlers but leaves the flags set, so the next `OnLoaded` can
        /// attach them again.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // unregister value change if needed
            if (communicationValueAvailableRegistered)
            {
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
            }

            if (communicationValueChangeRegistered)
            {
                communicationProvider.ValueChange -= OnSystemConfiguration;
            }

            if (communicationSmoothRegistered)
            {
                communicationProvider.ValueAvailable -= OnConfigurationChangeSmooth;
                communicationProvider.ValueChange -= OnConfigurationChangeSmooth;
            }

        }

        /// <summary>
        /// Only the width follows the control; the curve's height is not changed here.
        /// </summary>
        private void OnSizeChanged(object sender, RoutedEventArgs e) {
            pointcurve.Width = this.ActualWidth;
        }

        public String InputName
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
        /// <summary>
        /// Forwards the dependency property value to the label, so `InputName` set from XAML ends
        /// up in `inputName.Content`.
        /// </summary>
        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((DataPointCurve5Component)source).InputName = (string)e.NewValue;
        }


        public String CommunicationProviderName
        {
            get {
                String ret = "default";
                if (communicationProvider != null) {
                    ret = communicationProvider.getCommunicationProviderName();
                }
                return ret;
            }
            set {
                // Existing subscriptions stay on the previous provider, so this must be set before
                // `CommunicationName` and `CommunicationNameSmooth` for their handlers to land on
                // the new one.
                this.communicationProvider = FenroNor.component.data.provider.DataProvider.getProvider(value);
            }
        }
        public String CommunicationName {
            get{ return communicationName;}
            // Every non-empty assignment adds another `ValueAvailable` handler; the re-assignment
            // of `VisibilityCondition` re-evaluates a condition set earlier, now that a name
            // exists.
            set {  
                communicationName = value;
                // attach change event on data provider
                if (communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;
                    // update VisibilityCondition if communicationName is late set
                    VisibilityCondition = visibilityCondition;
                }

            }        
        }
        public String CommunicationNameSmooth {
            get{ return communicationNameSmooth;}
            set {  
                communicationNameSmooth = value;
                // The flag is cleared first, so an empty or null name leaves `OnLoaded` and
                // `OnUnloaded` ignoring the smooth handler.
                communicationSmoothRegistered = false;
                // attach change event on data provider
                if (communicationNameSmooth != null && communicationNameSmooth != "" && communicationProvider != null)
                {
                    communicationProvider.ValueAvailable += OnConfigurationChangeSmooth;
                    communicationProvider.ValueChange += OnConfigurationChangeSmooth;
                    communicationSmoothRegistered = true;
                }
            }        
        }

        private String visibilityCondition = "";
        private DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        public String VisibilityCondition
        {
            get { return visibilityCondition; }
            set
            {
                visibilityCondition = value;
                // The parsed condition is kept in the calculator, and it is evaluated again after
                // every update.
                visibilityConditionCalculation.setCondition(value);
                // attach change event on data provider
                if (visibilityCondition != "" && communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    // Change notifications are needed only while a condition exists and a name is
                    // bound; otherwise only `ValueAvailable` drives updates.
                    registerValueChange();
                }
                setVisible(getVisibilityConditionResult());
            }
        }

        public bool getVisibilityConditionResult()
        {
            // Passes this control along with the provider so the condition can be evaluated
            // against it.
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


        public void unregisterValueAvailable() {

            communicationProvider.ValueAvailable -= OnSystemConfiguration;
        }

        //  tooltips was only created on first opening
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // update tooltips content
            if (communicationName != null && communicationName != "")
            {

                // get control id
                int point = 1;
                // Finds which box raised the event; if none matches, `point` stays 1.
                for (int i = 0; i < numerbox.Length; i++) {
                    if (sender == numerbox[i])
                    {
                        point = i + 1;
                        break;
                    }
                }
                // get default value for point
                long defaultvalue = communicationProvider.getDefaultValue(communicationName + ".point" + point);

                // alternative name ( only) for tooltip
                String effectiveName = communicationName;
                // The alternate name changes only the description and name lookups; the default
                // value above still comes from `communicationName`.
                if (AlternameResourceName != "")
                {
                    effectiveName = AlternameResourceName;
                }
                // get description for point
                String desc = communicationProvider.getDescription(effectiveName + ".point" + point);
                // if not exists, get from def
                if (desc == "")
                {
                    // Falls back to the description of the base name, then to the localized
                    // missing-text string.
                    desc = communicationProvider.getDescription(effectiveName);
                    if (desc == "")
                    {
                        desc = VALLATECControlManager.getText("TOOLTIP_MISSING");
                    }
                }


                for (int i = 0; i < numerbox.Length; i++)
                {
                    // Every box receives the text built for the box that raised the event.
                    numerbox[i].setToolTip(desc, communicationProvider.getName(effectiveName + ".point" + point), VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + defaultvalue + "\r");
                }
            }
        }

     
        // configuration param change (smooth)
        private void OnConfigurationChangeSmooth(object sender, EventArgs e)
        {
            if (CommunicationNameSmooth != null && CommunicationNameSmooth != "" && communicationProvider != null)
            {

                // Any non-zero provider value turns smoothing on; `InvalidateVisual` forces a
                // redraw with the new mode.
                pointcurve.Smooth = (communicationProvider.getValue(CommunicationNameSmooth) != 0);
                pointcurve.InvalidateVisual();
            }
 
        }
        // configuration change event (forward to update)
        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue(); 
        }

        private void internal_updateValue()
        {
            if (communicationName != null && communicationName != "" && communicationProvider != null)
            {
                // The loop is 1-based to match the ".pointN" keys, and each value is written to
                // box N and then read back into curve slot N-1.
                for (int i = 1; i <= numerbox.Length; i++)
                {
                    // The provider value is cast to `int` before the box stores it.
                    setValue(i, (int)communicationProvider.getValue(communicationName + ".point" + i));
                    pointcurve.setPoint(i - 1, getValue(i));
                }

                // Unlike `OnConfigurationChangeSmooth`, this checks only for null, so an empty
                // smooth name is still passed to `getValue`.
                if (CommunicationNameSmooth != null)
                {
                    pointcurve.Smooth = (communicationProvider.getValue(CommunicationNameSmooth) != 0);
                    pointcurve.InvalidateVisual();
                }
            }
            // Runs even without a bound name, so the visibility condition is applied regardless.
            setVisible(getVisibilityConditionResult());
  
        }

        // update value and dynamic strings (on normal start, after changing of provider and ui thread save)
        public void updateValue()
        {
            // Provider events may arrive on other threads; off the UI thread the update is queued
            // asynchronously, so it has not happened yet when this returns.
            if (Dispatcher.CheckAccess())
            {
                internal_updateValue(); 
            }
            else {
                this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            internal_updateValue();
                        })
                    );
            }
        }
        private void OnValueChange(object sender, EventArgs e)
        {
            if (communicationName != null && communicationName != "")
            {
                // A change in one box writes all five points, keeping the provider and the curve
                // in step with the boxes.
                for (int i = 1; i <= numerbox.Length; i++) { 
                    communicationProvider.setValue(CommunicationName + ".point" + i, getValue(i));
                    pointcurve.setPoint(i -1, getValue(i));

                }
            }
            // Raised even when no name is bound, so listeners see edits made without a provider
            // key.
            if (ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }

        }

        public event EventHandler ValueChange;
        /// <summary>
        /// `point` ranges from 1 to 5; point 1 reads `numerbox[0]`.
        /// </summary>
        public int getValue(int point)
        {
            return numerbox[point - 1].getValue();
        }

        public void setValue(int point, int value)
        {
            numerbox[point - 1].setValue(value);
        }

        public int PointMinValue
        {
            // Reads box 0 only; the setter applies the value to all five boxes, so the boxes share
            // one range.
            get { return numerbox[0].MinValue; }
            set { 
                for (int i = 0; i < numerbox.Length; i++)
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
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].MaxValue = value;
                }
            }
        }

        public string Unit
        {
            get { return numerbox[0].Unit; }
            set
            {
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].Unit = value;
                }
            }
        }
        public void setVisible(Boolean visible)
        {
            // Inside a `FoldableGroup` the group decides visibility, otherwise the control
            // collapses itself.
            FoldableGroup parent = UITool.findParent<FoldableGroup>(this);
            if (parent != null)
            {
                parent.setVisible(this, visible);
            }
            else
            {
                this.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        // on first load a updateValue was called
        // also after change of data provider a update is called
        public Boolean AutoUpdateOnLoad { get; set; }

        /// <summary>
        /// When non-empty, this replaces `communicationName` in the tooltip description and name
        /// lookups.
        /// </summary>
        public String AlternameResourceName { get; set; }    


    }
}
