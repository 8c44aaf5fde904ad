/*
 * Shows two linked number boxes, value1 and value2, each bound to its own value name on a shared
 * data provider, with a label, an error icon and a common visibility condition. Setting
 * CommunicationName1 or CommunicationName2 copies that entry's min/max into its box and subscribes
 * OnSystemConfiguration to ValueAvailable. A non-empty VisibilityCondition with both names set
 * also subscribes it to ValueChange. Provider events run updateValue, which moves onto the UI
 * thread, reads both values and re-checks visibility. Edits in either box are written back to the
 * provider and re-raised as this control's ValueChange, while Loaded and Unloaded re-attach or
 * drop the subscriptions that the two flags record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using FenroNor.component.data.provider;
using FenroNor.util;

namespace FenroNor.component.data
{
	public partial class DataDualNumberComponent : UserControl, DataComponent
	{
		// ********************** property definitions *******************

		public static readonly DependencyProperty InputNameProperty =
			DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataDualNumberComponent),
				new FrameworkPropertyMetadata("def",
						new PropertyChangedCallback(OnInputNameChanged)));

		/// <summary>
		/// All reads, writes, ranges and subscriptions go through this provider, which starts as
		/// "default". The name setters subscribe on whichever provider is current when they run,
		/// and replacing it through CommunicationProviderName does not move subscriptions already
		/// made.
		/// </summary>
		IDataProvider communicationProvider;
		/// <summary>
		/// These flags record whether each subscription was made, so OnLoaded and OnUnloaded only
		/// touch events this instance joined. unregisterValueChange clears the second flag, but
		/// unregisterValueAvailable leaves the first one set.
		/// </summary>
		bool communicationValueAvailableRegistered = false;
		bool communicationValueChangeRegistered = false;

		// ********************** default constructor ********************

		public DataDualNumberComponent()
		{
			// InitializeComponent creates value1, value2, inputName and errorIcon from the XAML,
			// so it has to run before any handler below is attached.
			InitializeComponent();
            // Hidden, unlike Collapsed, keeps the icon's layout space, so showing it later does
            // not shift the boxes.
            ErrorIconVisible = System.Windows.Visibility.Hidden;

			// Each box has its own handler so that an edit is written under the matching provider
			// name.
			value1.ValueChange += OnValueChange1;
			value2.ValueChange += OnValueChange2;
			value1.ToolTipSetup += OnToolTipOpening1;
			value2.ToolTipSetup += OnToolTipOpening2;
			// displayed in the tooltip object
			value1.setToolTip(" ", "", "");
			// This is placeholder text; OnToolTipOpening1 and OnToolTipOpening2 replace it with
			// provider data when a tooltip is requested.
			value2.setToolTip(" ", "", "");

            // When this is empty, tooltips look up each box's own value name. A non-empty value
            // replaces both names for the description and title lookups only.
            AlternameResourceName = "";

			// This starts from a global default; OnLoaded clears it after the first load, so later
			// reloads do not read the values again.
			AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

			communicationProvider = DataProvider.getProvider("default");

			Unloaded += OnUnloaded; // automatically unregister
			Loaded += OnLoaded;
		}

		/// <summary>
		/// Re-attaches the handlers that OnUnloaded removed. Removing first stops a Loaded without
		/// an earlier Unloaded from adding one more copy, because removing an absent handler does
		/// nothing.
		/// </summary>
		private void OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
			if ( communicationValueAvailableRegistered ) { // reset after Unloaded
				communicationProvider.ValueAvailable -= OnSystemConfiguration;
				communicationProvider.ValueAvailable += OnSystemConfiguration;
			}
			if ( communicationValueChangeRegistered ) { // reset after Unloaded
				communicationProvider.ValueChange -= OnSystemConfiguration;
				communicationProvider.ValueChange += OnSystemConfiguration;
			}

			if ( AutoUpdateOnLoad) {
				updateValue(); // update content (link must be available in ressource)
				AutoUpdateOnLoad = false; // now value is loaded
			}
		}

		/// <summary>
		/// Detaches from the provider so an unloaded control is not refreshed. The flags stay set
		/// so that the next Loaded can re-attach.
		/// </summary>
		private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e) {
			if ( communicationValueAvailableRegistered ) {
				communicationProvider.ValueAvailable -= OnSystemConfiguration;
			}
			if ( communicationValueChangeRegistered ) {
				communicationProvider.ValueChange -= OnSystemConfiguration;
			}
		}
		// ********************** methods and properties *****************

		// dynamically set by UI properties

		public string InputName {
			set {
				inputName.Content = value;
			}
			get {
				return(inputName.Content.ToString());
			}
		}
		/// <summary>
		/// Static callback for InputNameProperty, whose default is "def". It forwards the new value
		/// to the CLR property, which writes it into the label.
		/// </summary>
		private static void OnInputNameChanged(DependencyObject source,
				DependencyPropertyChangedEventArgs e ) {
			((DataDualNumberComponent)source).InputName = (string)e.NewValue;
		}

		// used to register on multiple communication channels. "default" is default
		
		public string CommunicationProviderName {
			// Looks the provider up by name. The getter reports "default" when no provider is set.
			set {
				communicationProvider = DataProvider.getProvider(value);
			}
			get {
				string providerName = "default";
				if ( communicationProvider != null ) {
					providerName = communicationProvider.getCommunicationProviderName();
				}
				return ( providerName );
			}
		}

		public string CommunicationName { get; set; }

		private string communicationName1;
		public string CommunicationName1 {
			set {
				communicationName1 = value;
				// Both names share one ValueAvailable handler, so it is removed before it is added and
				// Unloaded's single removal releases the control.
				if ( communicationName1 != null && communicationName1 != "" && communicationProvider != null ) {
					// The limits come from this name's own provider entry; they are read as long
					// and narrowed to int for the box.
					long min = communicationProvider.getMinValue(communicationName1);
					long max = communicationProvider.getMaxValue(communicationName1);
					value1.MinValue = (int)min;
					value1.MaxValue = (int)max;

					// register on change
					communicationProvider.ValueAvailable -= OnSystemConfiguration;
					communicationProvider.ValueAvailable += OnSystemConfiguration;
					communicationValueAvailableRegistered = true;
					// preserve visibility condition in case property is set after the visibility condition was set
					VisibilityCondition = visibilityCondition;
				}
			}
			get {
				return ( communicationName1 );
			}
		}

		private string communicationName2;
		public string CommunicationName2 {
			set {
				communicationName2 = value;
				// communicationProvider is dereferenced here without a null check, so it must
				// already be set.
				if ( communicationName2 != null && communicationName2 != "" ) {
					long min = communicationProvider.getMinValue(communicationName2);
					long max = communicationProvider.getMaxValue(communicationName2);
					value2.MinValue = (int)min;
					value2.MaxValue = (int)max;

					// register on change
					communicationProvider.ValueAvailable -= OnSystemConfiguration;
					communicationProvider.ValueAvailable += OnSystemConfiguration;
					communicationValueAvailableRegistered = true;
					// preserve visibility condition in case property is set after the visibility condition was set
					VisibilityCondition = visibilityCondition;
				}
			}
			get {
				return ( communicationName2 );
			}
		}
		
		string visibilityCondition = "";
		DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
		public string VisibilityCondition {
			set {
				visibilityCondition = value;
				visibilityConditionCalculation.setCondition(value);
				
				// ValueChange is joined only when a condition exists and both names are set. Each
				// name setter reassigns VisibilityCondition, so whichever is set last completes
				// the registration, and every later pass adds another ValueChange subscription.
				if ( visibilityCondition != "" && communicationName1 != null && communicationName1 != "" && communicationName2 != null && communicationName2 != "" && communicationProvider != null ) {
					registerValueChange();
				}
				// Visibility is re-evaluated straight away, even for an empty condition.
				setVisible(getVisibilityConditionResult());	
			}
			get { 
				return visibilityCondition;
			}
		}
		
		/// <summary>
		/// Evaluation is delegated to DataVisibilityCondition, which gets the current provider and
		/// this control.
		/// </summary>
		public bool getVisibilityConditionResult() {
			return visibilityConditionCalculation.calculate(communicationProvider, this);
		}
		
		/// <summary>
		/// This adds the handler without removing it first, so repeated calls stack subscriptions.
		/// </summary>
		public void registerValueChange() {
			// register on change
			communicationProvider.ValueChange += OnSystemConfiguration; // may be called more the once (after each ValueAvailable)!
			communicationValueChangeRegistered = true;
		}		
		
		/// <summary>
		/// A single removal drops one subscription. Clearing the flag stops OnLoaded from
		/// re-attaching it.
		/// </summary>
		public void unregisterValueChange() {
			// undo register on change
			communicationProvider.ValueChange -= OnSystemConfiguration;
			communicationValueChangeRegistered = false;
		}			

		public void unregisterValueAvailable() {
			// undo register
			communicationProvider.ValueAvailable -= OnSystemConfiguration;
		}			

		/// <summary>
		/// Builds value1's tooltip from provider metadata each time it is requested. For a "servo"
		/// input, min, max and default are halved with integer division: a range of 0..4095 with
		/// default 3000 is shown as 0..2047 with default 1500.
		/// </summary>
		private void OnToolTipOpening1(object sender, System.Windows.Controls.ToolTipEventArgs e) {
			if ( communicationName1 != null && communicationName1 != "" ) {
				long min = communicationProvider.getMinValue(communicationName1);
				long max = communicationProvider.getMaxValue(communicationName1);
				long def = communicationProvider.getDefaultValue(communicationName1);
				if ( InputType1 == "servo" ) { // divide by two
					min /= 2;
					max /= 2;
					def /= 2;
				}
				// The description and title may come from AlternameResourceName, while the range
				// and default still come from communicationName1.
				string resName = communicationName1;
				if ( AlternameResourceName != "" ) {
					resName = AlternameResourceName;
				}
				string description = communicationProvider.getDescription(resName);
				// An empty description falls back to the localized TOOLTIP_MISSING text.
				if ( description == "" ) {
					description = VALLATECControlManager.getText("TOOLTIP_MISSING");
				}

				// displayed in the tooltip object in this control
				value1.setToolTip(description, communicationProvider.getName(resName), 
					VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + def.ToString() + "\r" +
					VALLATECControlManager.getText("TOOLTIP_RANGE") + " " + min.ToString() +".." + max.ToString());
			}
		}

		/// <summary>
		/// Works like OnToolTipOpening1, but for value2, with InputType2 deciding whether to halve.
		/// </summary>
		private void OnToolTipOpening2(object sender, System.Windows.Controls.ToolTipEventArgs e) {
			if ( communicationName2 != null && communicationName2 != "" ) {
				long min = communicationProvider.getMinValue(communicationName2);
				long max = communicationProvider.getMaxValue(communicationName2);
				long def = communicationProvider.getDefaultValue(communicationName2);
				if ( InputType2 == "servo" ) { // divide by two
					min /= 2;
					max /= 2;
					def /= 2;
				}

				string resName = communicationName2;
				if ( AlternameResourceName != "" ) {
					resName = AlternameResourceName;
				}
				string description = communicationProvider.getDescription(resName);
				if ( description == "" ) {
					description = VALLATECControlManager.getText("TOOLTIP_MISSING");
				}

				// displayed in the tooltip object in this control
				value2.setToolTip(description, communicationProvider.getName(resName),
					VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + def.ToString() + "\r" +
					VALLATECControlManager.getText("TOOLTIP_RANGE") + " " + min.ToString() + ".." + max.ToString());
			}
		}
	
		/// <summary>
		/// ValueAvailable and ValueChange both land here. There is no check for values this control
		/// wrote itself.
		/// </summary>
		private void OnSystemConfiguration(object sender, EventArgs e) {
	          updateValue();
	    }

	    // in case of de/register while loading from0 XML file, the Dispatcher is wrong. So we add this call.
	    private void internal_updateValue() {
			// Both names must be set: with only one set, neither box is refreshed, but visibility
			// is still re-evaluated below.
			if ( CommunicationName1 != null && CommunicationName1 != "" && CommunicationName2 != null && CommunicationName2 != "" &&
				communicationProvider != null ) {
				setValue1((int)communicationProvider.getValue(CommunicationName1));
				setValue2((int)communicationProvider.getValue(CommunicationName2));
			}
			setVisible(getVisibilityConditionResult());
		}
		
		public void updateValue() {
			// Provider events may arrive on another thread. In that case the refresh is queued
			// with BeginInvoke, so updateValue returns before the boxes change.
			if (this.Dispatcher.CheckAccess()) {// if UI Thread
				internal_updateValue();
			} else { // assume the only non-UI thread is the getVision thread
				this.Dispatcher.BeginInvoke(new Action(() => {
    				internal_updateValue();
				}), null);
			}
		}
		/// <summary>
		/// Pushes value1's edit to the provider under its name, then notifies listeners.
		/// ValueChange is raised even when no name is bound.
		/// </summary>
		private void OnValueChange1(object sender, System.EventArgs e) {
			if ( CommunicationName1 != null && CommunicationName1 != "" ) { // or has been read over in HFdataxml  -> variable name CommunicationName1
				communicationProvider.setValue(CommunicationName1, getValue1() );
			}
			if ( ValueChange != null ) {
				ValueChange(this, System.EventArgs.Empty);
			}
		}
		/// <summary>
		/// Does the same as OnValueChange1, but for value2 and CommunicationName2.
		/// </summary>
		private void OnValueChange2(object sender, System.EventArgs e) {
			if ( CommunicationName2 != null && CommunicationName2 != "" ) { // has been read over in HFdataxml -> same variable name CommunicationName2
				communicationProvider.setValue(CommunicationName2, getValue2() );
			}
			if ( ValueChange != null ) {
				ValueChange(this, System.EventArgs.Empty);
			}

		}
		
		public int getValue1() {
			return value1.getValue(); // get current value
		}

		public int getValue2() {
			return value2.getValue(); // get current value
		}
		
		public void setValue1(int value) {
			value1.setValue(value);
		}

		public void setValue2(int value) {
			value2.setValue(value);
		}

        public string InputType1
        {
			set {
				value1.InputType = value;
			}
			get {
				return value1.InputType;
			}
		}

        public string InputType2
        {
            set
            {
				value2.InputType = value;
			}
			get {
				return value2.InputType;
			}
		}

		/// <summary>
		/// Only value2's right margin changes; the other three sides are kept, and the getter reads
		/// the right margin back.
		/// </summary>
		public double ValueOffset {
			set {
				value2.Margin = new Thickness(value2.Margin.Left, value2.Margin.Top, value, value2.Margin.Bottom);
			}
			get {
				return value2.Margin.Right;
			}
		}
		
		public System.Windows.Media.Brush Background1 {
			set {
				value1.Background = value;
			}
			get {
				return value1.Background;
			}
		}
		
		public System.Windows.Media.Brush Background2 {
			set {
				value2.Background = value;
			}
			get {
				return value2.Background;
			}
		}
		
		public System.Windows.Media.Brush NumberBackground1 {
			set {
				value1.NumberBackground = value;
			}
			get {
				return value1.NumberBackground;
			}
		}
		
		public System.Windows.Media.Brush NumberBackground2 {
			set {
				value2.NumberBackground = value;
			}
			get {
				return value2.NumberBackground;
			}
		}
		
		/// <summary>
		/// The constructor starts this Hidden; callers show it and can attach text through
		/// setErrorIconTooltip.
		/// </summary>
		public Visibility ErrorIconVisible {
			set {
				errorIcon.Visibility = value;
			}
			get {
				return errorIcon.Visibility;
			}
		}

		public void setErrorIconTooltip(ToolTip tt) {
			errorIcon.ToolTip = tt;
		}
			                                 
		public string Unit1 {
			set {
				value1.Unit = value;
			}
			get {
				return value1.Unit;
			}
		}

		public string Unit2 {
			set {
				value2.Unit = value;
			}
			get {
				return value2.Unit;
			}
		}

		public double EditWidth1 {
			set {
				value1.Width = value;
			}
			get {
				return value1.Width;
			}
		}
		
		public double EditWidth2 {
			set {
				value2.Width = value;
			}
			get {
				return value2.Width;
			}
		}
		
		/// <summary>
		/// Inside a FoldableGroup, showing or hiding is handed to the group's setVisible. Otherwise
		/// the control collapses and gives up its layout space.
		/// </summary>
		public void setVisible(bool visible) {
            FoldableGroup fGroup = FenroNor.util.UITool.findParent<FoldableGroup>(this);
            if (fGroup != null) {
                fGroup.setVisible(this, visible);
            } else {
                Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
		}
		
		// autoload for a screen
		// define activation by MainWindowHighFrame (currently not set!) and then:
		// read value during Loaded operation using updateValue()
		// set to false after updating
		public bool AutoUpdateOnLoad { set; get; }
		
		public string AlternameResourceName { get; set; }

		/// <summary>
		/// Raised after an edit in either box has been passed to the provider.
		/// </summary>
		public event EventHandler ValueChange;
	} // class


} // namespace
