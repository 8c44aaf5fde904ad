/*
 * Edits one configuration entry of one LED in one mode. The entry is made of a function selection,
 * an activation selection, a curve and a dimming speed, which are looked up by name inside the
 * expander on first load. Each component is bound to a communication name built from LEDMode,
 * LEDNumber and LEDConfig, so these properties must be set before the control loads. updateValues
 * refreshes the four components, and a delete button click is passed on as DeleteClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using FenroNor.component.data;
using FenroNor.util;

namespace DriveIllumination_1_7_1.pages.led
{
    /// <summary>
    /// Interaction logic for LEDFunction.xaml
    /// </summary>
    public partial class LEDFunction : UserControl
    {

        public event EventHandler DeleteClicked;

        /// <summary>
        /// The default value is "Title"; the change callback copies each new value into the
        /// expander's title.
        /// </summary>
        public static readonly DependencyProperty titleProperty = DependencyProperty.Register("Title", typeof(string), typeof(LEDFunction), new PropertyMetadata("Title", OnTitleChanged));

        Button delButton;
        DataSelectionComponent ledfunction;
        DataSelectionComponent ledactivation;
        DataPointCurve3Component pointcurve;
        DataNumberSliderComponent dimming_speed;

        public LEDFunction()
        {
            InitializeComponent();
            if (DeviceInterface.dict != null)
                Resources.MergedDictionaries.Add(DeviceInterface.dict);
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler unhooks itself, so the lookups and bindings run only on the first load.
            Loaded -= OnLoaded;
            try
            {
                // Runs before the getChild lookups below, which read the expander's children by
                // name.
                rootExpander.convertDescriptors();
                delButton = rootExpander.getChild<Button>("DELCONFIG");
                ledfunction = rootExpander.getChild<DataSelectionComponent>("FUNCTION");
                ledactivation = rootExpander.getChild<DataSelectionComponent>("FUNCTION_ENABLE");
                dimming_speed = rootExpander.getChild<DataNumberSliderComponent>("DIMMING_SPEED");
                pointcurve = rootExpander.getChild<DataPointCurve3Component>("CURVE");
                rootExpander.getChild<Label>("FUNCTIONLABEL");
                rootExpander.getChild<Label>("DIMMINGLABEL");

                // The delete button is hidden for config 0, so only later entries can be deleted.
                rootExpander.setVisible(delButton, LEDConfig != 0);
                delButton.Click += OnDeletePressed;

                // Example: mode 1, LED 3, config 2 gives "mode1.led.3.config.2", so the function
                // selection is bound to "mode1.led.3.config.2.function".
                String blockname = "mode" + LEDMode + ".led." + LEDNumber + ".config." + LEDConfig;
                ledfunction.CommunicationName = blockname + ".function";
                ledactivation.CommunicationName = blockname + ".activation";
                pointcurve.CommunicationName = blockname + ".curve";
                dimming_speed.CommunicationName = blockname + ".smooth";
                updateValues();
            }
            catch { }
        }

        public void OnDeletePressed(Object sender, EventArgs args)
        {
            if (DeleteClicked != null)
            {
                DeleteClicked(this, args);
            }
        }

        public void updateValues()
        {
            // ledfunction is only assigned in OnLoaded, so a call made before the first load does
            // nothing. The check on this one field guards all four calls.
            if (ledfunction != null)
            {
                ledfunction.updateValue();
                ledactivation.updateValue();
                pointcurve.updateValue();
                dimming_speed.updateValue();
            }
        }
        
        public int LEDMode { get; set; }
        public int LEDNumber { get; set; }
        public int LEDConfig { get; set; }

        #region Title
        private static void OnTitleChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((LEDFunction)source).Title = (string)e.NewValue;
        }
        public string Title
        {
            get { return rootExpander.Title.ToString(); }
            set { rootExpander.Title = value; }
        }
        #endregion

        private void addFunction(int id)
        {
            // Item text comes from a resource key built from the id, e.g. id 5 reads
            // "system.led.function_5".
            ledfunction.addItem(id, StringResource.getString("system.led.function_" + id));
        }

    }
}
