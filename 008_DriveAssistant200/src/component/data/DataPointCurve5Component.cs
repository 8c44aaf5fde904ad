/*
 * Ties five NumberBox inputs and a point-curve display to a data provider, with box N bound to the
 * key CommunicationName + ".pointN". The provider's ValueAvailable and ValueChange events route to
 * updateValue, which marshals onto the UI thread, loads all five points into the boxes and the
 * curve, and re-checks visibility. In the other direction, editing any box pushes all five values
 * to the provider, redraws the curve and raises this control's ValueChange. Registration flags let
 * Loaded re-add each subscription exactly once and Unloaded remove it. Set
 * CommunicationProviderName before CommunicationName and CommunicationNameSmooth, since those
 * setters subscribe to the provider current at the time.
 */
#pragma warning disable 1591

namespace DriveAssistant_2_0_0.component.data
{
    using DriveAssistant_2_0_0.component.data.provider;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    
    
    /// <summary>
    /// DataPointCurve5Component
    /// </summary>
    public partial class DataPointCurve5Component : System.Windows.Controls.UserControl, DataComponent {
        
        /// <summary>
        /// Initially the "default" provider; only the CommunicationProviderName setter changes it.
        /// </summary>
        private DriveAssistant_2_0_0.component.data.provider.IDataProvider communicationProvider;
        
        private string communicationName;
        
        /// <summary>
        /// These three flags drive which handlers OnLoaded re-adds and OnUnloaded removes.
        /// </summary>
        private bool communicationValueAvailableRegistered;
        
        private bool communicationValueChangeRegistered;
        
        private string communicationNameSmooth;
        
        private bool communicationSmoothRegistered;
        
        /// <summary>
        /// Initialized to "" so the CommunicationName setter can reassign it and the empty-string
        /// test in VisibilityCondition holds.
        /// </summary>
        private string visibilityCondition = "";
        
        private DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        
        /// <summary>
        /// Index x holds point x + 1; every per-point loop runs over this array's five entries.
        /// </summary>
        private NumberBox[] numerbox = new NumberBox[5];
        
        public DataPointCurve5Component() {
            this.InitializeComponent();
            // Loaded also calls OnSizeChanged, giving the curve its width before any resize
            // happens.
            this.Loaded += new System.Windows.RoutedEventHandler(this.OnSizeChanged);
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(this.OnSizeChanged);
            // Sets only the curve's maximum; the boxes keep their own limits until PointMaxValue
            // is set.
            this.pointcurve.PointMaxValue = 100;
            this.numerbox[0] = this.point1;
            this.numerbox[1] = this.point2;
            this.numerbox[2] = this.point3;
            this.numerbox[3] = this.point4;
            this.numerbox[4] = this.point5;
            for (int x = 0; (x < this.numerbox.Length); x++) {
                this.numerbox[x].ValueChange += new System.EventHandler(this.OnValueChange);
                this.numerbox[x].ToolTipSetup += new System.Windows.Controls.ToolTipEventHandler(this.OnToolTipOpening);
                // Gives each box a single-space placeholder tooltip; real text is set in
                // OnToolTipOpening when a box raises ToolTipSetup.
                this.numerbox[x].setToolTip(" ", "", "");
            }
            this.AlternameResourceName = "";
            this.AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;
            communicationProvider = DriveAssistant_2_0_0.component.data.provider.DataProvider.getProvider("default");
            this.Unloaded += new System.Windows.RoutedEventHandler(this.OnUnloaded);
            // Added after the size handler, so Loaded sets the width first, then restores
            // subscriptions and pulls values.
            this.Loaded += new System.Windows.RoutedEventHandler(this.OnLoaded);
        }
        
