/*
 * A numeric input control: a text field that accepts only digits, up and down arrow images that
 * step the value once on a click or repeatedly while held, and an optional unit label. The value
 * is clamped to the stored limits both when it is read and when it is written. In "servo" mode the
 * text shows half of the external value, so getValue, setValue and the limit and step getters
 * double or halve across that boundary. Holding an arrow runs a 100 ms DispatcherTimer that shares
 * a counter, a step and a done flag with the mouse handlers. ValueChange fires after each step, on
 * Enter and on focus loss, so an owner can commit the value.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using DriveIllumination_1_2_0.util;
using System.Windows.Threading;

namespace DriveIllumination_1_2_0.component
{
    /// <summary>
    /// Interaction logic for NumberBox.xaml
    /// </summary>
    public partial class NumberBox : UserControl
    {
        /// <summary>
        /// little bit redundant but some times I need it
        /// </summary>
        public event EventHandler ValueChange;
        /// <summary>
        /// tooltip
        /// </summary>
        public event ToolTipEventHandler ToolTipSetup;

        /// <summary>
        /// Ticks every 100 ms while an arrow is held. The three fields below are shared between the
        /// mouse handlers and the tick handler, and each press resets them.
        /// </summary>
        DispatcherTimer autoIncrementTimer = new DispatcherTimer();
        int autoIncrementCounter;
        int autoIncrementStep;
        /// <summary>
        /// Set once auto-repeat has changed the value, so the following mouse-up skips its single
        /// step instead of adding one more.
        /// </summary>
        bool autoIncrementDone;

        /// <summary>
        /// Only the value "servo" changes behaviour; any other string, including null, means plain
        /// integers.
        /// </summary>
        private string inputType;
        /// <summary>
        /// Limits are stored in displayed units. In servo mode they hold half of what MinValue and
        /// MaxValue were set to, and getValue and setValue clamp against these fields directly.
        /// </summary>
        private int minValue;
        private int maxValue;
        /// <summary>
        /// Steps are stored as given and doubled by their getters in servo mode, so a step of 1
        /// moves the shown number by 1 and the external value by 2.
        /// </summary>
        private int singleStepIncrement;
        private int autoStepIncrement;

        public NumberBox()
        {
            InitializeComponent();
            SingleStepIncrement = 1;
            AutoStepIncrement = 10;
            // Counted in timer ticks, so 5 ticks of 100 ms means auto-repeat starts after the
            // arrow has been held for about half a second.
            AutoIncrementDelay = 5;
            Unit = "";

            autoIncrementTimer.Tick += new EventHandler(OnAutoIncrementTimer);
            autoIncrementTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);

            // Stored unchanged because no InputType is set yet. minValue keeps the int default of
            // 0, so negative numbers are clamped to 0 unless MinValue is set.
            MaxValue = Int32.MaxValue;

            // border 

            value.MouseEnter += new MouseEventHandler(OnTextfieldMouseEnter);
            value.MouseLeave += new MouseEventHandler(OnTextfieldMouseLeave);
            lblUnit.MouseEnter += new MouseEventHandler(OnTextfieldMouseEnter);
            lblUnit.MouseLeave += new MouseEventHandler(OnTextfieldMouseLeave);
            border.MouseEnter += new MouseEventHandler(OnTextfieldMouseEnter);
            border.MouseLeave += new MouseEventHandler(OnTextfieldMouseLeave);
        }

        private void OnTextfieldMouseEnter(object sender, MouseEventArgs e)
        {
            border.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(91, 154, 209));
            border.BorderThickness = new Thickness(2);
        }

        private void OnTextfieldMouseLeave(object sender, MouseEventArgs e)
        {
            // The check is queued on the dispatcher so IsMouseOver is read after the leave event
            // has finished; the highlight stays while the pointer is still over the border.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (!border.IsMouseOver) 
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

        private void OnUpMouseLeave(object sender, MouseEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up.png");
            // Stops auto-repeat, so dragging the pointer off the arrow ends a held step.
            autoIncrementTimer.Stop();
        }

        private void OnUpMouseDown(object sender, MouseButtonEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up_pressed.png");

            // A press only arms the timer. The value changes on the first tick at or past
            // AutoIncrementDelay or, for a short click, on mouse-up.
            autoIncrementStep = AutoStepIncrement;
            autoIncrementCounter = 0;
            autoIncrementDone = false;
            autoIncrementTimer.Start();
        }

        private void OnUpMouseUp(object sender, MouseButtonEventArgs e)
        {
            up.Source = UITool.getImageResource("/res/ui/numberinput_up_highlighted.png");
            autoIncrementTimer.Stop();
            
            // The arrow was released before auto-repeat started, so apply one step. 10 becomes 11;
            // in servo mode getValue gives 20, plus a step of 2 is 22, which setValue halves back
            // to 11 shown.
            if (!autoIncrementDone)
            {
                int val = getValue();
                setValue(val + SingleStepIncrement);
                if (ValueChange != null)
                {
                    ValueChange(this, new EventArgs());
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

            // Same arming as the up arrow, with the step negated so the tick handler can add it
            // unchanged.
            autoIncrementStep = -AutoStepIncrement;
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
                int val = getValue();
                setValue(val - SingleStepIncrement);
                if (ValueChange != null)
                {
                    ValueChange(this, new EventArgs());
                }
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
			
			// Use SelectionStart property to find the caret position.
			String text = textBox.Text;
			
			// Builds the text as it would read after this input, inserted at the caret or
			// replacing the selection. "12" with the caret after the 1 and input "5" gives "152".
			if (textBox.SelectionLength == 0) 
			{
				text = text.Insert(textBox.CaretIndex, e.Text);
			}
			else
			{
				text = text.Remove(textBox.SelectionStart, textBox.SelectionLength);
				text = text.Insert(textBox.SelectionStart, e.Text); 
			}
			
			// One leading sign is dropped before the digit check, so "-" or "+" passes here.
			// getValue still clamps negative numbers up to the minimum, and it rewrites "+5" as
			// "5".
			if (text.StartsWith("-") || text.StartsWith("+")) 
			{
				text = text.Substring(1);
			}
			
			// Enter raises ValueChange, queued on the dispatcher so it runs after this input
			// event. The "\r" itself is not a digit, so the check below cancels it and it never
			// reaches the text.
			if (e.Text.EndsWith("\r")) 
			{
				this.Dispatcher.BeginInvoke(new Action(delegate
				{
				    if (ValueChange != null)
				    {
				        ValueChange(this, new EventArgs());
				    }
				}));
			}
			
			// Handled = true cancels the input when any non-digit remains, as in "1a2". A result
			// with no characters is allowed.
			Regex myRegex = new Regex("[^0-9]+");	
			e.Handled = myRegex.IsMatch(text);

        }

        private void OnAutoIncrementTimer(object sender, EventArgs e)
        {
            autoIncrementCounter++;

            // Ticks before the delay only count. From the delay on, every tick applies the full
            // step, so with delay 5 and step 10 the value rises by 10 every 100 ms after the first
            // half second.
            if (autoIncrementCounter >= AutoIncrementDelay)
            {
                int val = getValue();
                setValue(val + autoIncrementStep);
                autoIncrementDone = true;
                if (ValueChange != null)
                {
                    ValueChange(this, new EventArgs());
                }
            }
        }

		
		
		/// <summary>
		/// Losing focus commits typed text by raising ValueChange; listeners then call getValue,
		/// which parses and clamps it.
		/// </summary>
		private void OnFocusLost(object sender, RoutedEventArgs e)
		{
			if (ValueChange != null)
			{
				ValueChange(this, new EventArgs());
			}
		}
		
        /// <summary>
        /// Reads the text, normalizes it and returns it in external units. Text that
        /// Convert.ToInt32 rejects (letters, empty, beyond Int32) leaves 0, which is then clamped.
        /// The text is rewritten when the clamped number prints differently, so "007" becomes "7",
        /// and 150 with a maximum of 100 becomes "100".
        /// </summary>
        public int getValue()
        {
            int num = 0;

            try
            {
                num = Convert.ToInt32(value.Text);
            }
            catch
            {
            }

            if (num < minValue)
            {
                num = minValue;
            }
            if (num > maxValue)
            {
                num = maxValue;
            }
            if (num.ToString() != value.Text)
            {
                value.Text = num.ToString();
            }

            // Servo mode doubles the shown number, so "25" is returned as 50.
            if (InputType == "servo")
            {
                num = num * 2;
            }

            return num;
        }

        /// <summary>
        /// Inverse of getValue. Servo mode halves with integer division, so 51 shows as 25 and
        /// reads back as 50; the result is then clamped and written to the text.
        /// </summary>
        public void setValue(int value)
        {
            if (InputType == "servo")
            {
                value = value / 2;
            }

            if (value < minValue)
            {
                value = minValue;
            }
            if (value > maxValue)
            {
                value = maxValue;
            }

            this.value.Text = value.ToString();
        }

        public int SingleStepIncrement
        {
            get
            {
                if (InputType == "servo")
                {
                    return singleStepIncrement * 2;
                }
                return singleStepIncrement;
            }
            set
            {
                singleStepIncrement = value;
            }
        }
        
        public int AutoStepIncrement
        {
            get
            {
                if (InputType == "servo")
                {
                    return autoStepIncrement * 2;
                }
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
        /// One tooltip object is shared by the text field and both arrows, so hovering any of them
        /// shows the same content.
        /// </summary>
        public void setToolTip(string text, string header = "", string footer = "")
        {


            ToolTip tt = UITool.createTooltip(text, header, footer, 220);
            value.ToolTip = tt;
            up.ToolTip = tt;
            down.ToolTip = tt;

        }

        /// <summary>
        /// The setter halves and the getter doubles only when InputType already equals "servo", so
        /// InputType must be set before the limits for them to be stored in displayed units. An odd
        /// limit such as 101 is stored as 50 and reads back as 100.
        /// </summary>
        public int MinValue
        {
            get
            {
                if (InputType == "servo")
                {
                    return minValue * 2;
                }
                return minValue;
            }
            set
            {
                if (InputType == "servo")
                {
                    minValue = value / 2;
                }
                else
                {
                    minValue = value;
                }
            }
        }

        public int MaxValue
        {
            get
            {
                if (InputType == "servo")
                {
                    return maxValue * 2;
                }
                return maxValue;
            }
            set
            {
                if (InputType == "servo")
                {
                    maxValue = value / 2;
                }
                else
                {
                    maxValue = value;
                }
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
                if (InputType == "servo")
                {
                    SingleStepIncrement = 2;
                }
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

        public string Unit
        {
            get
            {
                return lblUnit.Text;
            }
            set
            {
                // Null or empty hides the label with Hidden, which keeps its layout space, and
                // stores "" so the getter does not return null.
                if (value != null && value!="")
                {
                    this.lblUnit.Text = value;
                    this.lblUnit.Visibility = Visibility.Visible;
                }
                else
                {
                    this.lblUnit.Text = "";
                    this.lblUnit.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Raised just before the tooltip shows, so an owner can rebuild its text for the current
        /// state, as the point-curve components do through setToolTip.
        /// </summary>
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (ToolTipSetup != null)
            {
                ToolTipSetup(this, e);
            }
        }

        
    }
}
