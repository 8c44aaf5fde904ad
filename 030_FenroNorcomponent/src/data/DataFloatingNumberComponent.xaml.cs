/*
 * Shows one floating-number box bound to a single value name on a data provider, with a label and
 * an optional visibility condition. Setting CommunicationName copies the provider's range into the
 * box and subscribes OnSystemConfiguration to ValueAvailable, and a non-empty VisibilityCondition
 * adds a ValueChange subscription. Provider events call updateValue, which runs
 * internal_updateValue on the UI thread to read the value and re-check visibility. Edits in the
 * box go back to the provider and out through ValueChange, while Loaded and Unloaded re-attach or
 * drop the subscriptions recorded in the two flags.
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
	/// <summary>
	/// Interaktionslogik für FloatingComponent.xaml
	/// </summary>
	public partial class DataFloatingNumberComponent : UserControl, DataComponent
	{
		// ********************** property definitions *******************

		public static readonly DependencyProperty InputNameProperty =
			DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataFloatingNumberComponent),
				new FrameworkPropertyMetadata("def",
						new PropertyChangedCallback(OnInputNameChanged)));

		/// <summary>
		/// Values, ranges and tooltip data all come from this provider, which is "default" until
		/// CommunicationProviderName replaces it.
		/// </summary>
		IDataProvider communicationProvider;
		/// <summary>
		/// These flags tell OnLoaded and OnUnloaded which provider events this instance has joined.
		/// </summary>
		bool communicationValueAvailableRegistered = false;
		bool communicationValueChangeRegistered = false;

		// ********************** default constructor ********************

		public DataFloatingNumberComponent()
		{
			// value is the box created from the XAML, so its handlers can only be attached after
			// InitializeComponent.
			InitializeComponent();
			value.ValueChange += OnValueChange;
			value.ToolTipSetup += OnToolTipOpening;
			// displayed in the tooltip object
			value.setToolTip(" ", "", "");
			
            AlternameResourceName = "";

			AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;
			
			communicationProvider = DataProvider.getProvider("default");

			Unloaded += OnUnloaded; // automatically unregister
			Loaded += OnLoaded;
		}

		/// <summary>
		/// Re-attaches what OnUnloaded removed. Removing first avoids stacking one more copy when
		/// Loaded arrives without an Unloaded before it.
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

			// The value is read once, on the first load; clearing the flag keeps later reloads
			// from reading it again.
			if ( AutoUpdateOnLoad) {
				updateValue(); // update content (link must be available in ressource)
				AutoUpdateOnLoad = false; // now value is loaded
			}
		}

		/// <summary>
		/// Drops one subscription per event so an unloaded control is not refreshed. The flags stay
		/// set for the next Loaded.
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
		/// Routes the InputName dependency property, whose default is "def", into the label.
		/// </summary>
		private static void OnInputNameChanged(DependencyObject source,
				DependencyPropertyChangedEventArgs e ) {
			((DataFloatingNumberComponent)source).InputName = (string)e.NewValue;
		}

		public string CommunicationProviderName {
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

		string communicationName;
		public string CommunicationName {
			set {
				communicationName = value;
				// Registration happens only for a non-empty name with a provider. The range is
				// read as long and narrowed to int for the box.
				if ( communicationName != null && communicationName != "" && communicationProvider != null ) {
					long min = communicationProvider.getMinValue(communicationName);
					long max = communicationProvider.getMaxValue(communicationName);
					this.value.MinValue = (int)min;
					this.value.MaxValue = (int)max;

					// register on change
					communicationProvider.ValueAvailable += OnSystemConfiguration; // may be called more the once (after each ValueAvailable)!
					communicationValueAvailableRegistered = true;
					// preserve visibility condition in case property is set after the visibility condition was set
					VisibilityCondition = visibilityCondition;
				}
			}
			get {
				return ( communicationName );
			}
		}
		
		string visibilityCondition = "";
		DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
		public string VisibilityCondition {
			set {
				visibilityCondition = value;
				visibilityConditionCalculation.setCondition(value);
				
				// ValueChange is joined only when both a condition and a name exist. Because
				// CommunicationName reassigns VisibilityCondition, either setting order reaches
				// this check with both values present.
				if ( visibilityCondition != "" && communicationName != null && communicationName != "" && communicationProvider != null ) {
					registerValueChange();
				}
				// Visibility is evaluated immediately, using the current provider state.
				setVisible(getVisibilityConditionResult());	
			}
			get { 
				return visibilityCondition;
			}
		}
		
		public bool getVisibilityConditionResult() {
			return visibilityConditionCalculation.calculate(communicationProvider, this);
		}
		
		public void registerValueChange() {
			// register on change
			communicationProvider.ValueChange += OnSystemConfiguration; // may be called more the once (after each ValueAvailable)!
			communicationValueChangeRegistered = true;
		}		
		
		/// <summary>
		/// Clearing the flag stops OnLoaded from re-attaching ValueChange.
		/// </summary>
		public void unregisterValueChange() {
			// undo register on change
			communicationProvider.ValueChange -= OnSystemConfiguration;
			communicationValueChangeRegistered = false;
		}			

		/// <summary>
		/// The ValueAvailable flag stays set, so the next Loaded attaches the handler again.
		/// </summary>
		public void unregisterValueAvailable() {
			// undo register
			communicationProvider.ValueAvailable -= OnSystemConfiguration;
		}			

		/// <summary>
		/// Builds the tooltip when the box requests it. The description and title may come from
		/// AlternameResourceName, but the range and default always come from communicationName.
		/// </summary>
		private void OnToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e) {
			if ( communicationName != null && communicationName != "" ) {
				long min = communicationProvider.getMinValue(communicationName);
				long max = communicationProvider.getMaxValue(communicationName);
				long def = communicationProvider.getDefaultValue(communicationName);

				string resName = communicationName;
				if ( AlternameResourceName != "" ) {
					resName = AlternameResourceName;
				}
				string description = communicationProvider.getDescription(resName);
				if ( description == "" ) {
					description = VALLATECControlManager.getText("TOOLTIP_MISSING");
				}

				// displayed in the tooltip object
				string unit = "";
				// The unit is added once after the default and once after the range. With Unit
				// "mm", the lines end in "<default>mm " and "<min>..<max>mm ".
				if ( Unit != null && Unit != "") 
				    unit = Unit + " ";

				value.setToolTip(description, communicationProvider.getName(resName), 
					VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + number2display(def) + unit + "\r" +
					VALLATECControlManager.getText("TOOLTIP_RANGE") + " " + number2display(min) + ".." + number2display(max) + unit);
			}
		}

		/// <summary>
		/// Formats a raw long with FloatingNumberBox's conversion for the current InputType, so the
		/// tooltip numbers follow the same InputType-dependent form.
		/// </summary>
		private string number2display(long value) {
			return ( FloatingNumberBox.convertToDisplayString(value, InputType) );
		}
		
		/// <summary>
		/// Both provider events land here, with no check for values this control wrote itself.
		/// </summary>
		private void OnSystemConfiguration(object sender, EventArgs e) {
	          updateValue();
	    }

	    // in case of de/register while loading from0 XML file, the Dispatcher is wrong. So we add this call.
	    private void internal_updateValue() {
			// Without a name or a provider, only visibility is refreshed; the box keeps its
			// current value.
			if ( CommunicationName != null && CommunicationName != "" &&
				communicationProvider != null ) {
				setValue((int)communicationProvider.getValue(communicationName));
			}
			setVisible(getVisibilityConditionResult());
		}
		
		/// <summary>
		/// Off the UI thread, the refresh is queued through BeginInvoke and happens after this
		/// method returns.
		/// </summary>
		public void updateValue() {
			if (this.Dispatcher.CheckAccess()) {// if UI Thread
				internal_updateValue();
			} else { // assume the only non-UI thread is the getVision thread
				this.Dispatcher.BeginInvoke(new Action(() => {
    				internal_updateValue();
				}), null);
			}
		}
		/// <summary>
		/// Writes the edited value to the provider, then notifies listeners. ValueChange is raised
		/// even when no name is bound.
		/// </summary>
		private void OnValueChange(object sender, System.EventArgs e) {
			if ( CommunicationName != null && CommunicationName != "" ) { // or has been read over in HFdataxml  -> variable name CommunicationName
				communicationProvider.setValue(CommunicationName, getValue() );
			}
			if ( ValueChange != null ) {
				ValueChange(this, System.EventArgs.Empty);
			}
		}
		
		public int getValue() {
			return value.getValue(); // get current value
		}
		
		public void setValue(int value) {
			this.value.setValue(value);
		}

		public string InputType {
			set {
				this.value.InputType = value;
			}
			get {
				return value.InputType;
			}
		}
		
		public string Unit {
			set {
				this.value.Unit = value;
			}
			get {
				return value.Unit;
			}
		}
		
		public double EditWidth {
			set {
				this.value.Width = value;
			}
			get {
				return value.Width;
			}
		}
		
		// minimum step size used by up down buttons
		public double SingleStepIncrement {
			set {
				this.value.SingleStepIncrement = value;
			}
			get {
				return value.SingleStepIncrement;
			}
		}

		// speed when pressing up/down
		public double AutoStepIncrement {
			set {
				this.value.AutoStepIncrement = value;
			}
			get {
				return value.AutoStepIncrement;
			}
		}
		
		public System.Windows.Media.Brush NumberBorder {
			set {
				this.value.Background = value;
			}
			get {
				return value.Background;
			}
		}
			                                 
		public System.Windows.Media.Brush NumberBackground {
			set {
				this.value.NumberBackground = value;
			}
			get {
				return value.NumberBackground;
			}
		}
		
		/// <summary>
		/// Inside a FoldableGroup, the group's setVisible decides visibility. Otherwise the control
		/// collapses and frees its layout space.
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
		/// Raised after the box's edit has been passed to the provider.
		/// </summary>
		public event EventHandler ValueChange;
	}

}