        /// <summary>
        /// Remove-then-add keeps a single copy of each handler, even though the property setters
        /// usually subscribed before the first load; with += alone, each provider event would
        /// update twice.
        /// </summary>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
            if (communicationValueAvailableRegistered) {
                communicationProvider.ValueAvailable -= new System.EventHandler(this.OnSystemConfiguration);
                communicationProvider.ValueAvailable += new System.EventHandler(this.OnSystemConfiguration);
            }
            if (communicationValueChangeRegistered) {
                communicationProvider.ValueChange -= new System.EventHandler(this.OnSystemConfiguration);
                communicationProvider.ValueChange += new System.EventHandler(this.OnSystemConfiguration);
            }
            if (communicationSmoothRegistered) {
                communicationProvider.ValueAvailable -= new System.EventHandler(this.OnConfigurationChangeSmooth);
                communicationProvider.ValueChange -= new System.EventHandler(this.OnConfigurationChangeSmooth);
                communicationProvider.ValueAvailable += new System.EventHandler(this.OnConfigurationChangeSmooth);
                communicationProvider.ValueChange += new System.EventHandler(this.OnConfigurationChangeSmooth);
            }
            // Only the first load pulls values; clearing the flag skips that on later reloads.
            if (AutoUpdateOnLoad) {
                updateValue();
                AutoUpdateOnLoad = false;
            }
        }
        
