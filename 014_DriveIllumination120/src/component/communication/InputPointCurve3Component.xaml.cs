/*
 * Edits a three-point curve: three NumberBox controls hold the point values, and a pointcurve
 * control draws them. Both are kept in step with configuration values on the
 * DriveIlluminationDevice singleton. A change in any box writes all three points to the device as
 * "<CommunicationName>.point1" to ".point3" and redraws the curve. Device configuration events
 * flow the other way through updateValue, which moves the work onto the UI thread. Setting
 * CommunicationName subscribes to configuration becoming available, and registerValueChange must
 * also be called to follow later changes.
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
    /// Interaction logic for InputPointCurve3Component.xaml
    /// </summary>
    public partial class InputPointCurve3Component : UserControl
    {

        /// <summary>
        /// Registered so InputName can be set in XAML. Only changes reach the label through
        /// OnInputNameChanged; the "def" default is not copied there.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InputNameProperty =
            System.Windows.DependencyProperty.RegisterAttached(
            "InputName",
            typeof(String),
            typeof(InputPointCurve3Component),
            new System.Windows.FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnInputNameChanged)));

        private String communicationName;
        /// <summary>
        /// Indexed 0 to 2 here, while the public accessors take point numbers 1 to 3.
        /// </summary>
        private NumberBox[] numerbox = new NumberBox[3];

        /// <summary>
        /// little bit redundant but some times I need it
        /// </summary>
        public event EventHandler ValueChange;

        public InputPointCurve3Component()
        {
            InitializeComponent();

            // Loaded and SizeChanged share one handler that makes the curve as wide as the
            // control.
            this.Loaded += OnSizeChanged;
            this.SizeChanged += OnSizeChanged;

            // The curve starts with a maximum of 100, while the boxes keep NumberBox's
            // Int32.MaxValue until PointMaxValue is set.
            pointcurve.PointMaxValue = 100;

            numerbox[0] = point1;
            numerbox[1] = point2;
            numerbox[2] = point3;

            for (int i = 0; i < numerbox.Length; i++)
            {
                numerbox[i].ValueChange += new EventHandler(OnValueChange);
                numerbox[i].ToolTipSetup +=new ToolTipEventHandler(OnToolTipOpening);
                // Gives each box a placeholder tooltip so it has one to open; OnToolTipOpening
                // then replaces its content.
                numerbox[i].setToolTip(" ");
            }
            // Empty means the tooltip texts are looked up under CommunicationName.
            AlternateInfoName = "";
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
            ((InputPointCurve3Component)source).InputName = (string)e.NewValue;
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
        /// Kept apart from CommunicationName, so the component follows configuration changes made
        /// after start-up only if this is called.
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
                // The default is always read under CommunicationName with the key "<name>.pointN";
                // AlternateInfoName only redirects the text lookups below.
                long defaultValue = ConfigurationDefaultValues.getDefaults()[communicationName + ".point" + point];
                string infoName = communicationName;
                if(this.AlternateInfoName != "")
                {
                    infoName = this.AlternateInfoName;
                }
                // Falls back from a point-specific text to the component text and then to
                // TOOLTIP_MISSING. With name "curve" and point 2 it tries "curve.point2.info"
                // first, then "curve.info".
                string info = StringResource.getString(infoName + ".point" + point + ".info");
                if (info == "")
                {
                    info = StringResource.getString(infoName + ".info");
                    if (info == "")
                    {
                        info = StringResource.getResourceString("TOOLTIP_MISSING");
                    }
                }
                // A named text for the default, looked up as for example "curve_50", replaces the
                // bare number when that resource is not empty.
                string defaultValueText = StringResource.getString(infoName + "_" + defaultValue);
                if ((defaultValueText == null) || (defaultValueText == ""))
                {
                    defaultValueText = defaultValue.ToString();
                }
                // All three boxes get the same tooltip, headed with the hovered point; each
                // opening rebuilds it.
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].setToolTip(info, StringResource.getString(infoName + ".point" + point), 
                        StringResource.getResourceString("TOOLTIP_DEFAULT") + " " + defaultValueText + "\r");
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
                // the box. The curve is then drawn from getValue, which gives the value after the
                // box has clamped and scaled it, not the raw device number.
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
            // control's dispatcher instead of touching controls from there.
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
                // A change in any one box sends all three points, so the device and the curve
                // match the boxes.
                for (int i = 1; i <= numerbox.Length; i++)
                {
                    // command, value
                    DriveIlluminationDevice.getInstance().setConfigValue(CommunicationName + ".point" + i, getValue(i));
                    pointcurve.setPoint(i - 1, getValue(i));
                }
            }

            // Raised even without a CommunicationName, so the component still works as a plain
            // three-value input.
            if (ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// point is 1-based; 0 or anything above 3 is outside the array.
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
                return numerbox[0].MinValue;
            }
            // Applied to the curve and to every box; the getter reads box 0 as the value for all
            // of them.
            set
            {
                pointcurve.PointMinValue = value;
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
                pointcurve.PointMaxValue = value;
                for (int i = 0; i < numerbox.Length; i++)
                {
                    numerbox[i].MaxValue = value;
                }
            }
        }

        public String AlternateInfoName { set; get; }

    }
}
