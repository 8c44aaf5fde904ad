/*
 * Shows one LED as a grey swatch whose shade follows a brightness number, and puts one tooltip on
 * both the swatch and the element around it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveIllumination_1_7_1.pages.information
{
    /// <summary>
    /// Interaction logic for LEDComponent.xaml
    /// </summary>
    public partial class LEDComponent : UserControl
    {

        private int ledbrightness;

        public LEDComponent()
        {

            InitializeComponent();
            LEDBrightness = 0;
        }

        public int LEDBrightness
        {
            set
            {
                // Each colour channel gets the value cast to byte, so 0 gives black and 255 white;
                // in C#'s default unchecked context, values outside 0 to 255 wrap, e.g. 256 shows
                // as 0.
                led.Background = new SolidColorBrush(Color.FromRgb((byte)value, (byte)value, (byte)value));
                ledbrightness = value;
            }
            get
            {
                return ledbrightness;
            }
        }

        public FrameworkElement LEDToolTip
        {
            set
            {
                led.ToolTip = value;
                ledroot.ToolTip = value;
            }
        }
        
    }
}
