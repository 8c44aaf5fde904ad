using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using FenroNor.component.data.provider;
using FenroNor.util;
using System.Diagnostics;

namespace FenroNor.component.data
{
	/// <summary>
	/// Interaktionslogik für DataColorComponent.xaml
	/// </summary>
	public partial class DataColorComponent : UserControl, DataComponent
	{
		// ********************** property definitions *******************

		public static readonly DependencyProperty InputNameProperty =
			DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(DataColorComponent),
				new FrameworkPropertyMetadata("def",
						new PropertyChangedCallback(OnInputNameChanged)));

		/// <summary>
		/// The provider starts as "default"; set CommunicationProviderName before CommunicationName
		/// so the subscription goes to the intended provider.
		/// </summary>
		IDataProvider communicationProvider;
		bool communicationValueAvailableRegistered = false;
		bool communicationValueChangeRegistered = false;

		// ********************** default constructor ********************
		bool updating = false;

		public DataColorComponent()
		{
			InitializeComponent();
		
			value.MouseDown += OnColorPopup;
			value.ToolTipOpening += OnToolTipOpening;
			// An empty, non-null tooltip is needed for ToolTipOpening to fire at all; the handler
			// then replaces it.
			value.ToolTip = "";
            AlternameResourceName = "";

			AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;

			communicationProvider = DataProvider.getProvider("default");

			Unloaded += OnUnloaded; // automatically unregister
			Loaded += OnLoaded;
			
			Debug.WriteLine("Control created: InputColorComponent "+GetHashCode());
		}


		private void OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
			Debug.WriteLine("Control loaded: InputColorComponent "+GetHashCode());

			// Unloaded keeps the flags, so a control that is loaded again resubscribes here.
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

		private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e) {
			Debug.WriteLine("Control unloaded: InputColorComponent "+GetHashCode());
			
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

		private static void OnInputNameChanged(DependencyObject source,
				DependencyPropertyChangedEventArgs e ) {
			((DataColorComponent)source).InputName = (string)e.NewValue;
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
		public string CommunicationName
        {
			set {
				communicationName = value;
				// Each non-empty assignment adds one more ValueAvailable handler.
				if ( communicationName != null && communicationName != "" && communicationProvider != null ) {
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
		
		// set in XML definition, how to calculate visibility
        string visibilityCondition = "";

        // evaluation of visibilityCondition
        DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();

        public string VisibilityCondition
        {
			set {
				visibilityCondition = value;
				visibilityConditionCalculation.setCondition(value);
				
				if ( visibilityCondition != "" && communicationName != null && communicationName != "" && communicationProvider != null ) {
					registerValueChange();
				}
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
		
		public void unregisterValueChange() {
			// undo register on change
			communicationProvider.ValueChange -= OnSystemConfiguration;
			communicationValueChangeRegistered = false;
		}			

		/// <summary>
		/// This leaves communicationValueAvailableRegistered set, so the next Loaded subscribes
		/// again.
		/// </summary>
		public void unregisterValueAvailable() {
			// undo register
			communicationProvider.ValueAvailable -= OnSystemConfiguration;
		}			
		
		private void OnToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e) {
			if ( communicationName != null && communicationName != "" ) {
				string resName = communicationName;
				if ( AlternameResourceName != "" ) {
					resName = AlternameResourceName;
				}

				string description = communicationProvider.getDescription(resName);
				if ( description == "" ) {
					description = VALLATECControlManager.getText("TOOLTIP_MISSING");
				}
				
				// The tooltip is rebuilt on each opening so it shows the provider's current text.
				value.ToolTip = FenroNor.util.UITool.createTooltip(description, communicationProvider.getName(resName), "", 220);
			}
		}
	
		private void OnSystemConfiguration(object sender, EventArgs e) {
			// Events raised on the UI thread during our own write come while updating is set and
			// are skipped; an update queued from another thread may still run later.
			if ( !updating ) { // ignore, if this is the sender
	          updateValue();
	        }			
	    }

		private void internal_updateValue() {
			// The colour is stored as three channels named after CommunicationName with ".red",
			// ".green" and ".blue" added.
			if ( CommunicationName != null && CommunicationName != "" &&
				communicationProvider != null ) {
				// update colors only here
				red = (byte)communicationProvider.getValue(CommunicationName + ".red");
			    green = (byte)communicationProvider.getValue(CommunicationName + ".green");
			    blue = (byte)communicationProvider.getValue(CommunicationName + ".blue");
				
				setValue(red, green, blue);
			}
			setVisible(getVisibilityConditionResult());
		}
		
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
        /// The last colour read or picked, handed to the dialog as its starting colour.
        /// </summary>
        byte red = 0;
        byte green = 0;
        byte blue = 0;

        void OnColorPopup(object sender, EventArgs e) {
		
			
			//define dialog
			ColorSelectWindow window = new ColorSelectWindow();
			window.Header = InputName;
			// An owner makes the dialog modal to the main window and lets it be centred there.
			window.Owner = Window.GetWindow(this); // set owner to call Centered from main window
			
			// set value
			window.setColor(red,green,blue);

			// show dialog and get control commands
			window.ShowDialog();

			// Cancelling leaves the colour, the provider and the event unchanged.
			if ( window.WasOk ) {
				// set new value
			    window.getColor(out red, out green, out blue);

				setValue(red,green,blue);              

				if ( CommunicationName != null && CommunicationName != "" ) {
					updating = true; // do not update this instance after changing the value
					// If a setValue throws, updating stays true and this control ignores all later
					// provider events.
					communicationProvider.setValue(CommunicationName + ".red", red);
					communicationProvider.setValue(CommunicationName + ".green", green);
					communicationProvider.setValue(CommunicationName + ".blue", blue);
					updating = false;
				}

				if ( ValueChange != null ) {
					ValueChange(this, System.EventArgs.Empty);
				}
			}
		} // OnColorPopup

		public void setValue(byte red, byte green, byte blue) {
        	value.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red,green, blue));
		}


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

		public event EventHandler ValueChange;
	} // class


} // namespace
