/*
 * Numeric spin box: a text field that accepts only digits, plus up and down image buttons that
 * change the value. A click on a button applies one single step, and holding it repeats a larger
 * step. Pressing a button starts a DispatcherTimer, and once the hold has lasted
 * AutoIncrementDelay ticks each tick adds the auto step; the following mouse-up then skips the
 * single step. Reading or writing the value clamps it to the limits and rewrites the text. With
 * InputType "servo" the text shows half of the outward value, and steps and limits are converted
 * at the property boundary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using FenroNor.util;

namespace FenroNor.component
{
	/// <summary>
	/// Interaction logic for NumberBox.xaml
	/// </summary>
	public partial class NumberBox : UserControl
	{
		/// <summary>
		/// Ticks every 100 ms (1,000,000 ticks of 100 ns) and drives the hold-to-repeat behaviour
		/// of both buttons.
		/// </summary>
		DispatcherTimer autoIncrementTimer = new DispatcherTimer();
		/// <summary>
		/// Counts ticks since the current press and is compared with AutoIncrementDelay. With the
		/// default of 5, repeating starts on the fifth tick, about half a second in.
		/// </summary>
		int autoIncrementCounter = 0;
		/// <summary>
		/// Signed change per tick for the running press: +AutoStepIncrement for up, its negative
		/// for down.
		/// </summary>
		int autoIncrementStep = 0;
		/// <summary>
		/// Set once the timer has applied a step, so the mouse-up handler does not add a single
		/// step on top.
		/// </summary>
		bool autoIncrementDone = false;


		public NumberBox()
		{
			InitializeComponent();

			SingleStepIncrement = 1;
			AutoStepIncrement = 10;
			AutoIncrementDelay = 5;
			Unit = "";

			autoIncrementTimer.Tick += new EventHandler(OnAutoIncrementTimer);
			autoIncrementTimer.Interval = new TimeSpan(1000000);

			// minValue keeps its field default of 0, so by default the range is 0 to int.MaxValue
			// and negative entries clamp to 0.
			MaxValue = int.MaxValue;

			value.MouseEnter += OnTextfieldMouseEnter;
			value.MouseLeave += OnTextfieldMouseLeave;
			
			lblUnit.MouseEnter += OnTextfieldMouseEnter;
			lblUnit.MouseLeave += OnTextfieldMouseLeave;

			border.MouseEnter += OnTextfieldMouseEnter;
			border.MouseLeave += OnTextfieldMouseLeave;
		}


		//EVENTS
		public event EventHandler ValueChange;
		public event ToolTipEventHandler ToolTipSetup;


		void OnTextfieldMouseEnter(object sender, MouseEventArgs e)
		{
			border.BorderBrush = new SolidColorBrush(new Color() { R = 91, G = 154, B = 209, A = 255 });
			border.BorderThickness = new Thickness(2);
		}


		void OnTextfieldMouseLeave(object sender, MouseEventArgs e)
		{
			// Deferred through the dispatcher so that IsMouseOver is read after the pointer has
			// reached its next element. While the pointer is still over border, the highlight
			// stays.
			Dispatcher.BeginInvoke(new Action
			(
				delegate
				{
					if (!border.IsMouseOver)
					{
						border.BorderBrush = Brushes.DarkGray;
						border.BorderThickness = new Thickness(1);
					}
				}
			));
		}


		void OnUpMouseEnter(object sender, MouseEventArgs e)
		{
			up.Source = UITool.getImageResource("/res/ui/numberinput_up_highlighted.png");
		}


		void OnUpMouseLeave(object sender, MouseEventArgs e)
		{
			up.Source = UITool.getImageResource("/res/ui/numberinput_up.png");
			// Leaving the button cancels a running repeat, and the next press starts counting from
			// zero.
			autoIncrementTimer.Stop();
		}


		void OnUpMouseDown(object sender, MouseButtonEventArgs e)
		{
			up.Source = UITool.getImageResource("/res/ui/numberinput_up_pressed.png");

            // A press only arms the timer; the value changes on timer ticks or on mouse-up.
            autoIncrementStep = AutoStepIncrement;
			autoIncrementCounter = 0;
			autoIncrementDone = false;
			autoIncrementTimer.Start();
		}


		void OnUpMouseUp(object sender, MouseButtonEventArgs e)
		{
			up.Source = UITool.getImageResource("/res/ui/numberinput_up_highlighted.png");
			autoIncrementTimer.Stop();

			// A quick click gives one single step, while a long hold gives only auto steps. With
			// delay 5 and auto step 10, a seven-tick hold adds 30 and the release adds nothing.
			if (!autoIncrementDone)
			{
				int val = getValue();
				setValue(val + SingleStepIncrement);
				if(ValueChange != null) ValueChange(this, new EventArgs());
			}
		}


		void OnDownMouseEnter(object sender, MouseEventArgs e)
		{
			down.Source = UITool.getImageResource("/res/ui/numberinput_down_highlighted.png");
		}


		void OnDownMouseLeave(object sender, MouseEventArgs e)
		{
			down.Source = UITool.getImageResource("/res/ui/numberinput_down.png");
			autoIncrementTimer.Stop();
		}


		void OnDownMouseDown(object sender, MouseButtonEventArgs e)
		{
			down.Source = UITool.getImageResource("/res/ui/numberinput_down_pressed.png");

            autoIncrementStep = -AutoStepIncrement;
			autoIncrementCounter = 0;
			autoIncrementDone = false;
			autoIncrementTimer.Start();
		}


		void OnDownMouseUp(object sender, MouseButtonEventArgs e)
		{
			down.Source = UITool.getImageResource("/res/ui/numberinput_down_highlighted.png");
			autoIncrementTimer.Stop();

			if (!autoIncrementDone)
			{
				int val = getValue();
				setValue(val - SingleStepIncrement);
				if(ValueChange != null) ValueChange(this, new EventArgs());
			}
		}


        /// <summary>
        /// Builds the text as it would read after this input, replacing any selection. The input is
        /// rejected through Handled when that text, minus one leading sign, contains anything but
        /// digits. Typing "5" over the selected "12" in "123" tests "53".
        /// </summary>
        void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			TextBox txt = (sender as TextBox);

			string text = txt.Text;

			if (txt.SelectionLength == 0)
			{
				text = text.Insert(txt.CaretIndex, e.Text);
			}
			else
			{
				text = text.Remove(txt.SelectionStart, txt.SelectionLength);
				text = text.Insert(txt.SelectionStart, e.Text);
			}

			if (text.StartsWith("-") || text.StartsWith("+"))
			{
				text = text.Substring(1);
			}

			// The carriage return is never inserted because it fails the digit test, but it still
			// raises ValueChange. BeginInvoke runs that after the current input event.
			if (e.Text.EndsWith("\r"))
			{
				this.Dispatcher.BeginInvoke(new Action
				(
					delegate 
					{
						if (ValueChange != null) ValueChange(this, new EventArgs());
					}
				));
			}

			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");

			e.Handled = regex.IsMatch(text);
		}


        void OnAutoIncrementTimer(object sender, EventArgs e)
		{
			autoIncrementCounter++;

			// Past the delay the counter keeps growing, so every later tick adds another step
			// until the timer stops.
			if (autoIncrementCounter >= AutoIncrementDelay)
			{
				int val = getValue();
				setValue(val + autoIncrementStep);
				autoIncrementDone = true;
				if(ValueChange != null) ValueChange(this, new EventArgs());
			}
		}

		void OnFocusLost(object sender, RoutedEventArgs e)
		{
			if (ValueChange != null) ValueChange(this, new EventArgs());
		}

		//METHODS
		public int Value
		{
            get { return getValue();  }
            set { setValue(value); }
        }

		/// <summary>
		/// Empty, non-numeric or out-of-int text parses to 0. The result is clamped and written
		/// back when it differs, so reading normalises the field: "007" becomes "7", and "-5"
		/// becomes "0" with the default minimum. In servo mode, text "75" returns 150.
		/// </summary>
		public int getValue()
		{
			int retval = 0;
			try { retval = Convert.ToInt32(value.Text); }
			catch { }

			if (retval < minValue) retval = minValue;
			if (retval > maxValue) retval = maxValue;
			if (retval.ToString() != value.Text) value.Text = retval.ToString();

			if (InputType == "servo")
			{
				retval *= 2;
			}
			return retval;
		}

		/// <summary>
		/// Servo values are halved with integer division before clamping, so setValue(301) shows
		/// "150" and getValue then returns 300. Writing the text raises no ValueChange; this
		/// class's callers raise it themselves.
		/// </summary>
		public void setValue(int value)
		{
			if (InputType == "servo")
			{
				value /= 2;
			}

			if (value < minValue) value = minValue;
			if (value > maxValue) value = maxValue;
            this.value.Text = value.ToString();
		}


		public int SingleStepIncrement
		{
            // The fields hold text units. In servo mode the getter doubles them, so after setValue
            // halves the sum, one step still moves the text by the stored amount.
            get { return (InputType == "servo") ? singleStepIncrement * 2 : singleStepIncrement; }
            set { singleStepIncrement = value; }
        }



        public int AutoStepIncrement
        {
            get { return (InputType == "servo") ? autoStepIncrement * 2 : autoStepIncrement; }
            set { autoStepIncrement = value; }
        }

		/// <summary>
		/// Number of 100 ms ticks a button must be held before repeating starts.
		/// </summary>
		public int AutoIncrementDelay
		{
			set;
			get;
		}

		public void setToolTip( string text, string header="", string footer="" )
		{
			// One ToolTip instance is shared by the text field and both buttons.
			ToolTip tooltip = UITool.createTooltip(text, header, footer, 220);
			value.ToolTip = tooltip;
			up.ToolTip = tooltip;
			down.ToolTip = tooltip;
		}

        private string inputType;
        private int minValue;
        private int maxValue;
        private int singleStepIncrement;
        private int autoStepIncrement;

		/// <summary>
		/// Limits are stored in text units and converted by the InputType in effect at the call.
		/// InputType therefore has to be set first for the limits to be halved in servo mode.
		/// </summary>
		public int MinValue
		{
            get { return (InputType == "servo") ? minValue * 2 : minValue; }
			set
			{
				if(InputType == "servo")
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
            get { return (InputType == "servo") ? maxValue * 2 : maxValue; }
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
			get {return inputType;}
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
            get { return value.Background; }
            set { this.value.Background = value; }
        }


		public string Unit
		{
			get
			{
				return lblUnit.Text;
			}
			set
			{
				// Null or empty hides the label; Hidden rather than Collapsed keeps its layout
				// space.
				if (value != null && value != "")
				{
					lblUnit.Text = value;
					lblUnit.Visibility = Visibility.Visible;
				}
				else
				{
					lblUnit.Text = "";
					lblUnit.Visibility = Visibility.Hidden;
				}
			}
		}

		void OnToolTipOpening(object sender, ToolTipEventArgs e)
		{
			if (ToolTipSetup != null) ToolTipSetup(this, e);
		}
	}
}
