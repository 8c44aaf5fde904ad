/*
 * A numeric input control that stores an integer raw value but shows a scaled decimal chosen by
 * InputType, with up and down arrows, an optional unit label and a hover border. convertToDisplay
 * divides the raw value by 10, 100 or 1000, and convertToValue multiplies it back. The min and max
 * bounds are kept in display units and applied on every get and set. Pressing an arrow starts a
 * timer. A quick release applies one SingleStepIncrement, while holding it lets the timer step by
 * AutoStepIncrement and skip the release step. ValueChange is raised for arrow steps, for Enter
 * and on focus loss, but never by setValue.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Input;
using FenroNor.util;


namespace FenroNor.component
{
    /// <summary>
    /// Interaction logic for FloatingNumberBox.xaml
    /// </summary>
    public partial class FloatingNumberBox : UserControl
    {
        private DispatcherTimer autoIncrementTimer = new DispatcherTimer();
        private int autoIncrementCounter = 0;
        private string inputType;
        private double minValue;
        private double maxValue;
        private double singleStepIncrement;
        private double autoStepIncrement;
        /// <summary>
        /// Signed step used by the timer: positive for the up arrow, negative for the down arrow.
        /// </summary>
        private double autoTimerStep = 0;
        /// <summary>
        /// Set once the timer has stepped, so the mouse-up handler does not add a further single
        /// step.
        /// </summary>
        private bool autoIncrementDone = false;

        public FloatingNumberBox()
        {
            InitializeComponent();

            SingleStepIncrement = 1;
            AutoStepIncrement = 10;
            AutoIncrementDelay = 5;
            autoIncrementTimer.Tick += OnAutoIncrementTimer;
            // 1,000,000 ticks of 100 ns is 100 ms. With AutoIncrementDelay at 5, auto-repeat
            // starts after about 500 ms of holding.
            autoIncrementTimer.Interval = new TimeSpan(1000000);
            // InputType is still null here, so the bound is stored unscaled. It is not reconverted
            // if InputType changes later, so InputType should be set before MinValue and MaxValue.
            // minValue stays 0 unless MinValue is set.
            MaxValue = Int32.MaxValue;
            Unit = "";

            value.MouseEnter += OnTextfieldMouseEnter;
            value.MouseLeave += OnTextfieldMouseLeave;
            lblUnit.MouseEnter += OnTextfieldMouseEnter;
            lblUnit.MouseLeave += OnTextfieldMouseLeave;
            border.MouseEnter += OnTextfieldMouseEnter;
            border.MouseLeave += OnTextfieldMouseLeave;

        }

        private void OnTextfieldMouseEnter(object sender, MouseEventArgs e)
        {
            border.BorderBrush = new SolidColorBrush(Color.FromRgb(0x5B, 0x9A, 0xD1));
            border.BorderThickness = new Thickness(2);
        }

        /// <summary>
        /// Deferring the check lets IsMouseOver reflect where the pointer went, so the highlight
        /// stays while the pointer is still over the border.
        /// </summary>
        private void OnTextfieldMouseLeave(object sender, MouseEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if ((!border.IsMouseOver))
                {
                    border.BorderBrush = Brushes.DarkGray;
                    border.BorderThickness = new Thickness(1);
                }
            }));
        }

        private void OnUpMouseEnter(object sender, MouseEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up_highlighted.png");
        }

        /// <summary>
        /// Stops the timer so that dragging off a held arrow ends auto-repeat.
        /// </summary>
        private void OnUpMouseLeave(object sender, MouseEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up.png");
            autoIncrementTimer.Stop();
        }

        /// <summary>
        /// Resets the counter and flag, so each press first waits AutoIncrementDelay ticks before
        /// auto-repeat.
        /// </summary>
        private void OnUpMouseDown(object sender, MouseButtonEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up_pressed.png");
            autoTimerStep = AutoStepIncrement;
            autoIncrementCounter = 0;
            autoIncrementDone = false;
            autoIncrementTimer.Start();
        }

        private void OnUpMouseUp(object sender, MouseButtonEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up_highlighted.png");
            autoIncrementTimer.Stop();
            if (!autoIncrementDone)
            {
                // The step is applied in display units, e.g. InputType "10" with raw 25 gives 2.5,
                // plus 1 is 3.5, stored as raw 35.
                double v = convertToDisplay(getValue(), InputType);
                setValue((int)convertToValue(v + SingleStepIncrement, InputType));
                if (ValueChange != null)
                {
                    ValueChange(this, new System.EventArgs());
                }
            }
        }

        private void OnDownMouseEnter(object sender, MouseEventArgs e)
        {
            down.Source = UITool.getImageResource("/res/ui/numberinput_down_highlighted.png");
        }

        private void OnDownMouseLeave(object sender, MouseEventArgs e)
        {
            down.Source = UITool.getImageResource("/res/ui/numberinput_down.png");
            autoIncrementTimer.Stop();
        }

        private void OnDownMouseDown(object sender, MouseButtonEventArgs e)
        {
            down.Source = UITool.getImageResource("/res/ui/numberinput_down_pressed.png");
            // Negative step, so the shared timer handler counts down.
            autoTimerStep = -AutoStepIncrement;
            autoIncrementCounter = 0;
            autoIncrementDone = false;
            autoIncrementTimer.Start();
        }

        private void OnDownMouseUp(object sender, MouseButtonEventArgs e)
        {
            down.Source = UITool.getImageResource("/res/ui/numberinput_down_highlighted.png");
            autoIncrementTimer.Stop();
            if (!autoIncrementDone)
            {
                double v = convertToDisplay(getValue(), InputType);
                setValue((int)convertToValue(v - SingleStepIncrement, InputType));
                if (ValueChange != null)
                {
                    ValueChange(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// One tooltip object is shared by the text, both arrows and the unit label.
        /// </summary>
        public void setToolTip(string text, string header="", string footer="")
        {
            ToolTip tooltip = UITool.createTooltip(text, header, footer, 220);
            value.ToolTip = tooltip;
            up.ToolTip = tooltip;
            down.ToolTip = tooltip;
            lblUnit.ToolTip = tooltip;
        }

        public ToolTip getToolTip()
        {
            return value.ToolTip is ToolTip ? (ToolTip)value.ToolTip : null;
        }

        /// <summary>
        /// Builds the text as it would look after this keystroke, then allows it only if it is all
        /// digits once one leading sign is dropped and commas are counted as digits. The check
        /// covers the whole resulting text, not just the typed character.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            string txt = tb.Text;

            if (tb.SelectionLength == 0)
            {
                txt = txt.Insert(tb.CaretIndex, e.Text);
            } 
            else
            {
                txt = txt.Remove(tb.SelectionStart, tb.SelectionLength);
                txt = txt.Insert(tb.SelectionStart, e.Text);
            }

            if (txt.StartsWith("-") || txt.StartsWith("+"))
            {
                txt = txt.Substring(1);
            }

            // Enter raises ValueChange whatever the filter below decides. The call is queued, so
            // handlers run after this input event is done.
            if (e.Text.EndsWith("\r"))
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (ValueChange != null)
                    {
                        ValueChange(this, new System.EventArgs());
                    }
                }));
            }

            txt = txt.Replace(',', '0');

            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(txt);
        }

        /// <summary>
        /// Each tick counts up, and once the count reaches AutoIncrementDelay every later tick
        /// steps. With the defaults, the first step of 10 display units comes at the 5th tick,
        /// about 500 ms, and then one step every 100 ms.
        /// </summary>
        private void OnAutoIncrementTimer(Object sender, EventArgs e)
        {
            autoIncrementCounter++;
            if (autoIncrementCounter >= AutoIncrementDelay)
            {
                double v = convertToDisplay(getValue(), InputType);
                setValue((int)convertToValue(v + autoTimerStep, InputType));
                autoIncrementDone = true;
                if (ValueChange != null)
                {
                    ValueChange(this, new System.EventArgs());
                }
            }
        }

        private void OnFocusLost(object sender, RoutedEventArgs e)
        {
            if(ValueChange != null)
            {
                ValueChange(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Unparsable text leaves v at 0, which is then clamped. The value is clamped in display
        /// units, converted to raw, and written back, so reading also rewrites the text. For
        /// example, InputType "100" with text "3.456" gives raw 346 and the text becomes "3.46".
        /// </summary>
        public int getValue()
        {
            //-- var 
            double v = 0.0;

            //-- try to convert input
            try
            {
                v = Convert.ToDouble(value.Text);
            }
            catch (Exception)
            {
                //-- do nothing
            }

            if(v<minValue)
            {
                v = minValue;
            }

            if(v>maxValue)
            {
                v = maxValue;
            }

            v = convertToValue(v, InputType);

            setValue((int)v);

            return (int)v;
        }

        /// <summary>
        /// Converts raw to display units, clamps to the bounds, and writes the formatted text
        /// without raising ValueChange.
        /// </summary>
        public void setValue(int value)
        {
            double v = convertToDisplay(value, InputType);

            if (v < minValue)
            {
                v = minValue;
            }

            if (v > maxValue)
            {
                v = maxValue;
            }

            this.value.Text = convertToDisplayString(convertToValue(v, InputType), InputType);
        }

        public double SingleStepIncrement
        {
            get 
            {
                return singleStepIncrement;
            }
            set
            {
                singleStepIncrement = value;
            }
        }

        public double AutoStepIncrement
        {
            get 
            {
                return autoStepIncrement;
            }
            set
            {
                autoStepIncrement = value;
            }
        }

        public int AutoIncrementDelay
        {
            get;
            set;
        }

        /// <summary>
        /// Stored in display units, converted with the InputType current at the time of the set.
        /// </summary>
        public int MinValue
        {
            get 
            {
                return (int)convertToValue(minValue, InputType);
            }
            set
            {
                minValue = convertToDisplay(value, InputType);
            }
        }

        public int MaxValue
        {
            get 
            {
                return (int)convertToValue(maxValue, InputType);
            }
            set
            {
                maxValue = convertToDisplay(value, InputType);
            }
        }

        public string InputType 
        {
            get
            {
                return inputType;
            }
            set
            {
                inputType = value;
            }
        }

        public Brush NumberBackground
        {
            get 
            {
                return value.Background;
            }
            set
            {
                this.value.Background = value;
            }
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if(ToolTipSetup!=null)
            {
                ToolTipSetup(this, e);
            }
        }

        /// <summary>
        /// "voltage" scales like "100" and "sec" like "1000". Any other type, including null,
        /// leaves the value unchanged.
        /// </summary>
        public static double convertToDisplay(long value, string InputType)
        {
            double v = value;

            if(InputType=="10")
            {
                v = ((double)value)/10f;
            } else if(InputType=="100")
            {
                v = ((double)value)/100f;
            }
            else if (InputType == "1000")
            {
                v = ((double)value) / 1000f;
            }
            else if (InputType == "voltage")
            {
                v = ((double)value) / 100f;
            }
            else if (InputType == "sec")
            {
                v = ((double)value) / 1000f;
            }

            return v;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, with ties to even, e.g. 2.25 with "10" is
        /// 22.5 and becomes 22. It throws when the result falls outside the int range.
        /// </summary>
        public static long convertToValue(double value, string InputType)
        {
            long v = Convert.ToInt32(value);

            if (InputType == "10")
            {
                v = Convert.ToInt32(((double)value) * 10);
            }
            else if (InputType == "100")
            {
                v = Convert.ToInt32(((double)value) * 100);
            }
            else if (InputType == "1000")
            {
                v = Convert.ToInt32(((double)value) * 1000);
            }
            else if (InputType == "voltage")
            {
                v = Convert.ToInt32(((double)value) * 100);
            }
            else if (InputType == "sec")
            {
                v = Convert.ToInt32(((double)value) * 1000);
            }

            return v;
        }

        /// <summary>
        /// Every type other than "100", "voltage" and "1000" gets one decimal, so plain values show
        /// as "5.0" and "sec" raw 1234 shows as "1.2".
        /// </summary>
        public static string convertToDisplayString(long value, string InputType)
        {
            string format = "0.0";
            if (InputType == "100")
            {
                format = "0.00";
            }
            else if (InputType == "1000")
            {
                format = "0.000";
            }
            else if (InputType == "voltage")
            {
                format = "0.00";
            }
            else if (InputType == "sec")
            {
                format = "0.0";
            }

            return convertToDisplay(value, InputType).ToString(format);
        }

        public string Unit
        {
            get 
            {
                return lblUnit.Text;
            }
            set
            {
                // Null or empty hides the label so that it takes no space.
                if(value!=null && value!="")
                {
                    lblUnit.Text = value;
                    lblUnit.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    lblUnit.Text = "";
                    lblUnit.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Raised by arrow steps, timer steps, Enter and focus loss.
        /// </summary>
        public event EventHandler ValueChange;
        /// <summary>
        /// Forwarded from OnToolTipOpening so an owner can fill the tooltip just before it shows.
        /// </summary>
        public event ToolTipEventHandler ToolTipSetup;
    }
}