        /// <summary>
        /// Flags stay set so a later Loaded restores exactly these handlers.
        /// </summary>
        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e) {
            if (communicationValueAvailableRegistered) {
                communicationProvider.ValueAvailable -= new System.EventHandler(this.OnSystemConfiguration);
            }
            if (communicationValueChangeRegistered) {
                communicationProvider.ValueChange -= new System.EventHandler(this.OnSystemConfiguration);
            }
            if (communicationSmoothRegistered) {
                communicationProvider.ValueAvailable -= new System.EventHandler(this.OnConfigurationChangeSmooth);
                communicationProvider.ValueChange -= new System.EventHandler(this.OnConfigurationChangeSmooth);
            }
        }
        
        /// <summary>
        /// Shared by Loaded and SizeChanged; SizeChangedEventArgs is a RoutedEventArgs, so one
        /// signature fits both.
        /// </summary>
        private void OnSizeChanged(object sender, System.Windows.RoutedEventArgs e) {
            pointcurve.Width = this.ActualWidth;
        }
        
        /// <summary>
        /// Attached property defaulting to "def"; changes reach the label through
        /// OnInputNameChanged, and the default itself is not copied there.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty =
            DependencyProperty.RegisterAttached(
                "InputName",
                typeof(String),
                typeof(DataPointCurve5Component),
                new FrameworkPropertyMetadata("def", OnInputNameChanged)
            );
        
        /// <summary>
        /// Stored in the inputName label's Content, not in the dependency property.
        /// </summary>
        public string InputName {
            get {
                return inputName.Content.ToString();
            }
            set {
                inputName.Content = value;
            }
        }
        
        private static void OnInputNameChanged(DependencyObject source,
         DependencyPropertyChangedEventArgs e) {
            DataPointCurve5Component control = (DataPointCurve5Component)(source);
            control.InputName = (string)e.NewValue;
        }
        
        /// <summary>
        /// Getter falls back to "default" without a provider. Setter replaces the provider without
        /// moving handlers attached to the previous one.
        /// </summary>
        public string CommunicationProviderName {
            get {
                string result = "default";
                if ((communicationProvider != null)) {
                    result = communicationProvider.getCommunicationProviderName();
                }
                return result;
            }
            set {
                communicationProvider = DriveAssistant_2_0_0.component.data.provider.DataProvider.getProvider(value);
            }
        }
        
        public string CommunicationName {
            get {
                return communicationName;
            }
            set {
                // Each non-empty name adds a ValueAvailable handler. Reassigning
                // VisibilityCondition registers ValueChange when a condition was set before the
                // name and its subscription was skipped.
                communicationName = value;
                if (((communicationName != null) 
                            && ((communicationName != "") 
                            && (communicationProvider != null)))) {
                    communicationProvider.ValueAvailable += new System.EventHandler(this.OnSystemConfiguration);
                    communicationValueAvailableRegistered = true;
                    VisibilityCondition = visibilityCondition;
                }
            }
        }
        
        /// <summary>
        /// CommunicationNameSmooth
        /// </summary>
        public string CommunicationNameSmooth {
            get {
                return communicationNameSmooth;
            }
            set {
                communicationNameSmooth = value;
                // Reset first, so a null or empty name keeps the smooth handlers out of load and
                // unload handling.
                communicationSmoothRegistered = false;
                if (((communicationNameSmooth != null) 
                            && ((communicationNameSmooth != "") 
                            && (communicationProvider != null)))) {
                    communicationProvider.ValueAvailable += new System.EventHandler(this.OnConfigurationChangeSmooth);
                    communicationProvider.ValueChange += new System.EventHandler(this.OnConfigurationChangeSmooth);
                    communicationSmoothRegistered = true;
                }
            }
        }
        
        public string VisibilityCondition {
            get {
                return visibilityCondition;
            }
            set {
                visibilityCondition = value;
                // The condition goes to the calculator. ValueChange is subscribed only when both a
                // condition and a name exist, and visibility is applied at once.
                visibilityConditionCalculation.setCondition(value);
                if (((visibilityCondition != "") 
                            && ((communicationName != null) 
                            && ((communicationName != "") 
                            && (communicationProvider != null))))) {
                    registerValueChange();
                }
                setVisible(getVisibilityConditionResult());
            }
        }
        
        public bool getVisibilityConditionResult() {
            // The calculator evaluates the condition against the current provider, with this
            // control as context.
            return visibilityConditionCalculation.calculate(communicationProvider, this);
        }
        
        /// <summary>
        /// Setting the flag lets OnLoaded and OnUnloaded manage this subscription too.
        /// </summary>
        public void registerValueChange() {
            communicationProvider.ValueChange += new System.EventHandler(this.OnSystemConfiguration);
            communicationValueChangeRegistered = true;
        }
        
        public void unregisterValueChange() {
            communicationProvider.ValueChange -= new System.EventHandler(this.OnSystemConfiguration);
            communicationValueChangeRegistered = false;
        }
        
        public void unregisterValueAvailable() {
            communicationProvider.ValueAvailable -= new System.EventHandler(this.OnSystemConfiguration);
        }
        
        /// <summary>
        /// Finds the sending box's index to build the key; if no box matches, num stays 1.
        /// </summary>
        private void OnToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e) {
            if (((communicationName != null) 
                        && (communicationName != ""))) {
                int num = 1;
                for (int x = 0; (x < this.numerbox.Length); x++) {
                    if ((sender == this.numerbox[x])) {
                        num = (x + 1);
                        break;
                    }
                }
                // The default value is always looked up under CommunicationName; description and
                // name use AlternameResourceName when it is non-empty.
                long defaultValue = communicationProvider.getDefaultValue((communicationName + (".point" + num)));
                string crt_name = communicationName;
                if ((AlternameResourceName != "")) {
                    crt_name = AlternameResourceName;
                }
                // Description lookup falls back from the point key to the base key, then to the
                // localized missing text; e.g. name "B" for box 4 tries "B.point4", then "B".
                string desc = communicationProvider.getDescription((crt_name + (".point" + num)));
                if ((desc == "")) {
                    desc = communicationProvider.getDescription(crt_name);
                    if ((desc == "")) {
                        desc = VALLATECControlManager.getText("TOOLTIP_MISSING");
                    }
                }
                // All five boxes receive the same tooltip text.
                for (int x = 0; (x < this.numerbox.Length); x++) {
                    this.numerbox[x].setToolTip(desc, communicationProvider.getName((crt_name + (".point" + num))), (VALLATECControlManager.getText("TOOLTIP_DEFAULT") + (" " + (defaultValue + "\r"))));
                }
            }
        }
        
        private void OnConfigurationChangeSmooth(object sender, System.EventArgs e) {
            if ((((CommunicationNameSmooth != null) 
                        && (CommunicationNameSmooth != "")) 
                        && (communicationProvider != null))) {
                // Smoothing is on for any non-zero stored value; InvalidateVisual redraws the
                // curve with the new setting.
                this.pointcurve.Smooth = (communicationProvider.getValue(CommunicationNameSmooth) != 0);
                this.pointcurve.InvalidateVisual();
            }
        }
        
        private void OnSystemConfiguration(object sender, System.EventArgs e) {
            updateValue();
        }
        
        private void internal_updateValue() {
            if ((((CommunicationName != null) 
                        && (CommunicationName != "")) 
                        && (communicationProvider != null))) {
                for (int i = 1; (i <= numerbox.Length); i++) {
                    // The provider value is cast to int for the box, and the curve is fed the
                    // box's resulting value so both display the same number.
                    setValue(i, ((int)(communicationProvider.getValue((communicationName + (".point" + i))))));
                    pointcurve.setPoint((i - 1), getValue(i));
                }
                if ((CommunicationNameSmooth != null)) {
                    pointcurve.Smooth = (communicationProvider.getValue(CommunicationNameSmooth) != 0);
                    this.pointcurve.InvalidateVisual();
                }
            }
            // Visibility is re-evaluated even when no name or provider is set.
            setVisible(getVisibilityConditionResult());
        }
        
        public void updateValue() {
            // Provider events may fire on another thread. BeginInvoke runs the update later on the
            // UI thread, so the values are not in place when this returns.
            if (this.Dispatcher.CheckAccess()) {
                this.internal_updateValue();
            }
            else {
                this.Dispatcher.BeginInvoke(new System.Action(() => {
                                this.internal_updateValue();
                            }));
            }
        }
        
        /// <summary>
        /// A change in one box writes all five points, keeping the provider, the boxes and the
        /// curve aligned.
        /// </summary>
        private void OnValueChange(object sender, System.EventArgs e) {
            if (((CommunicationName != null) 
                        && (CommunicationName != ""))) {
                for (int i = 1; (i <= numerbox.Length); i++) {
                    communicationProvider.setValue((CommunicationName + (".point" + i)), getValue(i));
                    pointcurve.setPoint((i - 1), getValue(i));
                }
            }
            if ((this.ValueChange != null)) {
                this.ValueChange(this, System.EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Point numbers run from 1 to 5; any other number indexes outside the array and throws.
        /// </summary>
        public int getValue(int point) {
            return numerbox[(point - 1)].getValue();
        }
        
        public void setValue(int point, int value) {
            numerbox[(point - 1)].setValue(value);
        }
        
        /// <summary>
        /// Reports the first box's limit. The setter sends the value to the curve and every box so
        /// they share one range.
        /// </summary>
        public int PointMinValue {
            get {
                return numerbox[0].MinValue;
            }
            set {
                pointcurve.PointMinValue = value;
                for (int x = 0; (x < numerbox.Length); x++) {
                    numerbox[x].MinValue = value;
                }
            }
        }
        
        public int PointMaxValue {
            get {
                return numerbox[0].MaxValue;
            }
            set {
                pointcurve.PointMaxValue = value;
                for (int x = 0; (x < numerbox.Length); x++) {
                    numerbox[x].MaxValue = value;
                }
            }
        }
        
        /// <summary>
        /// Only the boxes get the unit; the curve is left unchanged.
        /// </summary>
        public string Unit {
            get {
                return numerbox[0].Unit;
            }
            set {
                for (int x = 0; (x < numerbox.Length); x++) {
                    numerbox[x].Unit = value;
                }
            }
        }
        
        /// <summary>
        /// Control Is Visible
        /// </summary>
        public void setVisible(bool visible) {
            // Inside a FoldableGroup, the group is told to show or hide this control. Otherwise
            // the control collapses and releases its layout space.
            DriveAssistant_2_0_0.component.data.FoldableGroup foldableGroup = DriveAssistant_2_0_0.util.UITool.findParent<DriveAssistant_2_0_0.component.data.FoldableGroup>(this);
            if ((foldableGroup != null)) {
                foldableGroup.setVisible(this, visible);
            }
            else {
                this.Visibility = (visible ? Visibility.Visible : Visibility.Collapsed);
            }
        }
        
        /// <summary>
        /// Starts from the manager's setting in the constructor; OnLoaded clears it after the first
        /// update.
        /// </summary>
        public bool AutoUpdateOnLoad {
            get;
            set;
        }
        
        /// <summary>
        /// Empty means tooltip lookups use CommunicationName.
        /// </summary>
        public string AlternameResourceName {
            get;
            set;
        }
        
        /// <summary>
        /// Fires after a user edit has been sent to the provider and drawn on the curve.
        /// </summary>
        public event System.EventHandler ValueChange;
    }
}

#pragma warning restore 1591
