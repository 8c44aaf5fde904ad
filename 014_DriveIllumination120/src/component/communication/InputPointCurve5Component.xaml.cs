/*
 * Five-point version of the point-curve editor. Five NumberBox controls and a pointcurve control
 * are kept in step with configuration values "<CommunicationName>.point1" to ".point5" on the
 * DriveIlluminationDevice singleton. Edits in any box push all five values to the device and the
 * curve, then raise ValueChange. Configuration events from the device flow back through
 * updateValue on the UI thread. Setting CommunicationName subscribes to configuration becoming
 * available, and registerValueChange adds later changes. Tooltips use one text for the whole
 * component and show a default only when one is stored.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DriveIllumination_1_2_0.communication;
using DriveIllumination_1_2_0.contents;
using DriveIllumination_1_2_0.util;

using DriveIllumination_1_2_0.communication.messages;

namespace DriveIllumination_1_2_0.component.communication
{
    /// <summary>
    /// Interaction logic for InputPointCurve5Component.xaml
    /// </summary>
    public partial class InputPointCurve5Component : UserControl
    {

        /// <summary>
        /// Registered so InputName can be set in XAML. Only changes reach the label through
        /// OnInputNameChanged; the "def" default is not copied there.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InputNameProperty =
            System.Windows.DependencyProperty.RegisterAttached(
            "InputName",
            typeof(String),
            typeof(InputPointCurve5Component),
            new System.Windows.FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnInputNameChanged)));

        private String communicationName;
        /// <summary>
        /// Slots 0 to 4, while the public accessors take point numbers 1 to 5.
        /// </summary>
        private NumberBox[] numerbox = new NumberBox[5];

        /// <summary>
        /// little bit redundant but some times I need it
        /// </summary>
        public event EventHandler ValueChange;

        public InputPointCurve5Component()
        {
            InitializeComponent();

            // Loaded and SizeChanged share one handler that keeps the curve as wide as the
            // control.
            this.Loaded += OnSizeChanged;
            this.SizeChanged += OnSizeChanged;

            // The curve starts with a maximum of 100, while the boxes keep NumberBox's
            // Int32.MaxValue.
            pointcurve.PointMaxValue = 100;

            numerbox[0] = point1;
            numerbox[1] = point2;
            numerbox[2] = point3;
            numerbox[3] = point4;
            numerbox[4] = point5;

            for (int i = 0; i < numerbox.Length; i++)
            {
                numerbox[i].ValueChange += new EventHandler(OnValueChange);
                numerbox[i].ToolTipSetup += new ToolTipEventHandler(OnToolTipOpening);
                // Gives each box a placeholder tooltip so it has one to open; OnToolTipOpening
                // then fills in the real content.
                numerbox[i].setToolTip(" ");
            }
        }

        private void OnSizeChanged(object sender, RoutedEventArgs e)
        {
            pointcurve.Width = this.ActualWidth;
        }

        public String InputName
        {
            set
            {
                this.inputName.Content = value;
            }
            get
            {
                return this.inputName.Content.ToString();
            }
        }

        static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((InputPointCurve5Component)source).InputName = (string)e.NewValue;
        }

        public String CommunicationName
        {
            set
            {
                communicationName = value;
                // Each non-empty assignment adds another handler, so setting the name twice makes
                // updateValue run twice per event.
                if ((communicationName != null) &&
                    (communicationName != ""))
                {
                    DriveIlluminationDevice.getInstance().SystemConfigAvailable += new EventHandler(OnSystemConfiguration);
                }

                
            }
            get
            {
                return communicationName;
            }
        }

        /// <summary>
        /// Configuration changes after start-up are followed only if this is called.
        /// </summary>
        public void registerValueChange()
        {
            DriveIlluminationDevice.getInstance().SystemConfigChanged += new EventHandler(OnSystemConfiguration);
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if ((communicationName != null) && (communicationName != ""))
            {                        

                // Retrieve default Value 
                int point=1;
                // Finds which box opened the tooltip as a 1-based point number; a sender that
                // matches no box leaves point 1.
                for (int i = 0; i < numerbox.Length; i++)
                {
                    if (sender == numerbox[i])
                    {
                        point = i+1;
                        break;
                    }
                }
                long defaultValue;
                // When no default is stored, TryGetValue leaves defaultValue at 0 and hasDefault
                // false. The default line is then dropped from the tooltip, though the "_0" text
                // lookup below still runs.
                bool hasDefault = ConfigurationDefaultValues.getDefaults().TryGetValue(communicationName + ".point" + point, out defaultValue);
                string infoName = communicationName;
                // Only the component-wide text is used, with TOOLTIP_MISSING as the fallback.
                // Every box gets the same header, the resource named by CommunicationName itself.
                string info = StringResource.getString(infoName + ".info");
                if (info == "")
                {
                    info = StringResource.getResourceString("TOOLTIP_MISSING");
                }
                // A named text for the default, looked up as for example "curve_50", replaces the
                // bare number when that resource is not empty.
                string defaultValueText = StringResource.getString(infoName + "_" + defaultValue);
                if ((defaultValueText == null) || (defaultValueText == ""))
                {
                    defaultValueText = defaultValue.ToString();
                }
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].setToolTip(info, StringResource.getString(infoName), hasDefault ? StringResource.getResourceString("TOOLTIP_DEFAULT") + " " + defaultValueText + "\r" : "");
                }
            }
        }

        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }

        private void internal_updateValue()
        {
            for (int i = 1; i <= numerbox.Length; i++)
            {
                // Only points that have a device value are applied, and only when they differ from
                // the box. The curve is drawn from getValue, the clamped and scaled box value.
                long? value = DriveIlluminationDevice.getInstance().getConfigValue(CommunicationName + ".point" + i);
                if (value != null)
                {
                    if (value!= getValue(i))
                    {
                        setValue(i, (int)value);
                        pointcurve.setPoint(i - 1, getValue(i));
                    }
                }
            }
        }

        /// <summary>
        /// updates Values if they changed
        /// </summary>
        public void updateValue()
        {
            // Device events may arrive off the UI thread; BeginInvoke queues the update on the
            // control's dispatcher.
            if (this.Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    internal_updateValue();
                }));
            }
        }

        private void OnValueChange(object sender, EventArgs e)
        {
            if ((CommunicationName != null) && (CommunicationName != ""))
            {
                // A change in any one box sends all five points, so the device and the curve match
                // the boxes.
                for (int i = 1; i <= numerbox.Length; i++)
                {
                    // command, value
                    DriveIlluminationDevice.getInstance().setConfigValue(CommunicationName + ".point" + i, getValue(i));
                    pointcurve.setPoint(i - 1, getValue(i));
                }
            }

            // Raised even without a CommunicationName, so owners still hear about edits.
            if (ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// point is 1-based; 0 or anything above 5 is outside the array.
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
            get
            {
                // Reads box 0 as the value for all five boxes.
                return numerbox[0].MinValue;
            }
            // Only the boxes get the new limit; these setters leave the pointcurve range
            // unchanged.
            set
            {
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].MinValue = value;
                }
            }
        }

        public int PointMaxValue
        {
            get
            {
                return numerbox[0].MaxValue;
            }
            set
            {
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].MaxValue = value;
                }
            }
        }
    }
}
